/*
 * One ad network entry for an ad type; its Weight lets a weighted random picker choose among such
 * entries.
 */
using tweety.Utils;

namespace tweety.Config
{
    public struct AdsNetworkInfo : IWeighted
    {
        public int Id { get; set; }

        public int TypeId { get; set; }

        public string NetworkName { get; set; }
        
        public string TypeName { get; set; }
        
        public double Weight { get; set; }
    }
}
