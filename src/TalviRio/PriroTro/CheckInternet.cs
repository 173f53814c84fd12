/*
 * Polls the device's network reachability every two seconds and shows a no-connection dialog, with
 * a sound and vibration, when the network is reported unreachable. The isOffline flag carries
 * state between polls, so each outage is paired with one reconnect sound. Within this class the
 * dialog is closed only through TryAgain, which goes through the dialog's own closing method
 * instead of deactivating it directly.
 */
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;


namespace TalviRio.PriroTro
{
    public class CheckInternet : MonoBehaviour
    {

        #region Variables

        [Header("----------- Message Dialog ------------")]
        [SerializeField] GameObject Message_Obj;
        [SerializeField] TMP_Text conectionErrorText;
        [SerializeField] Button tryAgainButton;
        bool isOffline;

        #endregion

        #region Unity Methods

        /// <summary>
        /// Start runs only once, so the listener and the polling loop are each set up a single
        /// time; if the object is deactivated, the poll stops and enabling it again does not
        /// restart it.
        /// </summary>
        void Start()
        {
            //<summary>
            //   ON TRY AGAIN BUTTON CLICKED
            //</summary>
            tryAgainButton.onClick.AddListener(TryAgain);

            StartCoroutine(checkInternetConnection());
        }

        #endregion

        #region Class Methods  

        //<summary>
        //          CLOSING NO INTERNET MESSAGE
        //</summary>
        public void TryAgain()
        {
            SoundManager.Instance.PopUpShow_Sound();
            Message_Obj.GetComponent<DilogBox>().ClosingDialog();
        }

        IEnumerator checkInternetConnection()
        {
            while (true)
            {
                // internetReachability reports only whether a network route exists, not whether
                // any server answers, so a joined network with no working connection shows no
                // dialog.
                if (Application.internetReachability == NetworkReachability.NotReachable)
                {
                    isOffline = true;
                    // Checking activeSelf stops the sound and vibration from repeating every two
                    // seconds while the dialog is already showing.
                    if (!Message_Obj.activeSelf)
                    {
                        SoundManager.Instance.PopUpShow_Sound();
                        SoundManager.Instance.Vibrate();
                        Message_Obj.SetActive(true);
                    }
                }
                else
                {
                    // On reconnect it only plays a sound, once; the dialog stays up until Try
                    // Again closes it.
                    if (Message_Obj.activeSelf && isOffline)
                    {
                        isOffline = false;
                        SoundManager.Instance.PopUpShow_Sound();
                    }
                }
                // The loop never exits on its own, so it stops only when the GameObject is
                // deactivated or destroyed; the two-second wait bounds how late a drop is noticed.
                yield return new WaitForSeconds(2f);
            }
        }

        #endregion
    }
}
