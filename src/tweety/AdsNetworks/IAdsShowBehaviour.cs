/*
 * Strategy for choosing networks. Initialize seeds it with the network list, success and failure
 * reports update it, and Next returns the network to try.
 */
using tweety.Config;

namespace tweety.AdsNetworks
{
    public interface IAdsShowBehaviour
    {
        void Initialize(AdsNetworkInfo[] networks);
        void ReportNetworkSuccess(AdsNetworkInfo network);
        void ReportNetworkFail(AdsNetworkInfo network);
        AdsNetworkInfo Next();
    }
}
