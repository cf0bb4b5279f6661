/*
 * Describes one remote content item: name, type, file path, target URL, show limit, expiry time,
 * and separate timestamps for its metadata and its file.
 */
namespace tweety.Config
{
    public struct ContentEntry
    {
        public string Name { get; set; }
            
        public ContentType Type { get; set; }
            
        public string FilePath { get; set; }
        
        public long ValidTo { get; set; }
        
        public int Limit { get; set; }
        
        public string Url { get; set; }
        
        public long MetaTimestamp { get; set; }
        
        public long FileTimestamp { get; set; }
    }
}
