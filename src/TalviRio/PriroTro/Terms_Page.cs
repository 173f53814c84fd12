/*
 * Shows the terms text in a dialog. Each time the object is enabled, it clears both labels, opens
 * its DilogBox_2 and requests the terms address with the stored access token. A successful reply
 * fills the header from responsePacket.key and the body from responsePacket.value. A failed
 * request, or a reply with success set to false, shows an alert whose callback deactivates this
 * object. The back button closes the dialog through DilogBox_2.
 */
using TMPro;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

namespace TalviRio.PriroTro
{
    public class Terms_Page : MonoBehaviour
    {
        #region Private

        [SerializeField] private Button BackBtn;

        [SerializeField] private TMP_Text HeaderText;
        [SerializeField] private TMP_Text DetailsText;


        #endregion

        private void OnEnable()
        {
            // Cleared first so text from an earlier opening is not shown while the new request is
            // pending.
            HeaderText.text = string.Empty;
            DetailsText.text = string.Empty;
            gameObject.GetComponent<DilogBox_2>().Open();
            // OnEnable runs on every activation, so the request is repeated each time the page
            // opens.
            StartCoroutine(ServerController.GetRequest(ServerManager.Api.termsandconditions,
                GameManager.Instance.AccessToken, (isError, pResponse) =>
                {
                    if (isError)
                    {
                        GameObject pp = GameManager.Instance.warning_Obj;
                        pp.SetActive(true);
                        pp.GetComponent<Alert>().ShowMessage(true, "Warning", pResponse, 2f, true, action =>
                        {
                            // Deactivating means the next activation runs OnEnable again and
                            // retries the request.
                            gameObject.SetActive(false);
                        });
                    }
                    else
                    {
                        RequestAndResponse.Root response = new RequestAndResponse.Root();
                        response = JsonUtility.FromJson<RequestAndResponse.Root>(pResponse);
                        if (response.success)
                        {
                            HeaderText.text = response.responsePacket.key.ToString();
                            DetailsText.text = response.responsePacket.value.ToString();
                        }
                        else
                        {
                            GameObject pp = GameManager.Instance.warning_Obj;
                            pp.SetActive(true);
                            pp.GetComponent<Alert>().ShowMessage(true, "Warning", response.message, 2f, true, action =>
                            {
                                gameObject.SetActive(false);
                            });
                        }
                    }
                }));

        }
        // Start is called before the first frame update
        void Start()
        {
            // Start runs once per component, so this listener is added only once, however often
            // the page is reopened.
            BackBtn.onClick.AddListener(() =>
            {
                SoundManager.Instance.Click_Fun();
                gameObject.GetComponent<DilogBox_2>().Close(0.5f, 0.5f);
            });
        }
    }
}
