/*
 * Adds DOSpiral extension methods that build a DOTween spiral tween on a Transform's local
 * position or on a Rigidbody's world position. Both overloads clean up their arguments the same
 * way. Each creates the tween through SpiralPlugin with the axis as its end value, then copies the
 * spiral settings into the tween's plugin options before returning it.
 */
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Plugins;
using DG.Tweening.Plugins.Core;
using DG.Tweening.Plugins.Core.PathCore;
using DG.Tweening.Plugins.Options;
using UnityEngine;

#pragma warning disable 1591
namespace DG.Tweening
{
    /// <summary>
    /// Class that enables some shortcuts, like <code>transform.DOShortcut</code> instead of <code>transform.DOShortcutMethod</code> .
    /// </summary>
    public static class DOTweenProShortcuts
    {
        /// <summary>
        /// Creating a SpiralPlugin here runs once, before the first DOSpiral call in this class.
        /// </summary>
        static DOTweenProShortcuts()
        {
            new SpiralPlugin();
        }

        #region DOSpiral

        public static Tweener DOSpiral(this Transform target, float duration, Vector3? axis = null, SpiralMode mode = SpiralMode.Expand,
            float speed = 1, float frequency = 10, float depth = 0, bool snapping = false)
        {
            // A speed of zero, or within float tolerance of zero, becomes 1. A missing or zero
            // axis becomes Vector3.forward, so axis.Value below is never read from null.
            if (Mathf.Approximately(speed, 0)) speed = 1;
            if (axis == null || axis == Vector3.zero) axis = Vector3.forward;
            TweenerCore<Vector3, Vector3, SpiralOptions> t = DOTween.To(SpiralPlugin.Get(), () => target.localPosition, x => target.localPosition = x, axis.Value, duration).SetTarget(target);
            t.plugOptions.mode = mode;
            t.plugOptions.speed = speed;
            t.plugOptions.frequency = frequency;
            t.plugOptions.depth = depth;
            t.plugOptions.snapping = snapping;
            return t;
        }

        public static Tweener DOSpiral(this Rigidbody target, float duration, Vector3? axis = null, SpiralMode mode = SpiralMode.Expand,
            float speed = 1, float frequency = 10, float depth = 0, bool snapping = false)
        {
            if (Mathf.Approximately(speed, 0)) speed = 1;
            if (axis == null || axis == Vector3.zero) axis = Vector3.forward;
            // Unlike the Transform overload, this reads the world position and writes through
            // MovePosition instead of assigning the position.
            TweenerCore<Vector3, Vector3, SpiralOptions> t = DOTween.To(SpiralPlugin.Get(), () => target.position, target.MovePosition, axis.Value, duration).SetTarget(target);
            t.plugOptions.mode = mode;
            t.plugOptions.speed = speed;
            t.plugOptions.frequency = frequency;
            t.plugOptions.depth = depth;
            t.plugOptions.snapping = snapping;
            return t;
        }

        #endregion
    }
}
