// Stand-in for DOTween (DG.Tweening): no tween engine; an animation records what was last asked of it,
// and a tween keeps its getter, setter, end value, duration, options and target.
using DG.Tweening.Core;
using DG.Tweening.Plugins.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine;

namespace DG.Tweening
{
    public enum SpiralMode { Expand, ExpandThenContract }

    public class Tween
    {
        public object target;
    }

    public class Tweener : Tween { }

    public static class DOTween
    {
        /// <summary>
        /// Here the plugin is dropped and no value ever moves; in DOTween the returned tween plays,
        /// changing the value through the setter over duration.
        /// </summary>
        public static TweenerCore<T1, T2, TPlugOptions> To<T1, T2, TPlugOptions>(ABSTweenPlugin<T1, T2, TPlugOptions> plugin, DOGetter<T1> getter, DOSetter<T1> setter, T2 endValue, float duration)
            where TPlugOptions : struct
            => new TweenerCore<T1, T2, TPlugOptions> { getter = getter, setter = setter, endValue = endValue, duration = duration };
    }

    public static class TweenSettingsExtensions
    {
        public static T SetTarget<T>(this T tween, object target) where T : Tween
        {
            tween.target = target;
            return tween;
        }
    }

    public class DOTweenAnimation : MonoBehaviour
    {
        public string played;
        public void DORestart() => played = "restart";
        /// <summary>
        /// fromHere is ignored; these methods only record a label, where DOTween plays the
        /// animation.
        /// </summary>
        public void DORestart(bool fromHere) => played = "restart";
        public void DOPlayBackwards() => played = "backwards";
        public void DORestartById(string id) => played = "restart " + id;
        public void DOPlayBackwardsById(string id) => played = "backwards " + id;
    }
}

namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();

    public delegate void DOSetter<in T>(T pNewValue);

    public class TweenerCore<T1, T2, TPlugOptions> : Tweener where TPlugOptions : struct
    {
        public DOGetter<T1> getter;
        public DOSetter<T1> setter;
        public T2 endValue;
        public float duration;
        public TPlugOptions plugOptions;
    }
}

namespace DG.Tweening.Plugins.Core
{
    public class ABSTweenPlugin<T1, T2, TPlugOptions> where TPlugOptions : struct { }
}

namespace DG.Tweening.Plugins.Core.PathCore { }

namespace DG.Tweening.Plugins
{
    public class SpiralPlugin : ABSTweenPlugin<Vector3, Vector3, SpiralOptions>
    {
        static SpiralPlugin instance;
        public static SpiralPlugin Get() => instance ??= new SpiralPlugin();
    }
}

namespace DG.Tweening.Plugins.Options
{
    public struct SpiralOptions
    {
        public SpiralMode mode;
        public float speed, frequency, depth;
        public bool snapping;
    }
}
