/*
 * Plays the game scene against the test Server: entering a table, the bet ladder, dealing and
 * drawing, failures, the bonus wheel, the professional bonus card, the meteor multipliers, the
 * game menu and the free-spin wheel. FixDeal queues the next server deal as four aces and the two
 * of spades, with an optional bonus pick, its slot and per-hand multipliers, so every hand and
 * payout is known in advance. Helpers address objects by path, with #n choosing among same-named
 * objects, and read sprite names; DealAndHoldAces and Draw run the deal, hold and draw steps and
 * wait on the draw and deal buttons.
 */
using System.Text.Json.Nodes;
using TalviRio.PriroTro;
using UnityEngine;
using UnityEngine.UI;
using UnityStandIn;
using Xunit;

namespace Game.Tests;

public class GameTests : GameTest
{
    string token;

    static object Card(string suit, string rank) => new { suit, rank };
    /// <summary>
    /// Holding the first four cards keeps four aces on every hand, whatever the draw brings in for
    /// the fifth.
    /// </summary>
    static readonly object[] FourAces = { Card("S", "A"), Card("H", "A"), Card("D", "A"), Card("C", "A"), Card("S", "2") };

    /// <summary>
    /// pick names the bonus result, pickIndex its zero-based slot and screaming the multipliers for
    /// hands 1, 2 and 3, as the tests below use them.
    /// </summary>
    void FixDeal(string pick = null, int pickIndex = 0, int[] screaming = null) =>
        Server.Call("/test/nextDeal", new { cards = FourAces, pick, pickIndex, screaming });

    /// <summary>
    /// Reads the GamePlay component's header_Text member through SceneKit.Get and returns its text.
    /// </summary>
    static string Header() => TalviRio.Start.SceneKit.Get<TMPro.TMP_Text>(Host.Get<GamePlay>("GamePlay"), "header_Text").text;
    /// <summary>
    /// Gives null when the image has no sprite.
    /// </summary>
    static string Sprite(string path) => Host.Get<Image>(path).sprite?.name;
    /// <summary>
    /// For example Hand(2, 3) gives "Card_Container#2/Card_Obj(Clone)#3", the third card of the
    /// second hand.
    /// </summary>
    static string Hand(int hand, int card) => $"Card_Container#{hand}/Card_Obj(Clone)#{card}";

    void DealAndHoldAces(string button = "deal_Btn")
    {
        Host.Click(button);
        // Waits up to 20 seconds for the deal to finish and then holds the first four cards of
        // hand 1.
        Assert.True(Until(() => Shown("draw_Btn"), 20));
        for (int i = 1; i <= 4; i++) Host.Click(Hand(1, i));
        Host.Frame();
    }

    void Draw(float seconds = 60)
    {
        Host.Run(0.1f);
        Host.Click("draw_Btn");
        // Waits for the deal button to be shown and interactable again; on timeout the message
        // lists the log lines that start with "Exc".
        Assert.True(Until(() => Shown("deal_Btn") && Host.Get<Button>("deal_Btn").interactable, seconds), string.Join("\n", Host.Log.Where(l => l.StartsWith("Exc"))));
    }

    [Fact]
    public void EnteringAGameShowsItsTableBalanceAndDealState()
    {
        token = EnterGame(1);
        Assert.EndsWith(" Classic 9/6 Jacks or Better ", Header());
        Assert.Equal("Bonus Level: THREE OF A KIND", Text("bonusApplicable_Text"));
        Assert.Equal((5, 4), (Host.Find("PayTable_Container0").transform.childCount, Host.Find("PayTable_Container1").transform.childCount));
        Assert.Equal(("Royal Flush", "250"), (Text("PayTable_Container0/PayTable_Prefab(Clone)#1/header_Text"), Text("PayTable_Container0/PayTable_Prefab(Clone)#1/value_Text")));
        // 100000 credits at 1 credit = 0.01 is the starting balance of 1000.
        Assert.Equal(("100000", "1 CREDIT = 0.01"), (Text("balance_Text"), Text("denomination_Text")));
        Assert.True(Shown("deal_Btn") && !Shown("draw_Btn"));
    }

    [Fact]
    public void FailedPayTablesAlertAndGoBackToTheDashboard()
    {
        token = StartLoggedIn(Name);
        Host.Run(0.5f);
        Host.Click("gameListPrefab(Clone)#1");
        Assert.True(Until(() => Host.ActiveScene == 3, 1));
        Host.Network(false);
        Assert.True(Until(() => Host.ActiveScene == 2, 2));
    }

    [Fact]
    public void BetUpWalksTheBetListAndMaxBetDeals()
    {
        token = EnterGame(1);
        // At bet 1 only the first hand's bet value is set and the second hand is hidden.
        Assert.Equal(("1", "1", "0", "0"), (Text("bet_Text"), Text("betValue#1"), Text("betValue#2"), Text("betValue#3")));
        Assert.False(Shown("Card_Container#2"));
        var labels = new List<string>();
        for (int i = 0; i < 8; i++)
        {
            Host.Click("betUp_Btn");
            labels.Add(Text("bet_Text"));
            if (i == 0) Assert.Equal(("1", "1", "0", true, false), (Text("betValue#1"), Text("betValue#2"), Text("betValue#3"), Shown("Card_Container#2"), Shown("Card_Container#3")));
            if (i == 6) Assert.True(Shown("betMax_ActiveObj_0") && Shown("betMax_ActiveObj_1") && Shown("DealBonous_Obj") && !Shown("S_betMax_ActiveObj_1"));
        }
        // Each click walks the ladder: 2 and 3 add a second and third hand at 1 each, then 6, 9,
        // 12 and 15 are 2 to 5 per hand on three hands, 15+5 adds the bonus bet and shows the
        // bonus row, and the next click wraps back to 1 and hides it.
        Assert.Equal(new[] { "2", "3", "6", "9", "12", "15", "15+5", "1" }, labels);
        Assert.False(Shown("DealBonous_Obj"));
        // Max bet jumps straight to 15+5 and deals, which gives the game an ID.
        Host.Click("betMax_Btn");
        Assert.Equal("15+5", Text("bet_Text"));
        Assert.True(Until(() => Text("gameID_Text") != null && Text("gameID_Text").StartsWith("Game ID: "), 1));
    }

    [Fact]
    public void DealRevealsTheCardsOneByOneAndChargesTheBalance()
    {
        token = EnterGame(1);
        FixDeal();
        Host.Click("deal_Btn");
        // The cards turn one after another: the first shows the ace of spades while the fifth is
        // still the card back, and the fifth turns to the two of spades within two more seconds.
        Assert.True(Until(() => Sprite(Hand(1, 1) + "/Another_img_Obj") == "Image/Card/NormalDeck/S_A", 1));
        Assert.Equal("Image/GamePlay/CLASSIC/Card", Sprite(Hand(1, 5) + "/Another_img_Obj"));
        Assert.True(Until(() => Sprite(Hand(1, 5) + "/Another_img_Obj") == "Image/Card/NormalDeck/S_2", 2));
        // One credit at bet 1 leaves 100000 − 1 = 99999.
        Assert.Equal("99999", Text("balance_Text"));
        Assert.Matches("^Game ID: \\d+$", Text("gameID_Text"));
    }

    [Fact]
    public void FailedDealsAlertThenLeaveTheGame()
    {
        token = EnterGame(1);
        // Fifty direct deals at bet 5 on three hands with a bonus bet of 5 and denomination 1.0
        // run the player's balance down, so the game's own deal then fails with the
        // insufficient-funds message and leaves for scene 2.
        for (int i = 0; i < 50; i++)
            Server.Call("/api/player/gamePlay/deal", new { gameConfigRecordId = "G1", dealHandCount = 3, bet = 5, bonus = true, bonusBet = 5, denomination = 1.0 }, token);
        Host.Click("deal_Btn");
        Host.Run(0.2f);
        Assert.Equal("Insufficient fund for this transaction.", Text("warning_Obj/message_Text"));
        Assert.True(Until(() => Host.ActiveScene == 2, 1));

        Host.Run(1);
        Host.Click("gameListPrefab(Clone)#1");
        Assert.True(Until(() => Host.ActiveScene == 3, 1));
        Host.Run(1);
        // With the account deleted under the same token, the next deal is unauthorised and leads
        // to the login scene.
        Server.Call("/api/player/deleteAccount", new { }, token);
        Host.Click("deal_Btn");
        Host.Run(0.2f);
        Assert.Equal("Unauthorised Access", Text("warning_Obj/message_Text"));
        Assert.True(Until(() => Host.ActiveScene == 1, 1));
    }

    [Fact]
    public void HoldAndDrawRevealsEachHandPaysTheWinsAndOffersPlayAgain()
    {
        token = EnterGame(1);
        Host.Click("betUp_Btn");
        Host.Click("betUp_Btn");
        FixDeal();
        Host.Click("deal_Btn");
        Host.Frame();
        // Skip sets the animation speed to 0 while the deal runs; once the draw button is back it
        // returns to 0.05.
        Host.Click("SkipBtn");
        Assert.Equal(0, Host.Get<GamePlay>("GamePlay").AnimationSpeed);
        Assert.True(Until(() => Shown("draw_Btn"), 3));
        Host.Run(0.1f);
        Assert.Equal(0.05f, Host.Get<GamePlay>("GamePlay").AnimationSpeed);
        for (int i = 1; i <= 4; i++) Host.Click(Hand(1, i));
        Assert.True(Shown(Hand(1, 1) + "/heldCard_Obj"));
        // A second click on the fourth card releases its hold and a third click holds it again.
        Host.Click(Hand(1, 4));
        Assert.False(Shown(Hand(1, 4) + "/heldCard_Obj"));
        Host.Click(Hand(1, 4));
        Host.Frame();
        // Holds on hand 1 are copied to the other hands: hand 3 shows the held ace of clubs while
        // its fifth card stays face down.
        Assert.Equal(("Image/Card/NormalDeck/C_A", "Image/GamePlay/CLASSIC/Card"), (Sprite(Hand(3, 4) + "/Another_img_Obj"), Sprite(Hand(3, 5) + "/Another_img_Obj")));
        Host.Run(0.1f);
        Host.Click("draw_Btn");
        Assert.True(Until(() => Shown("SkipBtn_D"), 2));
        // Skipping the draw shows the deal button and hides the skip button at once.
        Host.Click("SkipBtn_D");
        Assert.True(Shown("deal_Btn") && !Shown("SkipBtn_D"));
        Host.Run(3);
        for (int hand = 1; hand <= 3; hand++)
        {
            Assert.Equal("Image/Card/NormalDeck/S_A", Sprite(Hand(hand, 1) + "/Another_img_Obj"));
            Assert.Equal("Four of a Kind", Text($"draw_bonous_Obj#{hand}/FlushText_Text"));
        }
        // Three hands of four of a kind at bet 1 pay 3 × 25 = 75.
        Assert.Equal("75", Text("win_Text"));
        // 100000 − 3 credits bet + 75 won = 100072 credits, stored as 1000.72 at 0.01 per credit.
        Assert.True(Until(() => Text("balance_Text") == "100072", 10));
        Assert.Equal(1000.72, Server.State.Stored(Name).balance);
        Assert.Equal("Play Again", Text("PlayAgain_Obj/Text"));
    }

    [Fact]
    public void WinsOfThreeHundredShowTheResultPanelAndSkipCutsItsCount()
    {
        token = EnterGame(1);
        // Six clicks reach 15, that is 5 per hand on three hands, so four aces on each pay 3 × 5 ×
        // 25 = 375, enough for the result panel.
        for (int i = 0; i < 6; i++) Host.Click("betUp_Btn");
        FixDeal();
        DealAndHoldAces();
        Host.Click("draw_Btn");
        Assert.True(Until(() => Shown("result_300"), 10));
        // The panel counts up from a low value; Skip jumps its text straight to the full 375,
        // after which the panel closes and the win shows 375.
        Assert.True(Until(() => Text("result_300/Result_text") == "3", 5));
        Host.Click("result_300/SkpiBtn");
        Host.Run(0.1f);
        Assert.Equal("375", Text("result_300/Result_text"));
        Assert.True(Until(() => !Shown("result_300") && Shown("deal_Btn"), 10));
        Assert.Equal("375", Text("win_Text"));
    }

    [Fact]
    public void SpeedButtonCyclesThreeLevels()
    {
        token = EnterGame(1);
        GamePlay play = Host.Get<GamePlay>("GamePlay");
        var seen = new List<(float, int)>();
        // Records the speed and the number of lit speed icons before each click: 0.05 with two
        // lit, then 0.01 with three, then 0.1 with one.
        for (int i = 0; i < 3; i++)
        {
            seen.Add((play.AnimationSpeed, Enumerable.Range(1, 3).Count(n => Sprite("speed_obj#" + n) == "speed_on")));
            Host.Click("speedButton");
        }
        Assert.Equal(new[] { (0.05f, 2), (0.01f, 3), (0.1f, 1) }, seen);
    }

    [Theory]
    [InlineData("5X", "Deal_Result_Bonous")]
    [InlineData("SPIN", "Deal_Result_Spin")]
    public void BonusWheelStopsOnTheSelectedSlotAndTheHandlerShowsIt(string pick, string panel)
    {
        token = EnterGame(1);
        // The zero-based slot 7 of the fixed pick is the one-based slot #8 on the board of twenty
        // hidden slots.
        FixDeal(pick, 7);
        Host.Click("betMax_Btn");
        Assert.True(Until(() => Shown("draw_Btn"), 20));
        Assert.Equal(20, Enumerable.Range(1, 20).Count(n => Shown($"DealBonous#{n}/Un_Show_Obj")));
        Assert.Equal(new[] { 8 }, Enumerable.Range(1, 20).Where(n => Host.Get<Toggle>($"DealBonous#{n}/tg").isOn));
        Assert.True(Shown("bonous_Handler/" + panel));
        // A multiplier pick shows its value in the handler; a SPIN pick shows the wheel on the
        // selected slot instead.
        if (pick != "SPIN") Assert.Equal("5X", Text("bonous_Handler/Multipler_Text"));
        else Assert.True(Shown("DealBonous#8/Whell_Obj"));
    }

    [Fact]
    public void ProfessionalBonusCardIsPickedSlidesAndShowsOnTheCard()
    {
        token = EnterGame(2);
        Host.Click("menu_Btn");
        Host.Run(0.6f);
        Host.Click("bonousCard_Btn");
        // Sliding to 4 sets bonusCardIndex to 4; the later click on card #3 sets it to 2, so the
        // one-based card number is the index plus one, and only that card shows its marker.
        Host.Slide("bonousCARD_Slider", 4);
        Assert.Equal(4, Host.Get<GamePlay>("GamePlay").bonusCardIndex);
        Host.Click("close_Button");
        Host.Run(1);
        Host.Click("BonousCard#3/UpperBtn");
        Assert.Equal(2, Host.Get<GamePlay>("GamePlay").bonusCardIndex);
        Assert.True(Shown("BonousCard#3/ShowImage") && !Shown("BonousCard#1/ShowImage"));
        FixDeal("3X", 0);
        Host.Click("betMax_Btn");
        Assert.True(Until(() => Shown("bonousCard_Obj"), 10));
        // The bonus card #3 turns to the ace of diamonds, which is the third card of the fixed
        // deal, and the 3X pick lands on that card of hand 1.
        Assert.Equal("Image/Card/NormalDeck/D_A", Host.Get<Image>("bonousCard#3/card").sprite.name);
        Assert.Equal("3X", Text("bonousCard#3/giftBox/Text"));
        Assert.True(Until(() => Shown("draw_Btn"), 10));
        Assert.True(Shown("bonous_Handler/BonousCard"));
        Assert.Equal("Image/Card/NormalDeck/D_A", Sprite("bonous_Handler/BonousCard"));
        Assert.Equal("3X", Text(Hand(1, 3) + "/bonous_Obj/Text"));
    }

    [Fact]
    public void ScreaminsHotMeteorsRevealEachHandsMultiplierAndShiftTheLeftContainer()
    {
        token = EnterGame(3);
        FixDeal("2X", 0);
        Host.Click("betMax_Btn");
        // In this game max bet is 15+10, not the 15+5 of the classic table, and it lights its own
        // max marker.
        Assert.Equal("15+10", Text("bet_Text"));
        Assert.True(Shown("S_betMax_ActiveObj_1"));
        Assert.True(Until(() => Shown("draw_Btn"), 20));
        // The first round is drawn to the end; the second deal then carries the meteor multipliers
        // 2, 3 and 4, one per hand.
        Draw();
        FixDeal("2X", 0, new[] { 2, 3, 4 });
        Host.Click("deal_Btn");
        Assert.True(Until(() => Shown("Screamins_hot_Text#3"), 20));
        Assert.Equal(new[] { "2X", "3X", "4X" }, Enumerable.Range(1, 3).Select(n => Text($"Screamins_hot_Text#{n}/Text")));
        // While the meteors show, the left container plays its Shift animation; the next deal
        // plays ShiftBack and hides the meteor object.
        Assert.True(Until(() => Host.Get<Animation>("Left_Container_Animation").lastPlayed == "Shift", 5));
        Assert.True(Until(() => Shown("draw_Btn"), 20));
        for (int i = 1; i <= 4; i++) Host.Click(Hand(1, i));
        Draw();
        // After the draw the multipliers sit on their hands: 2X on hand 1 and 4X on hand 3.
        Assert.Equal(("2X", "4X"), (Text("draw_bonous_Obj#1/Src_Multipler_Value"), Text("draw_bonous_Obj#3/Src_Multipler_Value")));
        Host.Click("deal_Btn");
        Assert.Equal("ShiftBack", Host.Get<Animation>("Left_Container_Animation").lastPlayed);
        Assert.False(Shown("Screamins_hot_Obj"));
    }

    [Fact]
    public void GameMenuSwitchesTableDenominationVolumeAndDeckThenSavesTheDenomination()
    {
        token = EnterGame(1);
        FixDeal();
        DealAndHoldAces();
        Draw();
        Host.Click("menu_Btn");
        Host.Run(0.6f);
        // The classic game offers two pay tables and four denominations; the first pay table is
        // selected and the bonus-card button is hidden.
        Assert.Equal((2, 4), (Host.Find("payout_Container").transform.childCount, Host.Find("denomination_Container").transform.childCount));
        Assert.True(Host.Get<Toggle>("payout_Container/payout_Prefab(Clone)#1").isOn);
        Assert.False(Shown("bonousCard_Btn"));
        // Choosing the second pay table switches the header to 8/5 and the bonus level to full
        // house.
        Host.Click("payout_Container/payout_Prefab(Clone)#2");
        Assert.EndsWith(" Classic 8/5 Jacks or Better ", Header());
        Assert.Equal("Bonus Level: FULL HOUSE", Text("bonusApplicable_Text"));
        Host.Click("denomination_Container/denomination_Prefab(Clone)#3");
        Host.Click("close_Button");
        Host.Run(1);
        // The third denomination, 0.25, reaches the server once the menu is closed.
        Assert.Equal(0.25, Server.State.Stored(Name).denomination);
        Host.Click("menu_Btn");
        Host.Run(0.6f);
        Host.Click("denomination_Container/denomination_Prefab(Clone)#4");
        // After one four-of-a-kind win at bet 1 the balance is 1000 − 0.01 + 0.25 = 1000.24; at 1
        // credit = 1.00 it reads as 1000 whole credits.
        Assert.Equal(("1 CREDIT = 1.00", "1000"), (Text("denomination_Text"), Text("balance_Text")));
        Host.Slide("volume_Slider", 5);
        // A slider value of 5 sets the volume of both audio sources to 0.5.
        Assert.Equal((0.5f, 0.5f), (SoundManager.Instance.forGround_AS.volume, SoundManager.Instance.ScreemingBG_AS.volume));
        // The deck button swaps the card sprites between the normal and the four-colour deck, and
        // a second click swaps them back.
        Host.Click("deckCard_Btn");
        Assert.StartsWith("Image/Card/FourColorDeck/", Sprite(Hand(1, 5) + "/Another_img_Obj"));
        Host.Click("deckCard_Btn");
        Assert.StartsWith("Image/Card/NormalDeck/", Sprite(Hand(1, 5) + "/Another_img_Obj"));
        Host.Click("help_Button");
        Assert.Contains(ServerManager.Api.ClassicHelp, Host.OpenedUrls);
        Host.Run(1);
        Host.Click("menu_Btn");
        Host.Run(0.6f);
        Host.Click("gotoDashboard_Button");
        Host.Run(0.6f);
        Assert.Equal("Close current game?", Text("warning_Obj/message_Text"));
        // By the time the leave prompt shows, the 1.00 denomination has been saved to the server.
        Assert.Equal(1.0, Server.State.Stored(Name).denomination);
        Host.Click("warning_Obj/ok_btn");
        Assert.True(Until(() => Host.ActiveScene == 2, 1));
    }

    [Fact]
    public void WonSpinOpensTheWheelAndTheFreeGamesCountDownToThePayout()
    {
        token = EnterGame(1);
        WinASpinAndSpin();
        SpinWheel wheel = Host.Get<SpinWheel>("SpinWheel_Obj");
        // The number of free hands is read from the wheel's spinWheelCounter member through
        // SceneKit.Get.
        int hands = TalviRio.Start.SceneKit.Get<int>(wheel, "spinWheelCounter");
        Assert.Equal($"You Won {hands} Free Hands", Text("wonText"));
        Host.Click("uiCloseButton");
        Host.Frame();
        // Closing the wheel sends one Spin_Obj clone across the screen; within three seconds both
        // it and the wheel are gone.
        Assert.True(Shown("animatorWork/Spin_Obj(Clone)#1"));
        Assert.True(Until(() => !Shown("SpinWheel_Obj") && Host.Find("animatorWork/Spin_Obj(Clone)") == null, 3));
        // Free hands are played three at a time, so the games remaining are the hands divided by
        // 3, for example 9 hands give 3 games.
        Assert.Equal($"Free Games Remaining {hands / 3}", Text("Countdown_Text"));
        Assert.Equal("Free Plays", Text("PlayAgain_Obj/Text"));
        // Credits won so far: the stored balance times 100, less the 100000 start minus the 20
        // credits of the 15+5 max bet, so every win since entering is counted, including the
        // four-aces draw.
        string RunTotal() => ((long)Math.Round(Server.State.Stored(Name).balance * 100) - (100000 - 20)).ToString();
        for (int game = hands / 3 - 1; game >= 0; game--)
        {
            double balance = Server.State.Stored(Name).balance;
            // Each free game deals a pair of jacks and holds both; the countdown drops as soon as
            // deal is clicked, and the stored balance is not charged for the deal.
            Server.Call("/test/nextDeal", new { cards = new[] { Card("S", "J"), Card("H", "J"), Card("D", "2"), Card("C", "5"), Card("S", "9") }, pick = "2X" });
            Host.Click("deal_Btn");
            Assert.Equal($"Free Games Remaining {game}", Text("Countdown_Text"));
            Assert.True(Until(() => Shown("draw_Btn"), 20));
            Assert.Equal(balance, Server.State.Stored(Name).balance);
            Host.Run(0.1f);
            Host.Click(Hand(1, 1));
            Host.Click(Hand(1, 2));
            Draw();
            // The running total is checked after every free game but the last, when the win line
            // takes the whole sum instead and the button reads Play Again.
            if (game > 0) Assert.Equal(RunTotal(), Text("spinWinTotal_Text"));
        }
        Assert.Equal("Play Again", Text("PlayAgain_Obj/Text"));
        Assert.False(Shown("FooterTry_Deal_Spin"));
        Assert.Equal(RunTotal(), Text("win_Text"));

        WinASpinAndSpin();
        int reports = 0;
        // ShowSpin is called directly on the wheel, and its callback must be reported exactly once
        // after spinning and closing.
        wheel.ShowSpin("3,6,9", 9, 6, won => reports++);
        Host.Click("uiSpinButton");
        Assert.True(Until(() => Shown("uiCloseButton"), 8));
        Host.Click("uiCloseButton");
        Assert.Equal(1, reports);
    }

    /// <summary>A max-bet deal whose pick is a spin, four aces held: the wheel opens and is spun.</summary>
    void WinASpinAndSpin()
    {
        // The SPIN pick at slot 2 is what opens the wheel after the four aces are drawn; the spin
        // button is clicked 0.6 seconds after it shows.
        FixDeal("SPIN", 2);
        Host.Click("betMax_Btn");
        Assert.True(Until(() => Shown("draw_Btn"), 20));
        Host.Run(0.1f);
        for (int i = 1; i <= 4; i++) Host.Click(Hand(1, i));
        Host.Click("draw_Btn");
        Assert.True(Until(() => Shown("SpinWheel_Obj") && Shown("uiSpinButton"), 30));
        Assert.Equal("Spin", Text("uiSpinButton/Text"));
        Host.Run(0.6f);
        Host.Click("uiSpinButton");
        Assert.True(Until(() => Shown("uiCloseButton"), 8));
    }
}
