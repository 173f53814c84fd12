/*
 * Contact-us dialog. Each time it is enabled, it clears its two texts, opens through DilogBox_2
 * and fetches a key/value pair from the contactus endpoint using the access token. On success, the
 * key fills the header and the value fills the details. Any failure shows the shared warning
 * alert, whose callback hides the page.
 */
namespace TalviRio.PriroTro
{
    using static TalviRio.PriroTro.RequestAndResponse;
    using TMPro;
    using UnityEngine;
    using UnityEngine.UI;

    public class ContactUs_Page : MonoBehaviour
    {
        [SerializeField]
        private Button BackBtn;
        [SerializeField]
        private TMP_Text HeaderText;
        [SerializeField]
        private TMP_Text DetailsText;

        private void OnEnable()
        {
            // Cleared first so that text from an earlier opening does not show while the new
            // request runs.
            HeaderText.text = string.Empty;
            DetailsText.text = string.Empty;
            gameObject.GetComponent<DilogBox_2>().Open();
            StartCoroutine(ServerController.GetRequest(ServerManager.Api.contactus, GameManager.Instance.AccessToken, (isError, pResponse) =>
            {
                if (!isError)
                {
                    Root root = new Root();
                    root = JsonUtility.FromJson<Root>(pResponse);
                    // A parsed reply with success false goes to the same alert-then-hide path as a
                    // transport error, but it shows the server's message.
                    if (root.success)
                    {
                        HeaderText.text = root.responsePacket.key.ToString();
                        DetailsText.text = root.responsePacket.value.ToString();
                    }
                    else
                    {
                        GameObject alert = GameManager.Instance.warning_Obj;
                        alert.SetActive(true);
                        alert.GetComponent<Alert>().ShowMessage(true, "Warning", root.message, 2f, true, (arg) =>
                        {
                            gameObject.SetActive(false);
                        }); ;
                    }
                }
                else
                {
                    GameObject alert = GameManager.Instance.warning_Obj;
                    alert.SetActive(true);
                    alert.GetComponent<Alert>().ShowMessage(true, "Warning", pResponse, 2f, true, (arg) =>
                    {
                        gameObject.SetActive(false);
                    }); ;
                }
            }));
        }

        private void Start()
        {
            // Registered in Start, which runs once, so the back button keeps a single listener
            // across reopenings. Closing goes through DilogBox_2.Close.
            BackBtn.onClick.AddListener(() =>
            {
                SoundManager.Instance.Click_Fun();
                gameObject.GetComponent<DilogBox_2>().Close(.5f, .5f);
            });
        }
    }
}
