/*
 * Slide-in side menu for the lobby. Enabling it fades the background in and plays the open
 * animation, and Close_Fun reverses both and then deactivates the object when the fade ends. Link
 * buttons open server-supplied addresses in the platform browser and close the menu, and the
 * leaderboard button shows its panel first. Quit, logout and delete account ask for confirmation
 * through the shared Alert and act only when its callback receives true. A confirmed delete posts
 * the access token and logs out on success.
 */
namespace TalviRio.PriroTro
{
    using static TalviRio.PriroTro.RequestAndResponse;
    using UnityEngine;
    using UnityEngine.UI;

    public class DashboardMenu : MonoBehaviour
    {
        [SerializeField]
        private Button BackBtn_0, BackBtn_1;

        [SerializeField]
        private Button ContactUsBtn, HelpAndSupportBtn, TermsAndConditionsBtn, PrivacyPolicyBtn, LoaderboardBtn;

        [SerializeField]
        private Button QuitBtn, DeleteAccountBtn, LogoutBtn;

        [Header("GameObject Section...")]
        [SerializeField]
        private GameObject ContactUsObj;
        [SerializeField]
        private GameObject HelpAndSupportObj, TermsAndConditionsObj, PrivacyPolicyObj, Leaderboard_Obj;
        
        [Header("Menu Effect")]
        [SerializeField]
        private CanvasGroup background;
        [SerializeField]
        private Animation SlideAnimation;

        private void OnEnable()
        {
            // Alpha is reset to 0 so every opening fades in from transparent, over 0.5 seconds
            // through the LeanTween extension.
            background.alpha = 0;
            background.LeanAlpha(1f, 0.5f);

            SoundManager.Instance.Swip_Sound();
            SlideAnimation.Play("DashboardMenuOpen");
        }

        private void Start()
        {
            // Both back buttons share Close_Fun, so they animate out the same way.
            BackBtn_0.onClick.AddListener(Close_Fun);
            BackBtn_1.onClick.AddListener(Close_Fun);

            ContactUsBtn.onClick.AddListener(() =>
            {
                SoundManager.Instance.Click_Fun();
                // Application.OpenURL hands the address to the platform, and the menu then closes
                // itself.
                Application.OpenURL(ServerManager.Api.contactus);
                Close_Fun();
            });

            HelpAndSupportBtn.onClick.AddListener(() =>
            {
                SoundManager.Instance.Click_Fun();
                Application.OpenURL(ServerManager.Api.helpandsupport);
                Close_Fun();
            });

            TermsAndConditionsBtn.onClick.AddListener(() =>
            {
                SoundManager.Instance.Click_Fun();
                Application.OpenURL(ServerManager.Api.termsandconditions);
                Close_Fun();
            });

            PrivacyPolicyBtn.onClick.AddListener(() =>
            {
                SoundManager.Instance.Click_Fun();
                Application.OpenURL(ServerManager.Api.privacypolicy);
                Close_Fun();
            });

            QuitBtn.onClick.AddListener(() =>
            {
                SoundManager.Instance.Click_Fun();
                Alert alert = GameManager.Instance.warning_Obj.GetComponent<Alert>();
                alert.gameObject.SetActive(true);
                // ShowMessage_InReturn passes the user's answer as arg, and only true quits.
                alert.ShowMessage_InReturn(false, "Warning", "Close App?", (arg) =>
                {
                    if (arg)
                    {
                        Application.Quit();
                    }
                });
            });

            LogoutBtn.onClick.AddListener(() =>
            {
                SoundManager.Instance.Click_Fun();
                Alert alert = GameManager.Instance.warning_Obj.GetComponent<Alert>();
                alert.gameObject.SetActive(true);
                alert.ShowMessage_InReturn(false, "Warning", "Logout App?", (arg) =>
                {
                    if (arg)
                    {
                        GameManager.Instance.LogOut();
                    }
                });
            });

            LoaderboardBtn.onClick.AddListener(() =>
            {
                SoundManager.Instance.Click_Fun();
                Leaderboard_Obj.SetActive(true);
                Close_Fun();
            });

            DeleteAccountBtn.onClick.AddListener(() =>
            {
                SoundManager.Instance.Click_Fun();
                Alert alert = GameManager.Instance.warning_Obj.GetComponent<Alert>();
                alert.gameObject.SetActive(true);
                // The button labels are set before the prompt is shown, so it opens with them.
                alert.SetBtnData("Yes Delete", "No");
                alert.ShowMessage_InReturn(false, "Delete Account !!!", "Once you have been deleted account, you will not be able to recover deleted data.\r\nAre you sure you want to delete this account ??", (arg) =>
                {
                    if (arg)
                    {
                        // The token travels twice: in the JSON body's authorization field and as
                        // the request's access-token argument.
                        Login_Request Request = new Login_Request();
                        Request.authorization = GameManager.Instance.AccessToken;

                        StartCoroutine(ServerController.PostRequest(ServerManager.Api.deleteAccount_Api, GameManager.Instance.AccessToken, JsonUtility.ToJson(Request), (isError, pResponse) =>
                        {
                            if (!isError)
                            {
                                Root root = new Root();
                                root = JsonUtility.FromJson<Root>(pResponse);
                                // On success the user is logged out. On a refusal or a transport
                                // error, the alert's callback hides this menu directly, without
                                // the close animation.
                                if (root.success)
                                {
                                    GameManager.Instance.LogOut();
                                }
                                else
                                {
                                    GameObject warning = GameManager.Instance.warning_Obj;
                                    warning.SetActive(true);
                                    warning.GetComponent<Alert>().ShowMessage(true, "Warning", root.message, 2f, true, (closed) =>
                                    {
                                        gameObject.SetActive(false);
                                    });
                                }
                            }
                            else
                            {
                                GameObject warning = GameManager.Instance.warning_Obj;
                                warning.SetActive(true);
                                warning.GetComponent<Alert>().ShowMessage(true, "Warning", pResponse, 2f, true, (closed) =>
                                {
                                    gameObject.SetActive(false);
                                });
                            }
                        }));
                    }
                });
            });

        }

        private void Close_Fun()
        {
            SlideAnimation.Play("DashboardMenuClose");
            SoundManager.Instance.Swip_Sound();
            // The object is deactivated only after the 0.7-second fade ends, so the slide-out
            // stays visible. The next enable resets alpha to 0.
            background.LeanAlpha(0, 0.7f).setOnComplete(() =>
            {
                gameObject.SetActive(false);
            });
        }
    }
}
