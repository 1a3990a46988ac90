/*
 * Scales a target RectTransform uniformly to match a scaler's height, its width, or the smaller of
 * both ratios, then moves the target to the scaler's position. This runs once, at the end of the
 * first frame after Awake, so both rects reflect that frame's layout.
 */
using System.Collections;
using UnityEngine;

public class RectTransformScaler : MonoBehaviour
{
    public enum Mode { FitHeight, FitWidth, FitWidthAndHeight }
    [SerializeField]
    private RectTransform _scaler;
    [SerializeField]
    private RectTransform _target = null;
    [SerializeField]
    private Mode _mode = Mode.FitHeight;

    private void Awake()
    {
        StartCoroutine(IEStart());
    }

    private void ScaleRectTransform()
    {
        float scale = 1f;
        float scalerH = _scaler.rect.height;
        float targetH = _target.rect.height;
        float ratioH = scalerH / targetH;
        float scalerW = _scaler.rect.width;
        float targetW = _target.rect.width;
        float ratioW = scalerW / targetW;
        switch (_mode)
        {
            case Mode.FitWidthAndHeight:
                // Example: a scaler of 1080x1920 and a target of 540x1200 give ratios of 1.6
                // (height) and 2 (width), so 1.6 is used and the target fits both ways.
                scale = Mathf.Min(ratioH, ratioW);
                break;
            case Mode.FitHeight:
                scale = ratioH;
                break;
            case Mode.FitWidth:
                scale = ratioW;
                break;
        }
        _target.SetScaleXY(scale);
        _target.position = _scaler.position;
    }

    private IEnumerator IEStart()
    {
        yield return new WaitForEndOfFrame();
        ScaleRectTransform();
    }
}
