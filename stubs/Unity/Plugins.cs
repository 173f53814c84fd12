// Stand-ins for the plug-ins the game uses, written from the game's calls: LeanTween's extension
// methods (values really move over game time, the completion runs at the end), a plain web view in
// UniWebView's shape (loads a URL or HTML over real HTTP, raises page finished or error, takes a page
// message or a content process end, closes), EasyUI's PickerWheel (turns for a few seconds of game
// time and lands on the piece at index) and DOTween's namespace (nothing in it is called).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Net.Http;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Networking;

public class LTDescr
{
    public float delay;
    internal float start, duration;
    internal Func<float, float> ease = t => t;
    internal Action<float> apply;
    internal Action onComplete;
    internal UnityEngine.Object target;

    public LTDescr setEaseInExpo() { ease = t => t == 0 ? 0 : (float)Math.Pow(2, 10 * (t - 1)); return this; }
    public LTDescr setEaseOutExpo() { ease = t => t == 1 ? 1 : 1 - (float)Math.Pow(2, -10 * t); return this; }
    public LTDescr setEaseOutBack() { ease = t => { float s = 1.70158f; t -= 1; return t * t * ((s + 1) * t + s) + 1; }; return this; }
    public LTDescr setEaseInBack() { ease = t => { float s = 1.70158f; return t * t * ((s + 1) * t - s); }; return this; }
    public LTDescr setOnComplete(Action onComplete) { this.onComplete = onComplete; return this; }

    internal void Tick(float now)
    {
        if (target == null) { Engine.tweens.Remove(Tick); return; }
        float t = duration <= 0 ? 1 : Mathf.Clamp01((now - start - delay) / duration);
        if (now < start + delay) return;
        apply(ease(t));
        if (t < 1) return;
        Engine.tweens.Remove(Tick);
        onComplete?.Invoke();
    }

    internal static LTDescr Start(UnityEngine.Object target, float duration, Action<float> apply)
    {
        var d = new LTDescr { target = target, start = Time.time, duration = duration, apply = apply };
        Engine.tweens.Add(d.Tick);
        return d;
    }
}

public static class LeanTweenExtensions
{
    public static LTDescr LeanAlpha(this CanvasGroup group, float to, float time)
    {
        float from = group.alpha;
        return LTDescr.Start(group, time, t => group.alpha = from + (to - from) * t);
    }

    static LTDescr Move(Transform tr, Func<Vector3> from, Func<Vector3, float, Vector3> at, float time, bool local)
    {
        Vector3 start = default;
        bool begun = false;
        return LTDescr.Start(tr, time, t =>
        {
            if (!begun) { start = from(); begun = true; }
            if (local) tr.localPosition = at(start, t); else tr.position = at(start, t);
        });
    }

    public static LTDescr LeanMove(this Transform tr, Vector3 to, float time) =>
        Move(tr, () => tr.position, (s, t) => Vector3.Lerp(s, to, t), time, false);
    public static LTDescr LeanMove(this GameObject go, Vector3 to, float time) => go.transform.LeanMove(to, time);
    public static LTDescr LeanMoveX(this GameObject go, float to, float time) =>
        Move(go.transform, () => go.transform.position, (s, t) => new Vector3(s.x + (to - s.x) * t, s.y, s.z), time, false);
    public static LTDescr LeanMoveLocalY(this Transform tr, float to, float time) =>
        Move(tr, () => tr.localPosition, (s, t) => new Vector3(s.x, s.y + (to - s.y) * t, s.z), time, true);
    public static LTDescr LeanScale(this Transform tr, Vector3 to, float time)
    {
        Vector3 from = tr.localScale;
        return LTDescr.Start(tr, time, t => tr.localScale = Vector3.Lerp(from, to, t));
    }
}

public enum UniWebViewTransitionEdge { None, Top, Left, Bottom, Right }

public class UniWebViewMessage
{
    public string RawMessage { get; }
    public string Path { get; }

    /// <summary>A page message such as "uniwebview://close?x=1": Path is "close".</summary>
    public UniWebViewMessage(string raw)
    {
        RawMessage = raw;
        int colon = raw.IndexOf("://", StringComparison.Ordinal);
        string rest = colon < 0 ? raw : raw.Substring(colon + 3);
        int q = rest.IndexOf('?');
        Path = Uri.UnescapeDataString(q < 0 ? rest : rest.Substring(0, q)).TrimEnd('/');
    }
}

/// <summary>Lives on its own child object, as the plug-in's native listener does.</summary>
public class UniWebViewNativeListener : MonoBehaviour { }

public class UniWebView : MonoBehaviour
{
    public delegate bool ShouldCloseDelegate(UniWebView webView);
    public delegate void PageFinishedDelegate(UniWebView webView, int statusCode, string url);
    public delegate void PageErrorReceivedDelegate(UniWebView webView, int errorCode, string errorMessage);
    public delegate void WebContentProcessTerminatedDelegate(UniWebView webView);
    public delegate void MessageReceivedDelegate(UniWebView webView, UniWebViewMessage message);

    public event ShouldCloseDelegate OnShouldClose;
    public event PageFinishedDelegate OnPageFinished;
    public event PageErrorReceivedDelegate OnPageErrorReceived;
    public event WebContentProcessTerminatedDelegate OnWebContentProcessTerminated;
    public event MessageReceivedDelegate OnMessageReceived;

    public Rect Frame;
    public RectTransform ReferenceRectTransform;
    public Color BackgroundColor;

    void Awake()
    {
        var listener = new GameObject("UniWebViewNativeListener");
        listener.transform.SetParent(transform);
        listener.AddComponent<UniWebViewNativeListener>();
    }

    /// <summary>
    /// Does nothing in this stub; the real plug-in passes the setting to its native web view.
    /// </summary>
    public void SetBouncesEnabled(bool enabled) { }
    /// <summary>
    /// Shows nothing and runs the completion handler at once, with no fade or edge transition, and
    /// always returns true; the real plug-in shows a native view and, when asked, animates it
    /// before completing.
    /// </summary>
    public bool Show(bool fade = false, UniWebViewTransitionEdge edge = UniWebViewTransitionEdge.None, float duration = 0.4f, Action completionHandler = null)
    {
        completionHandler?.Invoke();
        return true;
    }

    public void Load(string url, bool skipEncoding = false, string readAccessURL = null)
    {
        // Only the HTTP answer is used and no page is rendered, unlike the plug-in, which renders
        // the page in a native view; a failed request reports error code -1 with the exception's
        // message.
        Http.Send(new HttpRequestMessage(HttpMethod.Get, Http.Route(url)), (response, body, failure) =>
        {
            if (this == null) return;
            if (failure != null) OnPageErrorReceived?.Invoke(this, -1, failure.Message);
            else if (response.IsSuccessStatusCode) OnPageFinished?.Invoke(this, (int)response.StatusCode, url);
            else OnPageErrorReceived?.Invoke(this, (int)response.StatusCode, response.ReasonPhrase);
        });
    }

    /// <summary>
    /// The HTML string and base URL are ignored and nothing is rendered; the page is always
    /// reported finished with 200 and about:blank, whereas the real plug-in renders the given HTML.
    /// </summary>
    public void LoadHTMLString(string htmlString, string baseUrl, bool skipEncoding = false)
    {
        Invoke(nameof(HtmlLoaded), 0f);
    }
    void HtmlLoaded() => OnPageFinished?.Invoke(this, 200, "about:blank");

    /// <summary>
    /// Stop, CleanCache and ClearCookies do nothing in this stub; the real ones act on the native
    /// view and its stored data.
    /// </summary>
    public void Stop() { }
    public void CleanCache() { }
    public static void ClearCookies() { }

    /// <summary>The page sends a message such as "uniwebview://close".</summary>
    public void ReceiveMessage(string raw) => OnMessageReceived?.Invoke(this, new UniWebViewMessage(raw));
    /// <summary>The web content process ends.</summary>
    public void TerminateContentProcess() => OnWebContentProcessTerminated?.Invoke(this);
    /// <summary>The view asks to close (a back gesture or the close button).</summary>
    public void RequestClose()
    {
        if (OnShouldClose == null || OnShouldClose(this)) Destroy(this);
    }
}

namespace EasyUI.PickerWheelUI
{
    [Serializable]
    public class WheelPiece
    {
        public int Amount;
    }

    public class PickerWheel : MonoBehaviour
    {
        public List<WheelPiece> wheelPieces = new List<WheelPiece>();
        public int index;
        public float spinDuration = 4f;
        bool spinning;
        UnityAction onSpinStart;
        UnityAction<WheelPiece> onSpinEnd;

        public void OnSpinStart(UnityAction action) => onSpinStart = action;
        public void OnSpinEnd(UnityAction<WheelPiece> action) => onSpinEnd = action;

        /// <summary>
        /// Lands on the public index without checking it against the piece count; the real
        /// PickerWheel picks the piece itself at random, weighted by each piece's chance.
        /// </summary>
        public void Spin()
        {
            if (spinning || wheelPieces.Count == 0) return;
            spinning = true;
            onSpinStart?.Invoke();
            float pieceAngle = 360f / wheelPieces.Count;
            float from = transform.localEulerAngles.z;
            float to = 360f * 8 + index * pieceAngle;
            LTDescr.Start(transform, spinDuration, t => transform.localEulerAngles = new Vector3(0, 0, from + (to - from) * t))
                .setEaseOutExpo().setOnComplete(() =>
                {
                    spinning = false;
                    onSpinEnd?.Invoke(wheelPieces[index]);
                });
        }
    }
}

namespace DG.Tweening
{
    /// <summary>Only the namespace is used by the game.</summary>
    public static class DOTween { }
}
