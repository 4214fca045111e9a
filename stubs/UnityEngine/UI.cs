// Stand-in for Unity's UI, events, event system and video player: plain components that hold what the scripts set.
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color = new Color(1, 1, 1);
    }

    public class Image : Graphic
    {
        public Sprite sprite;
        public float fillAmount = 1;
        public Material material = new Material();
    }

    public class RawImage : Graphic
    {
        public Texture texture;
    }

    public class Text : Graphic
    {
        public string text;
    }

    public class InputField : Behaviour
    {
        public string text;
    }

    public class Button : Behaviour
    {
        public bool interactable = true;
        public UnityEvent onClick { get; } = new UnityEvent();
        public Image image => GetComponent<Image>();
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        event UnityAction calls;
        public void AddListener(UnityAction call) => calls += call;
        public void Invoke() => calls?.Invoke();
    }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData
    {
        public Vector2 position, pressPosition;
    }

    public interface IBeginDragHandler { void OnBeginDrag(PointerEventData eventData); }

    public interface IDragHandler { void OnDrag(PointerEventData eventData); }

    public interface IEndDragHandler { void OnEndDrag(PointerEventData eventData); }
}

namespace UnityEngine.Video
{
    public class VideoPlayer : Behaviour
    {
        public string url;
        public bool isLooping, isPlaying;
        /// <summary>
        /// Play only sets isPlaying and loads nothing from url, unlike Unity, where the player
        /// first prepares the video before it plays.
        /// </summary>
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
    }
}
