/*
 * Draws one selectable bonus card and reports a click to the scene's GamePlay object. ShowData
 * sets the card's look and whether it can be clicked from two flags. The click handler stores
 * Index on GamePlay, calls its update method, and then highlights this card.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TalviRio.PriroTro
{
    public class BonousCard : MonoBehaviour
    {
        [SerializeField] private Button UpperBtn = default;
        [SerializeField] private Image LowerImage = default;
        [SerializeField] private Image ShowImage = default;
        [SerializeField] private Image UnshowImage = default;

        public long Index;

        void Start()
        {
            UpperBtn.onClick.AddListener(() =>
            {
                SoundManager.Instance.Click_Fun();

                // Index is written before UpdateSelectBonousCard_Fun runs, so that call sees the
                // new index.
                FindObjectOfType<GamePlay>().bonusCardIndex = Index;
                FindObjectOfType<GamePlay>().UpdateSelectBonousCard_Fun();

                // The highlight is applied after the GamePlay call returns.
                LowerImage.color = new Color(1, 1, 1, 1);
                ShowImage.gameObject.SetActive(true);
            });
        }

        /// <summary>
        /// input controls ShowImage; input1 controls whether the button is enabled. LowerImage is
        /// opaque only when both are true. For example, (true, false) shows ShowImage with a
        /// transparent LowerImage and a disabled button, and (false, true) hides ShowImage but
        /// leaves the button enabled.
        /// </summary>
        public void ShowData(bool input, bool input1)
        {
            if (input)
            {
                if (input1)
                {
                    LowerImage.color = new Color(1, 1, 1, 1);
                    UpperBtn.enabled = true;
                }
                else
                {
                    LowerImage.color = new Color(1, 1, 1, 0);
                    UpperBtn.enabled = false;
                }
                ShowImage.gameObject.SetActive(true);
            }
            else
            {
                if (input1)
                {
                    UpperBtn.enabled = true;
                }
                else
                {
                    UpperBtn.enabled = false;
                }
                LowerImage.color = new Color(1, 1, 1, 0);
                ShowImage.gameObject.SetActive(false);
            }
        }
    }
}
