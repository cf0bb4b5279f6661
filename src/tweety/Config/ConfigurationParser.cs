/*
 * Converts the string-typed ConfigurationJson into a typed Configuration, turning timestamps, ids,
 * weights and content numbers into numeric values. A bad timestamp or a bad network field aborts
 * the parse with false. Bad content fields are logged and skipped, and metadata is copied as
 * given.
 */
using System;
using System.Globalization;
using tweety.Utils;

namespace tweety.Config
{
    public static class ConfigurationParser
    {
        /// <summary>
        /// Matches only the exact lowercase strings, so "Image" or null maps to
        /// ContentType.Unknown.
        /// </summary>
        private static ContentType ParseContentType(string typeString)
        {
            switch (typeString)
            {
                case "image":
                    return ContentType.Image;
                case "gif":
                    return ContentType.Gif;
                case "video":
                    return ContentType.Video;
            }

            return ContentType.Unknown;
        }

        public static bool Parse(ConfigurationJson json, out Configuration configuration)
        {
            // ApplicationKey is set before any parsing, so on a false return the out value is a
            // partly filled object.
            configuration = new Configuration {ApplicationKey = json.app_id};

            try
            {
                // All four timestamps must parse as long, and one bad value fails the whole parse.
                configuration.ConfigurationTimestamp = long.Parse(json.config_ts);
                configuration.AdsNetworksTimestamp = long.Parse(json.adn_ts);
                configuration.ContentTimestamp = long.Parse(json.cdn_ts);
                configuration.MetadataTimestamp = long.Parse(json.meta_ts);
            }
            catch (Exception e)
            {
                Logger.Error($"timestamps parser error: {e.Message}");
                return false;
            }

            configuration.AdsNetworks = new AdsNetworkInfo[json.networks.Length];
            for (var i = 0; i < json.networks.Length; i++)
            {
                var adsNetwork = new AdsNetworkInfo();
                try
                {
                    adsNetwork.Id = int.Parse(json.networks[i].network_id);
                    adsNetwork.TypeId = int.Parse(json.networks[i].type_id);
                    // Weight is parsed with the invariant culture, so "0.5" reads the same on
                    // devices whose culture writes decimals with a comma.
                    adsNetwork.Weight = double.Parse(json.networks[i].weight, CultureInfo.InvariantCulture);
                }
                catch (Exception e)
                {
                    Logger.Error($"ads network parser error: {e.Message}");
                    // Returning here leaves this slot and every later slot of AdsNetworks
                    // unfilled.
                    return false;
                }

                adsNetwork.NetworkName = json.networks[i].network_iid;
                adsNetwork.TypeName = json.networks[i].type_iid;
                configuration.AdsNetworks[i] = adsNetwork;
            }

            // Content is optional: when it is absent, configuration.Content is left unset.
            if (json.content != null)
            {
                configuration.Content = new ContentEntry[json.content.Length];
                for (var i = 0; i < json.content.Length; i++)
                {
                    configuration.Content[i] = new ContentEntry
                    {
                        Name = json.content[i].name,
                        Type = ParseContentType(json.content[i].type),
                        FilePath = json.content[i].file,
                        Url = json.content[i].url
                    };

                    // The four optional numbers share one try block, so one failing value stops
                    // the rest for that entry. For example, a bad validto leaves ValidTo, Limit,
                    // MetaTimestamp and FileTimestamp at their defaults, yet the entry is kept and
                    // parsing continues.
                    try
                    {
                        if (json.content[i].validto != null)
                            configuration.Content[i].ValidTo = long.Parse(json.content[i].validto);

                        if (json.content[i].limit != null)
                            configuration.Content[i].Limit = int.Parse(json.content[i].limit);

                        if (json.content[i].metats != null)
                            configuration.Content[i].MetaTimestamp = long.Parse(json.content[i].metats);

                        if (json.content[i].filets != null)
                            configuration.Content[i].FileTimestamp = long.Parse(json.content[i].filets);
                    }
                    catch (Exception e)
                    {
                        Logger.Error($"content parse error: {e.Message}");
                    }
                }
            }

            configuration.Metadata = new MetadataEntry[json.meta.Length];
            for (var i = 0; i < json.meta.Length; i++)
            {
                // Keys and values are copied unchanged, and duplicate keys are not merged here.
                configuration.Metadata[i] = new MetadataEntry(json.meta[i].key, json.meta[i].value);
            }

            return true;
        }
    }
}
