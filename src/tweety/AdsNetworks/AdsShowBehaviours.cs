using System.Collections.Generic;
using System.Linq;
using tweety.Config;
using tweety.Utils;
using UnityEngine;

namespace tweety.AdsNetworks
{
    /// <summary>
    /// Behaviour for next ads network selecting by random picker
    /// Networks with high weights ill be choose more often than lowers
    /// </summary>
    public class AdsShowBehaviourRandom : IAdsShowBehaviour
    {
        private AdsNetworkInfo[] _networks;

        private RandomWeightedPicker<AdsNetworkInfo> _randomPicker;

        public void Initialize(AdsNetworkInfo[] networks)
        {
            _networks = networks;
            _randomPicker = new RandomWeightedPicker<AdsNetworkInfo>(networks);
        }

        public void ReportNetworkSuccess(AdsNetworkInfo network)
        {
        }

        public void ReportNetworkFail(AdsNetworkInfo networkInfo)
        {
        }

        public AdsNetworkInfo Next()
        {
            return _randomPicker.Next();
        }
    }

    /// <summary>
    /// Behaviour for next ads network selecting without any randoms just by priority order.
    /// AdsType with highest priority will be show
    /// </summary>
    public class AdsShowBehaviourWeightIsPriority : IAdsShowBehaviour
    {
        private AdsNetworkInfo[] _networks;
        private int _currentIndex;

        public void Initialize(AdsNetworkInfo[] networks)
        {
            _networks = networks.OrderByDescending(t => t.Weight).ToArray();
        }

        public void ReportNetworkSuccess(AdsNetworkInfo network)
        {
        }

        public void ReportNetworkFail(AdsNetworkInfo networkInfo)
        {
        }

        public AdsNetworkInfo Next()
        {
            var next = _networks[Mathf.Clamp(_currentIndex, 0, _networks.Length - 1)];
            _currentIndex++;
            if (_currentIndex >= _networks.Length)
            {
                _currentIndex = 0;
            }

            return next;
        }
    }

    /// <summary>
    /// Behaviour for next ads network selecting without any randoms just by priority order
    /// AdsType with highest priority will be show.
    /// If network has failed to give ad - we will skip him forever until it Report Success.
    /// When this AdsType will be exhaust, we`ll reset all our networks to clean state
    /// </summary>
    public class AdsShowBehaviourWeightIsPriorityAndForce : IAdsShowBehaviour
    {
        private AdsNetworkInfo[] _networks;
        private Stack<AdsNetworkInfo> _networksStacks;

        public void Initialize(AdsNetworkInfo[] networks)
        {
            _networks = networks.OrderBy(t => t.Weight).ToArray();
            GenerateStackIfNeed();
        }

        public void ReportNetworkSuccess(AdsNetworkInfo network)
        {
            _networksStacks = new Stack<AdsNetworkInfo>(_networks);
        }

        public void ReportNetworkFail(AdsNetworkInfo network)
        {
            _networksStacks.Pop();
            GenerateStackIfNeed();
        }

        public AdsNetworkInfo Next()
        {
            GenerateStackIfNeed();
            return _networksStacks.Peek();
        }

        private void GenerateStackIfNeed()
        {
            if (_networksStacks == null || _networksStacks.Count == 0)
            {
                _networksStacks = new Stack<AdsNetworkInfo>(_networks);
            }
        }
    }

    /// <summary>
    /// Behaviour for next ads network selecting without any randoms just by priority order.
    /// AdsType with highest priority will be show with using the metadata value keyed by the network name.
    /// This parameter specifies how many times ads type will be show before next network type will be set
    /// </summary>
    public class AdsShowBehaviourWeightIsPriorityAndSpecified : IAdsShowBehaviour
    {
        private AdsNetworkInfo[] _networks;
        private int _currentNetworkLeft;
        private Stack<AdsNetworkInfo> _networksStacks;

        public void Initialize(AdsNetworkInfo[] networks)
        {
            _networks = networks.OrderBy(t => t.Weight).ToArray();
            GenerateStackIfNeed();
        }

        public void ReportNetworkSuccess(AdsNetworkInfo network)
        {
        }

        public void ReportNetworkFail(AdsNetworkInfo network)
        {
            _networksStacks.Pop();
            StackUpdated();
            GenerateStackIfNeed();
        }

        public AdsNetworkInfo Next()
        {
            GenerateStackIfNeed();

            // When every network's count is zero or less, the top one is shown rather than
            // popping round after round.
            if (_currentNetworkLeft > 0 || _networks.All(t => Tweety.HasMetadataKey(t.NetworkName) && Tweety.GetMetadataValue(t.NetworkName, 0) <= 0))
            {
                _currentNetworkLeft--;
                return _networksStacks.Peek();
            }

            _networksStacks.Pop();

            StackUpdated();

            return Next();
        }

        private void GenerateStackIfNeed()
        {
            if (_networksStacks == null || _networksStacks.Count == 0)
            {
                _networksStacks = new Stack<AdsNetworkInfo>(_networks);
                StackUpdated();
            }
        }

        private void StackUpdated()
        {
            if (_networksStacks.Count > 0)
            {
                var networkOnTop = _networksStacks.Peek();
                _currentNetworkLeft = Tweety.HasMetadataKey(networkOnTop.NetworkName)
                    ? Tweety.GetMetadataValue(networkOnTop.NetworkName, 0)
                    : 1;
            }
        }
    }
}
