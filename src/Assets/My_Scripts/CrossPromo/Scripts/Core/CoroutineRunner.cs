/*
 * Hosts dispatcher coroutines and stays alive across scene loads.
 */
using UnityEngine;

namespace CloudAssets
{
    public class CoroutineRunner : MonoBehaviour
    {
        void Start()
        {
            DontDestroyOnLoad(transform);
        }
    }
}
