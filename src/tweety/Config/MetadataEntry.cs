/*
 * An immutable pair of key and value strings, set once through the constructor.
 */
namespace tweety.Config
{
    public struct MetadataEntry
    {
        public readonly string Key;
        public readonly string Value;

        public MetadataEntry(string key, string value)
        {
            Key = key;
            Value = value;
        }
    }
}
