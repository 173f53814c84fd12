/*
 * A pop-up dialog that shows a header and a message with an OK button, a close button or both,
 * plays a sound, and reports the user's choice through one stored callback. Each ShowMessage
 * variant cancels any pending timed close, picks which buttons are visible and sets okBtn_bool and
 * closeBtn_bool. The listeners wired in Start pass those values to the callback. OnEnable resets
 * the button labels and opens the dialog through DilogBox_2, and Close_Fun closes it through the
 * same component, either from a button or from an Invoke timer.
 */
using System;
using TMPro;
using static TalviRio.PriroTro.RequestAndResponse;
using UnityEngine;
using UnityEngine.UI;

namespace TalviRio.PriroTro
{
    public class Alert : MonoBehaviour
    {
        /// <summary>
        /// Both buttons share one callback; which bool each one reports is set by the last
        /// ShowMessage call.
        /// </summary>
        [SerializeField] private Button ok_btn;
        [SerializeField] private Button close_btn;

        [SerializeField] private TMP_Text header_Text;
        [SerializeField] private TMP_Text message_Text;
        [SerializeField] private Transform InnerPanel_Transform;

        /// <summary>
        /// Set by the last ShowMessage; null when there is nothing to report to, which both
        /// listeners check before calling it.
        /// </summary>
        private Action<bool> action;

        /// <summary>
        /// Values handed to action when OK or close is pressed; in the two-button dialog OK gives
        /// true and close gives false.
        /// </summary>
        private bool okBtn_bool;
        private bool closeBtn_bool;



        private void Start()
        {
            // The close starts before the callback runs, and action is read at click time, so it
            // is whatever the latest ShowMessage stored.
            ok_btn.onClick.AddListener(() =>
            {
                SoundManager.Instance.Click_Fun();
                Close_Fun();
                if (action != null)
                {
                    action(okBtn_bool);
                }
            });

            close_btn.onClick.AddListener(() =>
            {
                SoundManager.Instance.Click_Fun();
                Close_Fun();
                if (action != null)
                {
                    action(closeBtn_bool);
                }
            });
        }

        private void OnEnable()
        {
            // Labels go back to OK and Cancel on every enable, undoing any SetBtnData call made
            // before the object was enabled.
            ok_btn.GetComponentInChildren<TMP_Text>(true).text = "OK";
            close_btn.GetComponentInChildren<TMP_Text>(true).text = "Cancel";
            gameObject.GetComponent<DilogBox_2>().Open();
        }

        public void ShowMessage(bool warning, string header, string message, float closeTime, bool autoClose)
        {
            // Clears any earlier callback and pending auto-close so a button press or timer on this
            // plain message cannot act for a stale one.
            action = null;
            CancelInvoke("Close_Fun");
            ok_btn.gameObject.SetActive(false);
            close_btn.gameObject.SetActive(true);

            header_Text.text = header;
            message_Text.text = message;

            // With autoClose, Close_Fun runs after closeTime seconds unless a button press closes
            // the dialog first.
            if (autoClose)
            {
                Invoke("Close_Fun", closeTime);
            }
            if (warning)
            {
                SoundManager.Instance.Error_Sound();
            }
            else
            {
                SoundManager.Instance.PopUpShow_Sound();
            }
        }
        /// <summary>
        /// Only the close button is shown, and it reports true, so the callback gets true whether
        /// the user closes it or auto-close fires.
        /// </summary>
        public void ShowMessage(bool warning, string header, string message, float closeTime, bool autoClose, Action<bool> action)
        {
            this.action = action;
            CancelInvoke("Close_Fun");
            ok_btn.gameObject.SetActive(false);
            close_btn.gameObject.SetActive(true);

            okBtn_bool = false;
            closeBtn_bool = true;

            header_Text.text = header;
            message_Text.text = message;

            // Auto-close reports true at once, before the timed close, and clears the callback so
            // a later button press cannot report again.
            if (autoClose)
            {
                this.action = null;
                action(true);
                Invoke("Close_Fun", closeTime);
            }

            if (warning)
            {
                SoundManager.Instance.Error_Sound();
            }
            else
            {
                SoundManager.Instance.PopUpShow_Sound();
            }
        }

        /// <summary>
        /// Only OK is shown and it reports true; no timer is started, so the dialog stays open
        /// until pressed.
        /// </summary>
        public void ShowMessage(bool warning, string header, string message, Action<bool> action)
        {
            this.action = action;
            CancelInvoke("Close_Fun");
            ok_btn.gameObject.SetActive(true);
            close_btn.gameObject.SetActive(false);

            header_Text.text = header;
            message_Text.text = message;

            okBtn_bool = true;
            closeBtn_bool = false;

            if (warning)
            {
                SoundManager.Instance.Error_Sound();
            }
            else
            {
                SoundManager.Instance.PopUpShow_Sound();
            }
        }
        /// <summary>
        /// Both buttons are shown: OK reports true and close reports false, so the caller can
        /// branch on the choice.
        /// </summary>
        public void ShowMessage_InReturn(bool warning, string header, string message, Action<bool> action)
        {
            this.action = action;
            CancelInvoke("Close_Fun");
            ok_btn.gameObject.SetActive(true);
            close_btn.gameObject.SetActive(true);

            header_Text.text = header;
            message_Text.text = message;

            okBtn_bool = true;
            closeBtn_bool = false;

            if (warning)
            {
                SoundManager.Instance.Error_Sound();
            }
            else
            {
                SoundManager.Instance.PopUpShow_Sound();
            }
        }

        /// <summary>
        /// Overrides the labels set in OnEnable, so it must run after the dialog is enabled for the
        /// labels to show.
        /// </summary>
        public void SetBtnData(string OkBtn, string CloseBtn)
        {
            ok_btn.GetComponentInChildren<TMP_Text>(true).text = OkBtn;
            close_btn.GetComponentInChildren<TMP_Text>(true).text = CloseBtn;
        }

        private void Close_Fun()
        {
            // Clears a pending timed call so that a manual close does not lead to a second close
            // later.
            CancelInvoke("Close_Fun");
            gameObject.GetComponent<DilogBox_2>().Close(0.5f, 0.5f);
        }
    }
}
