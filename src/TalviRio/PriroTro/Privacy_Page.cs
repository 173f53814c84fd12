/*
 * Shows the privacy policy text, fetched from the server each time the page is enabled. OnEnable
 * clears both texts, opens the DilogBox_2 dialog and sends an authorized GET to the privacy
 * endpoint. On success, the packet's key fills the header and its value fills the details. A
 * transport error or success=false shows the shared warning alert instead, and closing that alert
 * hides the page. The back button closes the dialog through DilogBox_2.
 */
using UnityEngine;
using UnityEngine.UI;
namespace TalviRio.PriroTro
{
    public class Privacy_Page : MonoBehaviour
    {
        [SerializeField] private Button BackBtn;
        [SerializeField] private TMPro.TMP_Text HeaderText;
        [SerializeField] private TMPro.TMP_Text DetailsText;

        private void OnEnable()
        {
            // Cleared first so that the previous text is not shown while the new request is
            // pending.
            HeaderText.text = string.Empty;
            DetailsText.text = string.Empty;
            gameObject.GetComponent<DilogBox_2>().Open();
            StartCoroutine(ServerController.GetRequest(ServerManager.Api.privacypolicy, GameManager.Instance.AccessToken,
                (isError, pResponse) =>
                {
                    if (!isError)
                    {
                        RequestAndResponse.Root rootPacket = new RequestAndResponse.Root();
                        rootPacket = JsonUtility.FromJson<RequestAndResponse.Root>(pResponse);
                        if (rootPacket.success == true)
                        {
                            HeaderText.text = rootPacket.responsePacket.key.ToString();
                            DetailsText.text = rootPacket.responsePacket.value.ToString();
                        }
                        else
                        {
                            GameManager.Instance.warning_Obj.SetActive(true);
                            GameManager.Instance.warning_Obj.GetComponent<Alert>().ShowMessage(true, "Warning", rootPacket.message, 2, true, (arg) =>
                            {
                                // Hiding the page means the next time it is enabled, the request
                                // is sent again.
                                gameObject.SetActive(false);
                            });
                        }
                    }
                    else
                    {
                        GameManager.Instance.warning_Obj.SetActive(true);
                        GameManager.Instance.warning_Obj.GetComponent<Alert>().ShowMessage(true, "Warning", pResponse, 2, true, (arg) =>
                        {
                            gameObject.SetActive(false);
                        });
                    }
                }));
        }

        private void Start()
        {
            BackBtn.onClick.AddListener(() =>
            {
                SoundManager.Instance.Click_Fun();
                gameObject.GetComponent<DilogBox_2>().Close(0.5f, 0.5f);
            });
        }
    }
}
