/*
 * Checks the dashboard scene against a test Server: the balance and its refresh, unauthorised
 * calls, the game list and its cache, the denomination read from the server, the slide menu and
 * its exits, the quit, logout and delete prompts, the CMS pages and the leaderboard. Most tests
 * reach the dashboard through AtDashboard, which logs in and runs one second, and set up server
 * state beforehand by calling its API directly with a token from Server.Login or the guest login.
 * Cached data is checked by loading scene 2 again and reading what is drawn in the first frame, or
 * with the network off.
 */
using System.Text.Json.Nodes;
using TalviRio.PriroTro;
using UnityEngine;
using UnityStandIn;
using Xunit;

namespace Game.Tests;

public class DashboardTests : GameTest
{
    /// <summary>
    /// The dashboard's own token from StartLoggedIn, kept for direct API calls later in a test.
    /// </summary>
    string token;

    void AtDashboard(Server server = null)
    {
        // A server that is passed in replaces the base's one before the login; with none, the
        // current one stays.
        Server = server ?? Server;
        token = StartLoggedIn(Name);
        Host.Run(1);
    }

    [Fact]
    public void BalanceShowsTwoDecimalsAndRefreshRestoresIt()
    {
        string first = JsonNode.Parse(Server.Login(Name))["responsePacket"]["secreteKey"].ToString();
        // Three hands at bet 1 and denomination 0.05 cost 3 × 1 × 0.05 = 0.15, so the dashboard
        // opens on 1000 − 0.15 = 999.85.
        Server.Call("/api/player/gamePlay/deal", new { gameConfigRecordId = "G1", dealHandCount = 3, bet = 1, denomination = 0.05 }, first);
        AtDashboard();
        Assert.Equal("999.85", Text("addCash_Text"));
        Host.Click("referashCash_Btn");
        Host.Run(0.2f);
        // After the refresh both the label and the server's stored balance read 1000 again, the
        // label still with two decimals.
        Assert.Equal("1000.00", Text("addCash_Text"));
        Assert.Equal(1000.0, Server.State.Stored(Name).balance);
    }

    [Fact]
    public void UnauthorisedBalanceAlertsAndLogsOut()
    {
        AtDashboard();
        // Deleting the account with the dashboard's own token makes its next balance call
        // unauthorised.
        Server.Call("/api/player/deleteAccount", new { }, token);
        Host.Click("referashCash_Btn");
        Host.Run(0.2f);
        Assert.Equal("Unauthorised Access", Text("warning_Obj/message_Text"));
        Assert.True(Until(() => Host.ActiveScene == 1 && Shown("UserName_Log_IF"), 1));
        // A name typed into the login field while the alert is still open must survive the alert
        // being closed.
        Host.Type("UserName_Log_IF", Name);
        Host.Click("warning_Obj/close_btn");
        Host.Run(0.5f);
        Assert.Equal(Name, Text("UserName_Log_IF"));
    }

    [Fact]
    public void GameListDrawsACellPerGameAndACellOpensItsGame()
    {
        AtDashboard();
        Assert.Equal(3, Host.Find("gameListContainer").transform.childCount);
        // The denomination index starts at 0, and the #2 cell opens game G2, whose type is
        // PROFESSIONAL.
        Assert.Equal(0, GameManager.Instance.Denomination_index);
        Host.Click("gameListPrefab(Clone)#2");
        Assert.True(Until(() => Host.ActiveScene == 3, 1));
        Assert.Equal(("G2", "PROFESSIONAL", "Professional"), (GameManager.Instance.GameTypeId, GameManager.Instance.GameTypeName, GameManager.Instance.GameTypeTitle));

        SceneManagerBack();
        Assert.Equal(3, Host.Find("gameListContainer").transform.childCount);
    }

    /// <summary>Back to the dashboard; the cached list is drawn in the first frame, before the fetch answers.</summary>
    void SceneManagerBack()
    {
        UnityEngine.SceneManagement.SceneManager.LoadScene(2);
        Assert.True(Until(() => Host.ActiveScene == 2, 1));
        Host.Frame();
    }

    /// <summary>
    /// 0.25 is the third entry of the list 0.01, 0.05, 0.25, 1.00, so it gives index 2; 0.5 matches
    /// no entry and the index falls back to 0.
    /// </summary>
    [Theory]
    [InlineData(0.25, 2)]
    [InlineData(0.5, 0)]
    public void DenominationIndexFollowsTheServersSavedDenomination(double saved, int index)
    {
        Server.Login(Name);
        // The denomination is saved through a token from the guest login, after a first
        // Server.Login has registered the player.
        string login = Server.Call("/api/guest/login", new { userName = Name, password = "pw" }).ToJsonString();
        Server.Call("/api/player/updateDenomination", new { denomination = saved }, JsonNode.Parse(login)["responsePacket"]["secreteKey"].ToString());
        AtDashboard();
        Assert.Equal(index, GameManager.Instance.Denomination_index);
        // The index is also written to PlayerPrefs; the -1 default makes a missing key fail the
        // check.
        Assert.Equal(index, PlayerPrefs.GetInt("Denomination_index", -1));
        Assert.Equal(new[] { 0.01, 0.05, 0.25, 1.00 }, GameManager.Instance.denomination_List.Select(d => d.value));
    }

    /// <summary>
    /// Opens the slide menu, checks it is shown after one frame and then lets 0.1 seconds of its
    /// fade run.
    /// </summary>
    void OpenMenu()
    {
        Host.Click("menu_Btn");
        Host.Frame();
        Assert.True(Shown("Menu_obj"));
        Host.Run(0.1f);
    }

    [Fact]
    public void MenuOpensWithItsFadeAndSlideAndEveryExitClosesIt()
    {
        AtDashboard();
        OpenMenu();
        Assert.Equal("DashboardMenuOpen", Host.Get<Animation>("Menu_obj/SlideAnimation").lastPlayed);
        // After 0.1 seconds the background is partly faded in, and after one more second it is
        // fully opaque.
        Assert.InRange(Host.Get<CanvasGroup>("Menu_obj/background").alpha, 0.01f, 0.9f);
        Host.Run(1);
        Assert.Equal(1, Host.Get<CanvasGroup>("Menu_obj/background").alpha);
        string[] urls = { ServerManager.Api.contactus, ServerManager.Api.helpandsupport, ServerManager.Api.termsandconditions, ServerManager.Api.privacypolicy };
        // All six buttons play the close slide and hide the menu, but only the four link buttons
        // open a URL: the final check expects exactly contact us, help and support, terms and
        // privacy, in that order, so neither back button may open one.
        foreach (string button in new[] { "BackBtn_0", "BackBtn_1", "ContactUsBtn", "HelpAndSupportBtn", "TermsAndConditionsBtn", "PrivacyPolicyBtn" })
        {
            Host.Click(button);
            Assert.Equal("DashboardMenuClose", Host.Get<Animation>("Menu_obj/SlideAnimation").lastPlayed);
            Assert.True(Until(() => !Shown("Menu_obj"), 1), button);
            OpenMenu();
        }
        Assert.Equal(urls, Host.OpenedUrls);
    }

    /// <summary>
    /// Clicks a button that raises the warning, waits 0.6 seconds, reads its message, presses OK
    /// and runs 0.1 seconds; the message is returned for the caller to check.
    /// </summary>
    string Confirm(string button)
    {
        Host.Click(button);
        Host.Run(0.6f);
        string message = Text("warning_Obj/message_Text");
        Host.Click("warning_Obj/ok_btn");
        Host.Run(0.1f);
        return message;
    }

    [Fact]
    public void QuitAndLogoutAskFirst()
    {
        AtDashboard();
        OpenMenu();
        Assert.Equal("Close App?", Confirm("QuitBtn"));
        Assert.True(Host.QuitCalled);
        // After the quit the dashboard is still running, so the logout prompt can be tried in the
        // same session; its OK leads to scene 1 and removes the saved login.
        Host.Run(1);
        Assert.Equal("Logout App?", Confirm("LogoutBtn"));
        Assert.True(Until(() => Host.ActiveScene == 1, 1));
        Assert.False(PlayerPrefs.HasKey("DirectLoginData"));
    }

    [Fact]
    public void DeleteAccountAsksWithItsLabelsThenDeletesAndLogsOut()
    {
        AtDashboard();
        OpenMenu();
        Host.Click("DeleteAccountBtn");
        Host.Run(0.6f);
        Assert.Equal(("Yes Delete", "No"), (Text("warning_Obj/ok_btn/Text"), Text("warning_Obj/close_btn/Text")));
        Host.Click("warning_Obj/ok_btn");
        Assert.True(Until(() => Host.ActiveScene == 1, 1));
        // After the delete a guest login with the same name and password reports failure.
        Assert.False(Server.Call("/api/guest/login", new { userName = Name, password = "pw" })["success"].GetValue<bool>());
    }

    [Fact]
    public void FailedDeleteAlertsAndHidesTheMenu()
    {
        AtDashboard();
        OpenMenu();
        Host.Click("DeleteAccountBtn");
        Host.Run(0.6f);
        // The network goes off only after the prompt is open, so the delete request itself is what
        // fails.
        Host.Network(false);
        Host.Click("warning_Obj/ok_btn");
        Host.Run(0.2f);
        Assert.Equal("Cannot resolve destination host", Text("warning_Obj/message_Text"));
        Assert.False(Shown("Menu_obj"));
        // The failure alerts, hides the menu and leaves the player on scene 2.
        Assert.Equal(2, Host.ActiveScene);

        // After the error alert has used the same warning object, a second delete prompt must
        // again show its own button labels, a full-size box and its own message.
        Assert.True(Until(() => !Shown("warning_Obj"), 3));
        OpenMenu();
        Host.Click("DeleteAccountBtn");
        Host.Run(0.6f);
        Assert.Equal(("Yes Delete", "No", 1f), (Text("warning_Obj/ok_btn/Text"), Text("warning_Obj/close_btn/Text"), Host.Find("warning_Obj/box").transform.localScale.x));
        Assert.StartsWith("Once you have been deleted account", Text("warning_Obj/message_Text"));
    }

    [Fact]
    public void CmsPagesFillFromTheServerWhenEnabledAndBackClosesThem()
    {
        AtDashboard();
        var pages = new (string obj, string header)[]
        {
            ("TermsAndConditionsObj", "Terms and Conditions"), ("PrivacyPolicyObj", "Privacy Policy"),
            ("HelpAndSupportObj", "Help and Support"), ("ContactUsObj", "Contact Us"),
        };
        foreach (var (obj, header) in pages)
        {
            // Each CMS page is opened by activating its object directly; within 0.6 seconds the
            // header and details are filled from the server and the box has grown to scale 1,
            // compared to two decimals.
            Host.Find(obj).SetActive(true);
            Host.Run(0.6f);
            Assert.Equal(header, Text(obj + "/HeaderText"));
            Assert.NotEmpty(Text(obj + "/DetailsText"));
            Assert.Equal(Vector3.one.x, Host.Find(obj + "/box").transform.localScale.x, 2);
            Host.Click(obj + "/BackBtn");
            Assert.True(Until(() => !Shown(obj), 1));
        }
    }

    [Fact]
    public void FailedCmsPageAlertsAndHides()
    {
        AtDashboard();
        // With the network off, opening a CMS page alerts with the resolve message and hides the
        // page again.
        Host.Network(false);
        Host.Find("ContactUsObj").SetActive(true);
        Host.Run(0.3f);
        Assert.Equal("Cannot resolve destination host", Text("warning_Obj/message_Text"));
        Assert.False(Shown("ContactUsObj"));
    }

    /// <summary>
    /// Builds a card as an anonymous object with suit and rank members, in the shape sent to the
    /// server's next-deal hook.
    /// </summary>
    static object Card(string suit, string rank) => new { suit, rank };

    [Fact]
    public void LeaderboardThatCannotConnectAlertsAndHidesTheLoader()
    {
        AtDashboard();
        OpenMenu();
        Host.Network(false);
        // With the network off the leaderboard request fails: the warning shows and the loader is
        // hidden again.
        Host.Click("LoaderboardBtn");
        Host.Run(1);
        Assert.True(Shown("warning_Obj"));
        Assert.False(Shown("loader_Obj"));
    }

    [Fact]
    public void LeaderboardShowsThePodiumTheRowsAndTheWinnersHandAndDrawsTheCacheAtOnce()
    {
        var server = new Server("300");
        var hands = new (string name, object[] cards)[]
        {
            ("abcdefghijklmn", new[] { Card("H", "10"), Card("H", "J"), Card("H", "Q"), Card("H", "K"), Card("H", "A") }),
            ("second", new[] { Card("S", "5"), Card("S", "6"), Card("S", "7"), Card("S", "8"), Card("S", "9") }),
            ("third", new[] { Card("S", "5"), Card("H", "5"), Card("D", "5"), Card("C", "5"), Card("S", "9") }),
            ("fourth_player_x", new[] { Card("S", "5"), Card("H", "5"), Card("D", "5"), Card("C", "9"), Card("S", "9") }),
            ("fifth", new[] { Card("D", "2"), Card("D", "6"), Card("D", "7"), Card("D", "8"), Card("D", "K") }),
        };
        // Each of the five players logs in, fixes the next deal, deals one hand at bet 1 and
        // denomination 0.01, holds all five cards and draws, so the final hands are exactly the
        // listed ones: royal flush, straight flush, four of a kind, full house and a flush.
        foreach (var (name, cards) in hands)
        {
            string t = JsonNode.Parse(server.Login(name))["responsePacket"]["secreteKey"].ToString();
            server.Call("/test/nextDeal", new { cards });
            string id = server.Call("/api/player/gamePlay/deal", new { gameConfigRecordId = "G1", payTableRecordId = "PT1", dealHandCount = 1, bet = 1, denomination = 0.01 }, t)["responsePacket"]["gamePlaySessionId"].ToString();
            server.Call("/api/player/gamePlay/draw", new { gamePlaySessionId = id, heldCards = Enumerable.Range(0, 5).Select(i => new { index = i, heldCard = true }) }, t);
        }
        AtDashboard(server);
        OpenMenu();
        Host.Click("LoaderboardBtn");
        Host.Run(1);
        // Names are cut for display: the 14-letter winner shows as its first 8 letters on the
        // podium, and fourth_player_x shows as its first 12 letters in the rows.
        Assert.Equal(("abcdefgh", "250"), (Text("Name_1_text"), Text("Point_1_text")));
        Assert.Equal(("second", "50", "third", "25"), (Text("Name_2_text"), Text("Point_2_text"), Text("Name_3_text"), Text("Point_3_text")));
        Transform rows = Host.Find("Leaderboard_Obj/Container").transform;
        // The first three places sit on the podium, so the row container holds only the fourth and
        // fifth players.
        Assert.Equal(2, rows.childCount);
        Assert.Equal(("4", "fourth_playe", "9"), (Text("Cell_Prefab(Clone)#1/Cell_Rank"), Text("Cell_Prefab(Clone)#1/Cell_Name"), Text("Cell_Prefab(Clone)#1/Cell_Point")));
        // The #5 card of the winner's hand shows the ace of hearts, the last card of the royal
        // flush dealt above.
        Assert.Equal("Image/Card/NormalDeck/H_A", Host.Get<UnityEngine.UI.Image>("Card_Container/Card_Obj(Clone)#5").sprite.name);
        Assert.Equal(("Royal Flush", "250"), (Text("Card_Bonous_Obj/FlushText_Text"), Text("Card_Bonous_Obj/TotalBonous_Value")));
        Host.Click("Leaderboard_Obj/CloseBtn");
        Assert.True(Until(() => !Shown("Leaderboard_Obj"), 1));

        // Back on the dashboard with the network off, opening the leaderboard must at once draw
        // the cached podium and both rows.
        SceneManagerBack();
        Host.Network(false);
        Host.Find("Leaderboard_Obj").SetActive(true);
        Assert.Equal(("abcdefgh", 2), (Text("Name_1_text"), Host.Find("Leaderboard_Obj/Container").transform.childCount));
    }
}
