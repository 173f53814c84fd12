/*
 * Keeps one GameManager alive across scenes to hold the session data that the other scripts read
 * through the static Instance: the login response, access token, chosen game type, pay table,
 * denominations and bets. Awake takes over Instance, restores the saved denomination index and
 * then calls GetBasicData. GetBasicData reads the idle timeout from the server, schedules
 * StartIdealTimer with Invoke and sets isClick. From then on, LateUpdate pushes the timer back on
 * every left click. When the timer fires, StartIdealTimer logs the player out, and answering its
 * alert clears isClick and cancels the timer. LateUpdate also turns Escape into a confirmation to
 * leave the game or quit the app.
 */
using System.Collections.Generic;
using System.Security.Cryptography;
using UnityEngine;
using UnityEngine.SceneManagement;
using static TalviRio.PriroTro.RequestAndResponse;

namespace TalviRio.PriroTro
{
    public class GameManager : MonoBehaviour
    {
        /// <summary>
        /// Runs once per GameManager object. Denomination_index is restored before any menu opens
        /// so that GameplayMenu can mark the saved denomination cell as selected.
        /// </summary>
        [SerializeField]
        private void Awake()
        {
            Application.targetFrameRate = 120;
            Application.runInBackground = true;

            Screen.brightness = 1;
            if (Instance == null)
            {
                Instance = this;
            }
            else
            {
                // This destroys only the component of the existing instance, and the new object
                // takes its place. The new object is still marked DontDestroyOnLoad below.
                Destroy(Instance);
                Instance = this;
            }
            DontDestroyOnLoad(gameObject);
            // A missing key gives 0. LogOut deletes every PlayerPrefs key, so after a logout the
            // first denomination is selected again.
            Denomination_index = PlayerPrefs.GetInt("Denomination_index", 0);
            GetBasicData();
        }

        /// <summary>
        /// The last GameManager to run Awake; every other script reaches session data and
        /// warning_Obj through this field.
        /// </summary>
        public static GameManager Instance;
        public WebContainer webContainer;

        [Header("Prefab Section....")]
        public GameObject warning_Obj;

        [Header("Data Section...")]
        public Login_Response response;
        public Balance_Response Balance_Response;
        public string AccessToken;
        public string GameTypeId;
        public string GameTypeName;
        public string GameTypeTitle;
        public string PayTableRecordId;
        public bool isGameList;
        public bool isLeaderboard;
        public GameList_Response gameList_response = new GameList_Response();
        public PayTable_Response PayTable_response;
        public Leaderboard_Response leaderboard_response = new Leaderboard_Response();
        public List<Denomination> denomination_List;
        public List<BetList> betList;
        public int totalFreeSpin;
        public int Denomination_index = 0;
        /// <summary>
        /// Idle time in seconds before the automatic logout. The value 300 holds only until
        /// GetBasicData replaces it with the server's value.
        /// </summary>
        public float Ideal_Time_Out = 300;
        /// <summary>
        /// Becomes true only once the server timeout has been read, and false again when the
        /// re-login alert is answered; clicks reset the idle timer only while it is true.
        /// </summary>
        private bool isClick;

        /// <summary>
        /// Clears the token, every saved preference (including Denomination_index) and the login
        /// response, then loads build index 1. It does not cancel a pending StartIdealTimer.
        /// </summary>
        public void LogOut()
        {
            response = null;
            AccessToken = "";
            PlayerPrefs.DeleteAll();
            SceneManager.LoadScene(1);
        }

        void LateUpdate()
        {
            // Escape and clicks are ignored while the web container is active.
            if (webContainer.IsActive != true)
            {
                if (Input.GetKeyDown(KeyCode.Escape))
                {
                    SoundManager.Instance.Click_Fun();
                    var scene = SceneManager.GetActiveScene();
                    Alert warning_Obj = Instance.warning_Obj.GetComponent<Alert>();
                    warning_Obj.gameObject.SetActive(true);
                    // In build index 3, confirming goes back to build index 2; in any other scene,
                    // confirming quits the app.
                    if (scene.buildIndex == 3)
                        warning_Obj.ShowMessage_InReturn(false, "Warning", "Close the Game?", arg =>
                        {
                            if (arg == true)
                            {
                                SceneManager.LoadScene(2);
                            }
                        });
                    else
                        warning_Obj.ShowMessage_InReturn(false, "Warning", "Close the App?", arg =>
                        {
                            if (arg == true)
                            {

                                Application.Quit();

                            }
                        });
                }
                // Each click cancels the pending call and schedules it again, so logout happens
                // only after Ideal_Time_Out seconds with no click. For example, with 300 seconds,
                // a click at t=250 moves the logout from t=300 to t=550.
                if (Input.GetMouseButtonDown(0) && isClick == true)
                {
                    CancelInvoke("StartIdealTimer");
                    Invoke("StartIdealTimer", Ideal_Time_Out);
                }
            }
        }

        /// <summary>
        /// The request is sent with an empty token. Only the IdealTimeOutInSeconds key is used and
        /// other keys are skipped; if that key is absent, no idle timer starts and isClick stays
        /// false.
        /// </summary>
        public void GetBasicData()
        {
            // Load basic data....
            StartCoroutine(ServerController.GetRequest(ServerManager.Api.loadBasicData, "",
            (isError, pResponse) =>
            {
                if (!isError)
                {
                    GetBasicData_Response basicData = new GetBasicData_Response();
                    basicData = JsonUtility.FromJson<GetBasicData_Response>(pResponse);
                    if (basicData.success == true)
                    {
                        foreach (GetBasicData_Packet i in basicData.responsePacket)
                        {
                            if (i.key == "IdealTimeOutInSeconds")
                            {
                                // The server writes a dotted number, so it is read the same in
                                // every locale.
                                Ideal_Time_Out = float.Parse(i.value, System.Globalization.CultureInfo.InvariantCulture);
                                Invoke("StartIdealTimer", Ideal_Time_Out);
                                isClick = true;
                            }
                        }
                    }
                    else
                    {
                        Instance.warning_Obj.SetActive(true);
                        Instance.warning_Obj.GetComponent<Alert>().ShowMessage(true, "Warning", basicData.message, 2, true);
                    }
                }
                else
                {
                    Instance.warning_Obj.SetActive(true);
                    Instance.warning_Obj.GetComponent<Alert>().ShowMessage(true, "Warning", pResponse, 2, true);
                }
            }));
        }

        /// <summary>
        /// Logs out first, which starts loading the login scene, then shows the re-login alert. Its
        /// callback stops clicks from restarting the timer until GetBasicData sets isClick again.
        /// </summary>
        private void StartIdealTimer()
        {
            LogOut();
            Alert warning_Obj = Instance.warning_Obj.GetComponent<Alert>();
            Instance.warning_Obj.SetActive(true);
            Instance.warning_Obj.GetComponent<Alert>().SetBtnData("Ok", "Close");
            warning_Obj.ShowMessage(false, "Warning", "Please login again.", 30, true, (arg) =>
            {
                isClick = false;
                CancelInvoke("StartIdealTimer");
            });
        }
    }
}
