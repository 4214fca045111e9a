/*
 * Serializable container that pairs an array of asset entries with an array of text entries.
 */
namespace CloudAssets
{
    [System.Serializable]
    public class JsonData
    {
        public AssetData[] AssetData;

        public TextData[] TextData;
    }
}
