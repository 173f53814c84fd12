/*
 * Checks splash startup: without a saved login the loading bar fills over time and the login scene
 * opens, and with a saved login the returned token and user name reach the game manager.
 */
using TalviRio.PriroTro;
using UnityEngine.UI;
using UnityStandIn;
using Xunit;

namespace Game.Tests;

public class SplashTests : GameTest
{
    [Fact]
    public void WithoutSavedLoginTheBarFillsOverFiveSecondsThenLoginLoads()
    {
        Start();
        Host.Run(2.5f);
        float fill = Host.Get<Image>("Splash/slider_Img").fillAmount;
        // At 2.5 of 5 seconds the fill should be near 0.5, so the range leaves slack either way.
        Assert.InRange(fill, 0.3f, 0.6f);
        Assert.Equal(0, Host.ActiveScene);
        // Scene 0 is still active at the halfway point, so scene 1 must appear only later.
        Assert.True(Until(() => Host.ActiveScene == 1, 5));
        Assert.True(Shown("Login_Log_Btn"));
    }

    [Fact]
    public void WithSavedLoginTheDashboardLoadsWithItsToken()
    {
        string token = StartLoggedIn(Name);
        Assert.Equal(token, GameManager.Instance.AccessToken);
        Assert.Equal(Name, GameManager.Instance.response.responsePacket.userName);
    }
}
