/*
 * Drives the slide-out in-game menu, where the player picks a pay table and a denomination,
 * switches the four-color deck and random bonus card selection, sets the volume, or leaves. Awake
 * wires the buttons and sliders once. OnEnable runs on every opening: it rebuilds the pay table
 * and denomination cells from GameManager.Instance and brings the toggles and icons in line with
 * the current GamePlay state. Choices are written straight into GamePlay and GameManager. Closing
 * the menu or going to the dashboard first posts the current denomination to the server.
 */
using DG.Tweening;
using System;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
namespace TalviRio.PriroTro
{
    public class GameplayMenu : MonoBehaviour
    {
        /// <summary>
        /// The GamePlay object whose deck, bonus card, pay table and balance fields this menu reads
        /// and writes directly.
        /// </summary>
        [SerializeField] private GamePlay gamePlay;

        [Header("Payout Sction...")]
        [SerializeField] private GameObject payout_Prefab;
        [SerializeField] private Transform payout_Container;
        [Header("Denomination Section...")]
        [SerializeField] private GameObject denomination_Prefab;
        [SerializeField] private Transform denomination_Container;
        [Header("Volume Section...")]
        [SerializeField] private Slider volume_Slider;
        [Header("Deck Card Section...")]
        [SerializeField] private Button deckCard_Btn;
        /// <summary>
        /// Element 0 is shown while the four-color deck is on, element 1 while it is off.
        /// </summary>
        [SerializeField] private GameObject[] deckCard_Objs;
        [Header("Bonous card Section...")]
        [SerializeField] private Button bonousCard_Btn;
        /// <summary>
        /// Element 0 is shown while the bonus card is picked by hand with the slider, element 1
        /// while it is picked at random.
        /// </summary>
        [SerializeField] private GameObject[] bonousCard_Objs;
        [SerializeField] private Slider bonousCARD_Slider;
        [Header("Botton Section...")]
        [SerializeField] private Button help_Button;
        [SerializeField] private Button gotoDashboard_Button;
        [SerializeField] private Button close_Button;
        [SerializeField] private Button close_Button0;
        [Header("Menu Effect")]
        [SerializeField] private CanvasGroup background;
        [SerializeField] private Animation SlideAnimation;


   #region VisibilityMenuDeatils.....

        /// <summary>
        /// Listeners are added here and not in OnEnable because OnEnable runs on every opening and
        /// would add them again each time.
        /// </summary>
        private void Awake()
        {
            help_Button.onClick.AddListener(Help_Fun);
            gotoDashboard_Button.onClick.AddListener(GoToDashboard_Fun);
            close_Button.onClick.AddListener(Close_Fun);
            close_Button0.onClick.AddListener(Close_Fun);

            // Flips the deck flag and name together, then calls FourColorDeck so the change shows
            // on the cards.
            deckCard_Btn.onClick.AddListener(() =>
            {
                SoundManager.Instance.Click_Fun();
                if (gamePlay.FourColor_Deck)
                {
                    gamePlay.Deck_Name = "NormalDeck";
                    gamePlay.FourColor_Deck = false;
                    gamePlay.FourColorDeck();
                    deckCard_Objs[0].SetActive(false);
                    deckCard_Objs[1].SetActive(true);
                }
                else
                {
                    gamePlay.Deck_Name = "FourColorDeck";
                    gamePlay.FourColor_Deck = true;
                    gamePlay.FourColorDeck();
                    deckCard_Objs[0].SetActive(true);
                    deckCard_Objs[1].SetActive(false);
                }
            }
            );

            // When switching back to manual selection, the slider is moved to the current
            // bonusCardIndex. If that changes the slider value, the slider listener also runs and
            // writes the same index back.
            bonousCard_Btn.onClick.AddListener(() =>
            {
                SoundManager.Instance.Click_Fun();
                if (gamePlay.itRandomCardSelection == false)
                {
                    gamePlay.itRandomCardSelection = true;
                    bonousCard_Objs[0].SetActive(false);
                    bonousCard_Objs[1].SetActive(true);
                    gamePlay.UpdateSelectBonousCard_Fun();
                }
                else
                {
                    gamePlay.itRandomCardSelection = false;
                    bonousCard_Objs[0].SetActive(true);
                    bonousCard_Objs[1].SetActive(false);
                    bonousCARD_Slider.value = gamePlay.bonusCardIndex;
                    gamePlay.UpdateSelectBonousCard_Fun();
                }
            }
            );

            // The slider value is divided by 10 to get the volume, so 7 gives 0.7 on both sources.
            // OnEnable applies the reverse mapping.
            volume_Slider.onValueChanged.AddListener(arg =>
            {
                SoundManager.Instance.forGround_AS.volume = arg / 10;
                SoundManager.Instance.ScreemingBG_AS.volume = arg / 10;
            });

            bonousCARD_Slider.onValueChanged.AddListener(arg =>
            {
                // The float slider value is passed through its text form into the long index, so 3
                // becomes "3" and then 3.
                gamePlay.bonusCardIndex = long.Parse(arg.ToString());
                gamePlay.UpdateSelectBonousCard_Fun();
            });
        }


        private void OnEnable()
        {
            // Menu fade animation....
            background.alpha = 0;
            // LeanTween fades the background from 0 to fully visible over half a second.
            background.LeanAlpha(1, 0.5f);

             // Reverse of the slider mapping: a volume of 0.7 puts the slider at 7.
             volume_Slider.value = SoundManager.Instance.forGround_AS.volume * 10;
             SoundManager.Instance.Swip_Sound();
             SlideAnimation.Play("SlideMenuOpen");

            #region Do the payout details functionality....
            if (GameManager.Instance.PayTable_response != null)
            {
                // clear all the cells.....
                foreach (Transform child in payout_Container)
                {
                    // Destroy takes effect only at the end of the frame, so the later loop over
                    // this container still sees the old cells as well as the new ones.
                    Destroy(child.gameObject);
                }

                // show the data on each cell...
                for (int i = 0; i < GameManager.Instance.PayTable_response.responsePacket.Count; i++)
                {
                    PayTable_Cell data = Instantiate(payout_Prefab, payout_Container).GetComponent<PayTable_Cell>();
                    data.gameObject.SetActive(true);
                    // The callback finds the table by its title, and the first title that matches
                    // wins, so duplicate titles always select the earlier table.
                    data.ShowHeader(GameManager.Instance.PayTable_response.responsePacket[i].title, i, response =>
                    {
                        for (int j = 0; j < GameManager.Instance.PayTable_response.responsePacket.Count; j++)
                        {
                            if (GameManager.Instance.PayTable_response.responsePacket[j].title == response)
                            {
                                gamePlay.PayTable_index = j;
                                if (GameManager.Instance.PayTable_response.responsePacket.Count > 0)
                                {
                                    gamePlay.ShowTable_List(gamePlay.PayTable_index, false);
                                }
                                break;
                            }
                        }
                    });
                }

                // If a matching toggle was off, turning it on fires its listener, which plays the
                // click sound and shows that table again.
                foreach (Transform child in payout_Container)
                {
                    PayTable_Cell cell = child.GetComponent<PayTable_Cell>();
                    if (cell.index == gamePlay.PayTable_index)
                    {
                        cell.tg.isOn = true;
                    }
                }
            }
            #endregion

            #region Do the Denomination Deatils functionality....
            // The list is rebuilt only when denominations exist; with an empty list, the old cells
            // stay as they are.
            if (GameManager.Instance.denomination_List.Count > 0)
            {
                // clear all the cells.....
                foreach (Transform child in denomination_Container)
                {
                    Destroy(child.gameObject);
                }

                // show the data on each cell...
                for (int i = 0; i < GameManager.Instance.denomination_List.Count; i++)
                {
                    PayTable_Cell data = Instantiate(denomination_Prefab, denomination_Container).GetComponent<PayTable_Cell>();
                    data.gameObject.SetActive(true);
                    // Choosing a denomination saves its index for the next launch and converts the
                    // dollar balance to credits. For example, 10 dollars at 0.25 per credit gives
                    // 40 credits. Math.Round with 0 digits rounds halves to even, so 2.5 becomes
                    // 2.
                    data.ShowHeader(i, GameManager.Instance.denomination_List[i].value, (index, title) =>
                    {
                        PlayerPrefs.SetInt("Denomination_index", index);
                        GameManager.Instance.Denomination_index = index;
                        // Two decimals are always shown, so 0.5 reads "1 CREDIT = 0.50".
                        gamePlay.denomination_Text.text = "1 CREDIT = " + string.Format("{0:0.00}", title);
                        gamePlay.TotalBalence_Credit = System.Math.Round(gamePlay.TotalBalence_Daller / GameManager.Instance.denomination_List[GameManager.Instance.Denomination_index].value, 0);
                        gamePlay.balance_Text.text = gamePlay.TotalBalence_Credit + "";
                    });
                }

                foreach (Transform child in denomination_Container)
                {
                    PayTable_Cell cell = child.GetComponent<PayTable_Cell>();
                    if (cell.index == GameManager.Instance.Denomination_index)
                    {
                        cell.tg.isOn = true;
                    }
                }
            }
            #endregion

            // Only the icons and the deck name are synced here; FourColorDeck is not called.
            if (gamePlay.FourColor_Deck)
            {
                gamePlay.Deck_Name = "FourColorDeck";
                deckCard_Objs[0].SetActive(true);
                deckCard_Objs[1].SetActive(false);
            }
            else
            {
                gamePlay.Deck_Name = "NormalDeck";
                deckCard_Objs[0].SetActive(false);
                deckCard_Objs[1].SetActive(true);
            }

            // The bonus card control exists only for the PROFESSIONAL game type; for any other
            // type the button is hidden.
            if (GameManager.Instance.GameTypeName == "PROFESSIONAL")
            {
                bonousCard_Btn.gameObject.SetActive(true);
                if (gamePlay.itRandomCardSelection == false)
                {
                    bonousCard_Objs[0].SetActive(true);
                    bonousCard_Objs[1].SetActive(false);
                    bonousCARD_Slider.value = gamePlay.bonusCardIndex;
                }
                else
                {
                    bonousCard_Objs[0].SetActive(false);
                    bonousCard_Objs[1].SetActive(true);
                }
            }
            else
            {
                bonousCard_Btn.gameObject.SetActive(false);
            }
        }
        #endregion

         #region Buttom Click Event.....

        /// <summary>
        /// Opens the help URL that matches the game type; an unknown type opens nothing. The menu
        /// then closes through Close_Fun, which also posts the denomination.
        /// </summary>
        private void Help_Fun()
        {
            SoundManager.Instance.Click_Fun();
            // Open Help Page...
            if (GameManager.Instance.GameTypeName == "CLASSIC")
            {
                Application.OpenURL(ServerManager.Api.ClassicHelp);
            }
            else if (GameManager.Instance.GameTypeName == "PROFESSIONAL")
            {
                Application.OpenURL(ServerManager.Api.ProfessionalHelp);
            }
            else if (GameManager.Instance.GameTypeName == "SCREAMINS_HOT")
            {
                Application.OpenURL(ServerManager.Api.ScreaminHelp);
            }
            Close_Fun();
        }


        /// <summary>
        /// Posts the denomination and hides the menu right away, without the close animation, then
        /// asks for confirmation. Only a yes loads build index 2.
        /// </summary>
        private void GoToDashboard_Fun()
        {
            // Save the denomination data
            RequestAndResponse.Denomination_Request requestPacket = new RequestAndResponse.Denomination_Request();
            // Needs a non-empty denomination_List and a valid Denomination_index.
            requestPacket.denomination = GameManager.Instance.denomination_List[GameManager.Instance.Denomination_index].value;
            StartCoroutine(ServerController.PostRequest(ServerManager.Api.UpdateDenomination, GameManager.Instance.AccessToken, JsonUtility.ToJson(requestPacket),
                (isError, pResponse) =>
                {
                    if (isError)
                    {
                        GameManager.Instance.warning_Obj.SetActive(true);
                        GameManager.Instance.warning_Obj.GetComponent<Alert>().ShowMessage(true, "Warning", pResponse, 2, true, (arg) =>
                        {

                        });
                    }
                }));

            gameObject.SetActive(false);

            SoundManager.Instance.Click_Fun();
            GameManager.Instance.warning_Obj.SetActive(true);
            GameManager.Instance.warning_Obj.GetComponent<Alert>().ShowMessage_InReturn(false, "Warning", "Close current game?", response =>
            {
                if (response)
                {
                    SceneManager.LoadScene(2);
                }
            });
        }


        /// <summary>
        /// Posts the denomination, plays the close slide and sound, and deactivates the menu only
        /// after the 0.7 second fade ends. The next activation then runs OnEnable and rebuilds the
        /// lists.
        /// </summary>
        private void Close_Fun()
        {
            // Save the denomination data
            RequestAndResponse.Denomination_Request requestPacket = new RequestAndResponse.Denomination_Request();
            requestPacket.denomination = GameManager.Instance.denomination_List[GameManager.Instance.Denomination_index].value;
            StartCoroutine(ServerController.PostRequest(ServerManager.Api.UpdateDenomination, GameManager.Instance.AccessToken, JsonUtility.ToJson(requestPacket),
                (isError, pResponse) =>
                {
                    if (isError)
                    {
                        GameManager.Instance.warning_Obj.SetActive(true);
                        GameManager.Instance.warning_Obj.GetComponent<Alert>().ShowMessage(true, "Warning", pResponse, 2, true, (arg) =>
                        {

                        });
                    }
                }));
            SlideAnimation.Play("SlideMenuClose");
            SoundManager.Instance.Swip_Sound();
            background.LeanAlpha(0, 0.7f).setOnComplete(() =>
            {
                gameObject.SetActive(false);
            });
        }

        #endregion
    }
}
