/*
 * Runs a prize wheel dialog. ShowSpin resets the UI and fills the PickerWheel from a
 * comma-separated list of amounts, and the spin button starts the wheel. When the spin ends, the
 * callback shows the win and stores a third of the amount in GameManager.totalFreeSpin. Either
 * close button then reports to the caller through the stored action, launches the free-spin fly
 * animation if a spin has finished, and closes the dialog. ShowSpin must run before each showing,
 * since it clears isSpin and sets the action the buttons call.
 */
using DG.Tweening;
using EasyUI.PickerWheelUI;
using TalviRio.CustomAnimation;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace TalviRio.PriroTro
{
    public class SpinWheel : MonoBehaviour
    {
        #region Private || SCreen

        [SerializeField] private AnimatorWork animatorWork;

        [SerializeField] private Button closeBtn;
        [SerializeField] private TMP_Text wonText;

        [SerializeField] private GameObject won_obj;

        [SerializeField] private GameObject Animation_Obj;
        [SerializeField] private int TotalSpin;
        [SerializeField] private int spinWheelCounter;
        /// <summary>
        /// Parsed from the list in ShowSpin; each value becomes one wheel piece, in the same order.
        /// </summary>
        [SerializeField] private int[] numberList;

        [SerializeField] private Button uiSpinButton;
        [SerializeField] private Button uiCloseButton;
        [SerializeField] private PickerWheel pickerWheel;
        private System.Action<bool> action;

        /// <summary>
        /// Set only when a spin ends; it tells closeBtn whether to report a win or a cancel.
        /// </summary>
        private bool isSpin;
        #endregion

        public void ShowSpin(string list, int TotalSpin, int spinWheelCounter, System.Action<bool> action)
        {
            isSpin = false;
            won_obj.transform.localScale = Vector3.zero;
            Animation_Obj.SetActive(false);
            uiSpinButton.interactable = true;          
            closeBtn.interactable = true;


            uiSpinButton.GetComponentInChildren<TMP_Text>(true).text = "Spin";
            uiCloseButton.gameObject.SetActive(false);
            uiSpinButton.gameObject.SetActive(true);

            this.action = action;
            // Every comma-separated entry must be an integer. int.Parse throws on anything else,
            // including the single empty entry that an empty string splits into.
            numberList = list.Split(',').Select(int.Parse).ToArray();
            this.TotalSpin = TotalSpin;
            this.spinWheelCounter = spinWheelCounter;
            pickerWheel.wheelPieces = new List<WheelPiece>();
            foreach (int num in numberList)
            {
                WheelPiece obj = new WheelPiece
                {
                    Amount = num
                };

                pickerWheel.wheelPieces.Add(obj);
            }
            // Selects the piece whose amount equals spinWheelCounter as the wheel's index. For
            // example, list "5,10,15" with counter 10 gives index 1. With duplicates the last
            // match wins, and with no match the previous index stays.
            if (numberList.Length != 0)
            {
                for (int i = 0; i < numberList.Length; i++)
                {
                    if (this.spinWheelCounter == numberList[i])
                    {
                        pickerWheel.index = i;
                    }
                }
            }
        }
        private void Start()
        {
            // Listeners are added once in Start. The spin-start and spin-end handlers are
            // registered on each click, before Spin is called.
            uiSpinButton.onClick.AddListener(() =>
            {
                uiSpinButton.interactable = false;
                closeBtn.interactable = false;
                SoundManager.Instance.Click_Fun();
                uiSpinButton.GetComponentInChildren<TMP_Text>().text = "Spinning";                
                pickerWheel.OnSpinStart(() =>
                {
                });

                pickerWheel.OnSpinEnd((WheelPiece wheelPiece) =>
                {
                    // The caller hears of the win once, when either close button is pressed.
                    Animation_Obj.SetActive(true);
                    SoundManager.Instance.Win_Fun();
                    uiSpinButton.gameObject.SetActive(false);
                    uiCloseButton.gameObject.SetActive(true);
                    wonText.text = "You Won " + wheelPiece.Amount.ToString() + " Free Hands";
                    won_obj.transform.LeanScale(Vector3.one, 0.5f).setEaseOutBack();
                    // This is integer division: an amount of 10 gives 3 free spins, and any amount
                    // below 3 gives 0.
                    GameManager.Instance.totalFreeSpin = wheelPiece.Amount / 3;
                    closeBtn.interactable = true;                  
                    isSpin = true;
                });
                pickerWheel.Spin();
            });

            uiCloseButton.onClick.AddListener(() =>
            {
                SoundManager.Instance.Click_Fun();
                action(true);
               
                // The stored win count sets how many spin objects fly.
                StartCoroutine(animatorWork.GoTotalSpin(GameManager.Instance.totalFreeSpin));

                Disable();
            });

            closeBtn.onClick.AddListener(() =>
            {
                SoundManager.Instance.Click_Fun();
                if (isSpin)
                {
                    action(true);                    
                    StartCoroutine(animatorWork.GoTotalSpin(GameManager.Instance.totalFreeSpin));

                }
                else
                {
                    action(false);
                    // Cancelling before a spin clears any free-spin count left in GameManager.
                    GameManager.Instance.totalFreeSpin = 0;
                }
                Disable();
            });
        }

        /// <summary>
        /// Shared close path for both buttons: it stops the sound, hides the win animation and lets
        /// the DilogBox on this object run its closing.
        /// </summary>
        public void Disable()
        {
            SoundManager.Instance.StopSound();
            Animation_Obj.SetActive(false);
            gameObject.GetComponent<DilogBox>().ClosingDialog();
        }
    }
}
