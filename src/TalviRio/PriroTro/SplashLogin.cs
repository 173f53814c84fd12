/*
 * Drives the sign-in screen, which holds a login panel and a registration panel, with one visible
 * at a time. Start wires every button once, shows the login panel and fills the country dropdown
 * from a fixed list. Both submit handlers show Loader_Obj and check the form fields in a fixed
 * order. They then either show an alert through GameManager.warning_Obj or post a JSON payload
 * with ServerController.PostRequest. A successful login stores the reply and token in GameManager,
 * saves the raw reply in PlayerPrefs for Splash and loads scene 2. A successful registration
 * returns to the login panel.
 */
using TalviRio.PriroTro;
using static TalviRio.PriroTro.RequestAndResponse;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace TalviRio.PriroTro
{
    public class SplashLogin : MonoBehaviour
    {
        #region Private
        [Header("Scree Type...")]
        [SerializeField] private Container container;
        /// <summary>
        /// The two panels ShowContainer can switch between.
        /// </summary>
        public enum Container
        {
            LOGIN,
            REGISTER,
        }

        [Header("Object Section...")]
        [SerializeField] private GameObject Login_Obj;
        [SerializeField] private GameObject Register_Obj;
        [SerializeField] private GameObject T_C_Obj_Page;

        [Header("Login Section...")]
        [SerializeField] private TMP_InputField UserName_Log_IF;
        [SerializeField] private TMP_InputField Password_Log_IF;
        [SerializeField] private Toggle T_C_Log_Tg;
        [SerializeField] private Button T_C_Log_Btn;
        [SerializeField] private Button Login_Log_Btn;
        [SerializeField] private Button Register_Log_Btn;

        [Header("Register Section...")]
        [SerializeField] private TMP_InputField UserName_Reg_IF;
        [SerializeField] private TMP_InputField Password_Reg_IF;
        [SerializeField] private TMP_InputField Conform_Password_Reg_IF;
        [SerializeField] private TMP_Dropdown ContryName_Reg_DD;
        [SerializeField] private Toggle T_18_Reg_Tg;
        [SerializeField] private Toggle T_21_Reg_Tg;
        [SerializeField] private Toggle T_C_Reg_Tg;
        [SerializeField] private Button T_C_Reg_Btn;
        [SerializeField] private Button Register_Reg_Btn;
        [SerializeField] private Button Login_Reg_Btn;
        /// <summary>
        /// Filled in Start and handed to the dropdown as its options, so the dropdown's index is
        /// also an index into this list; registration reads the country name that way. Entries set
        /// in the inspector would come first and appear in the dropdown too, so the two stay
        /// aligned.
        /// </summary>
        [SerializeField] private List<string> contrynames_List = new List<string>();

        [Header("Loader Section...")]
        [SerializeField] private GameObject Loader_Obj;
        #endregion

        /// <summary>
        /// Hides the shared Loader singleton, which is separate from Loader_Obj, each time this
        /// screen becomes active.
        /// </summary>
        private void OnEnable()
        {
            Loader.Instance.ShowLoader(false);
        }


        // Start is called before the first frame update
        void Start()
        {
            // AddListener appends rather than replaces, so Button_Ini must run only once; calling
            // it from Start gives that for this component.
            Button_Ini();
            ShowContainer(Container.LOGIN);
            // One name per line, joined with CRLF. The order here sets each dropdown index, and
            // both the default selection and the registration lookup depend on it.
            string countryList = "Afghanistan\r\n" +
                                 "Albania\r\n" +
                                 "Algeria\r\n" +
                                 "Andorra\r\n" +
                                 "Angola\r\n" +
                                 "Antigua and Barbuda\r\n" +
                                 "Argentina\r\n" +
                                 "Armenia\r\n" +
                                 "Austria\r\n" +
                                 "Azerbaijan\r\n" +
                                 "Bahrain\r\n" +
                                 "Bangladesh\r\n" +
                                 "Barbados\r\n" +
                                 "Belarus\r\n" +
                                 "Belgium\r\n" +
                                 "Belize\r\n" +
                                 "Benin\r\n" +
                                 "Bhutan\r\n" +
                                 "Bolivia\r\n" +
                                 "Bosnia and Herzegovina\r\n" +
                                 "Botswana\r\n" +
                                 "Brazil\r\n" +
                                 "Brunei\r\n" +
                                 "Bulgaria\r\n" +
                                 "Burkina Faso\r\n" +
                                 "Burundi\r\n" +
                                 "Cabo Verde\r\n" +
                                 "Cambodia\r\n" +
                                 "Cameroon\r\n" +
                                 "Canada\r\n" +
                                 "Central African Republic\r\n" +
                                 "Chad\r\n" +
                                 "Channel Islands\r\n" +
                                 "Chile\r\n" +
                                 "China\r\n" +
                                 "Colombia\r\n" +
                                 "Comoros\r\n" +
                                 "Congo\r\n" +
                                 "Costa Rica\r\n" +
                                 "Côte d'Ivoire\r\n" +
                                 "Croatia\r\n" +
                                 "Cuba\r\n" +
                                 "Cyprus\r\n" +
                                 "Czech Republic\r\n" +
                                 "Denmark\r\n" +
                                 "Djibouti\r\n" +
                                 "Dominica\r\n" +
                                 "Dominican Republic\r\n" +
                                 "DR Congo\r\n" +
                                 "Ecuador\r\n" +
                                 "Egypt\r\n" +
                                 "El Salvador\r\n" +
                                 "Equatorial Guinea\r\n" +
                                 "Eritrea\r\n" +
                                 "Estonia\r\n" +
                                 "Eswatini\r\n" +
                                 "Ethiopia\r\n" +
                                 "Faeroe Islands\r\n" +
                                 "Finland\r\n" +
                                 "France\r\n" +
                                 "French Guiana\r\n" +
                                 "Gabon\r\n" +
                                 "Gambia\r\n" +
                                 "Georgia\r\n" +
                                 "Germany\r\n" +
                                 "Ghana\r\n" +
                                 "Gibraltar\r\n" +
                                 "Greece\r\n" +
                                 "Grenada\r\n" +
                                 "Guatemala\r\n" +
                                 "Guinea\r\n" +
                                 "Guinea-Bissau\r\n" +
                                 "Guyana\r\n" +
                                 "Haiti\r\n" +
                                 "Holy See\r\n" +
                                 "Honduras\r\n" +
                                 "Hong Kong\r\n" +
                                 "Hungary\r\n" +
                                 "Iceland\r\n" +
                                 "India\r\n" +
                                 "Indonesia\r\n" +
                                 "Iran\r\n" +
                                 "Iraq\r\n" +
                                 "Ireland\r\n" +
                                 "Isle of Man\r\n" +
                                 "Israel\r\n" +
                                 "Italy\r\n" +
                                 "Jamaica\r\n" +
                                 "Japan\r\n" +
                                 "Jordan\r\n" +
                                 "Kazakhstan\r\n" +
                                 "Kenya\r\n" +
                                 "Kuwait\r\n" +
                                 "Kyrgyzstan\r\n" +
                                 "Laos\r\n" +
                                 "Latvia\r\n" +
                                 "Lebanon\r\n" +
                                 "Lesotho\r\n" +
                                 "Liberia\r\n" +
                                 "Libya\r\n" +
                                 "Liechtenstein\r\n" +
                                 "Lithuania\r\n" +
                                 "Luxembourg\r\n" +
                                 "Macao\r\n" +
                                 "Madagascar\r\n" +
                                 "Malawi\r\n" +
                                 "Malaysia\r\n" +
                                 "Maldives\r\n" +
                                 "Mali\r\n" +
                                 "Malta\r\n" +
                                 "Mauritania\r\n" +
                                 "Mauritius\r\n" +
                                 "Mayotte\r\n" +
                                 "Mexico\r\n" +
                                 "Moldova\r\n" +
                                 "Monaco\r\n" +
                                 "Mongolia\r\n" +
                                 "Montenegro\r\n" +
                                 "Morocco\r\n" +
                                 "Mozambique\r\n" +
                                 "Myanmar\r\n" +
                                 "Namibia\r\n" +
                                 "Nepal\r\n" +
                                 "Netherlands\r\n" +
                                 "Nicaragua\r\n" +
                                 "Niger\r\n" +
                                 "Nigeria\r\n" +
                                 "North Korea\r\n" +
                                 "North Macedonia\r\n" +
                                 "Norway\r\n" +
                                 "Oman\r\n" +
                                 "Pakistan\r\n" +
                                 "Panama\r\n" +
                                 "Paraguay\r\n" +
                                 "Peru\r\n" +
                                 "Philippines\r\n" +
                                 "Poland\r\n" +
                                 "Portugal\r\n" +
                                 "Qatar\r\n" +
                                 "Réunion\r\n" +
                                 "Romania\r\n" +
                                 "Russia\r\n" +
                                 "Rwanda\r\n" +
                                 "Saint Helena\r\n" +
                                 "Saint Kitts and Nevis\r\n" +
                                 "Saint Lucia\r\n" +
                                 "Saint Vincent and the Grenadines\r\n" +
                                 "San Marino\r\n" +
                                 "Sao Tome & Principe\r\n" +
                                 "Saudi Arabia\r\n" +
                                 "Senegal\r\n" +
                                 "Serbia\r\n" +
                                 "Seychelles\r\n" +
                                 "Sierra Leone\r\n" +
                                 "Singapore\r\n" +
                                 "Slovakia\r\n" +
                                 "Slovenia\r\n" +
                                 "Somalia\r\n" +
                                 "South Africa\r\n" +
                                 "South Korea\r\n" +
                                 "South Sudan\r\n" +
                                 "Spain\r\n" +
                                 "Sri Lanka\r\n" +
                                 "State of Palestine\r\n" +
                                 "Sudan\r\n" +
                                 "Suriname\r\n" +
                                 "Sweden\r\n" +
                                 "Switzerland\r\n" +
                                 "Syria\r\n" +
                                 "Taiwan\r\n" +
                                 "Tajikistan\r\n" +
                                 "Tanzania\r\n" +
                                 "Thailand\r\n" +
                                 "The Bahamas\r\n" +
                                 "Timor-Leste\r\n" +
                                 "Togo\r\n" +
                                 "Trinidad and Tobago\r\n" +
                                 "Tunisia\r\n" +
                                 "Turkey\r\n" +
                                 "Turkmenistan\r\n" +
                                 "Uganda\r\n" +
                                 "Ukraine\r\n" +
                                 "United Arab Emirates\r\n" +
                                 "United Kingdom\r\n" +
                                 "United States\r\n" +
                                 "Uruguay\r\n" +
                                 "Uzbekistan\r\n" +
                                 "Venezuela\r\n" +
                                 "Vietnam\r\n" +
                                 "Western Sahara\r\n" +
                                 "Yemen\r\n" +
                                 "Zambia\r\n" +
                                 "Zimbabwe";
            // The last name has no trailing CRLF, so the split yields no empty entry; ending the
            // string with one would add a blank option.
            foreach (string cell in countryList.Split("\r\n"))
            {
                contrynames_List.Add(cell);
            }
            // Clearing first makes the options exactly the list contents, in the same order.
            ContryName_Reg_DD.ClearOptions();
            ContryName_Reg_DD.AddOptions(contrynames_List);
            // The default selection is set by position, so it depends on the list order above and
            // needs more than 184 entries.
            ContryName_Reg_DD.value = 184;
            // The overlay stays hidden until a submit button shows it.
            Loader_Obj.SetActive(false);
        }

        /// <summary>
        /// Assign Buttons Function
        /// </summary>
        private void Button_Ini()
        {
            //Login Button...
            T_C_Log_Btn.onClick.AddListener(() =>
            {
                // Opens the terms address from ServerManager.Api in the system browser; Terms_Page
                // loads the same address as data.
                Application.OpenURL(ServerManager.Api.termsandconditions);
            });

            // The overlay is shown first, and every branch below hides it again.
            Login_Log_Btn.onClick.AddListener(() =>
            {
                Loader_Obj.SetActive(true);
                // Checks run in order: username, password, then the terms toggle. The first
                // failure shows its alert and nothing is sent. Only an empty field fails, so a
                // field of spaces passes.
                if (UserName_Log_IF.text == null || UserName_Log_IF.text == "")
                {
                    GameObject pp = GameManager.Instance.warning_Obj;
                    pp.SetActive(true);
                    pp.GetComponent<Alert>().ShowMessage(true, "Login Error", "Please Enter Username?", 5f, true);
                    Loader_Obj.SetActive(false);
                }
                else if (Password_Log_IF.text == null || Password_Log_IF.text == "")
                {
                    GameObject pp = GameManager.Instance.warning_Obj;
                    pp.SetActive(true);
                    pp.GetComponent<Alert>().ShowMessage(true, "Login Error", "Please Enter Password?", 5f, true);
                    Loader_Obj.SetActive(false);
                }
                else if (T_C_Log_Tg.isOn)
                {
                    // Login sends only the user name and password; registration reuses this
                    // request type with more fields set.
                    Login_Request Payload = new Login_Request
                    {
                        userName = UserName_Log_IF.text,
                        password = Password_Log_IF.text
                    };

                    // No token is passed because the user is not signed in yet. The callback
                    // receives an error flag and the reply text; on error, that text is shown
                    // directly as the alert message.
                    StartCoroutine(ServerController.PostRequest(ServerManager.Api.login_Api, null, JsonUtility.ToJson(Payload), (isError, pResponse) =>
                    {
                        if (isError)
                        {
                            GameObject pp = GameManager.Instance.warning_Obj;
                            pp.SetActive(true);
                            pp.GetComponent<Alert>().ShowMessage(true, "Warning", pResponse, 2f, true);
                            Loader_Obj.SetActive(false);
                        }
                        else
                        {
                            Login_Response res = new Login_Response();
                            // A reply that arrives without a transport error can still carry
                            // success set to false; that case shows the server's message instead.
                            res = JsonUtility.FromJson<Login_Response>(pResponse);
                            if (res.success)
                            {
                                GameManager.Instance.response = res;
                                // The raw reply is saved so that on the next launch Splash can
                                // restore this login and skip this screen.
                                PlayerPrefs.SetString("DirectLoginData", pResponse);
                                // Later authenticated calls, such as Terms_Page's request, read
                                // the token from GameManager.
                                GameManager.Instance.AccessToken = res.responsePacket.secreteKey;
                                GameManager.Instance.GetBasicData();
                                Loader_Obj.SetActive(false);
                                // The overlay is hidden before the scene change, after
                                // GetBasicData has been called.
                                SceneManager.LoadScene(2);
                            }
                            else
                            {
                                GameObject pp = GameManager.Instance.warning_Obj;
                                pp.SetActive(true);
                                pp.GetComponent<Alert>().ShowMessage(true, "Warning", res.message, 2f, false);
                                Loader_Obj.SetActive(false);
                            }
                        }
                    }));
                }
                else
                {
                    // Reached only when both fields are filled but the terms toggle is off.
                    GameObject pp = GameManager.Instance.warning_Obj;
                    pp.SetActive(true);
                    pp.GetComponent<Alert>().ShowMessage(true, "Login Error", "Please allow the Permission?", 5f, true);
                    Loader_Obj.SetActive(false);
                }
            });

            Register_Log_Btn.onClick.AddListener(() =>
            {
                // Switching panels clears the login fields, so they are empty when the user comes
                // back.
                UserName_Log_IF.text = "";
                Password_Log_IF.text = "";
                ShowContainer(Container.REGISTER);
            });

            //Reg. Button...
            T_C_Reg_Btn.onClick.AddListener(() =>
            {
                Application.OpenURL(ServerManager.Api.termsandconditions);
            });

            // Checks run in order: username, password, confirmation, terms toggle, then whether
            // password and confirmation match. The first failure shows its alert and nothing is
            // sent.
            Register_Reg_Btn.onClick.AddListener(() =>
            {
                Loader_Obj.SetActive(true);
                if (UserName_Reg_IF.text == null || UserName_Reg_IF.text == "")
                {
                    GameObject pp = GameManager.Instance.warning_Obj;
                    pp.SetActive(true);
                    pp.GetComponent<Alert>().ShowMessage(true, "Register Error", "Please Enter Username?", 5f, true);
                    Loader_Obj.SetActive(false);
                }
                else if (Password_Reg_IF.text == null || Password_Reg_IF.text == "")
                {
                    GameObject pp = GameManager.Instance.warning_Obj;
                    pp.SetActive(true);
                    pp.GetComponent<Alert>().ShowMessage(true, "Register Error", "Please Enter Password?", 5f, true);
                    Loader_Obj.SetActive(false);
                }
                else if (Conform_Password_Reg_IF.text == null || Conform_Password_Reg_IF.text == "")
                {
                    GameObject pp = GameManager.Instance.warning_Obj;
                    pp.SetActive(true);
                    pp.GetComponent<Alert>().ShowMessage(true, "Register Error", "Please Enter Conform Password?", 5f, true);
                    Loader_Obj.SetActive(false);
                }
                else if (T_C_Reg_Tg.isOn)
                {
                    if (Password_Reg_IF.text == Conform_Password_Reg_IF.text)
                    {
                        // The braces that follow are a plain statement block, not an object
                        // initializer, so each field is set by an ordinary assignment.
                        Login_Request Payload = new Login_Request();
                        {
                            Payload.userName = UserName_Reg_IF.text;
                            Payload.password = Password_Reg_IF.text;
                            // Looks up the name by dropdown index, which relies on the list and
                            // the options sharing one order.
                            Payload.country = contrynames_List[ContryName_Reg_DD.value];
                            // Both age toggles are sent as they stand; neither has to be on for
                            // the request to go out.
                            Payload.age18Plus = T_18_Reg_Tg.isOn;
                            Payload.age21Plus = T_21_Reg_Tg.isOn;
                        };


                        // Posted without a token, like the login request.
                        StartCoroutine(ServerController.PostRequest(ServerManager.Api.rigister_Api, null, JsonUtility.ToJson(Payload), (isError, pResponse) =>
                        {
                            if (isError)
                            {
                                Loader_Obj.SetActive(false);
                                GameObject pp = GameManager.Instance.warning_Obj;
                                pp.SetActive(true);
                                pp.GetComponent<Alert>().ShowMessage(true, "Warning", pResponse, 2f, true);
                                Loader_Obj.SetActive(false);

                            }
                            else
                            {


                                Login_Response res = new Login_Response();
                                res = JsonUtility.FromJson<Login_Response>(pResponse);
                                if (res.success)
                                {
                                    // A successful registration stores the reply but sets no token
                                    // and changes no scene, so the user must still log in.
                                    GameManager.Instance.response = res;

                                    GameObject pp = GameManager.Instance.warning_Obj;
                                    pp.SetActive(true);

                                    // This overload takes a callback instead of a duration. When
                                    // the alert invokes it, the form is cleared and the login
                                    // panel returns, and only then is the overlay hidden.
                                    pp.GetComponent<Alert>().ShowMessage(false, "Success", res.message, (action) =>
                                    {
                                        Loader_Obj.SetActive(false);
                                        UserName_Reg_IF.text = "";
                                        Password_Reg_IF.text = "";
                                        Conform_Password_Reg_IF.text = "";
                                        ShowContainer(Container.LOGIN);
                                        Loader_Obj.SetActive(false);
                                    });
                                }
                                else
                                {
                                    // The server refused the registration; its message is shown
                                    // and the form keeps its values.
                                    Loader_Obj.SetActive(false);

                                    GameObject pp = GameManager.Instance.warning_Obj;
                                    pp.SetActive(true);
                                    pp.GetComponent<Alert>().ShowMessage(true, "Warning", res.message, 2f, false);
                                    Loader_Obj.SetActive(false);
                                }
                            }
                        }));
                    }
                    else
                    {
                        // All fields are filled and the terms are accepted, but the two passwords
                        // differ; the form keeps its values.
                        GameObject pp = GameManager.Instance.warning_Obj;
                        pp.SetActive(true);
                        pp.GetComponent<Alert>().ShowMessage(true, "Register Error", "Your All Password is not same?", 5f, true);
                        Loader_Obj.SetActive(false);
                    }
                }
                else
                {
                    // The terms toggle is off, so no request is sent.
                    GameObject pp = GameManager.Instance.warning_Obj;
                    pp.SetActive(true);
                    pp.GetComponent<Alert>().ShowMessage(true, "Register Error", "Please allow the Permission?", 5f, true);
                    Loader_Obj.SetActive(false);
                }
            });

            Login_Reg_Btn.onClick.AddListener(() =>
            {
                // Returning to login clears the text fields; the dropdown and toggles keep their
                // state.
                UserName_Reg_IF.text = "";
                Password_Reg_IF.text = "";
                Conform_Password_Reg_IF.text = "";
                ShowContainer(Container.LOGIN);
            });
        }

        /// <summary>
        /// Shows exactly one of the two panel objects; a value outside the enum leaves both as they
        /// were.
        /// </summary>
        private void ShowContainer(Container container)
        {
            this.container = container; ;
            switch (container)
            {
                case Container.LOGIN:
                    Login_Obj.SetActive(true);
                    Register_Obj.SetActive(false);
                    break;
                case Container.REGISTER:
                    Login_Obj.SetActive(false);
                    Register_Obj.SetActive(true);
                    break;
                default:
                    break;
            }
        }
    }
}
