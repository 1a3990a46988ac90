// Stand-in for DG.Tweening.Tween (DOTween): what every tween shares: timing, loops, ease, callbacks and play state.
using System;

namespace DG.Tweening
{
    public abstract class Tween
    {
        /// <summary>
        /// The overshoot of InBack and OutBack is fixed here at DOTween's default of 1.70158.
        /// DOTween also lets a tween set its own overshoot through SetEase.
        /// </summary>
        private const float Back = 1.70158f;

        public TweenCallback onComplete;
        public TweenCallback onRewind;

        internal TweenCallback _onStart;
        internal TweenCallback _onUpdate;
        internal TweenCallback _onKill;
        internal object _target;
        internal float _duration;
        internal float _delay;
        internal float _elapsedDelay;
        internal float _position;
        internal int _loops = 1;
        internal LoopType _loopType;
        internal Ease _ease = Ease.OutQuad;
        internal bool _autoKill = true;
        internal bool _independentUpdate;
        internal bool _active = true;
        internal bool _playing = true;
        internal bool _backwards;
        internal bool _nested;
        internal bool _startupDone;
        internal bool _complete;
        internal bool _rewound = true;
        private bool _playedOnce;

        protected Tween()
        {
            TweenEngine.Tweens.Add(this);
        }

        /// <summary>Delay excluded, loops included; infinite loops never end.</summary>
        internal float FullDuration
        {
            get { return _loops < 0 ? float.PositiveInfinity : _duration * _loops; }
        }

        /// <summary>Reads the start values, once, the first time the tween is placed.</summary>
        internal virtual void Startup()
        {
        }

        /// <summary>Shows the tween at position to, having come from position from.</summary>
        internal abstract void Apply(float from, float to, bool forward);

        /// <summary>Puts the values back at the start without callbacks.</summary>
        internal abstract void RewindValues();

        /// <summary>Splits a position into its loop and the time inside that loop; a loop's end belongs to it.</summary>
        internal void Split(float position, out int loop, out float local)
        {
            loop = _duration > 0f ? (int)(position / _duration) : 0;
            if (_loops > 0 && loop >= _loops)
                loop = _loops - 1;
            local = position - loop * _duration;
            if (loop > 0 && local <= 0f)
            {
                loop--;
                local = _duration;
            }
            local = Math.Max(0f, Math.Min(local, _duration));
        }

        /// <summary>Places the tween (a sequence places it inside its timeline) and fires its callbacks.</summary>
        internal void Render(float to, bool forward)
        {
            if (!_startupDone)
            {
                _startupDone = true;
                Startup();
            }
            float from = _position;
            _position = to;
            Apply(from, to, forward);
            if (_active && _onUpdate != null)
                _onUpdate();
            if (!_active)
                return;
            if (to < FullDuration)
                _complete = false;
            if (to > 0f)
                _rewound = false;
            if (forward && to >= FullDuration && !_complete)
            {
                _complete = true;
                if (onComplete != null)
                    onComplete();
            }
            else if (!forward && to <= 0f && !_rewound)
            {
                _rewound = true;
                if (onRewind != null)
                    onRewind();
            }
        }

        /// <summary>Moves a top-level tween; at its end it stops, and going forward it is killed unless auto-kill is off.</summary>
        internal void MoveTo(float to, bool forward)
        {
            if (!_active)
                return;
            to = Math.Max(0f, Math.Min(to, FullDuration));
            Render(to, forward);
            if (forward ? to >= FullDuration : to <= 0f)
            {
                _playing = false;
                if (forward && _autoKill)
                    Die();
            }
        }

        /// <summary>One frame of play: the delay first (forward only), then the move.</summary>
        internal void Advance(float deltaTime)
        {
            if (!_backwards && _elapsedDelay < _delay)
            {
                _elapsedDelay += deltaTime;
                if (_elapsedDelay < _delay)
                    return;
                deltaTime = _elapsedDelay - _delay;
                _elapsedDelay = _delay;
            }
            if (!_backwards && !_playedOnce)
            {
                _playedOnce = true;
                if (_onStart != null)
                    _onStart();
            }
            MoveTo(_position + (_backwards ? -deltaTime : deltaTime), !_backwards);
        }

        internal void Rewind()
        {
            if (!_active)
                return;
            if (!_startupDone)
            {
                _startupDone = true;
                Startup();
            }
            _position = 0f;
            _complete = false;
            _rewound = true;
            RewindValues();
        }

        internal virtual void Die()
        {
            if (!_active)
                return;
            _active = false;
            _playing = false;
            if (_onKill != null)
                _onKill();
        }

        internal static float Evaluate(Ease ease, float t)
        {
            switch (ease)
            {
                case Ease.Linear:
                    return t;
                case Ease.InSine:
                    return 1f - (float)Math.Cos(t * Math.PI / 2);
                case Ease.OutSine:
                    return (float)Math.Sin(t * Math.PI / 2);
                case Ease.InCubic:
                    return t * t * t;
                case Ease.OutCubic:
                    t -= 1f;
                    return t * t * t + 1f;
                case Ease.InBack:
                    return t * t * ((Back + 1f) * t - Back);
                case Ease.OutBack:
                    t -= 1f;
                    return t * t * ((Back + 1f) * t + Back) + 1f;
                case Ease.OutBounce:
                    if (t < 1f / 2.75f)
                        return Bounce(t, 0f);
                    if (t < 2f / 2.75f)
                        return Bounce(t - 1.5f / 2.75f, 0.75f);
                    if (t < 2.5f / 2.75f)
                        return Bounce(t - 2.25f / 2.75f, 0.9375f);
                    return Bounce(t - 2.625f / 2.75f, 0.984375f);
                default: // OutQuad, the default ease
                    return t * (2f - t);
            }
        }

        private static float Bounce(float t, float top)
        {
            return 7.5625f * t * t + top;
        }
    }
}
