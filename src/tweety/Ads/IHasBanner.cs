/*
 * An optional banner capability a network can add, with show and hide calls.
 */
namespace tweety.Ads
{
    public interface IHasBanner
    {
        void ShowBanner();
        void HideBanner();
    }
}
