/*
 * An empty MonoBehaviour; as an attached component it can host Unity coroutines.
 */
using UnityEngine;

namespace tweety.MonoBehaviours
{
    public class TweetyCoroutineRunner : MonoBehaviour
    {
        
    }
}
