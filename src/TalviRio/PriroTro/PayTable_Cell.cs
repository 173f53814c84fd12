/*
 * Represents one toggle cell in GameplayMenu's pay table or denomination list. Each ShowHeader
 * overload stores the cell's index, writes the label into every text in the array and adds a
 * toggle listener. That listener reports the choice back only when the toggle turns on, so a cell
 * being turned off by another selection reports nothing. A listener is added on every call, and
 * the menu creates a fresh cell each time it rebuilds.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
namespace TalviRio.PriroTro
{
    public class PayTable_Cell : MonoBehaviour
    {
        public int index;
        public TMP_Text header_Text;
        public TMP_Text value_Text;
        public Button btn;
        public Toggle tg;
        [SerializeField]
        private TMP_Text[] text;

        public void ShowHeader(string title, int index, Action<string> action)
        {
            this.index = index;
            foreach (TMP_Text dataText in text)
            {
                dataText.text = title;
            }
            tg.onValueChanged.AddListener(arg =>
            {
                if (arg)
                {
                    SoundManager.Instance.Click_Fun();
                    action.Invoke(title);
                }
            });
        }
        /// <summary>
        /// The denomination is shown with two decimals, so 0.1 appears as "0.10", while the
        /// callback receives the exact double.
        /// </summary>
        public void ShowHeader(int index, double title, Action<int, double> action)
        {
            this.index = index;
            foreach (TMP_Text dataText in text)
            {
                dataText.text = string.Format("{0:0.00}", title);
            }
            tg.onValueChanged.AddListener(arg =>
            {
                if (arg)
                {
                    SoundManager.Instance.Click_Fun();
                    action.Invoke(index, title);
                }
            });
        }
    }
}
