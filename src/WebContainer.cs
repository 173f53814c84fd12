using TalviRio.PriroTro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Hosts a UniWebView overlay for a URL or an HTML string and closes it from the back button, a
/// page message or a dead content process.
/// </summary>
public class WebContainer : MonoBehaviour
{
    public bool IsActive;
    public UniWebView webView;
    [SerializeField] public GameObject uniWebView; // Object inside a Panel to show UniWebView
    [SerializeField] public GameObject uniWebView_Parent; // Object with raycastTarget to block any ui interaction
    [SerializeField] public GameObject LoaderPanel; // Object with raycastTarget to block any ui interaction
    [SerializeField] private RectTransform rectTransform; // Panel that holds empty object for UniWebView
    [SerializeField] private Button btnBack;
    // Start is called before the first frame update
    void Start()
    {
        btnBack.onClick.AddListener(delegate
        {
            SoundManager.Instance.Click_Fun();
            UnityCloseButtonTapped();
        });
        btnBack.gameObject.SetActive(false);
    }

    public void ShowWebView(bool IsUri, string Uri, string html)
    {
        IsActive = true;
        CancelInvoke("IsActiveOff");
        uniWebView_Parent.SetActive(true);
        uniWebView.SetActive(true);
        // Each call adds a fresh UniWebView component, and UnityCloseButtonTapped destroys it
        // again.
        webView = uniWebView.AddComponent<UniWebView>();
        webView.Frame = new Rect(0, 0, Screen.width, Screen.height);
        // Ties the view's position and size to this panel instead of the full-screen frame.
        webView.ReferenceRectTransform = rectTransform;
        webView.BackgroundColor = Color.clear;
        webView.SetBouncesEnabled(false);

        webView.OnShouldClose += (view) =>
        {
            // Callbacks that arrive after the overlay is hidden do nothing, so the close steps run
            // only once.
            if (uniWebView_Parent.activeSelf)
            {
                UnityCloseButtonTapped();
            }

            // Return false to prevent the close operation. You can call `Destroy(view)` by yourself to close it.
            return true;
        };

        webView.OnPageFinished += (webView, statusCode, url) =>
        {
            if (uniWebView_Parent.activeSelf)
            {
                // Destroy any child object under the loader panel
                foreach (Transform child in LoaderPanel.transform)
                {
                    Destroy(child.gameObject);
                }
            }
        };

        // Clears the loader on failure too, so the indicator never stays up over a page that did
        // not load.
        webView.OnPageErrorReceived += (webView, statusCode, url) =>
        {
            if (uniWebView_Parent.activeSelf)
            {
                // Destroy any child object under the loader panel
                foreach (Transform child in LoaderPanel.transform)
                {
                    Destroy(child.gameObject);
                }
            }
        };

        webView.OnWebContentProcessTerminated += (webview) =>
        {
            if (uniWebView_Parent.activeSelf)
            {
                UnityCloseButtonTapped();
            }
        };
        webView.OnMessageReceived += (view, message) =>
        {
            if (message.Path != null && message.Path.Length > 0)
            {
                // Both "close" and "close_webview" close the overlay.
                if (message.Path.Equals("close"))
                {
                    if (uniWebView_Parent.activeSelf)
                    {
                        UnityCloseButtonTapped();
                    }
                    Debug.Log("Close : " + message.Path);
                }
                if (message.Path.Equals("close_webview"))
                {
                    if (uniWebView_Parent.activeSelf)
                    {
                        UnityCloseButtonTapped();
                    }
                    Debug.Log("close_webview : " + message.Path); 
                }
            }
        };

        if (IsUri)
        {
            Debug.Log("WebCamDevice url: - " + Uri);
            webView.Load(Uri, false, null);
        }
        else
        {
            webView.LoadHTMLString(html, string.Empty, false);
        }
        webView.Show(false, UniWebViewTransitionEdge.None, 0.4f, null);
    }

    public void UnityCloseButtonTapped()
    {
        // Invoked by method name, so renaming IsActiveOff silently stops this. IsActive stays true
        // for one second after the overlay closes, unless ShowWebView opens it again first.
        Invoke("IsActiveOff", 1f);

        // Destroy any child object under the loader panel
        foreach (Transform child in LoaderPanel.transform)
        {
            Destroy(child.gameObject);
        }
        UniWebView.ClearCookies();
        webView.CleanCache();
        if (webView != null)
        {
            webView.Stop();
        }
        if (uniWebView.activeSelf)
        {
            Destroy(uniWebView.GetComponent<UniWebView>());
            // The native listener lives on its own child object, so removing the component alone
            // leaves it behind.
            if (uniWebView.GetComponentInChildren<UniWebViewNativeListener>().gameObject)
            {
                Destroy(uniWebView.GetComponentInChildren<UniWebViewNativeListener>().gameObject);
            }
        }
        btnBack.gameObject.SetActive(false);
        uniWebView.SetActive(false);
        uniWebView_Parent.SetActive(false);
    }

    void IsActiveOff()
    {
        IsActive = false;
    }
}
