/*
 * Holds one cross-promotion entry as read from JSON. JsonUtility fills the serialized string
 * fields, and the downloaded Texture is attached later at runtime.
 */
using UnityEngine;

namespace CloudAssets
{
    [System.Serializable]
    public class AssetData
    {
        /// <summary>
        /// Not serialized, so it stays null until a dispatcher assigns a downloaded texture.
        /// </summary>
        private Texture m_texture;

        [SerializeField]
        private string assetUrl;

        [SerializeField]
        private string actionText;

        [SerializeField]
        private string buttonText;

        [SerializeField]
        private string targetUrl;

        /// <summary>
        /// AssetDispatcher matches these against its filter tags to decide whether the entry is
        /// eligible.
        /// </summary>
        [SerializeField]
        private string[] tags;

        public string AssetURL
        {
            get
            {
                return assetUrl;
            }
        }

        public string ButtonText
        {
            get
            {
                return buttonText;
            }
        }

        public string TargetURL
        {
            get
            {
                return targetUrl;
            }
        }

        public string[] Tags
        {
            get
            {
                return tags;
            }
        }

        public Texture Texture
        {
            get
            {
                return m_texture;
            }
            set
            {
                m_texture = value;
            }
        }
    }
}
