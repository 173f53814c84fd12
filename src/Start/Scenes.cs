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
            Host.RegisterScene(2, () => { });
            Host.RegisterScene(3, () => { });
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

            CheckInternet internet = Make<CheckInternet>("CheckInternet");
            GameObject message = Obj("Message_Obj", internet.gameObject, false);
            message.AddComponent<DilogBox>();
            Set(internet, "Message_Obj", message);
            Set(internet, "conectionErrorText", Make<TMP_Text>("conectionErrorText", message));
            Set(internet, "tryAgainButton", Btn("tryAgainButton", message));

            Splash splash = Make<Splash>("Splash");
            Set(splash, "SplashTime", 5f);

            FillAll(sound.gameObject, loader.gameObject, manager.gameObject, levels.gameObject, internet.gameObject, splash.gameObject);
            Get<TMP_Text>(internet, "conectionErrorText").text = "No Internet Connection";
            Get<Button>(internet, "tryAgainButton").transform.GetChild(0).GetComponent<TMP_Text>().text = "Try Again";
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
