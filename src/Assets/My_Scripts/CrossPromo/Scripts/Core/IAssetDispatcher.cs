/*
 * Reports whether texture, video and text data are available and returns each kind on request.
 */
namespace CloudAssets
{
    public interface IAssetDispatcher
    {
        bool IsTextureAvailable();

        bool IsVideoAvailable();

        bool IsTextAvailable();

        AssetData GetTextureData();

        AssetData GetVideoData();

        TextData GetTextData();
    }
}
