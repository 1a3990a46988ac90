// Stand-in for UnityEngine.MonoBehaviour (Unity engine): a script component that receives the engine's messages and runs coroutines.
using System.Collections;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool _awoken;
        internal bool _enableSent;
        internal bool _started;
        internal bool _pauseSent;

        /// <summary>Runs the routine to its first yield now, then on in the frame's phases while the
        /// object stays active; null (with an error) on an inactive object.</summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return null;
            }
            return EngineLoop.StartCoroutine(this, routine);
        }

        /// <summary>Awake the first time, then OnEnable if enabled and still active.</summary>
        internal void Activate()
        {
            if (!_awoken)
            {
                _awoken = true;
                EngineLoop.Send(this, "Awake");
            }
            if (enabled && !_enableSent && !_destroyed && gameObject.activeInHierarchy)
            {
                _enableSent = true;
                EngineLoop.Send(this, "OnEnable");
            }
        }

        /// <summary>OnDisable if OnEnable was sent; a deactivated object's coroutines stop.</summary>
        internal void Deactivate(bool stopCoroutines)
        {
            if (stopCoroutines)
                EngineLoop.StopCoroutines(this);
            if (_enableSent)
            {
                _enableSent = false;
                EngineLoop.Send(this, "OnDisable");
            }
        }

        internal override void DestroyNow()
        {
            if (_destroyed)
                return;
            Deactivate(true);
            if (_awoken)
                EngineLoop.Send(this, "OnDestroy");
            base.DestroyNow();
        }
    }
}
