/*
 * The minimal contract every ad network implements: a single setup call.
 */
namespace tweety.Ads
{
    public interface IAdsNetwork
    {
        void Initialize();
    }
}
