/*
 * Serializable entry whose private tag array is filled by serialization and read through Tags.
 */
using UnityEngine;

namespace CloudAssets
{
    [System.Serializable]
    public class TextData
    {
        [SerializeField]
        private string[] tags;

        public string[] Tags
        {
            get
            {
                return tags;
            }
        }
    }
}
