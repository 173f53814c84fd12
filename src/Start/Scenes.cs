using TalviRio.CustomAnimation;
using TalviRio.PriroTro;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityStandIn;
using static TalviRio.Start.SceneKit;

namespace TalviRio.Start
{
    /// <summary>
    /// The four scenes by build index, composed in code from what the scripts read.
    /// </summary>
    public static class Scenes
    {
        public static void Register()
        {
            Host.RegisterScene(0, Splash);
            Host.RegisterScene(1, Login);
            Host.RegisterScene(2, Dashboard);
            Host.RegisterScene(3, GameScene);
        }

        /// <summary>Scene 0: the splash, plus the objects that live across scenes.</summary>
        static void Splash()
        {
            SoundManager sound = Make<SoundManager>("SoundManager");

            Loader loader = Make<Loader>("Loader");
            GameObject loaderObj = Obj("loader_Obj", loader.gameObject, false);
            loaderObj.AddComponent<DilogBox>();
            Set(loader, "loader_Obj", loaderObj);
            Set(loader, "rotate_transform", Obj("rotate_transform", loaderObj).transform);
            Set(loader, "loaing_Text", Make<TMP_Text>("loaing_Text", loaderObj));

            GameManager manager = Make<GameManager>("GameManager");
            GameObject warning = Obj("warning_Obj", manager.gameObject, false);
            warning.AddComponent<Alert>();
            warning.AddComponent<DilogBox_2>();
            manager.warning_Obj = warning;
            WebContainer web = Make<WebContainer>("webContainer", manager.gameObject);
            Leave(web, "webView");
            web.uniWebView_Parent = Obj("uniWebView_Parent", web.gameObject, false);
            web.uniWebView = Obj("uniWebView", web.uniWebView_Parent, false);
            web.LoaderPanel = Obj("LoaderPanel", web.uniWebView_Parent);
            Make<Loader_Panel>("Loader", web.LoaderPanel);
            Set(web, "btnBack", Btn("btnBack", web.uniWebView_Parent));
            manager.webContainer = web;

            LevelLoader levels = Make<LevelLoader>("LevelLoader");
            levels.loadingScreen = Obj("loadingScreen", levels.gameObject, false);
            Set(levels, "loaderSlider", Make<Image>("loaderSlider", levels.loadingScreen));
            Set(levels, "loading_Text", Make<TMP_Text>("loading_Text", levels.loadingScreen));
            Set(levels, "BGImage", Make<Image>("BGImage", levels.loadingScreen));
            levels.Splash = new LevelLoader.Levels { index = 0, name = "Splash" };
            levels.Login_Register = new LevelLoader.Levels { index = 1, name = "Login_Register" };
            levels.Dashboard = new LevelLoader.Levels { index = 2, name = "Dashboard" };
            levels.FishGame = new LevelLoader.Levels { index = 3, name = "Game" };
            levels.SloatGame = new LevelLoader.Levels { index = 3, name = "Game" };
            levels.KenoGame = new LevelLoader.Levels { index = 3, name = "Game" };

            CheckInternet internet = Make<CheckInternet>("CheckInternet", manager.gameObject);
            GameObject message = Obj("Message_Obj", internet.gameObject, false);
            message.AddComponent<DilogBox>();
            Set(internet, "Message_Obj", message);
            Set(internet, "conectionErrorText", Make<TMP_Text>("conectionErrorText", message));
            Set(internet, "tryAgainButton", Btn("tryAgainButton", message));

            Splash splash = Make<Splash>("Splash");
            Set(splash, "SplashTime", 5f);

            FillAll(sound.gameObject, loader.gameObject, manager.gameObject, levels.gameObject, splash.gameObject);
            Get<TMP_Text>(internet, "conectionErrorText").text = "No Internet Connection";
            Get<Button>(internet, "tryAgainButton").transform.GetChild(0).GetComponent<TMP_Text>().text = "Try Again";
        }

        /// <summary>Scene 2: the dashboard, its menu, the CMS pages and the leaderboard.</summary>
        static void Dashboard()
        {
            Dashboard dashboard = Make<Dashboard>("Dashboard");
            GameObject cell = Obj("gameListPrefab", dashboard.gameObject, false);
            Set(cell.AddComponent<GameListCell>(), "btn", cell.AddComponent<Button>());
            Set(dashboard, "gameListPrefab", cell);

            DashboardMenu menu = Make<DashboardMenu>("Menu_obj", dashboard.gameObject, false);
            Set(dashboard, "Menu_obj", menu.gameObject);
            Page<ContactUs_Page>(menu, "ContactUsObj", dashboard);
            Page<Help_Page>(menu, "HelpAndSupportObj", dashboard);
            Page<Terms_Page>(menu, "TermsAndConditionsObj", dashboard);
            Page<Privacy_Page>(menu, "PrivacyPolicyObj", dashboard);

            Leaderboard board = Page<Leaderboard>(menu, "Leaderboard_Obj", dashboard);
            GameObject row = Obj("Cell_Prefab", board.gameObject, false);
            Set(board, "Cell_Prefab", row);
            Set(board, "Cell_Img", Make<Image>("Cell_Img", row));
            Set(board, "cellBG", Make<Image>("cellBG", row));
            foreach (string f in new[] { "Cell_Rank", "Cell_Name", "Cell_Point" })
                Set(board, f, Make<TMP_Text>(f, row));
            Set(board, "Card_Obj", Make<Image>("Card_Obj", board.gameObject, false).gameObject);
            FillAll(dashboard.gameObject);
        }

        /// <summary>Scene 3: the game.</summary>
        static void GameScene()
        {
            GamePlay play = Make<GamePlay>("GamePlay");
            GameObject root = play.gameObject;
            root.AddComponent<AudioSource>();
            ThemAndSpeed speed = root.AddComponent<ThemAndSpeed>();
            Set(speed, "speed_objs", Many(3, i => Make<Image>("speed_obj", root).gameObject));
            Set(speed, "speed_sprites", new[] { new Sprite { name = "speed_on" }, new Sprite { name = "speed_off" } });

            GameObject playAgain = Obj("PlayAgain_Obj", root, false);
            Make<TMP_Text>("Text", playAgain);
            Set(play, "PlayAgain_Obj", playAgain);
            Set(play, "PayTable_Prefab", Make<PayTable_Cell>("PayTable_Prefab", root, false).gameObject);
            GameObject deal = Obj("FooterTry_Deal", root), draw = Obj("FooterTry_Draw", root, false);
            Set(play, "FooterTry_Deal", deal);
            Set(play, "FooterTry_Draw", draw);
            foreach (string f in new[] { "deal_Btn", "betUp_Btn", "betMax_Btn" }) Set(play, f, Btn(f, deal));
            Set(play, "draw_Btn", Btn("draw_Btn", draw));
            Set(play, "betValues", Many(3, i => Make<TMP_Text>("betValue", root)));

            Card card = Make<Card>("Card_Obj", root, false);
            Set(card, "btn", card.gameObject.AddComponent<Button>());
            card.bonous_Obj = Obj("bonous_Obj", card.gameObject, false);
            Make<TMP_Text>("Text", card.bonous_Obj);
            card.spin_Obj = Obj("spin_Obj", card.gameObject, false);
            foreach (string f in new[] { "heldCard_Obj", "Demo_Obj" }) Set(card, f, Obj(f, card.gameObject, false));
            Set(play, "Card_Obj", card.gameObject);
            Set(play, "Card_Containers", Many(3, i => Obj("Card_Container", root).transform));

            GameObject wheel = Obj("DealBonous_Obj", root, false);
            Set(play, "DealBonous_Obj", wheel);
            Set(play, "dealBonous", Many(20, i => Make<DealBonous>("DealBonous", wheel)));
            Set(play, "draw_bonous_Objs", Many(3, i => Make<DrawBonous>("draw_bonous_Obj", root, false)));

            Bonous_Handler handler = Make<Bonous_Handler>("bonous_Handler", root);
            handler.gameObject.AddComponent<Animator>();
            handler.gameObject.AddComponent<Image>();
            Set(handler, "BonousCard_BG_Back", Make<Image>("BonousCard_BG_Back", handler.gameObject).gameObject);
            Set(handler, "BonousCard", Make<Image>("BonousCard", handler.gameObject, false).gameObject);
            Set(handler, "Countdown_Text", Make<TMP_Text>("Countdown_Text", handler.gameObject));
            Get<TMP_Text>(handler, "Countdown_Text").gameObject.AddComponent<Animation>();
            Set(play, "bonous_Handler", handler);

            BonousCard_Obj dialog = Make<BonousCard_Obj>("bonousCard_Obj", root, false);
            dialog.gameObject.AddComponent<DilogBox_2>();
            Set(dialog, "bonous_Handler", handler);
            Set(dialog, "bonousCards", Many(5, i =>
            {
                GameObject slot = Obj("bonousCard", dialog.gameObject);
                GameObject gift = Obj("giftBox", slot, false);
                Make<TMP_Text>("Text", gift);
                return new BonousCard_Obj.BonousCard
                {
                    animation = Obj("animation", slot, false).transform, card = Make<Image>("card", slot, false), giftBox = gift, spin = Obj("spin", slot, false),
                };
            }));
            Set(play, "bonousCard_Obj", dialog);

            GameObject front = Obj("bonousCardDeck_Front_Obj", root, false);
            Set(play, "bonousCardDeck_Front_Obj", front);
            Set(play, "bonousCards", Many(5, i => { BonousCard c = Make<BonousCard>("BonousCard", front); c.Index = i; return c; }));

            GameObject hot = Obj("Screamins_hot_Obj", root, false);
            hot.AddComponent<MeteorsAnimation>();
            Set(play, "Screamins_hot_Obj", hot);
            Set(play, "Screamins_hot_Text", Many(3, i =>
            {
                GameObject text = Obj("Screamins_hot_Text", hot, false);
                Make<TMP_Text>("Text", text);
                return text;
            }));
            Set(hot.GetComponent<MeteorsAnimation>(), "Meteors_Obj", Obj("Meteors_Obj", hot, false));
            Set(hot.GetComponent<MeteorsAnimation>(), "Blast_Obj", Obj("Blast_Obj", hot, false));
            GameObject disable1 = Make<Image>("DisableCardContainer_1", root).gameObject, disable2 = Make<Image>("DisableCardContainer_2", root).gameObject;
            Set(play, "DisableCardContainer_1", disable1);
            Set(play, "DisableCardContainer_2", disable2);
            Set(play, "DisableCardContainer", new[] { disable1.GetComponent<Image>(), disable2.GetComponent<Image>() });

            AnimatorWork coins = Make<AnimatorWork>("animatorWork", root);
            foreach (string f in new[] { "Coin_Obj", "Spin_Obj" })
                Set(coins, f, Make<CoinAnimationCell>(f, coins.gameObject, false).gameObject);
            Set(play, "animatorWork", coins);

            SpinWheel spin = Make<SpinWheel>("SpinWheel_Obj", root, false);
            spin.gameObject.AddComponent<DilogBox>();
            Set(spin, "animatorWork", coins);
            Set(play, "SpinWheel_Obj", spin);
            foreach (string f in new[] { "result_300", "result_1000" })
            {
                Result result = Make<Result>(f, root, false);
                result.gameObject.AddComponent<AudioSource>();
                Set(play, f, result);
            }

            GameplayMenu menu = Make<GameplayMenu>("menu_Obj", root, false);
            Set(play, "menu_Obj", menu.gameObject);
            Set(menu, "gamePlay", play);
            foreach (string f in new[] { "payout_Prefab", "denomination_Prefab" })
            {
                PayTable_Cell cell = Make<PayTable_Cell>(f, menu.gameObject, false);
                cell.tg = cell.gameObject.AddComponent<Toggle>();
                Set(cell, "text", new[] { Make<TMP_Text>("Text", cell.gameObject) });
                Set(menu, f, cell.gameObject);
            }
            Set(menu, "volume_Slider", Make<Slider>("volume_Slider", menu.gameObject));
            Get<Slider>(menu, "volume_Slider").maxValue = 10;
            Set(menu, "bonousCARD_Slider", Make<Slider>("bonousCARD_Slider", menu.gameObject));
            Get<Slider>(menu, "bonousCARD_Slider").maxValue = 4;
            Get<Slider>(menu, "bonousCARD_Slider").wholeNumbers = true;
            Set(menu, "deckCard_Objs", Many(2, i => Obj("deckCard_Obj", menu.gameObject)));
            Set(menu, "bonousCard_Objs", Many(2, i => Obj("bonousCard_Obj", menu.gameObject)));
            FillAll(root);
        }

        static T[] Many<T>(int count, System.Func<int, T> make)
        {
            var items = new T[count];
            for (int i = 0; i < count; i++) items[i] = make(i);
            return items;
        }

        static T Page<T>(DashboardMenu menu, string field, Dashboard dashboard) where T : MonoBehaviour
        {
            T page = Make<T>(field, dashboard.gameObject, false);
            page.gameObject.AddComponent<DilogBox_2>();
            Set(menu, field, page.gameObject);
            return page;
        }

        /// <summary>Scene 1: login and register.</summary>
        static void Login()
        {
            SplashLogin login = Make<SplashLogin>("SplashLogin");
            GameObject loginObj = Obj("Login_Obj", login.gameObject);
            GameObject registerObj = Obj("Register_Obj", login.gameObject, false);
            Set(login, "Login_Obj", loginObj);
            Set(login, "Register_Obj", registerObj);
            GameObject terms = Obj("T_C_Obj_Page", login.gameObject, false);
            terms.AddComponent<Terms_Page>();
            terms.AddComponent<DilogBox_2>();
            Set(login, "T_C_Obj_Page", terms);
            foreach (string f in new[] { "UserName_Log_IF", "Password_Log_IF" })
                Set(login, f, Make<TMP_InputField>(f, loginObj));
            Set(login, "T_C_Log_Tg", Make<Toggle>("T_C_Log_Tg", loginObj));
            foreach (string f in new[] { "T_C_Log_Btn", "Login_Log_Btn", "Register_Log_Btn" })
                Set(login, f, Btn(f, loginObj));
            foreach (string f in new[] { "UserName_Reg_IF", "Password_Reg_IF", "Conform_Password_Reg_IF" })
                Set(login, f, Make<TMP_InputField>(f, registerObj));
            Set(login, "ContryName_Reg_DD", Make<TMP_Dropdown>("ContryName_Reg_DD", registerObj));
            foreach (string f in new[] { "T_18_Reg_Tg", "T_21_Reg_Tg", "T_C_Reg_Tg" })
                Set(login, f, Make<Toggle>(f, registerObj));
            foreach (string f in new[] { "T_C_Reg_Btn", "Register_Reg_Btn", "Login_Reg_Btn" })
                Set(login, f, Btn(f, registerObj));
            Set(login, "Loader_Obj", Obj("Loader_Obj", login.gameObject, false));
            FillAll(login.gameObject);
        }
    }
}
