/*
 * Shows a promotional image or video on one target object. The constructor looks up the target's
 * RawImage and VideoPlayer once, so the target must carry both. Each method switches the target
 * active or inactive itself, so callers never toggle it separately.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;

namespace CloudAssets
{
    public class FullscreenVisualizer
    {
        private Transform m_target;
        private RawImage m_image;
        private VideoPlayer m_video;

        public FullscreenVisualizer(Transform target)
        {
            m_target = target;
            m_image = target.GetComponent<RawImage>();
            m_video = target.GetComponent<VideoPlayer>();
        }

        public void ShowImage(Texture texture, string targetUrl)
        {
            // Stopping first keeps a video from running on behind the still image.
            m_video.Stop();
            m_image.texture = texture;
            m_target.gameObject.SetActive(true);
        }

        public void PlayVideo(bool loop, string url, string targetUrl)
        {
            m_video.isLooping = loop;
            m_video.url = url;
            m_video.Play();
            m_target.gameObject.SetActive(true);
        }

        public void CloseAsset()
        {
            m_video.Stop();
            m_target.gameObject.SetActive(false);
        }
    }
}
