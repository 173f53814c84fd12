/*
 * Runs the whole game through the Host and Server of the GameTest base to check behaviour that
 * outlasts a single scene: logout after the server's idle timeout, the two Escape prompts, a
 * splash scene loaded again, a basic-data request that cannot connect, the lost-network dialog and
 * the loader. Each test starts the game, moves game time on with Host.Run or Host.Frame, acts
 * through clicks, keys or a network switch, and then polls with Until before it asserts on scene
 * indexes, texts, sounds and PlayerPrefs.
 */
using TalviRio.PriroTro;
using UnityEngine;
using UnityStandIn;
using Xunit;

namespace Game.Tests;

/// <summary>GameManager, CheckInternet and Loader, which live across scenes.</summary>
public class AcrossScenesTests : GameTest
{
    [Fact]
    public void IdlePlayerIsLoggedOutAfterTheServersTimeoutAndAClickRestartsTheCount()
    {
        // The click at time 15 restarts the idle count, so with this timeout of 20 the player is
        // still on scene 2 at time 30 and is moved to scene 1 between 34.9 and 35.2, that is 15 +
        // 20.
        Server = new Server("20");
        StartLoggedIn(Name);
        // Runs up to an absolute game time of 15, however long the start and login took.
        Host.Run(15 - UnityEngine.Time.time);
        Host.Click("referashCash_Btn");
        Host.Run(30 - UnityEngine.Time.time);
        Assert.Equal(2, Host.ActiveScene);
        // The saved login is still there at time 30, so only the timeout removes it.
        Assert.True(PlayerPrefs.HasKey("DirectLoginData"));
        Assert.True(Until(() => Host.ActiveScene == 1, 6));
        Assert.InRange(UnityEngine.Time.time, 34.9f, 35.2f);
        Host.Frame();
        Assert.Equal("Please login again.", Text("warning_Obj/message_Text"));
        // The timeout logout clears both the saved login and the manager's access token.
        Assert.False(PlayerPrefs.HasKey("DirectLoginData"));
        Assert.Equal("", GameManager.Instance.AccessToken);
    }

    [Fact]
    public void EscapeAsksToCloseTheAppOrInTheGameToCloseTheGame()
    {
        StartLoggedIn(Name);
        Host.Run(1);
        Host.Key(KeyCode.Escape);
        Host.Frame();
        Assert.Equal("Close the App?", Text("warning_Obj/message_Text"));
        Host.Run(0.5f);
        Host.Click("warning_Obj/ok_btn");
        Assert.True(Host.QuitCalled);

        Host.Run(1);
        // The #1 suffix picks the first of the cloned game cells. Escape is then tried again
        // inside scene 3, where OK leads back to scene 2 instead of quitting.
        Host.Click("gameListPrefab(Clone)#1");
        Assert.True(Until(() => Host.ActiveScene == 3));
        Host.Run(1);
        Host.Key(KeyCode.Escape);
        Host.Frame();
        Assert.Equal("Close the Game?", Text("warning_Obj/message_Text"));
        Host.Run(0.5f);
        Host.Click("warning_Obj/ok_btn");
        Assert.True(Until(() => Host.ActiveScene == 2, 1));
    }

    [Fact]
    public void ASplashLoadedAgainHandsTheManagerToItsNewObject()
    {
        StartLoggedIn(Name);
        // Loading scene 0 again while logged in must pass through the splash and reach scene 2
        // within 10 seconds, and GameManager.Instance must still be set afterwards.
        UnityEngine.SceneManagement.SceneManager.LoadScene(0);
        Assert.True(Until(() => Host.ActiveScene == 0, 1) && Until(() => Host.ActiveScene == 2, 10));
        Assert.True(GameManager.Instance != null);
    }

    [Fact]
    public void FailingBasicDataShowsItsAlert()
    {
        // The server address given here refuses connections, so the first request fails with the
        // connect message asserted below.
        Program_Boot("http://127.0.0.1:9");
        Host.Run(0.5f);
        Assert.True(Shown("warning_Obj"));
        Assert.Equal("Cannot connect to destination host", Text("warning_Obj/message_Text"));
        // The alert closes by itself within three more seconds.
        Host.Run(3);
        Assert.False(Shown("warning_Obj"));
    }

    void Program_Boot(string server) => TalviRio.Start.Program.Boot(server, Prefs);

    [Fact]
    public void WithoutNetworkTheDialogOpensOnceAndTryAgainClosesIt()
    {
        Start();
        Host.Run(1);
        // The network goes off at about time 1; the dialog is up 2.1 seconds later, and after 6
        // more seconds its show sound has played once, so it has not been reopened while open. On
        // failure the message lists every sound played.
        Host.Network(false);
        Host.Run(2.1f);
        Assert.True(Shown("Message_Obj"));
        Host.Run(6);
        Assert.True(1 == Host.Sounds.Count(s => s.EndsWith("popUpShow_Clip")), string.Join(",", Host.Sounds));
        Host.Click("tryAgainButton");
        Host.Run(0.7f);
        Assert.False(Shown("Message_Obj"));
    }

    [Fact]
    public void LoaderTurnsWhileARequestRunsThenClosesThroughItsDialog()
    {
        StartLoggedIn(Name);
        Host.Frame();
        Assert.True(Shown("loader_Obj"));
        Transform spinner = Host.Find("rotate_transform").transform;
        float turned = spinner.localEulerAngles.z;
        // A negative z after a single frame shows that the spinner has begun turning while the
        // login request runs.
        Assert.True(turned < 0);
        Host.Frame();
        Assert.True(Until(() => !Shown("loader_Obj"), 1));
        Assert.Equal(0, Host.Get<CanvasGroup>("loader_Obj/background").alpha);
        // Once the loader is hidden its background has faded to 0 and the spinner angle no longer
        // changes over half a second.
        float stopped = spinner.localEulerAngles.z;
        Host.Run(0.5f);
        Assert.Equal(stopped, spinner.localEulerAngles.z);
    }
}
