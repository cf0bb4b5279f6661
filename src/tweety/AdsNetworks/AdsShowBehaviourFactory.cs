/*
 * Chooses the network-selection behaviour for each ad type group from an integer metadata value.
 * Each call builds a fresh instance, so groups never share selection state.
 */
namespace tweety.AdsNetworks
{
    public static class AdsShowBehaviourFactory
    {
        public static IAdsShowBehaviour Create()
        {
            if (Tweety.HasMetadataKey(TweetySettings.AdsBehaviourKey))
            {
                var behaviour = Tweety.GetMetadataValue(TweetySettings.AdsBehaviourKey, 0);
                // A missing key, 0, or any unrecognised value falls back to the random picker.
                switch (behaviour)
                {
                    case 0:
                        return new AdsShowBehaviourRandom();
                    case 1:
                        return new AdsShowBehaviourWeightIsPriority();
                    case 2:
                        return new AdsShowBehaviourWeightIsPriorityAndSpecified();
                    case 3:
                        return new AdsShowBehaviourWeightIsPriorityAndForce();
                    default:
                        return new AdsShowBehaviourRandom();
                }
            }

            return new AdsShowBehaviourRandom();
        }
    }
}
