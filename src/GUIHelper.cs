/*
 * Wraps Unity GUILayout calls so a caller passes an Action that draws controls inside a preset
 * arrangement: a screen corner, a packed row or column, a collapsible section, or a panel revealed
 * by a double tap. Each helper opens and closes its own Begin/End groups around the callback, so
 * the callback only has to keep its own groups balanced.
 */
using UnityEngine;
using System;

public static class GUIHelper {
    static readonly GUILayoutOption ToggleWidth = GUILayout.Width(32);
    static readonly GUILayoutOption ToggleHeight = GUILayout.Height(32);

    static double _lastTime;

    /// <summary>
    /// The trailing FlexibleSpace pushes the column against the left edge of a full-screen area
    /// that is offset by the padding.
    /// </summary>
    public static void LayoutTopLeft(float paddingTop, float paddingLeft, Action callback) {
        GUILayout.BeginArea(new Rect(paddingLeft, paddingTop, Screen.width, Screen.height));
        GUILayout.BeginHorizontal();
        GUILayout.BeginVertical();
        callback();
        GUILayout.EndVertical();
        GUILayout.FlexibleSpace();
        GUILayout.EndHorizontal();
        GUILayout.EndArea();
    }

    public static void LayoutTopLeft(Action callback) {
        LayoutTopLeft(10, 10, callback);
    }

    /// <summary>
    /// FlexibleSpace comes first here, which pushes the column to the right, and Space keeps it
    /// paddingRight pixels from the edge.
    /// </summary>
    public static void LayoutTopRight(float paddingTop, float paddingRight, Action callback) {
        GUILayout.BeginArea(new Rect(0, paddingTop, Screen.width, Screen.height));
        GUILayout.BeginHorizontal();
        GUILayout.FlexibleSpace();
        GUILayout.BeginVertical();
        callback();
        GUILayout.EndVertical();
        GUILayout.Space(paddingRight);
        GUILayout.EndHorizontal();
        GUILayout.EndArea();
    }

    public static void LayoutTopRight(Action callback) {
        LayoutTopRight(10, 10, callback);
    }

    public static void LayoutHorizontal(Action callback) {
        GUILayout.BeginHorizontal();
        callback();
        GUILayout.FlexibleSpace();
        GUILayout.EndHorizontal();
    }

    public static void LayoutVertical(Action callback) {
        GUILayout.BeginHorizontal();
        GUILayout.BeginVertical();
        callback();
        GUILayout.FlexibleSpace();
        GUILayout.EndVertical();
        GUILayout.FlexibleSpace();
        GUILayout.EndHorizontal();
    }

    /// <summary>
    /// Every caller of this overload shares the static _lastTime and a 200 by 200 hit area at the
    /// screen origin.
    /// </summary>
    public static void ToggleDebug(ref bool show, Action callback) {
        ToggleDebug(new Rect(0, 0, 200, 200), ref _lastTime, ref show, callback);
    }

    /// <summary>
    /// While hidden, an invisible button times taps: taps at 10.0 and 10.2 seconds differ by 0.2,
    /// under 0.35, so show turns true, while a slower tap only restarts the timer. Once shown, no
    /// button is drawn, so only the caller can hide it again.
    /// </summary>
    public static void ToggleDebug(Rect rect, ref double lastTime, ref bool show, Action callback) {
        if(!show) {
            if(GUI.Button(rect, string.Empty, GUIStyle.none)) {
                double nowTime = DateTime.Now.TimeOfDay.TotalSeconds;
                double timeDiff = nowTime - lastTime;
                if(timeDiff < 0.35) {
                    lastTime = 0;
                    show = !show;
                } else {
                    lastTime = nowTime;
                }
            }
        }
        if(show) {
            callback();
        }
    }

    /// <summary>
    /// The button label shows the current state and clicking it flips isShow; the callback's
    /// content is indented 20 pixels under the header.
    /// </summary>
    public static void Toggle(string label, ref bool isShow, Action callback) {
        GUILayout.BeginHorizontal();
        GUILayout.Label(label);
        if(GUILayout.Button(isShow ? "^" : "v", ToggleWidth, ToggleHeight)) {
            isShow = !isShow;
        }
        GUILayout.FlexibleSpace();
        GUILayout.EndHorizontal();

        if(isShow) {
            GUILayout.BeginHorizontal();
            GUILayout.Space(20);
            GUILayout.BeginVertical();
            callback();
            GUILayout.EndVertical();
            GUILayout.FlexibleSpace();
            GUILayout.EndHorizontal();
        }
    }

    public static void Line() {
        GUILayout.Label(string.Empty, GUI.skin.horizontalScrollbar);
    }
}
