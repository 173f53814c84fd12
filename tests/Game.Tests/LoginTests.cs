using TalviRio.PriroTro;
using UnityEngine;
using UnityEngine.UI;
using UnityStandIn;
using Xunit;

namespace Game.Tests;

public class LoginTests : GameTest
{
    /// <summary>
    /// Boots with no saved login, so the splash ends in scene 1. It waits until the login button is
    /// visible, then runs one more frame so the view has settled before input.
    /// </summary>
    void AtLogin()
    {
        Start();
        Assert.True(Until(() => Host.ActiveScene == 1 && Shown("Login_Log_Btn")));
        Host.Frame();
    }

    /// <summary>
    /// Returns the popup message shown half a second after the click, or null when no warning_Obj
    /// is visible.
    /// </summary>
    string AlertAfter(string button)
    {
        Host.Click(button);
        Host.Run(0.5f);
        return Shown("warning_Obj") ? Text("warning_Obj/message_Text") : null;
    }

    [Fact]
    public void RightLoginSavesTheReplyAndOpensTheDashboard()
    {
        // Only creates the account on the server; nothing is written to this test's prefs, so the
        // game still opens at the login view.
        Server.Login(Name);
        AtLogin();
        Host.Type("UserName_Log_IF", Name);
        Host.Type("Password_Log_IF", "pw");
        Host.Toggle("T_C_Log_Tg");
        Host.Click("Login_Log_Btn");
        Assert.True(Until(() => Host.ActiveScene == 2));
        Host.Run(0.5f);
        // The saved reply must contain the token the game now holds, which is what lets a later
        // start skip the login view.
        Assert.Contains(GameManager.Instance.AccessToken, PlayerPrefs.GetString("DirectLoginData"));
        Assert.Equal(Name, GameManager.Instance.response.responsePacket.userName);
        // Exactly two log lines must mention the idle timeout after reaching the dashboard.
        Assert.Equal(2, Host.Log.Count(l => l.Contains("IdealTimeOutInSeconds")));
    }

    [Fact]
    public void LoginChecksNameThenPasswordThenTermsThenTheServer()
    {
        // The wrong password is only sent to the server once the terms toggle is on; every earlier
        // press is stopped by a local check.
        Server.Login(Name);
        AtLogin();
        Assert.Equal("Please Enter Username?", AlertAfter("Login_Log_Btn"));
        Host.Type("UserName_Log_IF", Name);
        Assert.Equal("Please Enter Password?", AlertAfter("Login_Log_Btn"));
        Host.Type("Password_Log_IF", "wrong");
        Assert.Equal("Please allow the Permission?", AlertAfter("Login_Log_Btn"));
        Host.Toggle("T_C_Log_Tg");
        Assert.Equal("Invalid user name or password.", AlertAfter("Login_Log_Btn"));
        Assert.Equal(1, Host.ActiveScene);
        // A rejected login must leave no saved reply behind.
        Assert.False(PlayerPrefs.HasKey("DirectLoginData"));
    }

    void FillRegister(string name, string password, string confirm)
    {
        Host.Type("UserName_Reg_IF", name);
        Host.Type("Password_Reg_IF", password);
        Host.Type("Conform_Password_Reg_IF", confirm);
    }

    [Fact]
    public void RegisterSendsCountryAndAgesThenReturnsToAClearedLogin()
    {
        AtLogin();
        Host.Click("Register_Log_Btn");
        Host.Frame();
        // Option 184 of the country list must read "United States", the value the server is later
        // expected to store.
        Assert.Equal("United States", Host.Get<TMPro.TMP_Dropdown>("ContryName_Reg_DD").options[184].text);
        FillRegister(Name, "pw", "pw");
        Host.Toggle("T_21_Reg_Tg");
        Host.Toggle("T_C_Reg_Tg");
        Assert.Equal("Registration successful. Please login.", AlertAfter("Register_Reg_Btn"));
        Assert.Equal("Success", Text("warning_Obj/header_Text"));
        // Only T_21 was toggled, so the stored record has age21 true and age18 false, with a
        // starting balance of 1000.
        Assert.Equal(("United States", false, true, 1000.0), (Server.State.Stored(Name).country, Server.State.Stored(Name).age18, Server.State.Stored(Name).age21, Server.State.Stored(Name).balance));
        Assert.True(Shown("Register_Obj"));
        Host.Click("warning_Obj/ok_btn");
        Host.Run(1);
        Assert.True(Shown("Login_Obj"));
        Assert.False(Shown("Register_Obj"));
        Assert.Equal("", Text("UserName_Reg_IF"));

        // A second registration under the same name, even with another country picked, is refused
        // by the server.
        Host.Click("Register_Log_Btn");
        Host.Choose("ContryName_Reg_DD", 3);
        FillRegister(Name, "pw", "pw");
        Assert.Equal("User name already exists.", AlertAfter("Register_Reg_Btn"));
    }

    [Fact]
    public void RegisterChecksItsFieldsInOrder()
    {
        AtLogin();
        Host.Click("Register_Log_Btn");
        Host.Frame();
        Assert.Equal("Please Enter Username?", AlertAfter("Register_Reg_Btn"));
        Host.Type("UserName_Reg_IF", Name);
        Assert.Equal("Please Enter Password?", AlertAfter("Register_Reg_Btn"));
        Host.Type("Password_Reg_IF", "a");
        Assert.Equal("Please Enter Conform Password?", AlertAfter("Register_Reg_Btn"));
        Host.Type("Conform_Password_Reg_IF", "b");
        Assert.Equal("Please allow the Permission?", AlertAfter("Register_Reg_Btn"));
        Host.Toggle("T_C_Reg_Tg");
        Assert.Equal("Your All Password is not same?", AlertAfter("Register_Reg_Btn"));
        // The password mismatch is checked last, after the terms, and no account may be stored for
        // the name.
        Assert.Equal(default, Server.State.Stored(Name));
    }

    [Fact]
    public void SwitchingViewsClearsTheFieldsLeftBehind()
    {
        AtLogin();
        Host.Type("UserName_Log_IF", "a");
        Host.Type("Password_Log_IF", "b");
        Host.Click("Register_Log_Btn");
        Assert.True(Shown("Register_Obj") && !Shown("Login_Obj"));
        // Opening the register view empties both login fields.
        Assert.Equal(("", ""), (Text("UserName_Log_IF"), Text("Password_Log_IF")));
        FillRegister("a", "b", "c");
        Host.Click("Login_Reg_Btn");
        Assert.True(Shown("Login_Obj") && !Shown("Register_Obj"));
        Assert.Equal(("", "", ""), (Text("UserName_Reg_IF"), Text("Password_Reg_IF"), Text("Conform_Password_Reg_IF")));
    }

    [Fact]
    public void TermsLinksOpenTheTermsPage()
    {
        AtLogin();
        Host.Click("T_C_Log_Btn");
        Host.Click("Register_Log_Btn");
        Host.Click("T_C_Reg_Btn");
        // Both the login and the register terms buttons must open the same terms URL, in click
        // order.
        Assert.Equal(new[] { ServerManager.Api.termsandconditions, ServerManager.Api.termsandconditions }, Host.OpenedUrls);
    }
}
