/*
 * Groups the configured ad networks by ad type and chooses which network should serve the next ad
 * of each type. The constructor buckets networks by TypeId and gives each bucket its own show
 * behaviour from AdsShowBehaviourFactory, which then controls the order. It also builds a list of
 * supported types and a de-duplicated list of supported networks. Lookups by type id or type name
 * find the group and delegate to its behaviour. Success and failure reports go to that same
 * behaviour, so it can change its next pick. Unknown types are logged and answered with a sentinel
 * network, null, or nothing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using tweety.Config;
using tweety.Utils;

namespace tweety.AdsNetworks
{
    public class AdsNetworksSystem
    {
        public struct SupportedAdsType
        {
            public readonly int TypeId;
            public readonly string TypeName;

            public SupportedAdsType(int typeId, string typeName)
            {
                TypeId = typeId;
                TypeName = typeName;
            }
        }

        public struct SupportedAdsNetwork
        {
            public readonly int NetworkId;
            public readonly string NetworkName;

            public SupportedAdsNetwork(int networkId, string networkName)
            {
                NetworkId = networkId;
                NetworkName = networkName;
            }
        }

        /// <summary>
        /// This is a struct, so foreach, dictionary reads and First all work on copies. Its
        /// Networks list, CachedNetworks list and behaviour are references, though, so work done
        /// through any copy updates the one shared state.
        /// </summary>
        private struct AdsNetworksGroup
        {
            public readonly int TypeId;
            public readonly string TypeName;
            public readonly List<AdsNetworkInfo> Networks;
            private readonly IAdsShowBehaviour _showBehaviour;

            public readonly List<SupportedAdsNetwork> CachedNetworks;

            public AdsNetworksGroup(int typeId, string typeName, IAdsShowBehaviour showBehaviour)
            {
                TypeId = typeId;
                TypeName = typeName;
                Networks = new List<AdsNetworkInfo>();
                _showBehaviour = showBehaviour;
                CachedNetworks = new List<SupportedAdsNetwork>();
            }

            /// <summary>
            /// Must run after every network of the type has been added to Networks. The behaviour
            /// receives a snapshot array, and CachedNetworks is filled from the list as it stands
            /// at that moment.
            /// </summary>
            public void FinalizeInitialization()
            {
                _showBehaviour.Initialize(Networks.ToArray());

                foreach (var network in Networks)
                {
                    CachedNetworks.Add(new SupportedAdsNetwork(network.Id, network.NetworkName));
                }
            }

            public AdsNetworkInfo Next()
            {
                return _showBehaviour.Next();
            }

            /// <summary>
            /// Only the first network with a matching name is reported. An unknown name is ignored
            /// without logging.
            /// </summary>
            public void ReportNetworkSuccess(string networkName)
            {
                foreach (var adsNetwork in Networks)
                {
                    if (adsNetwork.NetworkName != networkName)
                    {
                        continue;
                    }

                    _showBehaviour.ReportNetworkSuccess(adsNetwork);
                    return;
                }
            }

            public void ReportNetworkFail(string networkName)
            {
                foreach (var adsNetwork in Networks)
                {
                    if (adsNetwork.NetworkName != networkName)
                    {
                        continue;
                    }

                    _showBehaviour.ReportNetworkFail(adsNetwork);
                    return;
                }
            }
        }

        private readonly List<AdsNetworksGroup> _groups;
        private readonly AdsNetworkInfo[] _allNetworks;

        private readonly List<SupportedAdsType> _supportedAdsTypes;
        private readonly List<SupportedAdsNetwork> _supportedAdsNetworks;

        public AdsNetworksSystem(AdsNetworkInfo[] networks)
        {
            // The order matters: the groups must exist before BuildSupportedAdsTypes reads them,
            // and _allNetworks must be set before BuildSupportedAdsNetworks reads it.
            _groups = GroupNetworks(networks);
            foreach (var group in _groups)
            {
                group.FinalizeInitialization();
            }

            _allNetworks = networks;
            _supportedAdsTypes = BuildSupportedAdsTypes();
            _supportedAdsNetworks = BuildSupportedAdsNetworks();
        }

        private List<SupportedAdsType> BuildSupportedAdsTypes()
        {
            var supportedAdsTypes = new List<SupportedAdsType>();
            foreach (var group in _groups)
            {
                supportedAdsTypes.Add(new SupportedAdsType(group.TypeId, group.TypeName));
            }

            return supportedAdsTypes;
        }

        private List<SupportedAdsNetwork> BuildSupportedAdsNetworks()
        {
            var supportedAdsNetworks = new List<SupportedAdsNetwork>();
            foreach (var network in _allNetworks)
            {
                // Skips any network whose Id is already listed, so the name of the first entry
                // wins. For example, ids 3, 5, 3 produce two entries, 3 and 5.
                if (!supportedAdsNetworks.All(t => t.NetworkId != network.Id))
                {
                    continue;
                }

                supportedAdsNetworks.Add(new SupportedAdsNetwork(network.Id, network.NetworkName));
            }

            return supportedAdsNetworks;
        }


        private List<AdsNetworksGroup> GroupNetworks(AdsNetworkInfo[] networks)
        {
            var networksGroups = new Dictionary<int, AdsNetworksGroup>();
            foreach (var adsNetworkInfo in networks)
            {
                if (networksGroups.ContainsKey(adsNetworkInfo.TypeId))
                {
                    // The indexer returns a copy of the struct, but Add goes to the shared
                    // Networks list, so the network still lands in the stored group.
                    networksGroups[adsNetworkInfo.TypeId].Networks.Add(adsNetworkInfo);
                }
                else
                {
                    // The group takes its TypeName from the first network seen with this TypeId
                    // and gets its own behaviour instance.
                    networksGroups[adsNetworkInfo.TypeId] = new AdsNetworksGroup(adsNetworkInfo.TypeId,
                        adsNetworkInfo.TypeName, AdsShowBehaviourFactory.Create());
                    networksGroups[adsNetworkInfo.TypeId].Networks.Add(adsNetworkInfo);
                }
            }

            var resultList = new List<AdsNetworksGroup>();
            foreach (var pair in networksGroups)
            {
                resultList.Add(pair.Value);
            }

            return resultList;
        }


        public IEnumerable<SupportedAdsType> SupportedAdsTypes => _supportedAdsTypes;
        public IEnumerable<SupportedAdsNetwork> SupportedAdsNetworks => _supportedAdsNetworks;

        /// <summary>
        /// First throws when no group has this id. That exception, like any thrown by the
        /// behaviour, is caught and turned into the sentinel network with Id -1 and an empty name.
        /// </summary>
        public SupportedAdsNetwork NextAdNetworkForType(int adTypeId)
        {
            try
            {
                var adsGroup = _groups.First(t => t.TypeId == adTypeId);
                var network = adsGroup.Next();

                return new SupportedAdsNetwork(network.Id, network.NetworkName);
            }
            catch (Exception)
            {
                Logger.Error("couldn't find ad type by id.");
            }

            return new SupportedAdsNetwork(-1, string.Empty);
        }

        /// <summary>
        /// Resolves the name to the first group that carries it, then reuses the lookup by id.
        /// </summary>
        public SupportedAdsNetwork NextAdNetworkForType(string adTypeName)
        {
            try
            {
                var adsGroup = _groups.First(t => t.TypeName == adTypeName);
                return NextAdNetworkForType(adsGroup.TypeId);
            }
            catch (Exception)
            {
                Logger.Error("couldn't find ad type by name: " + adTypeName);
            }

            return new SupportedAdsNetwork(-1, string.Empty);
        }

        /// <summary>
        /// Returns null for an unknown type name, so callers need to check the result before
        /// enumerating it.
        /// </summary>
        public IEnumerable<SupportedAdsNetwork> GetSupportedAdsNetworksForType(string adTypeName)
        {
            try
            {
                return _groups.First(t => t.TypeName == adTypeName).CachedNetworks;
            }
            catch (Exception)
            {
                Logger.Error("couldn't find ad type by name: " + adTypeName);
            }

            return null;
        }

        /// <summary>
        /// An unknown type name is logged and ignored. The report reaches the behaviour only when
        /// both the type name and the network name match.
        /// </summary>
        public void ReportAdNetworkSuccess(string adTypeName, string networkName)
        {
            try
            {
                var adsGroup = _groups.First(t => t.TypeName == adTypeName);
                adsGroup.ReportNetworkSuccess(networkName);
            }
            catch (Exception)
            {
                Logger.Error("couldn't find ad type by id.");
            }
        }

        public void ReportAdNetworkFail(string adTypeName, string networkName)
        {
            try
            {
                var adsGroup = _groups.First(t => t.TypeName == adTypeName);
                adsGroup.ReportNetworkFail(networkName);
            }
            catch (Exception)
            {
                Logger.Error("couldn't find ad type by id.");
            }
        }
    }
}
