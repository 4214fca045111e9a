/*
 * Downloads a JSON catalogue of promo assets and sorts the entries into image and video lists by
 * URL extension. It keeps only entries whose tags cover every filter tag, and hands them out one
 * at a time. Because the class is not a MonoBehaviour, it creates a hidden CoroutineRunner object
 * to run its downloads. The constructor starts the JSON download, which is retried every 5 seconds
 * on error; on success the lists are filled and filtered, the callback runs and the first image is
 * preloaded. Images are fetched one ahead of use, while videos and text entries are rotated
 * without any download.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

namespace CloudAssets
{
    public class AssetDispatcher : IAssetDispatcher
    {
        /// <summary>
        /// Seconds to wait before retrying a failed JSON or image download.
        /// </summary>
        private const int TimeBetweenDownloadAttempts = 5;

        private string m_jsonUrl;

        private List<string> m_filterTags;
        private List<AssetData> m_textureAssets;
        private List<AssetData> m_videoAssets;
        private TextData[] m_textData;

        private List<AssetData> m_elegibleTextures;
        private List<AssetData> m_elegibleVideos;
        private List<TextData> m_elegibleText;
        /// <summary>
        /// Indexes start at -1 so the first rotation step lands on 0.
        /// </summary>
        private int m_currentTextureIndex;
        private int m_loadedTextureIndex;
        private int m_currentVideoIndex;
        private int m_currentTextAdIndex;
        /// <summary>
        /// m_currentTexture is the entry callers were last given; m_loadedTexture is the preloaded
        /// entry waiting to replace it.
        /// </summary>
        private AssetData m_currentTexture;
        private AssetData m_loadedTexture;

        private CoroutineRunner m_helper;
        private Action m_jsonDownloadCallback;

        public AssetDispatcher(string jsonUrl, Action jsonDownloadCallback, IEnumerable<string> filterTags = null)
        {
            m_jsonDownloadCallback = jsonDownloadCallback;

            m_textureAssets = new List<AssetData>();
            m_videoAssets = new List<AssetData>();

            m_elegibleTextures = new List<AssetData>();
            m_elegibleVideos = new List<AssetData>();
            m_elegibleText = new List<TextData>();
            m_currentTextureIndex = -1;
            m_loadedTextureIndex = -1;
            m_currentVideoIndex = -1;
            m_currentTextAdIndex = -1;
            m_currentTexture = null;
            m_loadedTexture = null;

            m_jsonUrl = jsonUrl;
            if (filterTags != null)
            {
                m_filterTags = new List<string>(filterTags);
            }
            else
            {
                m_filterTags = new List<string>();
            }

            InstantiateHelper();
            DownloadData();
        }

        /// <summary>
        /// Becomes true only after the first image download succeeds, not when the JSON arrives.
        /// </summary>
        public bool IsTextureAvailable()
        {
            return m_loadedTexture != null;
        }

        public bool IsVideoAvailable()
        {
            return m_elegibleVideos != null && m_elegibleVideos.Count > 0;
        }

        public bool IsTextAvailable()
        {
            return m_elegibleText != null && m_elegibleText.Count > 0;
        }

        public AssetData GetTextureData()
        {
            // Swaps only when a newer image has finished loading. With two eligible images: after
            // image 0 loads, the first call makes it current and starts loading image 1. Once
            // image 1 loads, the next call destroys image 0's texture, makes image 1 current and
            // starts loading image 0 again. Calls in between return the same entry, and the result
            // is null before any image has loaded.
            if (-1 != m_loadedTextureIndex && m_currentTextureIndex != m_loadedTextureIndex)
            {
                m_currentTextureIndex = m_loadedTextureIndex;
                if (m_currentTexture != null && m_currentTexture.Texture != null)
                {
                    UnityEngine.Object.Destroy(m_currentTexture.Texture);
                    m_currentTexture.Texture = null;
                }
                m_currentTexture = m_loadedTexture;
                m_helper.StartCoroutine(LoadNextImageAsync(false));
            }
            return m_currentTexture;
        }

        public AssetData GetVideoData()
        {
            if (IsVideoAvailable())
            {
                // Round-robin: with 3 eligible videos, successive calls return indexes 0, 1, 2, 0.
                m_currentVideoIndex = (m_currentVideoIndex + 1 >= m_elegibleVideos.Count) ? 0 : m_currentVideoIndex + 1;
                return m_elegibleVideos[m_currentVideoIndex];
            }
            return null;
        }

        public TextData GetTextData()
        {
            if (IsTextAvailable())
            {
                m_currentTextAdIndex = (m_currentTextAdIndex + 1 >= m_elegibleText.Count) ? 0 : m_currentTextAdIndex + 1;
                return m_elegibleText[m_currentTextAdIndex];
            }
            return null;
        }

        /// <summary>
        /// Each dispatcher creates its own runner object, hidden from the Hierarchy window.
        /// </summary>
        private void InstantiateHelper()
        {
            GameObject gameObject = new GameObject("CoroutineRunner");
            gameObject.GetComponent<Transform>().hideFlags = HideFlags.HideInHierarchy;
            m_helper = gameObject.AddComponent<CoroutineRunner>();
        }

        private void DownloadData()
        {
            m_helper.StartCoroutine(DownloadJSON(m_jsonUrl, false));
        }

        private IEnumerator DownloadJSON(string url, bool wait)
        {
            // Retries pass wait so that failed attempts are spaced TimeBetweenDownloadAttempts
            // apart.
            if (wait)
            {
                yield return new WaitForSeconds(TimeBetweenDownloadAttempts);
            }

            using (UnityWebRequest www = UnityWebRequest.Get(url))
            {
                yield return www.SendWebRequest();
                OnJsonDownloadResponse(www);
                www.Dispose();
            }
        }

        private void OnJsonDownloadResponse(UnityWebRequest response)
        {
            if (String.IsNullOrEmpty(response.error))
            {
                // An empty error string counts as success. Filtering runs before the callback, so
                // the callback already sees the eligible lists.
                ProcessJson(response.downloadHandler.text);
                FilterAssets();
                if (m_jsonDownloadCallback != null)
                {
                    m_jsonDownloadCallback();
                }
                m_helper.StartCoroutine(LoadNextImageAsync(false));
            }
            else
            {
                m_helper.StartCoroutine(DownloadJSON(m_jsonUrl, true));
            }
        }

        private void ProcessJson(string json)
        {
            // Deserialize the json string into an object
            JsonData data = JsonUtility.FromJson<JsonData>(json);
            AssetData[] assets = data.AssetData;
            m_textData = data.TextData;

            // Iterate over all elements of the array and assign them to our local list
            for (int i = 0; i < assets.Length; ++i)
            {
                // The checks look for the extension anywhere in the URL and test images first. A
                // URL containing both an image and a video extension is therefore treated as an
                // image, and entries matching neither are dropped.
                if (IsTexture(assets[i].AssetURL))
                {
                    m_textureAssets.Add(assets[i]);
                }
                else if (IsVideo(assets[i].AssetURL))
                {
                    m_videoAssets.Add(assets[i]);
                }
            }
        }

        private void FilterAssets()
        {
            m_elegibleTextures.Clear();
            if (m_textureAssets != null)
            {
                foreach (var asset in m_textureAssets)
                {
                    if (IsElegible(asset.Tags))
                    {
                        m_elegibleTextures.Add(asset);
                    }
                }
            }

            m_elegibleVideos.Clear();
            if (m_videoAssets != null)
            {
                foreach (var video in m_videoAssets)
                {
                    if (IsElegible(video.Tags))
                    {
                        m_elegibleVideos.Add(video);
                    }
                }
            }

            m_elegibleText.Clear();
            if (m_textData != null)
            {
                foreach (var td in m_textData)
                {
                    if (IsElegible(td.Tags))
                    {
                        m_elegibleText.Add(td);
                    }
                }
            }
        }

        private bool IsTexture(string url)
        {
            return url.Contains(".jpg") ||
                url.Contains(".png");
        }

        private bool IsVideo(string url)
        {
            return url.Contains(".mp4") ||
                url.Contains(".m4v") ||
                url.Contains(".mov") ||
                url.Contains(".asf") ||
                url.Contains(".avi") ||
                url.Contains(".dv") ||
                url.Contains(".mpg") ||
                url.Contains(".mpeg") ||
                url.Contains(".ogv") ||
                url.Contains(".vp8") ||
                url.Contains(".webm") ||
                url.Contains(".wmv");
        }

        private bool IsElegible(string[] tags)
        {
            int count = 0;
            // Counts how many filter tags appear among the entry's tags, and the entry is eligible
            // only if every filter tag is found. Filter {"inter"} accepts tags {"menu","inter"}.
            // An empty filter accepts every entry, even one with null tags, while null tags are
            // rejected under any non-empty filter.
            if(tags!=null)
            {

                for (int i = 0; i < m_filterTags.Count; ++i)
                {
                    for (int j = 0; j < tags.Length; ++j)
                    {
                        if (m_filterTags[i].Equals(tags[j]))
                        {
                            count++;
                            break;
                        }
                    }
                }
            }  
            return count == m_filterTags.Count;
        }

        private IEnumerator LoadNextImageAsync(bool wait)
        {
            
            // With no eligible images nothing is fetched, so IsTextureAvailable stays false.
            if (m_elegibleTextures.Count > 0)
            {
                if (wait)
                {
                    yield return new WaitForSeconds(TimeBetweenDownloadAttempts);
                }
                // The index is only proposed here and is committed in OnNextImageLoadedResponse on
                // success. A failed fetch therefore retries the same image after the delay.
                int newLoadedTexture = m_loadedTextureIndex + 1;
                newLoadedTexture = (newLoadedTexture >= m_elegibleTextures.Count) ? 0 : newLoadedTexture;
                string texture = m_elegibleTextures[newLoadedTexture].AssetURL;
                using (UnityWebRequest www = UnityWebRequestTexture.GetTexture(texture))
                {
                    yield return www.SendWebRequest();
                    OnNextImageLoadedResponse(www);
                    www.Dispose();
                }
            }


        }

        private void OnNextImageLoadedResponse(UnityWebRequest response)
        {
            if (String.IsNullOrEmpty(response.error))
            {
                m_loadedTextureIndex = (m_loadedTextureIndex + 1 >= m_elegibleTextures.Count) ? 0 : m_loadedTextureIndex + 1;
                m_loadedTexture = m_elegibleTextures[m_loadedTextureIndex];
                m_loadedTexture.Texture = ((DownloadHandlerTexture)response.downloadHandler).texture;
                
            }
            else
            {
                m_helper.StartCoroutine(LoadNextImageAsync(true));
            }
        }
    }
}
