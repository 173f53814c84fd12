/*
 * Runs the lobby screen. Start wires the header buttons, draws the game list and the denomination
 * table, and requests the wallet balance. If GameManager already holds a successful cached game
 * list, Start rebuilds the cells from it at once and then calls GameListAPI anyway, which reloads
 * from the server and rebuilds the same state. Without a usable cache, only the server path runs.
 * Both paths fill GameManager.denomination_List and pick Denomination_index, which is also saved
 * in PlayerPrefs. Picking a game cell stores its id, type and title in GameManager and loads scene
 * 3.
 */
namespace TalviRio.PriroTro
{
    using static TalviRio.PriroTro.RequestAndResponse;
    using System.Collections.Generic;
    using TMPro;
    using UnityEngine;
    using UnityEngine.SceneManagement;
    using UnityEngine.UI;

    public class Dashboard : MonoBehaviour
    {
        [Header("Header Section...")]
        [SerializeField]
        private Button profile_Btn;
        [SerializeField]
        private Button menu_Btn, addCash_Btn,referashCash_Btn;
        [SerializeField]
        private TMP_Text addCash_Text;

        [Header("GameList Section...")]
        [SerializeField]
        private GameObject gameListPrefab;
        [SerializeField]
        private Transform gameListContainer;
        [SerializeField]
        private GameObject Menu_obj;

        
        private void Start()
        {
            // The profile and add-cash buttons only play the click sound.
            profile_Btn.onClick.AddListener(() =>
            {
                SoundManager.Instance.Click_Fun();
            });

            menu_Btn.onClick.AddListener(() =>
            {
                SoundManager.Instance.Click_Fun();
                Menu_obj.SetActive(true);
            });

            addCash_Btn.onClick.AddListener(() =>
            {
                SoundManager.Instance.Click_Fun();
            });

            // Asks the server to refresh the balance, then re-reads it through ShowBalance.
            referashCash_Btn.onClick.AddListener(() =>
            {
                SoundManager.Instance.Click_Fun();
                RefreshBalance();
            });

            // Cached path: it shows the list saved by GameListAPI on an earlier visit without
            // waiting for the network.
            if (GameManager.Instance.isGameList)
            {
                if (GameManager.Instance.gameList_response.success)
                {
                    // Old cells are destroyed before new ones are added so the list is not
                    // doubled. Destroy takes effect at the end of the frame, so old and new cells
                    // coexist in the container until then.
                    foreach (Transform childCount in gameListContainer)
                    {
                        Destroy(childCount.gameObject);
                    }

                    foreach (GameConfigurationList item in GameManager.Instance.gameList_response.responsePacket.gameConfigurationList)
                    {
                        GameListCell gameListCell = Instantiate(gameListPrefab, gameListContainer).GetComponent<GameListCell>();
                        gameListCell.gameObject.SetActive(true);
                        // A cell click copies its record id, game type and title into GameManager.
                        // Card later compares GameTypeName with "PROFESSIONAL". Build index 3 is
                        // then loaded.
                        gameListCell.Show(item.recordId, item.gameType, item.gameTitle, (id, name, title) =>
                        {
                            GameManager.Instance.GameTypeId = id;
                            GameManager.Instance.GameTypeName = name;
                            GameManager.Instance.GameTypeTitle = title;
                            SceneManager.LoadScene(3);
                        });
                    }

                    // The list is rebuilt from scratch, and each entry's index equals its
                    // position, so entry i matches denominationList[i].
                    GameManager.Instance.denomination_List = null;
                    GameManager.Instance.denomination_List = new List<Denomination>();

                    int i = 0;
                    foreach (DenominationList item in GameManager.Instance.gameList_response.responsePacket.denominationList)
                    {
                        Denomination denomination = new Denomination();
                        denomination.index = i;
                        denomination.recordId = item.recordId;
                        denomination.value = item.amount;
                        GameManager.Instance.denomination_List.Add(denomination);

                        i++;
                    }


                    // A server denomination of 0 selects the first entry. Otherwise the matching
                    // amount is searched for: with amounts 1, 5, 10 and denomination 5, entry 0
                    // misses and sets -1, then entry 1 matches and stores 1. Denomination 3 misses
                    // every entry, leaves -1 and falls back to 0.
                    if (GameManager.Instance.gameList_response.responsePacket.denomination == 0)
                    {
                        GameManager.Instance.Denomination_index = 0;
                        PlayerPrefs.SetInt("Denomination_index", 0);
                    }
                    else
                    {
                        for (int j = 0; j < GameManager.Instance.denomination_List.Count; j++)
                        {
                            if (GameManager.Instance.denomination_List[j].value == GameManager.Instance.gameList_response.responsePacket.denomination)
                            {
                                GameManager.Instance.Denomination_index = j;
                                PlayerPrefs.SetInt("Denomination_index", j);
                                break;
                            }
                            else
                            {
                                GameManager.Instance.Denomination_index = -1;
                                continue;
                            }
                        }

                        // An amount with no match falls back to the first entry, both in memory
                        // and in PlayerPrefs.
                        if (GameManager.Instance.Denomination_index == -1)
                        {
                            GameManager.Instance.Denomination_index = 0;
                            PlayerPrefs.SetInt("Denomination_index", 0);
                        }
                    }

                    // The server is still queried, so the cached cells are replaced by the fresh
                    // response once it arrives.
                    GameListAPI();
                }
                else
                {
                    GameListAPI();
                }
            }
            else
            {
                GameListAPI();
            }

            // The balance request runs alongside the game-list request; both are coroutines on
            // this component.
            ShowBalance();
        }

        /// <summary>
        /// Fetches the wallet balance and shows it with two decimals: Math.Round followed by the
        /// 0.00 format turns 7.456 into "7.46" and 7.5 into "7.50".
        /// </summary>
        private void ShowBalance()
        {
            StartCoroutine(ServerController.GetRequest(ServerManager.Api.WalletBalance, GameManager.Instance.AccessToken, (isError, pResponse) =>
            {
                if (!isError)
                {
                    GameManager.Instance.Balance_Response = new Balance_Response();
                    GameManager.Instance.Balance_Response = JsonUtility.FromJson<Balance_Response>(pResponse);
                    if (GameManager.Instance.Balance_Response.success)
                    {
                        addCash_Text.text = string.Format("{0:0.00}", System.Math.Round(GameManager.Instance.Balance_Response.responsePacket, 2));
                    }
                    else
                    {
                        GameObject warning = GameManager.Instance.warning_Obj;
                        warning.SetActive(true);
                        // An "Unauthorised Access" message or error code 997 leads to an alert
                        // whose callback logs the user out. Any other refusal shows the message
                        // with an empty callback.
                        if (GameManager.Instance.Balance_Response.message == "Unauthorised Access" || GameManager.Instance.Balance_Response.errorCode == 997)
                        {
                            warning.GetComponent<Alert>().ShowMessage(true, "Warning", GameManager.Instance.Balance_Response.message, 2f, true, (arg) =>
                            {
                                GameManager.Instance.LogOut();
                            });
                        }
                        else
                        {
                            warning.GetComponent<Alert>().ShowMessage(false, "Warning", GameManager.Instance.Balance_Response.message, 2f, true, (arg) =>
                            {

                            });
                        }
                    }
                }
                else
                {
                    // A transport error shows the raw response text and leaves the shown balance
                    // unchanged.
                    GameObject warning = GameManager.Instance.warning_Obj;
                    warning.SetActive(true);
                    warning.GetComponent<Alert>().ShowMessage(false, "Warning", pResponse, 2f, true, (arg) =>
                    {

                    });
                }
            }));
        }

        /// <summary>
        /// Only the error flag of the refresh call is checked. On success its body is not parsed,
        /// and the displayed value comes from the follow-up ShowBalance request.
        /// </summary>
        private void RefreshBalance()
        {
            StartCoroutine(ServerController.GetRequest(ServerManager.Api.ReferashBalance, GameManager.Instance.AccessToken, (isError, pResponse) =>
            {
                if (!isError)
                {
                    ShowBalance();
                }
                else
                {
                    GameObject warning = GameManager.Instance.warning_Obj;
                    warning.SetActive(true);
                    warning.GetComponent<Alert>().ShowMessage(false, "Warning", pResponse, 2f, true, (arg) =>
                    {

                    });
                }
            }));
        }

        /// <summary>
        /// Loads the game list behind the loader, caches it in GameManager, and rebuilds the cells
        /// and denominations the same way as the cached path in Start.
        /// </summary>
        private void GameListAPI()
        {
            Loader.Instance.ShowLoader(true);

            StartCoroutine(ServerController.GetRequest(ServerManager.Api.GameList, GameManager.Instance.AccessToken, (isError, pResponse) =>
            {
                // The loader is hidden before any branch runs, so no outcome leaves it on screen.
                Loader.Instance.ShowLoader(false);

                if (!isError)
                {
                    // isGameList is set on any non-error response, even when success is false. The
                    // next Start then checks success and, if it is false, goes straight to the
                    // server again.
                    GameManager.Instance.isGameList = true;
                    GameManager.Instance.gameList_response = JsonUtility.FromJson<GameList_Response>(pResponse);
                    if (GameManager.Instance.gameList_response.success)
                    {
                        foreach (Transform childCount in gameListContainer)
                        {
                            Destroy(childCount.gameObject);
                        }

                        foreach (GameConfigurationList item in GameManager.Instance.gameList_response.responsePacket.gameConfigurationList)
                        {
                            GameListCell gameListCell = Instantiate(gameListPrefab, gameListContainer).GetComponent<GameListCell>();
                            gameListCell.gameObject.SetActive(true);
                            gameListCell.Show(item.recordId, item.gameType, item.gameTitle, (id, name, title) =>
                            {
                                GameManager.Instance.GameTypeId = id;
                                GameManager.Instance.GameTypeName = name;
                                GameManager.Instance.GameTypeTitle = title;
                                SceneManager.LoadScene(3);
                            });
                        }

                        GameManager.Instance.denomination_List = null;
                        GameManager.Instance.denomination_List = new List<Denomination>();

                        int i = 0;
                        foreach (DenominationList item in GameManager.Instance.gameList_response.responsePacket.denominationList)
                        {
                            Denomination denomination = new Denomination();
                            denomination.index = i;
                            denomination.recordId = item.recordId;
                            denomination.value = item.amount;
                            GameManager.Instance.denomination_List.Add(denomination);

                            i++;
                        }

                        if (GameManager.Instance.gameList_response.responsePacket.denomination == 0)
                        {
                            GameManager.Instance.Denomination_index = 0;
                            PlayerPrefs.SetInt("Denomination_index", 0);
                        }
                        else
                        {
                            for (int j = 0; j < GameManager.Instance.denomination_List.Count; j++)
                            {
                                if (GameManager.Instance.denomination_List[j].value == GameManager.Instance.gameList_response.responsePacket.denomination)
                                {
                                    GameManager.Instance.Denomination_index = j;
                                    PlayerPrefs.SetInt("Denomination_index", j);
                                    break;
                                }
                                else
                                {
                                    GameManager.Instance.Denomination_index = -1;
                                    continue;
                                }
                            }

                            if (GameManager.Instance.Denomination_index == -1)
                            {
                                GameManager.Instance.Denomination_index = 0;
                                PlayerPrefs.SetInt("Denomination_index", 0);
                            }
                        }
                    }
                    else
                    {
                        GameObject warning = GameManager.Instance.warning_Obj;
                        warning.SetActive(true);
                        // Same logout rule as in ShowBalance, but with 4f passed instead of 2f.
                        if (GameManager.Instance.gameList_response.message == "Unauthorised Access" || GameManager.Instance.gameList_response.errorCode == 997)
                        {
                            warning.GetComponent<Alert>().ShowMessage(true, "Warning", GameManager.Instance.gameList_response.message, 4f, true, (arg) =>
                            {
                                GameManager.Instance.LogOut();
                            });
                        }
                        else
                        {
                            warning.GetComponent<Alert>().ShowMessage(false, "Warning", GameManager.Instance.gameList_response.message, 4f, true, (arg) =>
                            {

                            });
                        }
                    }
                }
                else
                {
                    // A transport failure shows an error alert with the raw response and no
                    // callback, and the current list and denominations stay as they were.
                    GameObject warning = GameManager.Instance.warning_Obj;
                    warning.SetActive(true);
                    warning.GetComponent<Alert>().ShowMessage(true, "Error", pResponse, 5f, true);
                }
            }));
        }
    }
}
