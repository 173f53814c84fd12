/*
 * Fills a leaderboard dialog: the top three winners go to fixed slots, the other ranks become
 * cloned rows, and the first-place entry's bonus data and cards are shown in a card strip. Awake
 * shows the loader and draws at once from the response cached on GameManager if an earlier
 * successful fetch left one. OnEnable then opens the dialog and requests fresh data, and the
 * callback redraws the same way and updates the cache. A failed request or a server-side failure
 * hides the loader and raises the shared alert, which logs the player out on an authorisation
 * error.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using static TalviRio.PriroTro.RequestAndResponse;

namespace TalviRio.PriroTro
{
    public class Leaderboard : MonoBehaviour
    {
        [Header("All Container....")]
        [Tooltip("")]
        [SerializeField] private Button CloseBtn = default;

        [Header("Left Container....")]
        [Tooltip("")]
        [SerializeField] private TMP_Text Name_1_text = default;
        [SerializeField] private TMP_Text Name_2_text = default;
        [SerializeField] private TMP_Text Name_3_text = default;
        [SerializeField] private TMP_Text Point_1_text = default;
        [SerializeField] private TMP_Text Point_2_text = default;
        [SerializeField] private TMP_Text Point_3_text = default;
        [SerializeField] private Image User_1_Img = default;
        [SerializeField] private Image User_2_Img = default;
        [SerializeField] private Image User_3_Img = default;

        [Header("Right Container....")]
        [Tooltip("")]
        [SerializeField] private GameObject Cell_Prefab = default;
        [SerializeField] private Transform Container = default;
        [SerializeField] private Image Cell_Img = default;
        [SerializeField] private Image cellBG = default;
        [SerializeField] private TMP_Text Cell_Rank = default;
        [SerializeField] private TMP_Text Cell_Name = default;
        [SerializeField] private TMP_Text Cell_Point = default;

        [Header("Cards Container....")]
        [Tooltip("")]
        [SerializeField] private Transform Card_Container = default;
        [SerializeField] private GameObject Card_Obj = default;
        [SerializeField] private DrawBonous Card_Bonous_Obj = default;

        private void Awake()
        {
            Loader.Instance.ShowLoader(true);
            // Both flags must hold, so a cached response with success false does not redraw. If
            // nothing is drawn here, the loader stays up until the request started in OnEnable
            // comes back.
            if (GameManager.Instance.isLeaderboard && GameManager.Instance.leaderboard_response.success)
            {
                // Old rows are removed first so that the rows built below are not added after
                // earlier ones.
                CleareData();
                foreach (ResponsePacket_Leaderboard item in GameManager.Instance.leaderboard_response.responsePacket)
                {
                    if (item.winningPosition == 1)
                    {
                        User_1_Img.sprite = Resources.Load<Sprite>("Image/GamePlay/" + item.gameType + "/Icone");
                        // Podium names longer than 8 characters are cut to their first 8, for
                        // example "abcdefghij" becomes "abcdefgh". Lower rows allow 12.
                        Name_1_text.text = item.playerUsername.Length <= 8 ? item.playerUsername : item.playerUsername.Substring(0, 8);
                        Point_1_text.text = item.totalPayout.ToString();

                        // Only the position-1 entry fills the bonus panel and the card strip;
                        // positions 2 and 3 set only their slot's icon, name and payout.
                        Card_Bonous_Obj.ShowData(item);
                        ShowTheCard(item.cards);

                    }
                    else if (item.winningPosition == 2)
                    {
                        User_2_Img.sprite = Resources.Load<Sprite>("Image/GamePlay/" + item.gameType + "/Icone");
                        Name_2_text.text = item.playerUsername.Length <= 8 ? item.playerUsername : item.playerUsername.Substring(0, 8);
                        Point_2_text.text = item.totalPayout.ToString();
                    }
                    else if (item.winningPosition == 3)
                    {
                        User_3_Img.sprite = Resources.Load<Sprite>("Image/GamePlay/" + item.gameType + "/Icone");
                        Name_3_text.text = item.playerUsername.Length <= 8 ? item.playerUsername : item.playerUsername.Substring(0, 8);
                        Point_3_text.text = item.totalPayout.ToString();
                    }
                    else
                    {
                        // The Cell_* widgets are set before Instantiate, so a clone of Cell_Prefab
                        // copies these values only where those widgets belong to the template
                        // being cloned.
                        Cell_Img.sprite = Resources.Load<Sprite>("Image/GamePlay/" + item.gameType + "/Icone");
                        cellBG.sprite = Resources.Load<Sprite>("Image/GamePlay/" + item.gameType + "/cellBG");
                        Cell_Rank.text = item.winningPosition.ToString();
                        Cell_Name.text = item.playerUsername.Length <= 12 ? item.playerUsername : item.playerUsername.Substring(0, 12);
                        Cell_Point.text = item.totalPayout.ToString();
                        // The clone is activated explicitly, so the template can stay inactive
                        // while rows are visible.
                        Instantiate(Cell_Prefab, Container).gameObject.SetActive(true);
                    }
                }
            }
        }

        void OnEnable()
        {
            // Runs each time the object is enabled, so every reopening of the dialog triggers a
            // fresh request.
            gameObject.GetComponent<DilogBox_2>().Open();
            GetLeaderBoardData();
        }

        void Start()
        {
            CloseBtn.onClick.AddListener(() =>
            {
                SoundManager.Instance.Click_Fun();
                // DilogBox_2 handles the closing; this class only starts it.
                gameObject.GetComponent<DilogBox_2>().Close(0.5f, 0.5f);
            });
        }

        private void GetLeaderBoardData()
        {
            // The request runs as a coroutine on this component, and the callback receives an
            // error flag together with either the response body or the error text.
            StartCoroutine(ServerController.GetRequest(ServerManager.Api.GetLeaderBoardDataV2, GameManager.Instance.AccessToken, (bool isError, string pResponse) => {
                if (!isError)
                {
                    Loader.Instance.ShowLoader(false);

                    // The flag and the cache are written before success is checked, so a failed
                    // server reply is also cached. Awake's success check keeps such a reply from
                    // being drawn.
                    GameManager.Instance.isLeaderboard = true;
                    GameManager.Instance.leaderboard_response = JsonUtility.FromJson<Leaderboard_Response>(pResponse);
                    if (GameManager.Instance.leaderboard_response.success)
                    {
                        CleareData();
                        foreach (ResponsePacket_Leaderboard item in GameManager.Instance.leaderboard_response.responsePacket)
                        {
                            if (item.winningPosition == 1)
                            {
                                User_1_Img.sprite = Resources.Load<Sprite>("Image/GamePlay/" + item.gameType + "/Icone");
                                Name_1_text.text = item.playerUsername.Length <= 8 ? item.playerUsername : item.playerUsername.Substring(0, 8);
                                Point_1_text.text = item.totalPayout.ToString();

                                Card_Bonous_Obj.ShowData(item);

                                ShowTheCard(item.cards);
                            }
                            else if (item.winningPosition == 2)
                            {
                                User_2_Img.sprite = Resources.Load<Sprite>("Image/GamePlay/" + item.gameType + "/Icone");
                                Name_2_text.text = item.playerUsername.Length <= 8 ? item.playerUsername : item.playerUsername.Substring(0, 8);
                                Point_2_text.text = item.totalPayout.ToString();
                            }
                            else if (item.winningPosition == 3)
                            {
                                User_3_Img.sprite = Resources.Load<Sprite>("Image/GamePlay/" + item.gameType + "/Icone");
                                Name_3_text.text = item.playerUsername.Length <= 8 ? item.playerUsername : item.playerUsername.Substring(0, 8);
                                Point_3_text.text = item.totalPayout.ToString();
                            }
                            else
                            {
                                Cell_Img.sprite = Resources.Load<Sprite>("Image/GamePlay/" + item.gameType + "/Icone");
                                cellBG.sprite = Resources.Load<Sprite>("Image/GamePlay/" + item.gameType + "/cellBG");
                                Cell_Rank.text = item.winningPosition.ToString();
                                Cell_Name.text = item.playerUsername.Length <= 12 ? item.playerUsername : item.playerUsername.Substring(0, 12);
                                Cell_Point.text = item.totalPayout.ToString();
                                Instantiate(Cell_Prefab, Container).gameObject.SetActive(true);
                            }
                        }
                    }
                    else
                    {
                        GameObject obj = GameManager.Instance.warning_Obj;
                        obj.SetActive(true);

                        // Either the exact message text or error code 997 counts as an
                        // authorisation failure. Only in that case does the alert callback log the
                        // player out.
                        if (GameManager.Instance.leaderboard_response.message == "Unauthorised Access" || GameManager.Instance.leaderboard_response.errorCode == 997)
                        {
                            obj.GetComponent<Alert>().ShowMessage(true, "Warning", GameManager.Instance.leaderboard_response.message, 2f, true, (bool arg) =>
                            {
                                GameManager.Instance.LogOut();
                            });
                        }
                        else
                        {
                            // Other server failures show the server's message with an empty
                            // callback, so nothing follows dismissal.
                            obj.GetComponent<Alert>().ShowMessage(false, "Warning", GameManager.Instance.leaderboard_response.message, 2f, true, (bool arg) =>
                            {
                            });
                        }
                    }
                }
                else
                {
                    Loader.Instance.ShowLoader(false);
                    GameObject obj = GameManager.Instance.warning_Obj;
                    obj.SetActive(true);
                    // On a transport error, the raw text handed to the callback is shown as the
                    // alert message.
                    obj.GetComponent<Alert>().ShowMessage(false, "Warning", pResponse, 2f, true, (bool arg) =>
                    {
                    });
                }
            }));
        }

        /// <summary>
        /// Removes every row under Container. Destroy is deferred to the end of the frame, so the
        /// loop over the children is not disturbed while they are removed.
        /// </summary>
        void CleareData()
        {
            foreach (Transform item in Container)
            {
                Destroy(item.gameObject);
            }
        }

        /// <summary>
        /// Replaces the card strip with one Image per card. The sprite path is built from the
        /// card's suit and rank, for example suit "S" and rank "10" give
        /// "Image/Card/NormalDeck/S_10". An empty list leaves the strip empty, and the list must
        /// not be null.
        /// </summary>
        private void ShowTheCard(List<CardModel> cards)
        {
            // The existing cards are cleared first, so each redraw shows only the latest winner's
            // cards.
            foreach (Transform item in Card_Container)
            {
                Destroy(item.gameObject);
            }

            foreach (CardModel card in cards)
            {
                GameObject card_Obj = Instantiate(Card_Obj, Card_Container);
                card_Obj.SetActive(true);
                string path = "Image/Card/NormalDeck/" + card.suit + "_" + card.rank;
                card_Obj.GetComponent<Image>().sprite = Resources.Load<Sprite>(path);
            }
        }
    }
}
