/*
 * Holds one configuration snapshot: an application key, a timestamp for each section, and arrays
 * of ad networks, content entries and metadata pairs.
 */
namespace tweety.Config
{
    public class Configuration
    {
        public string ApplicationKey { get; set; }
        
        public long ConfigurationTimestamp { get; set; }

        public long AdsNetworksTimestamp { get; set; }
        
        public long ContentTimestamp { get; set; }
        
        public long MetadataTimestamp { get; set; }

        public AdsNetworkInfo[] AdsNetworks { get; set; }

        public ContentEntry[] Content { get; set; }
        
        public MetadataEntry[] Metadata { get; set; }
    }
}
