/*
 * Runs one screen of a five-card deal-and-draw card game with up to three hands. It builds the bet
 * ladder from the selected game configuration, loads pay tables, sends Deal and Draw requests and
 * animates the returned cards, bonuses, free-spin totals and balance. Control runs Start, then
 * ShowPayTable, then Select_State(Deal). The deal button runs Deal, OpenTheFiveCard, the bonus
 * reveals and DealAllDataShow; the draw button runs Draw, ShowDataForDrawCard_0/1/2,
 * ShowResultData and one result coroutine, each ending back in Deal. Deal_response and
 * Draw_response hold the last server replies read by most steps, and isSpin and spinCount carry
 * free-spin state between rounds.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using TalviRio.CustomAnimation;
using Newtonsoft.Json;

namespace TalviRio.PriroTro
{
    public class GamePlay : MonoBehaviour
    {
        #region  Included Field...
        /// <summary>
        /// Screen phase applied by Select_State: Deal waits for a bet, Draw lets the player hold
        /// cards, and Result covers the server call and the animations that follow it.
        /// </summary>
        enum States
        {
            Deal,
            Draw,
            Result,
            Bonous,
        }

        [Header("Showing States...")]
        [SerializeField]
        private States state;

        /// <summary>
        /// Last Deal reply, serialized so it shows in the inspector. It is assigned before its
        /// success flag is checked, so the failure branch can read its message and errorCode. Later
        /// steps read the dealt cards, bonus data and session id from it. The hold callbacks write
        /// heldCard back into its dealCards list, which Draw then sends as the held cards.
        /// </summary>
        [Header("Showing Response Data...")]
        [SerializeField]
        private RequestAndResponse.Deal_Response Deal_response = new RequestAndResponse.Deal_Response();
        /// <summary>
        /// Last Draw reply. Its nextFreeSpin flag is read again by BetUp_Reset and ResetData_Deal
        /// when the next round starts, so it has to stay intact until then.
        /// </summary>
        [SerializeField]
        private RequestAndResponse.Draw_Response Draw_response = new RequestAndResponse.Draw_Response();

        [Header("GameData....")]
        public int PayTable_index = 0;
        public bool FourColor_Deck = false;
        /// <summary>
        /// Set to true after the first successful draw. From then on, the Deal state shows the Play
        /// Again / Free Plays panel.
        /// </summary>
        public bool isFirstGame = false;
        /// <summary>
        /// Current bet ladder entry, taken from GameManager.Instance.betList[BetIndex]. Hand count,
        /// credits per hand and both bonus flags come from it, and Calculation has to run after it
        /// changes.
        /// </summary>
        public RequestAndResponse.BetList betCell = new RequestAndResponse.BetList();
        public int BetIndex = 0;
        /// <summary>
        /// Balance in money units as the server reports it. TotalBalence_Credit is this value
        /// divided by the selected denomination and rounded to a whole number, e.g. 12.50 / 0.25 =
        /// 50 credits.
        /// </summary>
        public double TotalBalence_Daller = 0;
        public double TotalBalence_Credit = 0;
        /// <summary>
        /// Payout credits that BalanceAnimation is currently counting onto the displayed balance.
        /// </summary>
        public int TotalBalence_Credit_Current = 0;
        /// <summary>
        /// Hand count times credits per hand, computed in Calculation and shown without the bonus
        /// part.
        /// </summary>
        public long TotalBet = 0;
        [SerializeField]
        private GameObject PlayAgain_Obj = null;
        [SerializeField]
        private TMP_Text header_Text = null;


        [Header("Pay Out Section...")]
        [SerializeField]
        private GameObject PayTable_Prefab = null;
        [SerializeField]
        private Transform PayTable_Container0 = null;
        [SerializeField]
        private Transform PayTable_Container1 = null;


        [Header("Game Section...")]
        [SerializeField]
        private Button deal_Btn = null;
        [SerializeField]
        private Button draw_Btn = null;
        [SerializeField]
        private Button betUp_Btn = null;
        [SerializeField]
        private Button menu_Btn = null;
        [SerializeField]
        private Button Reset_Btn = null;
        [SerializeField]
        private GameObject menu_Obj = null;
        [SerializeField]
        private Button betMax_Btn = null;
        [SerializeField]
        private bool betMax_bool = false;
        /// <summary>
        /// Bet indicators switched by BonousActive and the result code: _0 marks any bonus bet, _1
        /// the plain bonus, and S_betMax_ActiveObj_1 the bonus with the screaming-hot add-on.
        /// </summary>
        [SerializeField]
        private GameObject betMax_ActiveObj_0 = null;
        [SerializeField]
        private GameObject betMax_ActiveObj_1 = null;
        [SerializeField]
        private GameObject S_betMax_ActiveObj_1 = null;
        /// <summary>
        /// Panel around spinWinTotal_Text. It is shown while a free-spin run is being scored and
        /// hidden after a normal result or a reset.
        /// </summary>
        [SerializeField]
        private GameObject LeftSpinWinTotalCon_1 = null;
        /// <summary>
        /// One bet label per hand. Calculation writes 1 or 0 into them for one- and two-hand bets,
        /// and betAmount into every label for three hands.
        /// </summary>
        [SerializeField]
        private TMP_Text[] betValues = null;
        [SerializeField]
        private TMP_Text bet_Text = null;
        [SerializeField]
        private TMP_Text win_Text = null;
        [SerializeField]
        private TMP_Text spinWinTotal_Text = null;
        [SerializeField]
        private TMP_Text gameID_Text = null;
        [SerializeField]
        private TMP_Text bonusApplicable_Text = null;
        public TMP_Text balance_Text = null;
        public TMP_Text denomination_Text = null;


        [Header("Card Middle Section")]
        [SerializeField]
        private GameObject Card_Obj = null;
        /// <summary>
        /// The three hand rows. Row 0 is the dealt hand the player holds from; rows 1 and 2 mirror
        /// its held cards and receive their own draws. Code indexes 0 to 2, so exactly three
        /// entries are needed.
        /// </summary>
        [SerializeField]
        private Transform[] Card_Containers = null;
        [SerializeField]
        private GameObject DealBonous_Obj = null;
        /// <summary>
        /// Board multiplier cells. Show_DealBonous fills the first 20 of them, so the array needs
        /// at least 20 entries.
        /// </summary>
        [SerializeField]
        private DealBonous[] dealBonous = null;


        [Header("Footer Section...")]
        [SerializeField]
        private GameObject FooterTry_Deal = null;
        [SerializeField]
        private GameObject FooterTry_Deal_Spin = null;
        [SerializeField]
        private GameObject FooterTry_Draw = null;
        [SerializeField]
        private GameObject FooterTry_Result = null;
        [SerializeField]
        private GameObject FooterTry_Bonous = null;


        [Header("Bonous Card...")]
        [SerializeField]
        private Image BonousImage = null;
        [SerializeField]
        private BonousCard_Obj bonousCard_Obj = null;
        /// <summary>
        /// One win banner per hand. The ShowDataForDrawCard coroutines show a banner only when that
        /// hand's payout is positive.
        /// </summary>
        [SerializeField]
        private DrawBonous[] draw_bonous_Objs = null;
        /// <summary>
        /// Selectable bonus cards in the professional game, matched to bonusCardIndex through their
        /// Index.
        /// </summary>
        [SerializeField]
        private BonousCard[] bonousCards = null;
        [SerializeField]
        private GameObject bonousCardDeck_Back_Obj = null;
        [SerializeField]
        private GameObject bonousCardDeck_Front_Obj = null;

        [SerializeField]
        private GameObject Screamins_hot_Obj = null;
        [SerializeField]
        private GameObject Meteors_Obj = null;
        [SerializeField]
        private GameObject Blast_Obj = null;
        /// <summary>
        /// Per-hand multiplier labels for the screaming-hot bonus, indexed by hand from 0 up to
        /// betCell.HandCount - 1.
        /// </summary>
        [SerializeField]
        private GameObject[] Screamins_hot_Text = null;


        [Header("Left Container")]
        [SerializeField]
        private Animation Left_Container_Animation = null;
        /// <summary>
        /// True while the screaming-hot overlay and the Shift animation are showing. The next reset
        /// uses it to play ShiftBack and stop the background sound exactly once.
        /// </summary>
        private bool ResultShow = false;
        [SerializeField]
        private GameObject DisableCardContainer_2 = null;
        [SerializeField]
        private GameObject DisableCardContainer_1 = null;
        /// <summary>
        /// Images that receive the card-back sprite at start and on every reset.
        /// </summary>
        [SerializeField]
        private Image[] DisableCardContainer = null;

        /// <summary>
        /// Folder under Image/Card that face sprites are loaded from. FourColorDeck redraws the
        /// cards on the table using its current value.
        /// </summary>
        public string Deck_Name = "NormalDeck";
        /// <summary>
        /// Chosen bonus card in the professional game, sent as bonusCardIndexForProGame. A random
        /// pick lies in 0 to 4.
        /// </summary>
        public long bonusCardIndex = -1;
        /// <summary>
        /// When true, Deal picks the bonus card at random. When false, the stored bonusCardIndex is
        /// sent unchanged and the cards show as player-selectable.
        /// </summary>
        public bool itRandomCardSelection = true;
        /// <summary>
        /// Resources path of the card-back sprite for the current game type. Start sets it before
        /// any card is created.
        /// </summary>
        private string Them_Card_Image_Url = "";
        /// <summary>
        /// AnimationSpeed is the delay between animation steps. The skip buttons set it to 0, and
        /// SelectionDealCard restores it from AnimationSpeed_.
        /// </summary>
        public float AnimationSpeed = 0.1f, AnimationSpeed_ = 0.1f;

        [SerializeField]
        private SpinWheel SpinWheel_Obj = null;
        /// <summary>
        /// True while a free-spin run is in progress. The end of ShowResultData sets it from
        /// Draw_response.nextFreeSpin, and Deal, the result branches, ShowLastData and Select_State
        /// read it.
        /// </summary>
        [SerializeField]
        private bool isSpin = false;
        [SerializeField]
        private Bonous_Handler bonous_Handler = null;
        [SerializeField]
        private Result result_300 = null;
        [SerializeField]
        private Result result_1000 = null;
        [SerializeField]
        private Button SkipBtn = null;
        [SerializeField]
        private Button SkipBtn_D = null;
        [SerializeField]
        private bool isDeal = false;
        /// <summary>
        /// isDeal and isDraw record which server step succeeded last. FourColorDeck only redraws
        /// when isDraw is set.
        /// </summary>
        [SerializeField]
        private bool isDraw = false;
        [SerializeField]
        private AnimatorWork animatorWork = null;
        /// <summary>
        /// Free spins remaining (spinTotal - spinPlayed) after the previous draw. ShowResultData
        /// compares the new remaining count with it to notice that the wheel just added spins.
        /// </summary>
        private int spinCount = 0;
        /// <summary>
        /// Wheel record from the last free-spin result. ShowLastData stores it, and the next Deal
        /// sends it while isSpin is set.
        /// </summary>
        [SerializeField]
        private string spinWheelRecordId = string.Empty;
        #endregion

        #region Included Function...
        /// <summary>
        /// One-time setup. The card-back path and the bet ladder must exist before betCell,
        /// Calculation and ShowTheCard use them. After that, the balance is converted to credits
        /// and every button is wired. The pay table request at the end is asynchronous, and the
        /// Deal state, which unlocks the buttons, is entered only when that request succeeds.
        /// </summary>
        private void Start()
        {
            // Card-back sprite path for this game type. ShowTheCard, the reset handlers and the
            // draw button all load from it.
            Them_Card_Image_Url = "Image/GamePlay/" + GameManager.Instance.GameTypeName + "/Card";
            LeftSpinWinTotalCon_1.SetActive(false);
            // Rebuilds GameManager.Instance.betList from the selected configuration. The next
            // lines index that list, so this call has to come first.
            RegenerateList();
            BetIndex = 0;
            bonusCardIndex = 0;
            betCell = GameManager.Instance.betList[BetIndex];
            // The professional game shows its bonus card deck only for bonus bets and highlights
            // the current selection.
            if (GameManager.Instance.GameTypeName == "PROFESSIONAL")
            {
                bonousCardDeck_Front_Obj.SetActive(betCell.bonous);
                bonousCardDeck_Back_Obj.SetActive(betCell.bonous);
                UpdateSelectBonousCard_Fun();
            }
            // Updates the bet text and hand rows. If a pay table is already loaded, it also
            // updates the table for the first ladder entry.
            Calculation();
            Screamins_hot_Obj.SetActive(false);
            header_Text.text = "Passion Play " + GameManager.Instance.GameTypeTitle;

            //Balance Update Here...
            TotalBalence_Daller = (double)(GameManager.Instance.Balance_Response.responsePacket);
            // Dollars to credits at the selected denomination, rounded to whole credits, e.g. 7.00
            // / 0.05 = 140.
            TotalBalence_Credit = System.Math.Round((TotalBalence_Daller / (double)GameManager.Instance.denomination_List[GameManager.Instance.Denomination_index].value), 0);
            balance_Text.text = TotalBalence_Credit.ToString();
            // Shows the denomination with two decimals, e.g. "1 CREDIT = 0.25".
            denomination_Text.text = "1 CREDIT = " + string.Format("{0:0.00}", GameManager.Instance.denomination_List[GameManager.Instance.Denomination_index].value);

            menu_Btn.onClick.AddListener(() =>
            {
                menu_Obj.SetActive(true);
            });



            // Advances one ladder step and wraps to 0. Other games wrap one entry early, so only
            // SCREAMINS_HOT can reach the last entry, which carries both bonuses. With maximumBet
            // 5 the list holds 9 entries: other games cycle through 0 to 7 and SCREAMINS_HOT
            // through 0 to 8.
            betUp_Btn.onClick.AddListener(() =>
            {
                SoundManager.Instance.Click_Fun();
                BetIndex += 1;

                if (BetIndex >= GameManager.Instance.betList.Count - 1 && GameManager.Instance.GameTypeName != "SCREAMINS_HOT")
                {
                    BetIndex = 0;
                }
                else if (BetIndex >= GameManager.Instance.betList.Count)
                {
                    BetIndex = 0;
                }

                // The new entry drives Calculation, which redraws the bet text, rows and pay table
                // values.
                betCell = GameManager.Instance.betList[BetIndex];
                Calculation();
            });

            // Jumps to the highest entry the game can use and deals at once. That entry is Count -
            // 2 normally and Count - 1 for SCREAMINS_HOT, i.e. 7 or 8 with maximumBet 5.
            betMax_Btn.onClick.AddListener(() =>
            {
                SoundManager.Instance.Deal_Fun();
                if (GameManager.Instance.GameTypeName != "SCREAMINS_HOT")
                {
                    BetIndex = GameManager.Instance.betList.Count - 2;
                }
                else
                {
                    BetIndex = GameManager.Instance.betList.Count - 1;
                }
                betCell = GameManager.Instance.betList[BetIndex];
                Calculation();

                Deal();
            });

            deal_Btn.onClick.AddListener(() =>
           {
               SoundManager.Instance.Deal_Fun();
               Deal();
           });

            // Every card in all three rows gets ResetCard with the card-back path before the Draw
            // request goes out.
            draw_Btn.onClick.AddListener(() =>
           {
               SoundManager.Instance.Click_Fun();
               foreach (Transform cardContainer in Card_Containers)
               {
                   foreach (Transform t in cardContainer)
                   {
                       t.GetComponent<Card>().ResetCard(Them_Card_Image_Url);
                   }
               }
               Draw();
           });

            // Clears the table and the stored replies through ResetData_Deal.
            Reset_Btn.onClick.AddListener(() =>
            {
                SoundManager.Instance.Click_Fun();
                ResetData_Deal();
            });


            // The reset button starts hidden, and each new deal hides it again.
            Reset_Btn.gameObject.SetActive(false);
            ShowPayTable();
            // Covers the disabled-hand images with the card back for this game type.
            foreach (Image image in DisableCardContainer)
            {
                image.sprite = Resources.Load<Sprite>(Them_Card_Image_Url);
            }

            // Starts the bonus handler in its plain, non-bonus display.
            bonous_Handler.Normal_Result();

            // Skips the deal reveal by making later waits zero-length. SelectionDealCard puts
            // AnimationSpeed_ back once the dealt hand is bound.
            SkipBtn.onClick.AddListener(() =>
            {
                SkipBtn.gameObject.SetActive(false);
                AnimationSpeed = 0;
            });

            // Skips the draw animations and returns the footer to the Deal state at once. The
            // running result coroutines continue with zero delays, and AnimationSpeed stays 0
            // until the next SelectionDealCard.
            SkipBtn_D.onClick.AddListener(() =>
            {
                SkipBtn_D.gameObject.SetActive(false);
                AnimationSpeed = 0;
                Select_State(States.Deal);
            });
        }

        /// <summary>
        /// Derives the total bet as hands × credits per hand, e.g. 3 hands at 5 credits gives 15.
        /// When the entry carries a bonus bet, the text reads 15+bonus. It also toggles the
        /// indicators, hand rows and pay table values to match betCell.
        /// </summary>
        public void Calculation()
        {
            //Selcted Bet Calculation
            TotalBet = betCell.HandCount * betCell.betAmount;

            // A plain bonus shows its own value. With the screaming-hot add-on, both bonus values
            // are added, e.g. values 10 and 5 on a 15-credit bet read "15+15".
            if (betCell.bonous && !betCell.bonusScreamingHot)
            {
                bet_Text.text = TotalBet.ToString() + "+" + betCell.bonous_value.ToString();
                BonousActive(true, true, false);
            }
            else if (betCell.bonous && betCell.bonusScreamingHot)
            {
                bet_Text.text = TotalBet.ToString() + "+" + (betCell.bonous_value + betCell.bonusScreamingHot_value).ToString();
                BonousActive(true, false, true);
            }
            else
            {
                bet_Text.text = TotalBet.ToString();
                BonousActive(false, false, false);
            }


            // One hand hides rows 1 and 2 behind their cover panels, and two hands hide only row
            // 2. Three hands show all rows and write betAmount in every label. The ladder builds
            // its one- and two-hand entries only at 1 credit, so their labels are fixed at 1 and
            // 0.
            switch (betCell.HandCount)
            {
                case 1:
                    betValues[0].text = 1.ToString();
                    betValues[1].text = 0.ToString();
                    betValues[2].text = 0.ToString();

                    DisableCardContainer_2.SetActive(true);
                    DisableCardContainer_1.SetActive(true);
                    Card_Containers[2].gameObject.SetActive(false);
                    Card_Containers[1].gameObject.SetActive(false);
                    break;
                case 2:
                    betValues[0].text = 1.ToString();
                    betValues[1].text = 1.ToString();
                    betValues[2].text = 0.ToString();

                    DisableCardContainer_2.SetActive(true);
                    DisableCardContainer_1.SetActive(false);
                    Card_Containers[2].gameObject.SetActive(false);
                    Card_Containers[1].gameObject.SetActive(true);
                    break;
                default:
                    DisableCardContainer_2.SetActive(false);
                    DisableCardContainer_1.SetActive(false);
                    Card_Containers[2].gameObject.SetActive(true);
                    Card_Containers[1].gameObject.SetActive(true);
                    foreach (TMP_Text t in betValues)
                    {
                        t.text = betCell.betAmount.ToString();
                    }
                    break;
            }

            // Pay table values depend on betAmount, so the table is rebuilt whenever the tables
            // are already loaded.
            if (GameManager.Instance.PayTable_response.responsePacket.Count > 0)
            {
                ShowTable_List(PayTable_index);
            }
            System.Console.Write("", System.ConsoleColor.Green);
        }

        /// <summary>
        /// value means any bonus, value01 the plain bonus and value02 the screaming-hot bonus, as
        /// Calculation passes them. The professional game shows its bonus card deck in place of the
        /// DealBonous board.
        /// </summary>
        private void BonousActive(bool value, bool value01, bool value02)
        {
            betMax_ActiveObj_0.SetActive(value);
            betMax_ActiveObj_1.SetActive(value01);
            S_betMax_ActiveObj_1.SetActive(value02);
            if (GameManager.Instance.GameTypeName == "PROFESSIONAL")
            {
                bonousCardDeck_Front_Obj.SetActive(betCell.bonous);
                bonousCardDeck_Back_Obj.SetActive(betCell.bonous);
                UpdateSelectBonousCard_Fun();
            }
            else
            {
                DealBonous_Obj.SetActive(value);
            }
        }

        /// <summary>
        /// Fetches the pay tables with the access token while the loader is shown. On success it
        /// stores them in GameManager, draws table PayTable_index and enters the Deal state. A
        /// transport error or an unsuccessful reply shows a warning whose callback loads scene 2.
        /// </summary>
        private void ShowPayTable()
        {
            Loader.Instance.ShowLoader(true);

            StartCoroutine(ServerController.GetRequest(ServerManager.Api.PayTables, GameManager.Instance.AccessToken, (isError, pResponse) =>
           {
               Loader.Instance.ShowLoader(false);
               if (!isError)
               {
                   GameManager.Instance.PayTable_response = new RequestAndResponse.PayTable_Response();
                   GameManager.Instance.PayTable_response = JsonUtility.FromJson<RequestAndResponse.PayTable_Response>(pResponse);
                   // The Deal state, which unlocks the deal buttons, is entered only here, so
                   // dealing waits until a pay table record id exists.
                   if (GameManager.Instance.PayTable_response.success)
                   {
                       ShowTable_List(PayTable_index);
                       Select_State(States.Deal);
                   }
                   else
                   {
                       // The alert uses the shared warning object; its callback leaves the screen
                       // for scene 2.
                       GameObject obj_ = GameManager.Instance.warning_Obj;
                       obj_.SetActive(true);
                       obj_.GetComponent<Alert>().ShowMessage(true, "Warning", GameManager.Instance.PayTable_response.message, 2f, true, (bool callback) =>
                       {
                           SceneManager.LoadScene(2);
                       });
                   }
               }
               else
               {
                   GameObject obj_ = GameManager.Instance.warning_Obj;
                   obj_.SetActive(true);
                   obj_.GetComponent<Alert>().ShowMessage(true, "Warning", pResponse, 2f, true, (bool callback) =>
                   {
                       SceneManager.LoadScene(2);
                   });
               }
           }));
        }

        /// <summary>
        /// Rebuilds the pay table for table index. It sets the bonus level text, optionally fresh
        /// face-down cards, the header and the recorded pay table id, then creates one cell per
        /// payout line split across two columns. Values come from betPayout[betAmount - 1], so each
        /// line needs at least betAmount entries.
        /// </summary>
        public void ShowTable_List(int index, bool isCardReset = true)
        {
            // Underscores in the level name become spaces for display.
            bonusApplicable_Text.text = "Bonus Level: " + GameManager.Instance.PayTable_response.responsePacket[index].bonusApplicableOnwards.Replace("_", " ");
            if (isCardReset)
            {
                ShowTheCard();
            }
            if (GameManager.Instance.PayTable_response.responsePacket.Count > 0)
            {
                // The header uses PayTable_index while the record id uses index. Both callers here
                // pass PayTable_index, so the two agree.
                header_Text.text = "Passion Play " + GameManager.Instance.GameTypeTitle + " " +
                  GameManager.Instance.PayTable_response.responsePacket[PayTable_index].title + " ";

                GameManager.Instance.PayTableRecordId = GameManager.Instance.PayTable_response.responsePacket[index].recordId;
            }

            // row is the number of lines placed in the left column. It starts at 5 and is
            // recomputed only for a non-empty list.
            int counter = 0;
            int row = 5;

            // Destroy takes effect at the end of the frame, so old and new cells sit side by side
            // in the containers until then.
            foreach (Transform t in PayTable_Container0)
            {
                Destroy(t.gameObject);
            }
            foreach (Transform t in PayTable_Container1)
            {
                Destroy(t.gameObject);
            }

            // row is half the line count rounded up, e.g. 9 lines put 5 on the left and 4 on the
            // right, while 8 lines put 4 and 4.
            if (GameManager.Instance.PayTable_response.responsePacket[index].payOutList.Count != 0)
            {
                if (GameManager.Instance.PayTable_response.responsePacket[index].payOutList.Count % 2 == 0)
                {
                    row = (GameManager.Instance.PayTable_response.responsePacket[index].payOutList.Count / 2);
                }
                else
                {
                    row = ((GameManager.Instance.PayTable_response.responsePacket[index].payOutList.Count / 2)) + 1;
                }
            }


            foreach (RequestAndResponse.PayOutList list in GameManager.Instance.PayTable_response.responsePacket[index].payOutList)
            {
                // The first row lines go to the left container and the rest to the right one, in
                // list order.
                if (counter < row)
                {
                    PayTable_Cell cell = Instantiate(PayTable_Prefab, PayTable_Container0).GetComponent<PayTable_Cell>();
                    cell.gameObject.SetActive(true);
                    cell.header_Text.text = list.title;
                    // Example: at 5 credits per hand this reads betPayout[4].
                    cell.value_Text.text = list.betPayout[betCell.betAmount - 1].payOut.ToString();
                }
                else
                {
                    PayTable_Cell cell = Instantiate(PayTable_Prefab, PayTable_Container1).GetComponent<PayTable_Cell>();
                    cell.gameObject.SetActive(true);
                    cell.header_Text.text = list.title;
                    cell.value_Text.text = list.betPayout[betCell.betAmount - 1].payOut.ToString();
                }

                counter++;
            }
        }

        /// <summary>
        /// Clears the draw banners and replaces every card in the three rows with five new cards
        /// showing the card back. The deal and draw coroutines walk these children by position, so
        /// each row must end up with five cards.
        /// </summary>
        private void ShowTheCard()
        {
            foreach (DrawBonous obj in draw_bonous_Objs)
            {
                obj.gameObject.SetActive(false);
            }

            foreach (Transform cardContainer in Card_Containers)
            {
                foreach (Transform t in cardContainer)
                {
                    // Children are destroyed at frame end. The deal reply arrives in a later
                    // frame, so by then each row holds only the five new cards.
                    Destroy(t.gameObject);
                }
            }
            for (int i = 0; i < 5; i++)
            {
                Card cell = Instantiate(Card_Obj, Card_Containers[0]).GetComponent<Card>();

                cell.gameObject.SetActive(true);
                cell.Another_img_Obj.sprite = Resources.Load<Sprite>(Them_Card_Image_Url);
            }
            // Rows 1 and 2 are filled even when the bet uses fewer hands; Calculation hides the
            // unused rows.
            for (int j = 1; j < 3; j++)
            {
                for (int i = 0; i < 5; i++)
                {
                    Card cell = Instantiate(Card_Obj, Card_Containers[j]).GetComponent<Card>();

                    cell.gameObject.SetActive(true);
                    cell.Another_img_Obj.sprite = Resources.Load<Sprite>(Them_Card_Image_Url);
                }
            }
        }

        /// <summary>
        /// Marks the card whose Index equals bonusCardIndex as selected and all others as not. The
        /// second argument is true when the player chooses the card instead of the random pick.
        /// </summary>
        public void UpdateSelectBonousCard_Fun()
        {
            foreach (BonousCard card in bonousCards)
            {
                if (card.Index != bonusCardIndex)
                {
                    card.ShowData(false, !itRandomCardSelection);
                }
                else
                {
                    card.ShowData(true, !itRandomCardSelection);
                }
            }
        }

        /// <summary>
        /// Clears the board, locks the bet and menu buttons, and posts a deal request built from
        /// the current bet entry, denomination, pay table, and any free-spin or bonus data. On
        /// success the reveal coroutine starts and the balance is replaced by the server's figure.
        /// An unauthorised reply, by message or errorCode 997, logs out after the alert, and other
        /// failures show an alert.
        /// </summary>
        private void Deal()
        {
            // BetUp_Reset reads the previous Draw_response to decide whether a free-spin run is
            // continuing, so it runs before anything new is requested.
            BetUp_Reset();
            deal_Btn.interactable = false;
            betMax_Btn.interactable = false;
            betUp_Btn.interactable = false;
            menu_Btn.interactable = false;
            RequestAndResponse.Deal_Request request = new RequestAndResponse.Deal_Request();
            request.authorization = GameManager.Instance.AccessToken;
            request.gameConfigRecordId = GameManager.Instance.GameTypeId;
            request.payTableRecordId = GameManager.Instance.PayTableRecordId;
            // Hand count, credits per hand and both bonus flags are sent straight from betCell.
            request.dealHandCount = betCell.HandCount;
            request.denomination = GameManager.Instance.denomination_List[GameManager.Instance.Denomination_index].value;
            request.bet = betCell.betAmount;
            request.bonus = betCell.bonous;
            request.bonusScreamingHot = betCell.bonusScreamingHot;
            // During free spins, the handler plays its countdown decrement, and the wheel record
            // from the previous result goes with the request.
            if (isSpin)
            {
                bonous_Handler.SpinMinusAnimation();
                request.spinWheelRecordId = spinWheelRecordId;
            }
            if (betCell.bonous)
            {
                request.bonusBet = betCell.bonous_value;
                if (GameManager.Instance.GameTypeName == "PROFESSIONAL")
                {
                    // Random.Range with int arguments excludes the upper bound, so the pick is 0
                    // to 4. The highlight is updated before the request is sent.
                    if (itRandomCardSelection == true)
                    {
                        bonusCardIndex = Random.Range(0, 5);
                        UpdateSelectBonousCard_Fun();
                        request.bonusCardIndexForProGame = bonusCardIndex;
                    }
                    else
                    {
                        request.bonusCardIndexForProGame = bonusCardIndex;
                    }

                }
                else
                {
                    request.bonusCardIndexForProGame = -1;
                }
            }
            else
            {
                // Without a bonus bet, the bonus amount is sent as 0.
                request.bonusBet = 0;
            }

            StartCoroutine(ServerController.PostRequest(ServerManager.Api.Deal,
            GameManager.Instance.AccessToken, JsonUtility.ToJson(request),
            (isError, pResponse) =>
            {
                if (!isError)
                {
                    Deal_response = JsonUtility.FromJson<RequestAndResponse.Deal_Response>(pResponse);
                    if (Deal_response.success)
                    {
                        // The reveal coroutine starts first, but its first wait is 0.1 s, so the
                        // state, flags, balance and game id below are set before any card turns.
                        StartCoroutine(OpenTheFiveCard());

                        Select_State(States.Result);
                        isDeal = true;
                        isDraw = false;

                        // The server balance replaces the local one in both units, with the same
                        // conversion as in Start.
                        TotalBalence_Daller = Deal_response.responsePacket.playerBalance;
                        TotalBalence_Credit = System.Math.Round((TotalBalence_Daller / (double)GameManager.Instance.denomination_List[GameManager.Instance.Denomination_index].value), 0);
                        balance_Text.text = TotalBalence_Credit.ToString();

                        // The session id shown here is the one that Draw sends back to the server.
                        gameID_Text.text = "Game ID: " + Deal_response.responsePacket.gamePlaySessionId;

                        // The deal skip button stays visible until Select_State(Draw) hides it.
                        SkipBtn.gameObject.SetActive(true);
                    }
                    else
                    {
                        GameObject obj_ = GameManager.Instance.warning_Obj;
                        obj_.SetActive(true);
                        // 997 or the literal "Unauthorised Access" message ends the session
                        // through LogOut once the alert closes.
                        if (Deal_response.message == "Unauthorised Access" || Deal_response.errorCode == 997)
                        {
                            obj_.GetComponent<Alert>().ShowMessage(true, "Warning", Deal_response.message, 4f, true, (bool arg) =>
                            {
                                GameManager.Instance.LogOut();
                            });
                        }
                        else
                        {
                            // A null message falls back to a fixed text. Every branch of this
                            // callback loads scene 2.
                            obj_.GetComponent<Alert>().ShowMessage(false, "Warning", (Deal_response.message != null ? Deal_response.message : "Error in Deal Game Play"),
                            4f, true, (bool arg) =>
                            {
                                if (Deal_response.errorCode == 15)
                                {
                                    SceneManager.LoadScene(2);
                                }
                                else if (Deal_response.errorCode == 16)
                                {
                                    SceneManager.LoadScene(2);
                                }
                                else if (Deal_response.errorCode == 5)
                                {
                                    SceneManager.LoadScene(2);
                                }
                                else if (Deal_response.errorCode == 50)
                                {
                                    SceneManager.LoadScene(2);
                                }
                                else
                                {
                                    SceneManager.LoadScene(2);
                                }
                            });
                        }

                    }
                }
                else
                {
                    RequestAndResponse.Error_Handel error = new RequestAndResponse.Error_Handel();
                    GameObject obj_ = GameManager.Instance.warning_Obj;
                    obj_.SetActive(true);
                    // A bare "500 Internal Server Error" string is shown as it is. Any other error
                    // body is parsed as Error_Handel JSON for its message and code.
                    if (pResponse == "500 Internal Server Error")
                    {
                        obj_.GetComponent<Alert>().ShowMessage(true, "Error", pResponse, 5f, true, (bool arg) =>
                        {
                            SceneManager.LoadScene(2);
                        });
                    }
                    else
                    {
                        error = JsonUtility.FromJson<RequestAndResponse.Error_Handel>(pResponse);
                        obj_.GetComponent<Alert>().ShowMessage(true, "Error", error.message, 5f, true, (bool arg) =>
                        {
                            if (error.errorCode == 15)
                            {
                                SceneManager.LoadScene(2);
                            }
                            else if (error.errorCode == 16)
                            {
                                SceneManager.LoadScene(2);
                            }
                            else if (error.errorCode == 5)
                            {
                                SceneManager.LoadScene(2);
                            }
                            else if (error.errorCode == 50)
                            {
                                SceneManager.LoadScene(2);
                            }
                        });
                    }
                }
            }));
        }

        IEnumerator OpenTheFiveCard()
        {
            // Short pause so the fresh face-down cards from BetUp_Reset are on screen before the
            // first card turns.
            yield return new WaitForSeconds(0.1f);
            int index = 0;
            List<RequestAndResponse.CardModel> cards = Deal_response.responsePacket.dealCards;
            // index follows child order, so dealCards needs one entry for each of row 0's five
            // cards.
            foreach (Transform t in Card_Containers[0])
            {
                t.GetComponent<Card>().ShowData(Deck_Name, cards[index].suit, cards[index].rank, Deal_response.responsePacket.demoGame);


                index += 1;
                // With AnimationSpeed at 0 after a skip, each wait still lasts one frame.
                yield return new WaitForSeconds(AnimationSpeed);
            }

            // Every branch eventually reaches ShowAnimation_GiftAndCardBonous, which leads on to
            // DealAllDataShow.
            if (GameManager.Instance.GameTypeName == "PROFESSIONAL")
            {
                StartCoroutine(ShowAnimation_GiftAndCardBonous());
                Screamins_hot_Obj.SetActive(false);
            }
            else if (GameManager.Instance.GameTypeName == "SCREAMINS_HOT")
            {
                // SCREAMINS_HOT runs the multiplier reveal and the board bonus side by side. Only
                // the board bonus continues the flow; the screaming-hot callback is empty.
                StartCoroutine(Show_DealBonous_SCREAMINS_HOT(() =>
                {

                }));

                StartCoroutine(Show_DealBonous(() =>
               {
                   StartCoroutine(ShowAnimation_GiftAndCardBonous());
               }));
            }
            else
            {
                StartCoroutine(Show_DealBonous(() =>
                {
                    StartCoroutine(ShowAnimation_GiftAndCardBonous());
                }));
                // Outside SCREAMINS_HOT the overlay is kept hidden.
                Screamins_hot_Obj.SetActive(false);
            }
        }
        /// <summary>
        /// A professional bonus round shows the bonus card at the first dealt card with a multiplier of 0 or
        /// more. Its completion continues to DealAllDataShow. Otherwise it continues at once.
        /// </summary>
        IEnumerator ShowAnimation_GiftAndCardBonous()
        {
            // Brief pause before the bonus card appears.
            yield return new WaitForSeconds(0.1f);
            if (Deal_response.responsePacket.bonus && GameManager.Instance.GameTypeName == "PROFESSIONAL")
            {

                if (Deal_response.responsePacket.dealCards.Count > 0)
                {
                    // The first card with a multiplier of 0 or more anchors the bonus card. break
                    // stops later matches from starting a second animation.
                    for (int i = 0; i < Deal_response.responsePacket.dealCards.Count; i++)
                    {
                        if (Deal_response.responsePacket.dealCards[i].bonusCardMultiplier >= 0)
                        {
                            bonousCard_Obj.gameObject.SetActive(true);
                            // The sprite path is Image/Card/<Deck_Name>/<suit>_<rank> of the
                            // server's bonus card. The card animation runs at AnimationSpeed and
                            // continues the flow in its callback.
                            bonousCard_Obj.ShowData_BonousCard(i, "Image/Card/" + Deck_Name + "/" + Deal_response.responsePacket.bonusCard.suit + "_" + Deal_response.responsePacket.bonusCard.rank,
                            Deal_response.responsePacket.dealCards[i].bonusCardMultiplier, AnimationSpeed, () =>
                           {
                               DealAllDataShow();
                           });
                            break;
                        }
                    }
                }
            }
            else
            {
                // Rounds without a professional bonus hide the bonus card before continuing.
                bonous_Handler.DisableBonousCard();
                DealAllDataShow();
            }
        }
        /// <summary>
        /// Enters the Draw state and binds each row-0 card to its dealt card with a hold callback.
        /// Toggling a card writes heldCard into the dealCards entry with the same index and
        /// re-mirrors the hand into rows 1 and 2. Then it shows the board bonus result, the
        /// free-spin countdown or the normal result.
        /// </summary>
        private void DealAllDataShow()
        {
            Select_State(States.Draw);
            int index = 0;
            foreach (Transform t in Card_Containers[0])
            {
                // index follows child order, so row 0's five cards pair with dealCards by
                // position.
                t.GetComponent<Card>().ShowData(Deal_response.responsePacket.dealCards[index], Deck_Name, (held, id_Index) =>
                {
                    foreach (RequestAndResponse.CardModel card in Deal_response.responsePacket.dealCards)
                    {
                        // The match uses the card model's own index, not its list position, so
                        // hold changes land on the model that Draw sends.
                        if (card.index == id_Index)
                        {
                            card.heldCard = held;
                        }
                    }
                    // Each toggle refreshes the mirror rows so they follow the current holds.
                    StartCoroutine(SelectionDealCard());
                });
                index += 1;
            }

            if (Deal_response.responsePacket.bonus)
            {
                // The winning board multiplier is picked from beanBonusMultiplierList at the
                // server's bonusMultiplierIndex.
                bonous_Handler.Deal_Result(Deal_response.responsePacket.beanBonusMultiplierList[Deal_response.responsePacket.bonusMultiplierIndex], this);
            }
            else
            {
                if (isSpin)
                {
                    // The countdown shows thirds of the remaining spins with integer division,
                    // e.g. spinTotal 9 and spinPlayed 3 give 2, while 8 and 3 give 1. This local
                    // leaves the spinCount field untouched.
                    int spinCount = (Deal_response.responsePacket.spinTotal - Deal_response.responsePacket.spinPlayed) / 3;
                    bonous_Handler.Countdown_Result(spinCount);
                }
                else
                {
                    bonous_Handler.Normal_Result();
                }

            }

            // First mirror of the dealt hand into the other rows, before any hold.
            StartCoroutine(SelectionDealCard());
        }

        /// <summary>
        /// Copies row 0's dealt card models, whose heldCard reflects the player's toggles, into
        /// rows 1 and 2 a frame-sized wait apart. Then it restores AnimationSpeed from
        /// AnimationSpeed_. It also runs on every hold toggle, so a deal skip only lasts until the
        /// hand is first bound.
        /// </summary>
        IEnumerator SelectionDealCard()
        {
            int index = 0;
            foreach (Transform t in Card_Containers[1])
            {
                t.GetComponent<Card>().ShowData_Deal(Deal_response.responsePacket.dealCards[index], Them_Card_Image_Url, Deck_Name);
                index += 1;
            }
            // Splits the two rows across frames.
            yield return new WaitForSeconds(0.01f);
            index = 0;
            foreach (Transform t in Card_Containers[2])
            {
                t.GetComponent<Card>().ShowData_Deal(Deal_response.responsePacket.dealCards[index], Them_Card_Image_Url, Deck_Name);
                index += 1;
            }
            // Undoes the zero delay that either skip button left behind.
            AnimationSpeed = AnimationSpeed_;
        }

        /// <summary>
        /// When the server reports a screaming-hot win, parses screamingHotBonusJson with Json.NET
        /// and reveals each hand's multiplier, e.g. "3X", 0.3 s apart. Then it shifts the left
        /// container and starts the background sound. ResultShow is set so that BetUp_Reset or
        /// ResetData_Deal undoes the overlay. The parsed list and Screamins_hot_Text need one entry
        /// per hand in betCell.HandCount.
        /// </summary>
        IEnumerator Show_DealBonous_SCREAMINS_HOT(System.Action action)
        {
            if (Deal_response.responsePacket.screamingHotBonusWon)
            {
                // Labels are hidden and emptied first so a previous round's values never show.
                foreach (GameObject Obj in Screamins_hot_Text)
                {
                    Obj.SetActive(false);
                    Obj.GetComponentInChildren<TMP_Text>(true).text = "";
                }
                ResultShow = true;
                string json = Deal_response.responsePacket.screamingHotBonusJson;
                print(json);
                Screamins_hot_Obj.SetActive(true);
                // Json.NET handles the top-level JSON array that JsonUtility cannot read directly.
                List<RequestAndResponse.ScreamingHotJson> tmp = JsonConvert.DeserializeObject<List<RequestAndResponse.ScreamingHotJson>>(json);
                for (int i = 0; i < betCell.HandCount; i++)
                {

                    // Each hand's reveal runs as its own coroutine, so they overlap after the 0.3
                    // s stagger.
                    StartCoroutine(Screamins_hot_Obj.GetComponent<MeteorsAnimation>().Show(Screamins_hot_Text[i], tmp[i].bonus.ToString() + "X"));
                    yield return new WaitForSeconds(0.3f);
                }
                SoundManager.Instance.ScreemingBGSound(true);
                // ShiftBack in the reset handlers reverses this.
                Left_Container_Animation.Play("Shift");
            }
            // The callback runs whether or not a bonus was won.
            action();
        }
        /// <summary>
        /// Fills the 20 board cells from the multiplier list when both the bet and the reply carry
        /// a bonus. If the board is visible, it lights the cells in turn for AnimationSpeed/2 each
        /// over two passes. The second pass stops on the first cell whose isActive is true and
        /// leaves it lit; then action continues the flow.
        /// </summary>
        IEnumerator Show_DealBonous(System.Action action)
        {

            yield return new WaitForSeconds(0.1f);
            if (betCell.bonous && Deal_response.responsePacket.bonus)
            {
                if (Deal_response.responsePacket.beanBonusMultiplierList.Count > 0)
                {
                    List<RequestAndResponse.BeanBonusMultiplierList> cells = Deal_response.responsePacket.beanBonusMultiplierList;
                    // Reads exactly 20 multipliers into 20 cells, so both lists need at least that
                    // many entries.
                    for (int i = 0; i < 20; i++)
                    {
                        dealBonous[i].ShowData(cells[i]);
                    }

                }
            }
            // BonousActive shows DealBonous_Obj only for non-professional bonus bets, so the chase
            // only runs for those.
            if (DealBonous_Obj.activeSelf)
            {
                SoundManager.Instance.CirculerAnimation_Fun();
                for (int i = 0; i < 2; i++)
                {
                    foreach (DealBonous obj in dealBonous)
                    {
                        obj.Toggle(true);
                        // Half the step delay per cell, e.g. 0.05 s at the default speed of 0.1.
                        yield return new WaitForSeconds(AnimationSpeed / 2);
                        obj.Toggle(false);

                        if (i == 1 && obj.isActive == true)
                        {
                            SoundManager.Instance.StopSound();
                            // On the last pass the active cell stays lit and the chase sound
                            // stops. break leaves the inner loop, which ends the animation.
                            obj.Toggle(true);
                            break;
                        }
                    }
                }
            }
            action();
        }
        /// <summary>
        /// Posts the session id and the dealt cards with their heldCard flags. On success it starts
        /// the row-by-row draw reveal, marks the first game as played, loads the bonus card sprite
        /// and shows the draw skip button. Failures are handled the same way as in Deal.
        /// </summary>
        private void Draw()
        {
            draw_Btn.interactable = false;
            RequestAndResponse.Draw_Request request = new RequestAndResponse.Draw_Request();

            request.authorization = GameManager.Instance.AccessToken;
            request.gamePlaySessionId = Deal_response.responsePacket.gamePlaySessionId;
            // dealCards is the same list that the hold callbacks in DealAllDataShow update.
            request.heldCards = Deal_response.responsePacket.dealCards;

            StartCoroutine(ServerController.PostRequest(ServerManager.Api.Draw,
            GameManager.Instance.AccessToken, JsonUtility.ToJson(request),
            (isError, pResponse) =>
            {
                if (!isError)
                {
                    Draw_response = JsonUtility.FromJson<RequestAndResponse.Draw_Response>(pResponse);
                    if (Draw_response.success)
                    {
                        // Like Deal, the reveal coroutine starts before the state and flags
                        // change, and its first card waits AnimationSpeed.
                        StartCoroutine(ShowDataForDrawCard_0());
                        isDeal = false;
                        isDraw = true;

                        // The same Image/Card/<Deck_Name>/<suit>_<rank> path scheme as the deal
                        // bonus card, built from the draw reply.
                        BonousImage.sprite = Resources.Load<Sprite>("Image/Card/" + Deck_Name + "/" + Draw_response.responsePacket.bonusCard.suit + "_" + Draw_response.responsePacket.bonusCard.rank);
                        Select_State(States.Result);
                        // From now on, the Deal state shows the Play Again / Free Plays panel.
                        isFirstGame = true;
                        SkipBtn_D.gameObject.SetActive(true);
                    }
                    else
                    {
                        GameObject obj_ = GameManager.Instance.warning_Obj;
                        obj_.SetActive(true);
                        if (Draw_response.message == "Unauthorised Access" || Draw_response.errorCode == 997)
                        {
                            obj_.GetComponent<Alert>().ShowMessage(true, "Warning", Draw_response.message, 4f, true, (bool arg) =>
                            {
                                GameManager.Instance.LogOut();
                            });
                        }
                        else
                        {
                            obj_.GetComponent<Alert>().ShowMessage(false, "Warning", (Draw_response.message != null ? Draw_response.message : "Error in Deal Game Play"),
                               4f, true, (bool arg) =>
                               {
                                   if (Draw_response.errorCode == 15)
                                   {
                                       SceneManager.LoadScene(2);
                                   }
                                   else if (Draw_response.errorCode == 16)
                                   {
                                       SceneManager.LoadScene(2);
                                   }
                                   else if (Draw_response.errorCode == 5)
                                   {
                                       SceneManager.LoadScene(2);
                                   }
                                   else if (Draw_response.errorCode == 50)
                                   {
                                       SceneManager.LoadScene(2);
                                   }
                                   else
                                   {
                                       SceneManager.LoadScene(2);
                                   }
                               });
                        }
                    }
                }
                else
                {
                    RequestAndResponse.Error_Handel error = new RequestAndResponse.Error_Handel();
                    GameObject obj_ = GameManager.Instance.warning_Obj;
                    obj_.SetActive(true);
                    if (pResponse == "500 Internal Server Error")
                    {
                        obj_.GetComponent<Alert>().ShowMessage(true, "Error", pResponse, 5f, true, (bool arg) =>
                        {
                            SceneManager.LoadScene(2);
                        });
                    }
                    else
                    {
                        error = JsonUtility.FromJson<RequestAndResponse.Error_Handel>(pResponse);

                        obj_.GetComponent<Alert>().ShowMessage(true, "Error", error.message, 5f, true, (bool arg) =>
                        {
                            if (error.errorCode == 15)
                            {
                                SceneManager.LoadScene(2);
                            }
                            else if (error.errorCode == 16)
                            {
                                SceneManager.LoadScene(2);
                            }
                            else if (error.errorCode == 5)
                            {
                                SceneManager.LoadScene(2);
                            }
                            else if (error.errorCode == 50)
                            {
                                SceneManager.LoadScene(2);
                            }
                        });
                    }
                }
            }));
        }

        /// <summary>
        /// Reveals hand 0's draw. Non-held cards get their new card from gamePlayDrawDataList[0]
        /// with an AnimationSpeed pause each; held cards are refreshed in place without a pause. A
        /// positive payout shows the hand's banner. The chain then moves to hand 1, or to
        /// ShowResultData for a one-hand bet.
        /// </summary>
        IEnumerator ShowDataForDrawCard_0()
        {
            int index = 0;
            foreach (Transform t in Card_Containers[0])
            {
                Card card = t.GetComponent<Card>();
                // Each position in every hand's list must line up with row 0's child order.
                if (!Draw_response.responsePacket.gamePlayDrawDataList[0].dealCards[index].heldCard)
                {
                    card.ShowData_Draw(Draw_response.responsePacket.gamePlayDrawDataList[0].dealCards[index],
                    Draw_response.responsePacket.gamePlayDrawDataList[0].dealCards[index].heldCard, Deck_Name, true);

                    yield return new WaitForSeconds(AnimationSpeed);
                }
                else
                {
                    card.ShowData_Draw();
                }
                index += 1;
            }

            // The banner appears only for a winning hand; otherwise it is hidden.
            if (Draw_response.responsePacket.gamePlayDrawDataList[0].totalPayout > 0)
            {
                draw_bonous_Objs[0].gameObject.SetActive(true);
                draw_bonous_Objs[0].ShowData(Draw_response.responsePacket.gamePlayDrawDataList[0]);
            }
            else
            {
                draw_bonous_Objs[0].gameObject.SetActive(false);
            }

            yield return new WaitForSeconds(AnimationSpeed);
            // The three draw coroutines run as a chain, so at most one row animates at a time.
            if (betCell.HandCount >= 2)
            {
                StartCoroutine(ShowDataForDrawCard_1());
            }
            else
            {
                StartCoroutine(ShowResultData());
            }
        }
        /// <summary>
        /// Row 1's version of the draw reveal. New cards come from gamePlayDrawDataList[1], but
        /// hold flags come from list 0. It continues to hand 2 for three-hand bets and to
        /// ShowResultData otherwise.
        /// </summary>
        IEnumerator ShowDataForDrawCard_1()
        {
            int index = 0;
            foreach (Transform t in Card_Containers[1])
            {
                Card card = t.GetComponent<Card>();
                // Held positions are the same for every hand, because rows 1 and 2 mirror row 0's
                // holds.
                if (!Draw_response.responsePacket.gamePlayDrawDataList[0].dealCards[index].heldCard)
                {
                    card.ShowData_Draw(Draw_response.responsePacket.gamePlayDrawDataList[1].dealCards[index], false, Deck_Name, false);
                    yield return new WaitForSeconds(AnimationSpeed);
                }
                else
                {
                    card.ShowData_Draw();
                }
                index += 1;
            }

            if (Draw_response.responsePacket.gamePlayDrawDataList[1].totalPayout > 0)
            {
                draw_bonous_Objs[1].gameObject.SetActive(true);
                draw_bonous_Objs[1].ShowData(Draw_response.responsePacket.gamePlayDrawDataList[1]);
            }
            else
            {
                draw_bonous_Objs[1].gameObject.SetActive(false);
            }

            yield return new WaitForSeconds(AnimationSpeed);
            if (betCell.HandCount >= 3)
            {

                StartCoroutine(ShowDataForDrawCard_2());
            }
            else
            {
                StartCoroutine(ShowResultData());
            }
        }
        /// <summary>
        /// Row 2's version using gamePlayDrawDataList[2]. It always ends in ShowResultData.
        /// </summary>
        IEnumerator ShowDataForDrawCard_2()
        {
            int index = 0;
            foreach (Transform t in Card_Containers[2])
            {
                Card card = t.GetComponent<Card>();
                if (!Draw_response.responsePacket.gamePlayDrawDataList[0].dealCards[index].heldCard)
                {
                    card.ShowData_Draw(Draw_response.responsePacket.gamePlayDrawDataList[2].dealCards[index], false, Deck_Name, false);
                    yield return new WaitForSeconds(AnimationSpeed);
                }
                else
                {
                    card.ShowData_Draw();
                }
                index += 1;
            }

            if (Draw_response.responsePacket.gamePlayDrawDataList[2].totalPayout > 0)
            {
                draw_bonous_Objs[2].gameObject.SetActive(true);
                draw_bonous_Objs[2].ShowData(Draw_response.responsePacket.gamePlayDrawDataList[2]);
            }
            else
            {
                draw_bonous_Objs[2].gameObject.SetActive(false);
            }

            yield return new WaitForSeconds(AnimationSpeed);
            StartCoroutine(ShowResultData());
        }

        /// <summary>
        /// Picks the result display from free-spin state. In a continuing run (isSpin and
        /// nextFreeSpin) it counts the accumulated spin total. On the last spin it counts to the
        /// run total and hands over to FinalResultData. Outside a run it starts FirstSpinResultData
        /// when the wheel added spins, otherwise SimpleResultData. It ends by copying nextFreeSpin
        /// into isSpin and the remaining spins into spinCount.
        /// </summary>
        IEnumerator ShowResultData()
        {
            // Waits one frame so the last hand's banner is drawn before the result begins.
            yield return null;

            if (GameManager.Instance.GameTypeName != "SCREAMINS_HOT")
            {
                Screamins_hot_Obj.SetActive(false);
            }
            // The background sound follows whether another free spin comes next.
            SoundManager.Instance.ScreemingBGSound(Draw_response.responsePacket.nextFreeSpin);
            // isSpin still holds the previous round's value here and changes only at the end of
            // this coroutine. Direct calls to ShowLastData or Select_State before that point see
            // the old free-spin state; callbacks that fire later see the new one.
            if (isSpin)
            {
                if (Draw_response.responsePacket.nextFreeSpin)
                {
                    // A continuing run swaps the bet indicators for the spin total panel.
                    betMax_ActiveObj_1.SetActive(false);
                    S_betMax_ActiveObj_1.SetActive(false);
                    LeftSpinWinTotalCon_1.SetActive(true);
                    if (Draw_response.responsePacket.totalPayout > 0)
                    {
                        // FinalPayOut is what the run had won before this spin, e.g. totalPayout
                        // 250 with currentGamePayout 40 gives 210.
                        long FinalPayOut = Draw_response.responsePacket.totalPayout - Draw_response.responsePacket.currentGamePayout;

                        if (Draw_response.responsePacket.currentGamePayout > 0)
                        {
                            // Under 100, the total steps by 1 from 210 to 249 and is then set to
                            // 250.
                            if (Draw_response.responsePacket.currentGamePayout < 100)
                            {
                                // Uses the AudioSource on this GameObject, at the foreground
                                // volume, as the counting sound.
                                GetComponent<AudioSource>().volume = SoundManager.Instance.forGround_AS.volume;
                                GetComponent<AudioSource>().Play();
                                for (long d = FinalPayOut; d < Draw_response.responsePacket.totalPayout; d++)
                                {
                                    spinWinTotal_Text.text = d.ToString();
                                    yield return new WaitForSeconds(AnimationSpeed);
                                }
                                spinWinTotal_Text.text = Draw_response.responsePacket.totalPayout.ToString();
                                // The win field shows the spin-winning amount, while the spin
                                // total holds the run's sum.
                                win_Text.text = Draw_response.responsePacket.spinWinningGamePayout.ToString();
                                if (Draw_response.responsePacket.startSpinWheel)
                                {
                                    SpinWheel_Obj.gameObject.SetActive(true);
                                    // Either result from the wheel shows the spin countdown and
                                    // returns to Deal.
                                    SpinWheel_Obj.ShowSpin(Draw_response.responsePacket.spinWheelNumberList, Draw_response.responsePacket.spinTotal, Draw_response.responsePacket.spinWinCounter, (bool arg) =>
                                   {
                                       if (arg)
                                       {
                                           ShowLastData();
                                           Select_State(States.Deal);
                                       }
                                       else
                                       {
                                           ShowLastData();
                                           Select_State(States.Deal);
                                       }
                                   });
                                }
                                else
                                {
                                    Select_State(States.Deal);
                                    ShowLastData();
                                }
                            }
                            else if (Draw_response.responsePacket.currentGamePayout < 300)
                            {
                                GetComponent<AudioSource>().volume = SoundManager.Instance.forGround_AS.volume;
                                GetComponent<AudioSource>().Play();
                                // A hundred equal steps of currentGamePayout/100 with integer
                                // division. E.g. 250 steps by 2 up to FinalPayOut+200, and then
                                // the exact total is set.
                                long val1 = Draw_response.responsePacket.currentGamePayout / 100;
                                long val2 = 0;
                                for (int i = 0; i < 100; i++)
                                {
                                    val2 += val1;
                                    spinWinTotal_Text.text = (FinalPayOut + val2).ToString();
                                    yield return new WaitForSeconds(AnimationSpeed);
                                }
                                spinWinTotal_Text.text = Draw_response.responsePacket.totalPayout.ToString();
                                win_Text.text = Draw_response.responsePacket.spinWinningGamePayout.ToString();
                                if (Draw_response.responsePacket.startSpinWheel)
                                {
                                    SpinWheel_Obj.gameObject.SetActive(true);
                                    SpinWheel_Obj.ShowSpin(Draw_response.responsePacket.spinWheelNumberList, Draw_response.responsePacket.spinTotal, Draw_response.responsePacket.spinWinCounter, (bool arg) =>
                                    {
                                        if (arg)
                                        {
                                            ShowLastData();
                                            Select_State(States.Deal);
                                        }
                                        else
                                        {
                                            ShowLastData();
                                            Select_State(States.Deal);
                                        }
                                    });
                                }
                                else
                                {
                                    Select_State(States.Deal);
                                    ShowLastData();
                                }
                            }
                            else if (Draw_response.responsePacket.currentGamePayout < 1000)
                            {
                                // Payouts from 300 to 999 use the result_300 panel and 1000 or
                                // more use result_1000. The totals are written in the panel's
                                // completion callback.
                                result_300.gameObject.SetActive(true);
                                result_300.ShowResult(Draw_response.responsePacket.currentGamePayout, AnimationSpeed, () =>
                               {
                                   spinWinTotal_Text.text = Draw_response.responsePacket.totalPayout.ToString();
                                   win_Text.text = Draw_response.responsePacket.spinWinningGamePayout.ToString();
                                   if (Draw_response.responsePacket.startSpinWheel)
                                   {
                                       SpinWheel_Obj.gameObject.SetActive(true);
                                       SpinWheel_Obj.ShowSpin(Draw_response.responsePacket.spinWheelNumberList, Draw_response.responsePacket.spinTotal, Draw_response.responsePacket.spinWinCounter, (bool arg) =>
                                      {
                                          if (arg)
                                          {
                                              ShowLastData();
                                              Select_State(States.Deal);
                                          }
                                          else
                                          {
                                              ShowLastData();
                                              Select_State(States.Deal);
                                          }
                                      });
                                   }
                                   else
                                   {
                                       Select_State(States.Deal);
                                       ShowLastData();
                                   }
                               });
                            }
                            else
                            {
                                result_1000.gameObject.SetActive(true);
                                result_1000.ShowResult(Draw_response.responsePacket.currentGamePayout, AnimationSpeed, () =>
                               {
                                   spinWinTotal_Text.text = Draw_response.responsePacket.totalPayout.ToString();
                                   win_Text.text = Draw_response.responsePacket.spinWinningGamePayout.ToString();
                                   if (Draw_response.responsePacket.startSpinWheel)
                                   {
                                       SpinWheel_Obj.gameObject.SetActive(true);
                                       SpinWheel_Obj.ShowSpin(Draw_response.responsePacket.spinWheelNumberList, Draw_response.responsePacket.spinTotal, Draw_response.responsePacket.spinWinCounter, (bool arg) =>
                                       {
                                           if (arg)
                                           {
                                               ShowLastData();
                                               Select_State(States.Deal);
                                           }
                                           else
                                           {
                                               ShowLastData();
                                               Select_State(States.Deal);
                                           }
                                       });
                                   }
                                   else
                                   {
                                       Select_State(States.Deal);
                                       ShowLastData();
                                   }
                               });
                            }
                        }
                        else
                        {
                            // No win on this spin, so the totals are written at once.
                            spinWinTotal_Text.text = Draw_response.responsePacket.totalPayout.ToString();
                            win_Text.text = Draw_response.responsePacket.spinWinningGamePayout.ToString();
                            ShowLastData();
                            Select_State(States.Deal);
                        }
                    }
                    else
                    {
                        // No run total yet, so the spin total stays blank.
                        spinWinTotal_Text.text = "";
                        win_Text.text = Draw_response.responsePacket.spinWinningGamePayout.ToString();
                        ShowLastData();
                        Select_State(States.Deal);
                    }
                }
                else
                {
                    betMax_ActiveObj_1.SetActive(false);
                    S_betMax_ActiveObj_1.SetActive(false);
                    LeftSpinWinTotalCon_1.SetActive(true);
                    // Last spin of the run. FinalPayOut is the total without the spin-winning
                    // amount, and LastPayout also removes this spin's payout. E.g. totalPayout
                    // 500, spinWinningGamePayout 100 and currentGamePayout 60 give 400 and 340.
                    long FinalPayOut = Draw_response.responsePacket.totalPayout - Draw_response.responsePacket.spinWinningGamePayout;
                    if (FinalPayOut > 0)
                    {
                        long LastPayout = FinalPayOut - Draw_response.responsePacket.currentGamePayout;
                        if (Draw_response.responsePacket.currentGamePayout > 0)
                        {
                            if (Draw_response.responsePacket.currentGamePayout < 100)
                            {
                                GetComponent<AudioSource>().volume = SoundManager.Instance.forGround_AS.volume;
                                GetComponent<AudioSource>().Play();
                                // Counts from 340 through 400 inclusive.
                                for (long d = LastPayout; d <= FinalPayOut; d++)
                                {
                                    spinWinTotal_Text.text = d.ToString();
                                    yield return new WaitForSeconds(AnimationSpeed);
                                }

                                // FinalPayOut is already known to be positive here, so the run
                                // total is shown.
                                if (FinalPayOut > 0)
                                {
                                    spinWinTotal_Text.text = FinalPayOut.ToString();
                                }
                                else
                                {
                                    spinWinTotal_Text.text = "";
                                }
                                win_Text.text = Draw_response.responsePacket.spinWinningGamePayout.ToString();
                                if (Draw_response.responsePacket.startSpinWheel)
                                {
                                    SpinWheel_Obj.gameObject.SetActive(true);
                                    SpinWheel_Obj.ShowSpin(Draw_response.responsePacket.spinWheelNumberList, Draw_response.responsePacket.spinTotal, Draw_response.responsePacket.spinWinCounter, (bool arg) =>
                                   {
                                       // After a wheel, FinalResultData runs without the coin
                                       // transfer; with no wheel it runs with it.
                                       StartCoroutine(FinalResultData(false));
                                   });
                                }
                                else
                                {
                                    StartCoroutine(FinalResultData(true));
                                }
                            }
                            else if (Draw_response.responsePacket.currentGamePayout < 300)
                            {
                                GetComponent<AudioSource>().volume = SoundManager.Instance.forGround_AS.volume;
                                GetComponent<AudioSource>().Play();
                                // The same hundred-step count as above, starting from LastPayout,
                                // e.g. 250 reaches LastPayout+200 before the exact value is set.
                                long val1 = Draw_response.responsePacket.currentGamePayout / 100;
                                long val2 = 0;
                                for (int i = 0; i < 100; i++)
                                {
                                    val2 += val1;
                                    spinWinTotal_Text.text = (LastPayout + val2).ToString();
                                    yield return new WaitForSeconds(AnimationSpeed);
                                }

                                if (FinalPayOut > 0)
                                {
                                    spinWinTotal_Text.text = FinalPayOut.ToString();
                                }
                                else
                                {
                                    spinWinTotal_Text.text = "";
                                }
                                win_Text.text = Draw_response.responsePacket.spinWinningGamePayout.ToString();
                                if (Draw_response.responsePacket.startSpinWheel)
                                {
                                    SpinWheel_Obj.gameObject.SetActive(true);
                                    SpinWheel_Obj.ShowSpin(Draw_response.responsePacket.spinWheelNumberList, Draw_response.responsePacket.spinTotal, Draw_response.responsePacket.spinWinCounter, (bool arg) =>
                                    {
                                        StartCoroutine(FinalResultData(false));
                                    });
                                }
                                else
                                {
                                    StartCoroutine(FinalResultData(true));
                                }
                            }
                            else if (Draw_response.responsePacket.currentGamePayout < 1000)
                            {
                                result_300.gameObject.SetActive(true);
                                result_300.ShowResult(Draw_response.responsePacket.currentGamePayout, AnimationSpeed, () =>
                                {
                                    if (FinalPayOut > 0)
                                    {
                                        spinWinTotal_Text.text = FinalPayOut.ToString();
                                    }
                                    else
                                    {
                                        spinWinTotal_Text.text = "";
                                    }
                                    win_Text.text = Draw_response.responsePacket.spinWinningGamePayout.ToString();
                                    if (Draw_response.responsePacket.startSpinWheel)
                                    {
                                        SpinWheel_Obj.gameObject.SetActive(true);
                                        SpinWheel_Obj.ShowSpin(Draw_response.responsePacket.spinWheelNumberList, Draw_response.responsePacket.spinTotal, Draw_response.responsePacket.spinWinCounter, (bool arg) =>
                                        {
                                            StartCoroutine(FinalResultData(false));
                                        });
                                    }
                                    else
                                    {
                                        StartCoroutine(FinalResultData(true));
                                    }
                                });
                            }
                            else
                            {
                                result_1000.gameObject.SetActive(true);
                                result_1000.ShowResult(Draw_response.responsePacket.currentGamePayout, AnimationSpeed, () =>
                                {
                                    if (FinalPayOut > 0)
                                    {
                                        spinWinTotal_Text.text = FinalPayOut.ToString();
                                    }
                                    else
                                    {
                                        spinWinTotal_Text.text = "";
                                    }
                                    win_Text.text = Draw_response.responsePacket.spinWinningGamePayout.ToString();
                                    if (Draw_response.responsePacket.startSpinWheel)
                                    {
                                        SpinWheel_Obj.gameObject.SetActive(true);
                                        SpinWheel_Obj.ShowSpin(Draw_response.responsePacket.spinWheelNumberList, Draw_response.responsePacket.spinTotal, Draw_response.responsePacket.spinWinCounter, (bool arg) =>
                                        {
                                            StartCoroutine(FinalResultData(false));
                                        });
                                    }
                                    else
                                    {
                                        StartCoroutine(FinalResultData(true));
                                    }
                                });
                            }
                        }
                        else
                        {
                            // No payout on this spin. Only a positive carried total triggers the
                            // coin transfer step.
                            if (FinalPayOut > 0)
                            {
                                spinWinTotal_Text.text = FinalPayOut.ToString();
                                win_Text.text = Draw_response.responsePacket.spinWinningGamePayout.ToString();
                                StartCoroutine(FinalResultData(true));
                            }
                            else
                            {
                                spinWinTotal_Text.text = "";
                                win_Text.text = Draw_response.responsePacket.spinWinningGamePayout.ToString();
                                StartCoroutine(FinalResultData(false));
                            }
                        }
                    }
                    else
                    {
                        // FinalPayOut of 0 or less means the run won nothing beyond the
                        // spin-winning amount, so the run total is blank.
                        if (FinalPayOut > 0)
                        {
                            spinWinTotal_Text.text = FinalPayOut.ToString();
                        }
                        else
                        {
                            spinWinTotal_Text.text = "";
                        }
                        win_Text.text = Draw_response.responsePacket.spinWinningGamePayout.ToString();
                        StartCoroutine(FinalResultData(false));
                    }
                }
            }
            else
            {
                // Outside a run, a wheel start with more spins remaining than after the previous
                // draw means a new run has begun. E.g. spinCount 0 with 3 remaining goes to
                // FirstSpinResultData.
                if (Draw_response.responsePacket.startSpinWheel && spinCount < (Draw_response.responsePacket.spinTotal - Draw_response.responsePacket.spinPlayed))
                {
                    betMax_ActiveObj_1.SetActive(false);
                    S_betMax_ActiveObj_1.SetActive(false);
                    LeftSpinWinTotalCon_1.SetActive(true);
                    StartCoroutine(FirstSpinResultData());
                }
                else
                {
                    // Restores the bonus indicators that the free-spin branches hide.
                    if (betCell.bonous && !betCell.bonusScreamingHot)
                    {
                        betMax_ActiveObj_1.SetActive(true);
                        S_betMax_ActiveObj_1.SetActive(false);
                    }
                    else if (betCell.bonous && betCell.bonusScreamingHot)
                    {
                        betMax_ActiveObj_1.SetActive(false);
                        S_betMax_ActiveObj_1.SetActive(true);
                    }
                    LeftSpinWinTotalCon_1.SetActive(false);
                    StartCoroutine(SimpleResultData());
                }
            }

            // These two assignments run after any counting loops above, so ShowLastData calls made
            // from later callbacks use the new values.
            isSpin = Draw_response.responsePacket.nextFreeSpin;
            spinCount = Draw_response.responsePacket.spinTotal - Draw_response.responsePacket.spinPlayed;
        }
        /// <summary>
        /// Shows the win of the round that started the run, from spinWinningGamePayout. Under 100
        /// it steps by one, from 100 to 299 in 100 steps, and 300 to 999 or 1000 and up go to
        /// result_300 or result_1000 after 0.5 s. Each branch then spins the wheel if the reply
        /// asks for it and ends in ShowLastData and the Deal state.
        /// </summary>
        IEnumerator FirstSpinResultData()
        {
            if (Draw_response.responsePacket.spinWinningGamePayout > 0)
            {
                if (Draw_response.responsePacket.spinWinningGamePayout < 300)
                {
                    GetComponent<AudioSource>().volume = SoundManager.Instance.forGround_AS.volume;
                    GetComponent<AudioSource>().Play();
                    if (Draw_response.responsePacket.spinWinningGamePayout < 100)
                    {
                        // Counts from 0 to n-1, then the exact value is written below, e.g. 40
                        // shows 0 to 39 and then 40.
                        for (int i = 0; i < Draw_response.responsePacket.spinWinningGamePayout; i++)
                        {
                            win_Text.text = i.ToString();
                            yield return new WaitForSeconds(AnimationSpeed);
                        }
                    }
                    else if (Draw_response.responsePacket.spinWinningGamePayout >= 100)
                    {
                        // Integer division, e.g. 150 counts up in steps of 1 to 100 before 150 is
                        // written.
                        long val1 = Draw_response.responsePacket.spinWinningGamePayout / 100;
                        long val2 = 0;
                        for (int i = 0; i < 100; i++)
                        {
                            val2 += val1;
                            win_Text.text = val2.ToString();
                            yield return new WaitForSeconds(AnimationSpeed);
                        }
                    }
                    win_Text.text = Draw_response.responsePacket.spinWinningGamePayout.ToString();

                    if (Draw_response.responsePacket.startSpinWheel)
                    {
                        SpinWheel_Obj.gameObject.SetActive(true);
                        SpinWheel_Obj.ShowSpin(Draw_response.responsePacket.spinWheelNumberList, Draw_response.responsePacket.spinTotal, Draw_response.responsePacket.spinWinCounter, (bool arg) =>
                       {
                           if (arg)
                           {

                               ShowLastData();
                               Select_State(States.Deal);
                           }
                           else
                           {
                               ShowLastData();
                               Select_State(States.Deal);
                           }
                       });
                    }
                    else
                    {
                        Select_State(States.Deal);
                        ShowLastData();
                    }
                }
                else if (Draw_response.responsePacket.spinWinningGamePayout < 1000)
                {
                    // The half-second pause lets the drawn cards settle before the large-win
                    // panel.
                    yield return new WaitForSeconds(0.5f);
                    result_300.gameObject.SetActive(true);
                    result_300.ShowResult(Draw_response.responsePacket.spinWinningGamePayout, AnimationSpeed, () =>
                    {
                        win_Text.text = Draw_response.responsePacket.spinWinningGamePayout.ToString();
                        if (Draw_response.responsePacket.startSpinWheel)
                        {
                            SpinWheel_Obj.gameObject.SetActive(true);
                            SpinWheel_Obj.ShowSpin(Draw_response.responsePacket.spinWheelNumberList, Draw_response.responsePacket.spinTotal, Draw_response.responsePacket.spinWinCounter, (bool arg) =>
                            {
                                if (arg)
                                {
                                    Select_State(States.Deal);
                                    ShowLastData();
                                }
                                else
                                {
                                    Select_State(States.Deal);
                                    ShowLastData();
                                }
                            });
                        }
                        else
                        {
                            Select_State(States.Deal);
                            ShowLastData();
                        }
                    });
                }
                else
                {
                    yield return new WaitForSeconds(0.5f);
                    result_1000.gameObject.SetActive(true);
                    result_1000.ShowResult(Draw_response.responsePacket.spinWinningGamePayout, AnimationSpeed, () =>
                   {
                       win_Text.text = Draw_response.responsePacket.spinWinningGamePayout.ToString();
                       if (Draw_response.responsePacket.startSpinWheel)
                       {
                           SpinWheel_Obj.gameObject.SetActive(true);
                           SpinWheel_Obj.ShowSpin(Draw_response.responsePacket.spinWheelNumberList, Draw_response.responsePacket.spinTotal, Draw_response.responsePacket.spinWinCounter, (bool arg) =>
                          {
                              if (arg)
                              {
                                  Select_State(States.Deal);
                                  ShowLastData();
                              }
                              else
                              {
                                  Select_State(States.Deal);
                                  ShowLastData();
                              }
                          });
                       }
                       else
                       {
                           Select_State(States.Deal);
                           ShowLastData();
                       }
                   });
                }
            }
            else
            {
                if (Draw_response.responsePacket.startSpinWheel)
                {
                    SpinWheel_Obj.gameObject.SetActive(true);
                    SpinWheel_Obj.ShowSpin(Draw_response.responsePacket.spinWheelNumberList, Draw_response.responsePacket.spinTotal, Draw_response.responsePacket.spinWinCounter, (bool arg) =>
                   {
                       if (arg)
                       {
                           Select_State(States.Deal);
                           ShowLastData();
                       }
                       else
                       {
                           Select_State(States.Deal);
                           ShowLastData();
                       }
                   });
                }
                else
                {
                    Select_State(States.Deal);
                    ShowLastData();
                }
            }

            // Runs as soon as the branches above have started their panels, before their callbacks
            // fire, so the spin total clears at once.
            spinWinTotal_Text.text = "";
        }

        /// <summary>
        /// Non-spin result from totalPayout, with the same thresholds as FirstSpinResultData. For
        /// small wins the balance count starts alongside the win count; for 300 and up it starts
        /// after the panel. In both cases it runs only when the stored balance differs from
        /// playerBalance.
        /// </summary>
        IEnumerator SimpleResultData()
        {
            if (Draw_response.responsePacket.totalPayout > 0)
            {
                if (Draw_response.responsePacket.totalPayout < 300)
                {
                    // BalanceAnimation adds totalPayout credits step by step and then snaps to
                    // playerBalance.
                    if (TotalBalence_Daller != Draw_response.responsePacket.playerBalance)
                    {
                        StartCoroutine(BalanceAnimation(Draw_response.responsePacket.totalPayout, Draw_response.responsePacket.playerBalance));
                    }
                    GetComponent<AudioSource>().volume = SoundManager.Instance.forGround_AS.volume;
                    GetComponent<AudioSource>().Play();
                    if (Draw_response.responsePacket.totalPayout < 100)
                    {
                        // Same 0 to n-1 count as in FirstSpinResultData, followed by the exact
                        // total.
                        for (int i = 0; i < Draw_response.responsePacket.totalPayout; i++)
                        {
                            win_Text.text = i.ToString();
                            yield return new WaitForSeconds(AnimationSpeed);
                        }
                    }
                    else if (Draw_response.responsePacket.totalPayout >= 100)
                    {
                        long val1 = Draw_response.responsePacket.totalPayout / 100;
                        long val2 = 0;
                        for (int i = 0; i < 100; i++)
                        {
                            val2 += val1;
                            win_Text.text = val2.ToString();
                            yield return new WaitForSeconds(AnimationSpeed);
                        }
                    }
                    win_Text.text = Draw_response.responsePacket.totalPayout.ToString();

                    if (Draw_response.responsePacket.startSpinWheel)
                    {
                        SpinWheel_Obj.gameObject.SetActive(true);
                        SpinWheel_Obj.ShowSpin(Draw_response.responsePacket.spinWheelNumberList, Draw_response.responsePacket.spinTotal, Draw_response.responsePacket.spinWinCounter, (bool arg) =>
                       {
                           if (arg)
                           {

                               ShowLastData();
                               Select_State(States.Deal);
                           }
                           else
                           {
                               ShowLastData();
                               Select_State(States.Deal);
                           }
                       });
                    }
                    else
                    {
                        Select_State(States.Deal);
                        ShowLastData();
                    }
                }
                else if (Draw_response.responsePacket.totalPayout < 1000)
                {
                    // Larger wins hand the count to the panel and update the balance from its
                    // callback.
                    yield return new WaitForSeconds(0.5f);
                    result_300.gameObject.SetActive(true);
                    result_300.ShowResult(Draw_response.responsePacket.totalPayout, AnimationSpeed, () =>
                    {
                        win_Text.text = Draw_response.responsePacket.totalPayout.ToString();
                        if (TotalBalence_Daller != Draw_response.responsePacket.playerBalance)
                        {
                            StartCoroutine(BalanceAnimation(Draw_response.responsePacket.totalPayout, Draw_response.responsePacket.playerBalance));
                        }
                        if (Draw_response.responsePacket.startSpinWheel)
                        {
                            SpinWheel_Obj.gameObject.SetActive(true);
                            SpinWheel_Obj.ShowSpin(Draw_response.responsePacket.spinWheelNumberList, Draw_response.responsePacket.spinTotal, Draw_response.responsePacket.spinWinCounter, (bool arg) =>
                            {
                                if (arg)
                                {
                                    Select_State(States.Deal);
                                    ShowLastData();
                                }
                                else
                                {
                                    Select_State(States.Deal);
                                    ShowLastData();
                                }
                            });
                        }
                        else
                        {
                            Select_State(States.Deal);
                            ShowLastData();
                        }
                    });
                }
                else
                {
                    yield return new WaitForSeconds(0.5f);
                    result_1000.gameObject.SetActive(true);
                    result_1000.ShowResult(Draw_response.responsePacket.totalPayout, AnimationSpeed, () =>
                   {
                       win_Text.text = Draw_response.responsePacket.totalPayout.ToString();
                       if (TotalBalence_Daller != Draw_response.responsePacket.playerBalance)
                       {
                           StartCoroutine(BalanceAnimation(Draw_response.responsePacket.totalPayout, Draw_response.responsePacket.playerBalance));
                       }
                       if (Draw_response.responsePacket.startSpinWheel)
                       {
                           SpinWheel_Obj.gameObject.SetActive(true);
                           SpinWheel_Obj.ShowSpin(Draw_response.responsePacket.spinWheelNumberList, Draw_response.responsePacket.spinTotal, Draw_response.responsePacket.spinWinCounter, (bool arg) =>
                          {
                              if (arg)
                              {
                                  Select_State(States.Deal);
                                  ShowLastData();
                              }
                              else
                              {
                                  Select_State(States.Deal);
                                  ShowLastData();
                              }
                          });
                       }
                       else
                       {
                           Select_State(States.Deal);
                           ShowLastData();
                       }
                   });
                }
            }
            else
            {
                if (Draw_response.responsePacket.startSpinWheel)
                {
                    SpinWheel_Obj.gameObject.SetActive(true);
                    SpinWheel_Obj.ShowSpin(Draw_response.responsePacket.spinWheelNumberList, Draw_response.responsePacket.spinTotal, Draw_response.responsePacket.spinWinCounter, (bool arg) =>
                   {
                       if (arg)
                       {
                           Select_State(States.Deal);
                           ShowLastData();
                       }
                       else
                       {
                           Select_State(States.Deal);
                           ShowLastData();
                       }
                   });
                }
                else
                {
                    Select_State(States.Deal);
                    ShowLastData();
                }
            }
        }

        /// <summary>
        /// Ends a free-spin run by counting totalPayout into the win field, animating the balance
        /// and returning to Deal. With input true it first waits, starts the coin animation, clears
        /// the run total and shows totalPayout, which adds about 3.5 s.
        /// </summary>
        IEnumerator FinalResultData(bool input = false)
        {
            if (input)
            {
                yield return new WaitForSeconds(1.5f);
                // Starts the coin move without waiting for it to finish.
                StartCoroutine(animatorWork.Freewin_Coin_PositionChange(15));

                spinWinTotal_Text.text = "";
                yield return new WaitForSeconds(1f);
                win_Text.text = Draw_response.responsePacket.totalPayout.ToString();

                yield return new WaitForSeconds(1f);
            }

            // Uses the same thresholds as SimpleResultData: under 100 step by one, under 300 in a
            // hundred steps, then the result_300 or result_1000 panel.
            if (Draw_response.responsePacket.totalPayout > 0)
            {
                if (Draw_response.responsePacket.totalPayout < 300)
                {
                    if (TotalBalence_Daller != Draw_response.responsePacket.playerBalance)
                    {
                        StartCoroutine(BalanceAnimation(Draw_response.responsePacket.totalPayout, Draw_response.responsePacket.playerBalance));
                    }

                    GetComponent<AudioSource>().volume = SoundManager.Instance.forGround_AS.volume;
                    GetComponent<AudioSource>().Play();

                    if (Draw_response.responsePacket.totalPayout < 100)
                    {
                        for (int i = 0; i < Draw_response.responsePacket.totalPayout; i++)
                        {
                            win_Text.text = i.ToString();
                            yield return new WaitForSeconds(AnimationSpeed);
                        }
                    }
                    else if (Draw_response.responsePacket.totalPayout >= 100)
                    {
                        long val1 = Draw_response.responsePacket.totalPayout / 100;
                        long val2 = 0;
                        for (int i = 0; i < 100; i++)
                        {
                            val2 += val1;
                            win_Text.text = val2.ToString();
                            yield return new WaitForSeconds(AnimationSpeed);
                        }
                    }
                    // Clears the run total once the win field holds the final amount.
                    spinWinTotal_Text.text = "";
                    win_Text.text = Draw_response.responsePacket.totalPayout.ToString();
                    Select_State(States.Deal);
                    ShowLastData();
                }
                else if (Draw_response.responsePacket.totalPayout < 1000)
                {
                    yield return new WaitForSeconds(0.5f);
                    result_300.gameObject.SetActive(true);
                    result_300.ShowResult(Draw_response.responsePacket.totalPayout, AnimationSpeed, () =>
                    {
                        spinWinTotal_Text.text = "";
                        win_Text.text = Draw_response.responsePacket.totalPayout.ToString();
                        if (TotalBalence_Daller != Draw_response.responsePacket.playerBalance)
                        {
                            StartCoroutine(BalanceAnimation(Draw_response.responsePacket.totalPayout, Draw_response.responsePacket.playerBalance));
                        }
                        Select_State(States.Deal);
                        ShowLastData();
                    });
                }
                else
                {
                    yield return new WaitForSeconds(0.5f);
                    result_1000.gameObject.SetActive(true);
                    result_1000.ShowResult(Draw_response.responsePacket.totalPayout, AnimationSpeed, () =>
                   {
                       spinWinTotal_Text.text = "";
                       win_Text.text = Draw_response.responsePacket.totalPayout.ToString();
                       if (TotalBalence_Daller != Draw_response.responsePacket.playerBalance)
                       {
                           StartCoroutine(BalanceAnimation(Draw_response.responsePacket.totalPayout, Draw_response.responsePacket.playerBalance));
                       }
                       Select_State(States.Deal);
                       ShowLastData();
                   });
                }
            }
            else
            {
                // A run that won nothing goes straight back to Deal.
                Select_State(States.Deal);
                ShowLastData();
            }

        }

        /// <summary>
        /// While in a run, keeps the new wheel record for the next Deal request and refreshes the
        /// countdown with thirds of the remaining spins, using integer division.
        /// </summary>
        private void ShowLastData()
        {
            if (isSpin)
            {
                spinWheelRecordId = Draw_response.responsePacket.spinWheelRecordId;
                int spinCount = (Draw_response.responsePacket.spinTotal - Draw_response.responsePacket.spinPlayed) / 3;
                bonous_Handler.Countdown_Result(spinCount);
            }
        }

        /// <summary>
        /// Stores the phase and sets up footers and buttons for it. Deal unlocks all bet buttons,
        /// shows the free-spin footer and Play Again panel as isSpin and isFirstGame say, and
        /// labels the panel "Free Plays" or "Play Again". Draw enables the draw button and hides
        /// both skip buttons. Result only swaps the footer, leaving the buttons as Deal and Draw
        /// locked them.
        /// </summary>
        private void Select_State(States state)
        {
            this.state = state;
            switch (this.state)
            {
                case States.Deal:
                    FooterTry_Deal.SetActive(true);
                    // The free-spin footer shows alongside the normal one only during a run.
                    FooterTry_Deal_Spin.SetActive(isSpin);
                    FooterTry_Draw.SetActive(false);
                    FooterTry_Result.SetActive(false);
                    PlayAgain_Obj.SetActive(isFirstGame);
                    if (isSpin)
                    {
                        PlayAgain_Obj.GetComponentInChildren<TMP_Text>(true).text = "Free Plays";
                    }
                    else
                    {
                        PlayAgain_Obj.GetComponentInChildren<TMP_Text>(true).text = "Play Again";
                    }
                    if (GameManager.Instance.GameTypeName == "PROFESSIONAL")
                    {
                        // The professional bonus card deck comes back and the reset button is
                        // hidden when betting resumes.
                        bonousCardDeck_Front_Obj.SetActive(true);
                        Reset_Btn.gameObject.SetActive(false);
                    }
                    deal_Btn.interactable = true;
                    betMax_Btn.interactable = true;
                    betUp_Btn.interactable = true;
                    menu_Btn.interactable = true;
                    SkipBtn_D.gameObject.SetActive(false);
                    break;
                case States.Draw:
                    FooterTry_Deal.SetActive(false);
                    FooterTry_Deal_Spin.SetActive(false);
                    FooterTry_Draw.SetActive(true);
                    FooterTry_Result.SetActive(false);
                    // The bonus card deck stays hidden while cards are held and drawn.
                    bonousCardDeck_Front_Obj.SetActive(false);
                    draw_Btn.interactable = true;
                    SkipBtn.gameObject.SetActive(false);
                    SkipBtn_D.gameObject.SetActive(false);
                    break;
                case States.Result:
                    FooterTry_Deal.SetActive(false);
                    FooterTry_Deal_Spin.SetActive(false);
                    FooterTry_Draw.SetActive(false);
                    FooterTry_Result.SetActive(true);
                    bonousCardDeck_Front_Obj.SetActive(false);
                    break;
            }
        }

        /// <summary>
        /// Returns every board multiplier cell to its starting look.
        /// </summary>
        private void Reset_DealBonous()
        {
            foreach (DealBonous obj in dealBonous)
            {
                obj.Re_set();
            }
        }

        /// <summary>
        /// Prepares the board for a new deal: fresh face-down cards, reset board cells, and the
        /// screaming-hot overlay undone if it was shown. When the previous draw gave no further
        /// free spin, the bonus indicators return, the spin panel and win text clear and isSpin
        /// becomes false. During a run they are kept.
        /// </summary>
        private void BetUp_Reset()
        {
            Reset_Btn.gameObject.SetActive(false);
            // Reset_deal receives the spin state before it can be cleared below.
            bonous_Handler.Reset_deal(isSpin);
            ShowTheCard();
            foreach (Image image in DisableCardContainer)
            {
                image.sprite = Resources.Load<Sprite>(Them_Card_Image_Url);
            }
            Reset_DealBonous();
            if (ResultShow)
            {
                ResultShow = false;
                Screamins_hot_Obj.SetActive(false);
                // Reverses the Shift played when the screaming-hot bonus was shown.
                Left_Container_Animation.Play("ShiftBack");
                SoundManager.Instance.ScreemingBGSound(false);
            }

            // During a run the win text and spin panel stay, so the running total remains visible
            // between spins.
            if (!Draw_response.responsePacket.nextFreeSpin)
            {
                if (betCell.bonous && !betCell.bonusScreamingHot)
                {
                    betMax_ActiveObj_1.SetActive(true);
                    S_betMax_ActiveObj_1.SetActive(false);
                }
                else if (betCell.bonous && betCell.bonusScreamingHot)
                {
                    betMax_ActiveObj_1.SetActive(false);
                    S_betMax_ActiveObj_1.SetActive(true);
                }
                LeftSpinWinTotalCon_1.SetActive(false);
                win_Text.text = "";
                isSpin = Draw_response.responsePacket.nextFreeSpin;
            }
        }

        /// <summary>
        /// Reset button handler. It does the same board reset as BetUp_Reset and also replaces
        /// Deal_response. Outside a run it additionally clears the spin total and replaces
        /// Draw_response with a new, empty reply.
        /// </summary>
        private void ResetData_Deal()
        {
            Deal_response = null;
            Deal_response = new RequestAndResponse.Deal_Response();
            Reset_Btn.gameObject.SetActive(false);
            bonous_Handler.Reset_deal(isSpin);
            ShowTheCard();
            foreach (Image image in DisableCardContainer)
            {
                image.sprite = Resources.Load<Sprite>(Them_Card_Image_Url);
            }
            Reset_DealBonous();
            if (ResultShow)
            {
                ResultShow = false;
                Screamins_hot_Obj.SetActive(false);
                Left_Container_Animation.Play("ShiftBack");
                SoundManager.Instance.ScreemingBGSound(false);
            }

            // During a run the previous Draw_response is kept, because its nextFreeSpin flag must
            // still be read at the next deal.
            if (!Draw_response.responsePacket.nextFreeSpin)
            {
                if (betCell.bonous && !betCell.bonusScreamingHot)
                {
                    betMax_ActiveObj_1.SetActive(true);
                    S_betMax_ActiveObj_1.SetActive(false);
                }
                else if (betCell.bonous && betCell.bonusScreamingHot)
                {
                    betMax_ActiveObj_1.SetActive(false);
                    S_betMax_ActiveObj_1.SetActive(true);
                }
                LeftSpinWinTotalCon_1.SetActive(false);
                win_Text.text = "";
                spinWinTotal_Text.text = "";
                isSpin = Draw_response.responsePacket.nextFreeSpin;

                Draw_response = null;
                Draw_response = new RequestAndResponse.Draw_Response();
            }
        }
        /// <summary>
        /// Counts the payout onto the displayed credit balance, then snaps to the server figure.
        /// balance_Daller is the payout in credits, cast to int. Up to 100 it adds 1 every 0.05 s;
        /// above that it adds payout/100 a hundred times, e.g. 250 adds 2 per step to reach +200.
        /// The last lines convert TotalAmount at the denomination, which corrects any rounding left
        /// by the steps.
        /// </summary>
        private IEnumerator BalanceAnimation(double balance_Daller, double TotalAmount, bool isPositive = true)
        {
            // The int cast drops any fraction of the payout.
            TotalBalence_Credit_Current = (int)balance_Daller;
            if (TotalBalence_Credit_Current > 0)
            {
                if (TotalBalence_Credit_Current <= 100)
                {
                    StartCoroutine(animatorWork.Win_Coin_PositionChange(25));
                    for (int i = 0; i < TotalBalence_Credit_Current; i++)
                    {
                        TotalBalence_Credit += 1;
                        balance_Text.text = TotalBalence_Credit.ToString();
                        yield return new WaitForSeconds(0.05f);
                    }
                }
                else
                {
                    StartCoroutine(animatorWork.Win_Coin_PositionChange(30));
                    // Integer division, so up to 99 credits of a large payout are left for the
                    // final snap.
                    long val = TotalBalence_Credit_Current / 100;
                    for (int i = 0; i < 100; i++)
                    {
                        TotalBalence_Credit = TotalBalence_Credit + val;
                        balance_Text.text = TotalBalence_Credit.ToString();
                        yield return new WaitForSeconds(0.05f);
                    }
                }
            }
            // The server balance is the final figure, whatever the counting above showed.
            TotalBalence_Daller = TotalAmount;
            TotalBalence_Credit = System.Math.Round((TotalBalence_Daller / (double)GameManager.Instance.denomination_List[GameManager.Instance.Denomination_index].value), 0);
            balance_Text.text = TotalBalence_Credit.ToString();
        }

        /// <summary>
        /// After a draw, redraws every non-held card in the active rows with the current Deck_Name,
        /// so a deck change shows on the cards already on the table. It does nothing unless the
        /// last server step was a draw.
        /// </summary>
        public void FourColorDeck()
        {
            if (isDraw)
            {
                int index = 0;
                foreach (Transform t in Card_Containers[0])
                {
                    Card card = t.GetComponent<Card>();
                    if (!Draw_response.responsePacket.gamePlayDrawDataList[0].dealCards[index].heldCard)
                    {
                        card.ShowData_Draw(Draw_response.responsePacket.gamePlayDrawDataList[0].dealCards[index],
                        Deck_Name);
                    }
                    index += 1;
                }
                // Rows 1 and 2 are redrawn only when the bet uses them, with hold flags taken from
                // hand 0's list as in the draw reveal.
                if (betCell.HandCount >= 2)
                {
                    index = 0;
                    foreach (Transform t in Card_Containers[1])
                    {
                        Card card = t.GetComponent<Card>();
                        if (!Draw_response.responsePacket.gamePlayDrawDataList[0].dealCards[index].heldCard)
                        {
                            card.ShowData_Draw(Draw_response.responsePacket.gamePlayDrawDataList[1].dealCards[index],
                            Deck_Name);
                        }
                        index += 1;
                    }
                }
                if (betCell.HandCount >= 3)
                {
                    index = 0;
                    foreach (Transform t in Card_Containers[2])
                    {
                        Card card = t.GetComponent<Card>();
                        if (!Draw_response.responsePacket.gamePlayDrawDataList[0].dealCards[index].heldCard)
                        {
                            card.ShowData_Draw(Draw_response.responsePacket.gamePlayDrawDataList[2].dealCards[index],
                            Deck_Name);
                        }
                        index += 1;
                    }
                }
            }
        }
        /// <summary>
        /// Builds the bet ladder in GameManager.Instance.betList from the configuration whose
        /// recordId equals GameTypeId. The ladder holds 1, 2 and 3 hands at 1 credit, then 3 hands
        /// at 2 to maximumBet credits. At maximumBet come two extra entries: one with the perimeter
        /// bonus bet and one with both bonus bets. With maximumBet 5 that makes 9 entries, indices
        /// 0 to 8; below 2 only the first three exist.
        /// </summary>
        private void RegenerateList()
        {
            RequestAndResponse.GameConfigurationList configurationList = new RequestAndResponse.GameConfigurationList();
            foreach (RequestAndResponse.GameConfigurationList list_ in GameManager.Instance.gameList_response.responsePacket.gameConfigurationList)
            {
                // If several configurations match, the last one wins.
                if (GameManager.Instance.GameTypeId == list_.recordId)
                {
                    configurationList = list_;
                }
            }

            int Index = 0;
            // The list is replaced, not appended to, so every call starts from an empty ladder.
            GameManager.Instance.betList = null;
            GameManager.Instance.betList = new List<RequestAndResponse.BetList>();
            // One-credit entries for 1, 2 and 3 hands, indices 0 to 2.
            for (int i = 1; i <= 3; i++)
            {
                RequestAndResponse.BetList betList = new RequestAndResponse.BetList();

                betList.index = Index;
                betList.HandCount = i;
                betList.betAmount = 1;
                betList.bonous = false;
                betList.bonous_value = 0;
                betList.bonusScreamingHot = false;
                betList.bonusScreamingHot_value = 0;

                GameManager.Instance.betList.Add(betList);
                Index += 1;
            }

            // Three-hand entries from 2 credits up to maximumBet, with index continuing from 3.
            for (int i = 2; i <= configurationList.maximumBet; i++)
            {
                RequestAndResponse.BetList betList = new RequestAndResponse.BetList();

                betList.index = Index;
                betList.HandCount = 3;
                betList.betAmount = i;
                betList.bonous = false;
                betList.bonous_value = 0;
                betList.bonusScreamingHot = false;
                betList.bonusScreamingHot_value = 0;

                GameManager.Instance.betList.Add(betList);
                Index += 1;
                // The bonus entries repeat the top credit amount, so the last three entries differ
                // only in their bonus flags.
                if (i == configurationList.maximumBet)
                {
                    RequestAndResponse.BetList betList_ = new RequestAndResponse.BetList();

                    betList_.index = Index;
                    betList_.HandCount = 3;
                    betList_.betAmount = i;
                    betList_.bonous = true;
                    betList_.bonous_value = configurationList.perimeterBonusBet;
                    betList_.bonusScreamingHot = false;
                    betList_.bonusScreamingHot_value = 0;

                    GameManager.Instance.betList.Add(betList_);
                    Index += 1;
                }

                if (i == configurationList.maximumBet)
                {
                    RequestAndResponse.BetList betList_ = new RequestAndResponse.BetList();

                    betList_.index = Index;
                    betList_.HandCount = 3;
                    betList_.betAmount = i;
                    betList_.bonous = true;
                    betList_.bonous_value = configurationList.perimeterBonusBet;
                    betList_.bonusScreamingHot = true;
                    betList_.bonusScreamingHot_value = configurationList.screamingBonusBet;

                    GameManager.Instance.betList.Add(betList_);
                    Index += 1;
                }
            }

        }

        #endregion
    }
}
