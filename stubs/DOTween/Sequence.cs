// Stand-in for DG.Tweening.Sequence (DOTween): a timeline of nested tweens, intervals and callbacks played as one tween.
using System;
using System.Collections.Generic;

namespace DG.Tweening
{
    public sealed class Sequence : Tween
    {
        private sealed class Item
        {
            public float At;
            public Tween Tween;
            public TweenCallback Callback;
        }

        private readonly List<Item> _items = new List<Item>();
        internal float _lastAt;
        private bool _zeroFired;

        internal Sequence()
        {
            _ease = Ease.Linear;
        }

        /// <summary>Places a tween (its delay included) or a callback at time at; the tween is then driven by this sequence only.</summary>
        internal void Add(float at, Tween tween, TweenCallback callback)
        {
            // This stub adds the tween with no checks, unlike DOTween, which refuses to add a
            // killed tween or one already inside a sequence.
            _items.Add(new Item { At = at, Tween = tween, Callback = callback });
            _lastAt = at;
            float end = at;
            if (tween != null)
            {
                tween._nested = true;
                TweenEngine.Tweens.Remove(tween);
                end += tween._delay + tween.FullDuration;
            }
            _duration = Math.Max(_duration, end);
        }

        internal override void Apply(float from, float to, bool forward)
        {
            int fromLoop, toLoop;
            float a, b;
            Split(from, out fromLoop, out a);
            Split(to, out toLoop, out b);
            while (forward && fromLoop < toLoop && _active)
            {
                Cycle(fromLoop++, a, _duration, true);
                a = 0f;
                _zeroFired = false;
                if (_loopType != LoopType.Yoyo)
                    RewindValues();
            }
            while (!forward && fromLoop > toLoop && _active)
            {
                Cycle(fromLoop--, a, 0f, false);
                a = _duration;
            }
            if (_active)
                Cycle(fromLoop, a, b, forward);
        }

        /// <summary>Plays one loop from a to b: Yoyo's odd loops run the timeline backwards; the ease bends the time.</summary>
        private void Cycle(int loop, float a, float b, bool forward)
        {
            if (_loopType == LoopType.Yoyo && loop % 2 == 1)
            {
                a = _duration - a;
                b = _duration - b;
                forward = !forward;
            }
            if (_duration > 0f)
            {
                a = Math.Max(0f, Math.Min(1f, Evaluate(_ease, a / _duration))) * _duration;
                b = Math.Max(0f, Math.Min(1f, Evaluate(_ease, b / _duration))) * _duration;
            }
            if (forward)
            {
                // Callbacks fire once as the time passes them going forward; those at 0 when a loop begins.
                bool zero = a == 0f && !_zeroFired;
                _zeroFired |= zero;
                for (int i = 0; i < _items.Count && _active; i++)
                {
                    Item item = _items[i];
                    if (item.Callback != null)
                    {
                        if ((item.At > a || zero && item.At == 0f) && item.At <= b)
                            item.Callback();
                        continue;
                    }
                    float start = item.At + item.Tween._delay;
                    if (item.Tween._active && b >= start && a <= start + item.Tween.FullDuration)
                        item.Tween.Render(Math.Min(b - start, item.Tween.FullDuration), true);
                }
            }
            else
            {
                for (int i = _items.Count - 1; i >= 0 && _active; i--)
                {
                    Tween tween = _items[i].Tween;
                    float start = tween == null ? 0f : _items[i].At + tween._delay;
                    if (tween != null && tween._active && a >= start && b <= start + tween.FullDuration)
                        tween.Render(Math.Max(b - start, 0f), false);
                }
            }
        }

        internal override void RewindValues()
        {
            _zeroFired = false;
            for (int i = _items.Count - 1; i >= 0; i--)
            {
                if (_items[i].Tween != null && _items[i].Tween._startupDone)
                    _items[i].Tween.Rewind();
            }
        }

        internal override void Die()
        {
            base.Die();
            foreach (Item item in _items)
            {
                if (item.Tween != null)
                    item.Tween.Die();
            }
        }
    }
}
