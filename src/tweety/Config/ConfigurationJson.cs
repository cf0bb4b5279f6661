/*
 * Mirrors the server config JSON field for field. The snake_case field names must match the JSON
 * keys exactly, because renaming any of them breaks name-based deserialization. Nested structs
 * describe networks, content items and key/value meta entries.
 */
using System;

namespace tweety.Config
{
    [Serializable]
    public struct ConfigurationJson
    {
        public string app_id;
        public string config_ts;
        public string adn_ts;
        public string cdn_ts;
        public string meta_ts;
        /// <summary>
        /// Every value arrives as a string, including weight, limit and the ts fields, so numeric
        /// use requires parsing first.
        /// </summary>
        public NetworkJson[] networks;
        public ContentJson[] content;
        public MetaJson[] meta;

        [Serializable]
        public struct ContentJson
        {
            public string name;
            public string type;
            public string file;
            public string validto;
            public string limit;
            public string url;
            public string metats;
            public string filets;
        }

        /// <summary>
        /// Meta entries are plain string pairs, and the same key may appear more than once in the
        /// array.
        /// </summary>
        [Serializable]
        public struct MetaJson
        {
            public string key;
            public string value;
        }

        [Serializable]
        public struct NetworkJson
        {
            public string network_id;
            public string type_id;
            public string network_iid;
            public string type_iid;
            public string weight;
        }

    }
}
