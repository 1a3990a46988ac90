// Stand-in for DOTween's update component: the engine loop advances the running tweens once a frame.
using System.Collections.Generic;

namespace DG.Tweening
{
    internal static class TweenEngine
    {
        /// <summary>The tweens not inside a sequence and not killed yet.</summary>
        internal static readonly List<Tween> Tweens = new List<Tween>();

        /// <summary>Called by EngineLoop in the tween phase of each frame.</summary>
        internal static void Update(float deltaTime, float unscaledDeltaTime)
        {
            foreach (Tween t in Tweens.ToArray())
            {
                if (!t._active || !t._playing || t._nested)
                    continue;
                try
                {
                    t.Advance(t._independentUpdate ? unscaledDeltaTime : deltaTime);
                }
                catch (System.Exception e)
                {
                    // A callback's exception is logged, as DOTween does, and the other tweens go on.
                    UnityEngine.Debug.LogError(e);
                }
            }
            Tweens.RemoveAll(t => !t._active);
        }
    }
}
