/*
 * Calls public members of the web view container, the level loader, the request helpers, the coin
 * animation and the card directly, with the game booted as a caller would. They are checked
 * against what the host shows, what the callbacks receive and, for the request helpers, what a
 * local HTTP peer recorded. Tests that need a game table enter one from the dashboard first; the
 * others only boot to the login scene.
 */
using System.Net;
using System.Text;
using TalviRio.CustomAnimation;
using TalviRio.PriroTro;
using TalviRio.Start;
using UnityEngine;
using UnityEngine.UI;
using UnityStandIn;
using Xunit;

namespace Game.Tests;

/// <summary>Public calls that nothing in the program calls yet, called as a caller would.</summary>
public class PublicCallsTests : GameTest
{
    /// <summary>
    /// Boots to scene 1 without waiting for any particular button, then runs one frame.
    /// </summary>
    void AtLogin()
    {
        Start();
        Assert.True(Until(() => Host.ActiveScene == 1));
        Host.Frame();
    }

    [Fact]
    public void WebContainerShowsAPageOrHtmlAndEveryCloseHidesIt()
    {
        AtLogin();
        WebContainer web = GameManager.Instance.webContainer;
        // Five different ways to close the view; each is run on a freshly shown view and must
        // leave the same hidden state.
        var closes = new Action<UniWebView>[]
        {
            v => v.ReceiveMessage("uniwebview://close"), v => v.ReceiveMessage("uniwebview://close_webview"),
            v => v.TerminateContentProcess(), v => v.RequestClose(),
            v => { Host.Find("btnBack").SetActive(true); Host.Click("btnBack"); },
        };
        bool finished = false;
        foreach (Action<UniWebView> close in closes)
        {
            // The second close path is tried on inline HTML instead of a URL, so both kinds of
            // content are covered.
            if (close == closes[1]) web.ShowWebView(false, null, "<p>hi</p>");
            else web.ShowWebView(true, ServerManager.Api.termsandconditions, null);
            UniWebView view = web.webView;
            view.OnPageFinished += (v, status, url) => finished = status == 200;
            Host.Run(0.2f);
            // The page must have finished with status 200, and the loader child added while
            // loading must be gone by then.
            Assert.True(finished && Shown("uniWebView") && web.IsActive);
            Assert.Equal(0, Host.Find("LoaderPanel").transform.childCount);
            close(view);
            Host.Frame();
            Assert.False(Shown("uniWebView_Parent"));
            // Closing removes the UniWebView component and its native listener, not only the
            // visible parent.
            Assert.Null(Host.Find("uniWebView").GetComponent<UniWebView>());
            Assert.Null(Host.Find("UniWebViewNativeListener"));
            // Escape after a close must not raise the warning popup, and IsActive must turn false
            // within 1.1 seconds.
            Host.Key(KeyCode.Escape);
            Host.Frame();
            Assert.False(Shown("warning_Obj"));
            Assert.True(Until(() => !web.IsActive, 1.1f));
            finished = false;
        }
    }

    [Fact]
    public void WebContainerClearsItsLoaderWhenThePageFails()
    {
        AtLogin();
        WebContainer web = GameManager.Instance.webContainer;
        int error = 0;
        // The path is expected to answer 404, which must still clear the one loader child added
        // while loading.
        web.ShowWebView(true, ServerManager.Url.URL + "/cmsContent/Missing", null);
        web.webView.OnPageErrorReceived += (v, code, message) => error = code;
        Assert.Equal(1, Host.Find("LoaderPanel").transform.childCount);
        Host.Run(0.1f);
        Assert.Equal(404, error);
        Assert.Equal(0, Host.Find("LoaderPanel").transform.childCount);
    }

    [Fact]
    public void LevelLoaderShowsTheLevelsSpriteAndProgressThenTheScene()
    {
        AtLogin();
        LevelLoader loader = LevelLoader.Instance;
        loader.LoadLevel(loader.Dashboard);
        Assert.True(Shown("loadingScreen"));
        Assert.Equal("BGSprite", Host.Get<Image>("BGImage").sprite.name);
        var texts = new HashSet<string>();
        // Loading text is sampled every frame until scene 2 opens, so an intermediate value
        // starting with "Loading... 3" and the final "Loading... 100%" can both be checked.
        Assert.True(Until(() => { texts.Add(Text("loading_Text")); return Host.ActiveScene == 2; }, 2));
        Assert.Contains(texts, t => t.StartsWith("Loading... 3"));
        Assert.Contains("Loading... 100%", texts);
        Host.Frame();
        Assert.False(Shown("loadingScreen"));

        // Sets a sprite on the level entry before loading, so the background image must show the
        // sprite given to LoadLevel.
        loader.Login_Register.sprite = Resources.Load<Sprite>("Image/Login");
        loader.LoadLevel(loader.Login_Register);
        Assert.Equal("Image/Login", Host.Get<Image>("BGImage").sprite.name);
        Assert.True(Until(() => Host.ActiveScene == 1, 2));
    }

    /// <summary>A small loopback peer that records what it is sent.</summary>
    sealed class Peer : IDisposable
    {
        readonly HttpListener listener = new();
        /// <summary>
        /// Each entry holds method, path, content type, body read as Latin1, and the Authorization
        /// header or, if that is absent, Access-Control-Allow-Origin.
        /// </summary>
        public readonly List<(string method, string path, string type, string body, string header)> Seen = new();
        public static readonly byte[] Png = Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAIAAAADCAYAAAC56t6BAAAAEElEQVR4nGNgYGD4z4AEAA8AAQCh1pVxAAAAAElFTkSuQmCC");
        public string Url { get; }

        public Peer()
        {
            // Binding a TcpListener to port 0 makes the OS pick a free port; the listener is
            // stopped again and that port is reused for the HttpListener prefix.
            int port = new System.Net.Sockets.TcpListener(IPAddress.Loopback, 0) is var l ? Start(l) : 0;
            Url = $"http://127.0.0.1:{port}/";
            listener.Prefixes.Add(Url);
            listener.Start();
            Task.Run(Serve);
        }

        static int Start(System.Net.Sockets.TcpListener l) { l.Start(); int p = ((IPEndPoint)l.LocalEndpoint).Port; l.Stop(); return p; }

        async Task Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext c;
                try { c = await listener.GetContextAsync(); } catch { return; }
                string body = new StreamReader(c.Request.InputStream, Encoding.Latin1).ReadToEnd();
                lock (Seen) Seen.Add((c.Request.HttpMethod, c.Request.Url.AbsolutePath, c.Request.ContentType, body, c.Request.Headers["Authorization"] ?? c.Request.Headers["Access-Control-Allow-Origin"]));
                // /png answers with the fixed image bytes, /missing answers 404, and any other
                // path echoes the body back after "echo:".
                byte[] reply = c.Request.Url.AbsolutePath == "/png" ? Png : Encoding.UTF8.GetBytes("echo:" + body);
                c.Response.StatusCode = c.Request.Url.AbsolutePath == "/missing" ? 404 : 200;
                c.Response.OutputStream.Write(reply);
                c.Response.Close();
            }
        }

        /// <summary>
        /// Stopping the listener makes the pending GetContextAsync throw, which ends the Serve
        /// loop.
        /// </summary>
        public void Dispose() => listener.Stop();
    }

    [Fact]
    public void ServerControllerPutsUploadsAndDownloads()
    {
        using var peer = new Peer();
        AtLogin();
        MonoBehaviour runner = GameManager.Instance;
        var got = new List<string>();
        runner.StartCoroutine(ServerController.PutRequest(peer.Url + "put", "token", "{\"a\":1}", (e, r) => got.Add(e + r)));
        runner.StartCoroutine(ServerController.UploadAFile(peer.Url + "file", new byte[] { 1, 2, 3 }, r => got.Add("file " + r)));
        runner.StartCoroutine(ServerController.UploadImage(peer.Url + "image", "{\"n\":\"é\"}", r => got.Add("image " + r)));
        runner.StartCoroutine(ServerController.DownloadImage(peer.Url + "png", t => got.Add($"tex {t.width}x{t.height}")));
        runner.StartCoroutine(ServerController.DownloadImage(peer.Url + "missing", (string u, Texture2D t) => got.Add("url " + (t == null))));
        runner.StartCoroutine(ServerController.DownloadImage(peer.Url + "png", "id7", (u, id, t) => got.Add($"{id} {t.width}")));
        // A failed download with the texture-only callback must never call back, so "never" is
        // absent from the expected list.
        runner.StartCoroutine(ServerController.DownloadImage(peer.Url + "missing", t => got.Add("never")));
        runner.StartCoroutine(ServerController.downloadImage(peer.Url + "png", t => got.Add($"www {t.width}x{t.height}")));
        runner.StartCoroutine(ServerController.downloadImage(peer.Url + "png", (string u, Texture2D t) => got.Add($"www2 {u.EndsWith("png")} {t.width}x{t.height}")));
        Host.Run(0.5f);
        // Coroutines finish in any order, so both lists are sorted before comparing. File replies
        // are cut to their first ten characters ("file echo:") because the multipart body is not
        // fixed. The image body is sent as UTF-8 and read by the peer as Latin1, so é comes back
        // as two Latin1 characters, rebuilt the same way here.
        Assert.Equal(new[] { "False" + "echo:{\"a\":1}", "image echo:{\"n\":\"" + Encoding.Latin1.GetString(Encoding.UTF8.GetBytes("é")) + "\"}", "tex 2x3", "url True", "id7 2", "www 2x3", "www2 True 2x3", "file echo:" }.OrderBy(s => s),
            got.Select(g => g.StartsWith("file ") ? g.Substring(0, 10) : g).OrderBy(s => s));
        var put = peer.Seen.Single(s => s.path == "/put");
        Assert.Equal(("PUT", "application/json", "token"), (put.method, put.type, put.header));
        var file = peer.Seen.Single(s => s.path == "/file");
        Assert.StartsWith("multipart/form-data", file.type);
        // Quotes are removed first, so the check holds whether or not the part's name and filename
        // are quoted.
        Assert.Contains("name=file; filename=UserImage.png", file.body.Replace("\"", ""));
        Assert.Contains("image/png", file.body);
        Assert.Equal("application/json", peer.Seen.Single(s => s.path == "/image").type);
        // The request helpers must not leave an opaque loader on screen.
        Assert.False(Shown("loader_Obj") && Host.Get<CanvasGroup>("loader_Obj/background").alpha > 0.5f);
    }

    [Fact]
    public void BetCoinsFlyFromTheBetToItsEndAndAreGoneWhenTheyLand()
    {
        EnterGame(1);
        AnimatorWork work = Host.Get<AnimatorWork>("animatorWork");
        Position bet = SceneKit.Get<Position>(work, "BetPosition");
        bet.StartPosition.position = new Vector3(0, 0, 0);
        bet.EndPosition.position = new Vector3(100, 50, 0);
        work.StartCoroutine(work.Bet_Coin_PositionChange(5));
        Host.Frame();
        Host.Frame();
        Host.Frame();
        // Three frames after starting, exactly two coin clones are children of the animator
        // object.
        Assert.Equal(2, Host.Find("animatorWork").transform.Cast<Transform>().Count(t => t.name == "Coin_Obj(Clone)"));
        Host.Run(0.3f);
        Transform first = Host.Find("Coin_Obj(Clone)#1").transform;
        // Partway through, the first coin lies strictly between the start x of 0 and the end x of
        // 100.
        Assert.InRange(first.position.x, 0.01f, 99.9f);
        Host.Run(1);
        Assert.Null(Host.Find("Coin_Obj(Clone)"));
    }

    [Fact]
    public void ProfessionalStateReportsAPickOnClick()
    {
        EnterGame(2);
        Card card = Host.Get<Card>("Card_Container#1/Card_Obj(Clone)#2");
        var picks = new List<(bool, int)>();
        // With the flag false a click reports nothing; after the same call with true, the click
        // reports (true, 7), so only one pick is recorded.
        card.ShowData_Profesenal(7, false, (b, id) => picks.Add((b, id)));
        Host.Click("Card_Container#1/Card_Obj(Clone)#2");
        card.ShowData_Profesenal(7, true, (b, id) => picks.Add((b, id)));
        Host.Click("Card_Container#1/Card_Obj(Clone)#2");
        Assert.Equal(new[] { (true, 7) }, picks);
    }
}
