using System;
using System.Collections.Generic;
using System.Globalization;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shared helpers called as extension methods on Unity, DOTween and BCL types.
/// </summary>
public static class ExtensionMethods
{
    #region GameObject
    public static GameObject Create(this GameObject prefab)
    {
        return UnityEngine.Object.Instantiate(prefab);
    }

    public static GameObject Create(this GameObject prefab, Vector3 position)
    {
        return UnityEngine.Object.Instantiate(prefab, position, prefab.transform.rotation);
    }

    /// <summary>
    /// Places the copy at a world position under parent; a null parent leaves it at the root.
    /// </summary>
    public static GameObject Create(this GameObject prefab, Transform parent, Vector3 position)
    {
        return UnityEngine.Object.Instantiate(prefab, position, prefab.transform.rotation, parent);
    }

    /// <summary>
    /// The copy keeps the prefab's local placement under parent. With autoDestroy it also gets an
    /// AutoDestroy, for effects that do not remove themselves.
    /// </summary>
    public static GameObject Create(this GameObject prefab, Transform parent, bool autoDestroy = false)
    {
        var go = UnityEngine.Object.Instantiate(prefab, parent);
        if (autoDestroy)
        {
            go.AddComponent<AutoDestroy>();
        }
        return go;
    }

    public static GameObject Create(this GameObject prefab, Canvas canvas)
    {
        return prefab.Create(canvas.transform);
    }

    /// <summary>
    /// Creates the copy under parent at its local origin.
    /// </summary>
    public static GameObject CreateLocal(this GameObject prefab, Transform parent)
    {
        var go = UnityEngine.Object.Instantiate(prefab, parent);
        go.transform.localPosition = Vector3.zero;
        return go;
    }

    /// <summary>
    /// UI copies keep their anchors and anchored position relative to parent.
    /// </summary>
    public static GameObject CreateUI(this GameObject prefab, Transform parent)
    {
        return UnityEngine.Object.Instantiate(prefab, parent, false);
    }

    public static GameObject CreateUI(this GameObject prefab, Canvas canvas)
    {
        return prefab.CreateUI(canvas.transform);
    }

    /// <summary>
    /// Creates the copy under parent at the prefab's own local position.
    /// </summary>
    public static GameObject CreateWithLocalPosition(this GameObject prefab, Transform parent)
    {
        var go = UnityEngine.Object.Instantiate(prefab, parent);
        go.transform.localPosition = prefab.transform.localPosition;
        return go;
    }

    /// <summary>
    /// Creates the copy beside sibling (same parent) at sibling's position plus offset, the prefab's
    /// own position when offset is null; flipX mirrors the offset and the copy.
    /// </summary>
    public static GameObject CreateSibling(this GameObject prefab, Transform sibling, Vector3? offset, bool flipX)
    {
        var go = UnityEngine.Object.Instantiate(prefab, sibling.parent);
        var delta = offset ?? prefab.transform.localPosition;
        if (flipX)
        {
            delta.x = -delta.x;
            go.transform.SetFlipX(true);
        }
        go.transform.position = sibling.position + delta;
        return go;
    }

    /// <summary>
    /// A DOTween delayed call targeted at the object, so KillTweens cancels it.
    /// </summary>
    public static Tween DelayCall(this GameObject go, float delay, TweenCallback callback, bool ignoreTimeScale = false)
    {
        return DOVirtual.DelayedCall(delay, callback, ignoreTimeScale).SetTarget(go);
    }

    public static void KillTweens(this GameObject go)
    {
        DOTween.Kill(go);
        DOTween.Kill(go.transform);
    }

    /// <summary>
    /// Runs the action on the object's ActionRunner and calls onFinished once it is done.
    /// </summary>
    public static void PlayAction(this GameObject go, BaseAction action, Action onFinished = null, bool ignoreTimeScale = false)
    {
        go.GetOrAddComponent<ActionRunner>().Play(action, onFinished, ignoreTimeScale);
    }

    public static T GetOrAddComponent<T>(this GameObject go) where T : Component
    {
        var component = go.GetComponent<T>();
        if (component == null)
        {
            component = go.AddComponent<T>();
        }
        return component;
    }

    public static bool HasComponent<T>(this GameObject go) where T : Component
    {
        return go.GetComponent<T>() != null;
    }

    public static void RemoveComponent<T>(this GameObject go) where T : Component
    {
        var component = go.GetComponent<T>();
        if (component != null)
        {
            UnityEngine.Object.Destroy(component);
        }
    }

    /// <summary>
    /// A prefab asset belongs to no loaded scene.
    /// </summary>
    public static bool IsPrefab(this GameObject go)
    {
        return !go.scene.IsValid();
    }

    /// <summary>
    /// True when other is go itself or anywhere below it.
    /// </summary>
    public static bool Contains(this GameObject go, GameObject other)
    {
        for (var t = other.transform; t != null; t = t.parent)
        {
            if (t == go.transform)
            {
                return true;
            }
        }
        return false;
    }

    public static void SetShow(this GameObject go, bool show)
    {
        go.SetActive(show);
    }

    public static void SetShow(this Component component, bool show)
    {
        component.gameObject.SetActive(show);
    }

    public static void SetAlpha(this GameObject go, float alpha)
    {
        go.GetComponent<Graphic>().SetAlpha(alpha);
    }
    #endregion

    #region Transform
    public static void SetPositionX(this Transform transform, float x)
    {
        var position = transform.position;
        position.x = x;
        transform.position = position;
    }

    public static void SetPositionY(this Transform transform, float y)
    {
        var position = transform.position;
        position.y = y;
        transform.position = position;
    }

    public static void SetPositionXY(this Transform transform, float x, float y)
    {
        transform.position = new Vector3(x, y, transform.position.z);
    }

    public static void SetLocalPositionX(this Transform transform, float x)
    {
        var position = transform.localPosition;
        position.x = x;
        transform.localPosition = position;
    }

    public static void SetLocalPositionY(this Transform transform, float y)
    {
        var position = transform.localPosition;
        position.y = y;
        transform.localPosition = position;
    }

    public static void SetLocalPositionXY(this Transform transform, float x, float y)
    {
        transform.localPosition = new Vector3(x, y, transform.localPosition.z);
    }

    public static void SetScaleX(this Transform transform, float x)
    {
        var scale = transform.localScale;
        scale.x = x;
        transform.localScale = scale;
    }

    public static void SetScaleY(this Transform transform, float y)
    {
        var scale = transform.localScale;
        scale.y = y;
        transform.localScale = scale;
    }

    public static void SetScaleXY(this Transform transform, float scale)
    {
        transform.SetScaleXY(scale, scale);
    }

    public static void SetScaleXY(this Transform transform, float x, float y)
    {
        transform.localScale = new Vector3(x, y, transform.localScale.z);
    }

    public static void TranslateX(this Transform transform, float x)
    {
        transform.SetPositionX(transform.position.x + x);
    }

    public static void TranslateY(this Transform transform, float y)
    {
        transform.SetPositionY(transform.position.y + y);
    }

    public static void TranslateXY(this Transform transform, float x, float y)
    {
        var position = transform.position;
        transform.SetPositionXY(position.x + x, position.y + y);
    }

    public static void TranslateLocalX(this Transform transform, float x)
    {
        transform.SetLocalPositionX(transform.localPosition.x + x);
    }

    /// <summary>
    /// Facing is the sign of localScale.x: negative when flipped (facing left).
    /// </summary>
    public static void SetFlipX(this Transform transform, bool flip)
    {
        var x = Mathf.Abs(transform.localScale.x);
        transform.SetScaleX(flip ? -x : x);
    }

    public static void SetDirection(this Transform transform, HDirection direction)
    {
        transform.SetFlipX(direction.IsLeft());
    }

    public static void SetActiveChildren(this Transform transform, bool active)
    {
        for (var i = 0; i < transform.childCount; i++)
        {
            transform.GetChild(i).gameObject.SetActive(active);
        }
    }

    public static void DestroyChildren(this Transform transform)
    {
        for (var i = transform.childCount - 1; i >= 0; i--)
        {
            UnityEngine.Object.Destroy(transform.GetChild(i).gameObject);
        }
    }

    /// <summary>
    /// The first child with that name; recursive searches each child's subtree after the direct
    /// children. Null when none matches.
    /// </summary>
    public static Transform GetChild(this Transform transform, string name, bool recursive)
    {
        for (var i = 0; i < transform.childCount; i++)
        {
            var child = transform.GetChild(i);
            if (child.name == name)
            {
                return child;
            }
        }
        if (recursive)
        {
            for (var i = 0; i < transform.childCount; i++)
            {
                var found = transform.GetChild(i).GetChild(name, true);
                if (found != null)
                {
                    return found;
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Moves transform to the sibling slot just before next.
    /// </summary>
    public static void SetPrevious(this Transform transform, Transform next)
    {
        var index = next.GetSiblingIndex();
        if (transform.GetSiblingIndex() < index)
        {
            index--;
        }
        transform.SetSiblingIndex(index);
    }

    /// <summary>
    /// Calls action on every T in transform and its children, inactive ones included.
    /// </summary>
    public static void TraverseComponentsInChildren<T>(this Transform transform, Action<T> action)
    {
        foreach (var component in transform.GetComponentsInChildren<T>(true))
        {
            action(component);
        }
    }
    #endregion

    #region RectTransform
    public static float GetTop(this RectTransform rect)
    {
        return rect.anchoredPosition.y + rect.sizeDelta.y * (1f - rect.pivot.y);
    }

    public static float GetUIWidth(this RectTransform rect, bool withScale)
    {
        return withScale ? rect.rect.width * rect.lossyScale.x : rect.rect.width;
    }

    public static void SetAnchoredPositionY(this RectTransform rect, float y)
    {
        rect.anchoredPosition = new Vector2(rect.anchoredPosition.x, y);
    }

    /// <summary>
    /// Anchors and pivots the rect at the parent's bottom-left corner, offset by left and bottom.
    /// </summary>
    public static void SetBottomLeft(this RectTransform rect, float left, float bottom)
    {
        rect.anchorMin = rect.anchorMax = rect.pivot = Vector2.zero;
        rect.anchoredPosition = new Vector2(left, bottom);
    }

    /// <summary>
    /// Anchors and pivots the rect at the parent's bottom-right corner; right is usually negative.
    /// </summary>
    public static void SetBottomRight(this RectTransform rect, float right, float bottom)
    {
        rect.anchorMin = rect.anchorMax = rect.pivot = new Vector2(1f, 0f);
        rect.anchoredPosition = new Vector2(right, bottom);
    }

    /// <summary>
    /// Grows the touch area past the rect's edges with a clear child Image named "Touch"; touches on
    /// it reach the rect's own handlers.
    /// </summary>
    public static void SetTouch(this RectTransform rect, float left, float top, float right, float bottom)
    {
        var touch = rect.Find("Touch") as RectTransform;
        if (touch == null)
        {
            var go = new GameObject("Touch");
            touch = go.AddComponent<RectTransform>();
            touch.SetParent(rect, false);
            go.AddComponent<Image>().color = Color.clear;
        }
        touch.anchorMin = Vector2.zero;
        touch.anchorMax = Vector2.one;
        touch.offsetMin = new Vector2(-left, -bottom);
        touch.offsetMax = new Vector2(right, top);
    }
    #endregion

    #region Rendering and math
    public static void SetAlpha(this Graphic graphic, float alpha)
    {
        var color = graphic.color;
        color.a = alpha;
        graphic.color = color;
    }

    public static void SetAlpha(this SpriteRenderer renderer, float alpha)
    {
        var color = renderer.color;
        color.a = alpha;
        renderer.color = color;
    }

    /// <summary>
    /// The scale that makes the renderer's sprite cover width x height world units.
    /// </summary>
    public static Vector3 GetScale(this SpriteRenderer renderer, float width, float height)
    {
        var size = renderer.sprite.bounds.size;
        return new Vector3(width / size.x, height / size.y, 1f);
    }

    /// <summary>
    /// Length in seconds of the controller's clip with that name, 0 when there is none.
    /// </summary>
    public static float GetLength(this Animator animator, string clipName)
    {
        var controller = animator.runtimeAnimatorController;
        if (controller != null)
        {
            foreach (var clip in controller.animationClips)
            {
                if (clip.name == clipName)
                {
                    return clip.length;
                }
            }
        }
        return 0f;
    }

    public static float GetDistance(this Vector3 from, Vector3 to)
    {
        return Vector3.Distance(from, to);
    }

    /// <summary>
    /// The z rotation that turns the x axis from this point toward target.
    /// </summary>
    public static Quaternion GetRotation(this Vector3 from, Vector3 target)
    {
        var delta = target - from;
        return Quaternion.Euler(0f, 0f, Mathf.Atan2(delta.y, delta.x) * Mathf.Rad2Deg);
    }

    /// <summary>
    /// A random offset between -value and value.
    /// </summary>
    public static float Variance(float value)
    {
        return UnityEngine.Random.Range(-value, value);
    }
    #endregion

    #region Tweens and delegates
    public static void SafeKill(this Tween tween)
    {
        if (tween != null)
        {
            tween.Kill();
        }
    }

    public static void SafeInvoke(this Callback callback)
    {
        if (callback != null)
        {
            callback();
        }
    }

    public static void SafeInvoke<T>(this Callback<T> callback, T arg)
    {
        if (callback != null)
        {
            callback(arg);
        }
    }

    public static void SafeInvoke(this Action action)
    {
        if (action != null)
        {
            action();
        }
    }
    #endregion

    #region Collections
    /// <summary>
    /// The element at index, or the default value when index is outside the array.
    /// </summary>
    public static T Get<T>(this T[] array, int index)
    {
        return index >= 0 && index < array.Length ? array[index] : default(T);
    }

    /// <summary>
    /// Fisher-Yates shuffle in place.
    /// </summary>
    public static void Shuffle<T>(this IList<T> list)
    {
        for (var i = list.Count - 1; i > 0; i--)
        {
            var j = UnityEngine.Random.Range(0, i + 1);
            var temp = list[i];
            list[i] = list[j];
            list[j] = temp;
        }
    }

    public static void AddIfNotExist<T>(this List<T> list, T item)
    {
        if (!list.Contains(item))
        {
            list.Add(item);
        }
    }

    public static T RemoveFirst<T>(this List<T> list)
    {
        var item = list[0];
        list.RemoveAt(0);
        return item;
    }

    public static void Add<T>(this List<T> list, params T[] items)
    {
        list.AddRange(items);
    }
    #endregion

    #region Numbers, strings and dates
    /// <summary>
    /// Seconds as hours:minutes:seconds, e.g. 3725 gives "01:02:05".
    /// </summary>
    public static string ToTimeString(this float seconds)
    {
        var time = TimeSpan.FromSeconds(seconds);
        return string.Format("{0:00}:{1:00}:{2:00}", (int)time.TotalHours, time.Minutes, time.Seconds);
    }

    /// <summary>
    /// A countdown text: "1h 2m" from an hour up, else "2m 5s".
    /// </summary>
    public static string ToShortTimeString(this float seconds)
    {
        var time = TimeSpan.FromSeconds(Mathf.Max(seconds, 0f));
        return time.TotalHours >= 1
            ? string.Format("{0}h {1}m", (int)time.TotalHours, time.Minutes)
            : string.Format("{0}m {1}s", time.Minutes, time.Seconds);
    }

    public static float ToDays(this float seconds)
    {
        return seconds / 86400f;
    }

    /// <summary>
    /// Groups thousands: 12500 gives "12,500".
    /// </summary>
    public static string ToPriceString(this int price)
    {
        return price.ToString("#,0", CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// The analytics value of a level: 3 gives "Lv3".
    /// </summary>
    public static string ToLevelString(this int level)
    {
        return "Lv" + level;
    }

    public static long ToLong(this string s, long defaultValue)
    {
        long value;
        return long.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out value) ? value : defaultValue;
    }

    public static bool IsEqualTo(this string s, string other)
    {
        return string.Equals(s, other);
    }

    public static KeyValueList GetKeyValues(this string s)
    {
        return JsonHelper.GetKeyValues(s);
    }

    /// <summary>
    /// The USD price of an IAP product id.
    /// </summary>
    public static float GetPrice(this string productId)
    {
        return SingletonScriptableObject<EconomicConfig>.Instance.GetPrice(productId);
    }

    /// <summary>
    /// Ticks with the kind in the top two bits, as one decimal number, so the save's ',' ':' '[' ']'
    /// never appear; ToDateTime reads it back exactly.
    /// </summary>
    public static string ToSaveString(this DateTime dateTime)
    {
        return (dateTime.Ticks | ((long)dateTime.Kind << 62)).ToString(CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// Null when s is not a ToSaveString value.
    /// </summary>
    public static DateTime? ToDateTime(this string s)
    {
        long value;
        if (!long.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out value))
        {
            return null;
        }
        return new DateTime(value & 0x3FFFFFFFFFFFFFFF, (DateTimeKind)((ulong)value >> 62));
    }

    public static float GetTotalSeconds(this DateTime dateTime, DateTime from)
    {
        return (float)(dateTime - from).TotalSeconds;
    }
    #endregion
}
