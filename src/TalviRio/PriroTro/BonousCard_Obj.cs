/*
 * Shows a bonus card sliding into place beside a gift multiplier or a spin card, then closes its
 * dialog. ShowData_BonousCard is the entry point: it stores the slot index, starts the tweens, and
 * tells Bonous_Handler to reveal the card once the card tween ends. The close button, ShowGiftBox
 * and NextData read shared flags (isBonousCard, isSpin) to decide which element slides out next.
 * Most paths end in OnComplete or the card callback, which run the caller's action and close the
 * DilogBox_2 on the same GameObject.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace TalviRio.PriroTro
{
    /// <summary>
    /// Dialog that shows a bonus card sliding into place together with
    /// the gift multiplier or the spin card.
    /// </summary>
    public class BonousCard_Obj : MonoBehaviour
    {
        /// <summary>
        /// One slot of visuals, picked by index: the card, the gift box and the spin card slide
        /// into place, while the animation ring spins behind whichever is shown.
        /// </summary>
        [System.Serializable]
        public class BonousCard
        {
            public Transform animation;
            public Image card;
            public GameObject giftBox;
            public GameObject spin;
        }

        [SerializeField] Button CloseBtn;
        [SerializeField] GameObject cardTransform;
        [SerializeField] GameObject bonousTransform;
        [SerializeField] TMPro.TMP_Text header_Text;
        [SerializeField] BonousCard[] bonousCards;
        [SerializeField] Bonous_Handler bonous_Handler;

        /// <summary>
        /// Slot index into bonousCards. It defaults to 0, so LateUpdate reads bonousCards[0] before
        /// any ShowData_BonousCard call, and the array needs at least one entry.
        /// </summary>
        int index;
        /// <summary>
        /// OnEnable and every tween callback set this to false. While it is true, closing or
        /// NextData slides the card first and then chains to ShowGiftBox instead of closing.
        /// </summary>
        bool isBonousCard;
        bool isSpin;
        string uri;
        long bonusCardMultiplier;
        System.Action action;

        /// <summary>
        /// Hides every element in every slot and re-centres them, so a reopened dialog starts
        /// blank.
        /// </summary>
        void OnEnable()
        {
            isBonousCard = false;
            foreach (var item in bonousCards)
            {
                item.card.gameObject.SetActive(false);
                item.giftBox.SetActive(false);
                item.spin.SetActive(false);
                item.animation.gameObject.SetActive(false);

                item.card.transform.localPosition = Vector2.zero;
                item.giftBox.transform.localPosition = Vector2.zero;
                item.spin.transform.localPosition = Vector2.zero;
            }
        }

        /// <summary>
        /// Turns the ring by a fixed 2 degrees a frame, clockwise, so its speed depends on frame
        /// rate: at 60 fps that is 120 degrees a second.
        /// </summary>
        void LateUpdate()
        {
            if (bonousCards[index].animation.gameObject.activeSelf)
            {
                // Smooth Rotation
                bonousCards[index].animation.Rotate(0f, 0f, -2f);
            }
        }

        void Start()
        {
            // Close handler. It picks the element to slide in the same order as NextData, but uses
            // 0.8 s tweens and a 1 s wait in place of 0.5 s.
            CloseBtn.onClick.AddListener(() =>
            {
                SoundManager.Instance.Click_Fun();

                bonousCards[index].animation.gameObject.SetActive(false);
                if (isBonousCard)
                {
                    // Slide It
                    bonousCards[index].card.gameObject.LeanMoveX(cardTransform.transform.position.x, 0.8f).setEaseInExpo().setOnComplete(() =>
                    {
                        bonous_Handler.EnableBonousCard(uri);
                        isBonousCard = false;
                        Invoke(nameof(ShowGiftBox), 1f);
                    });
                }
                else if (isSpin)
                {
                    // Slide It
                    bonousCards[index].spin.gameObject.LeanMoveX(bonousTransform.transform.position.x, 0.8f).setEaseInExpo().setOnComplete(OnComplete);
                }
                else
                {
                    // Slide It
                    bonousCards[index].giftBox.gameObject.LeanMoveX(bonousTransform.transform.position.x, 0.8f).setEaseInExpo().setOnComplete(OnComplete);
                }
            });
        }
        /// <summary>
        /// Repeats the OnEnable reset, then reveals only the spin card or the gift box for the
        /// current slot under a matching header. After 0.5 s, NextData slides that element out, and
        /// its tween ends in OnComplete.
        /// </summary>
        void ShowGiftBox()
        {
            foreach (var item in bonousCards)
            {
                item.card.gameObject.SetActive(false);
                item.giftBox.SetActive(false);
                item.spin.SetActive(false);
                item.animation.gameObject.SetActive(false);

                item.card.transform.localPosition = Vector2.zero;
                item.giftBox.transform.localPosition = Vector2.zero;
                item.spin.transform.localPosition = Vector2.zero;
            }

            // isSpin is set when the bonus shows the spin card, a multiplier of 0.
            if (isSpin)
            {
                header_Text.text = "Your Spin";

                bonousCards[index].spin.SetActive(true);
                bonousCards[index].animation.gameObject.SetActive(true);
            }
            else
            {
                header_Text.text = "Your Gift";

                bonousCards[index].giftBox.SetActive(true);
                bonousCards[index].animation.gameObject.SetActive(true);
                bonousCards[index].giftBox.GetComponentInChildren<TMPro.TMP_Text>().text = bonusCardMultiplier.ToString() + "X";
            }
            bonousCards[index].animation.gameObject.SetActive(true);

            Invoke(nameof(NextData), 0.5f);
        }
        /// <summary>
        /// Runs the caller's callback before starting the dialog close, so the callback happens
        /// while the dialog is still visible.
        /// </summary>
        void OnComplete()
        {
            action?.Invoke();
            gameObject.GetComponent<DilogBox_2>().Close(0.5f, 0.5f);
        }

        public void NextData()
        {
            bonousCards[index].animation.gameObject.SetActive(false);
            if (isBonousCard)
            {
                // Slide It
                bonousCards[index].card.gameObject.LeanMoveX(cardTransform.transform.position.x, 0.5f).setEaseInExpo().setOnComplete(() =>
                {
                    bonous_Handler.EnableBonousCard(uri);
                    isBonousCard = false;
                    Invoke(nameof(ShowGiftBox), 0.5f);
                });
            }
            else if (isSpin)
            {
                // Slide It
                bonousCards[index].spin.gameObject.LeanMoveX(bonousTransform.transform.position.x, 0.5f).setEaseInExpo().setOnComplete(OnComplete);
            }
            else
            {
                // Slide It
                bonousCards[index].giftBox.gameObject.LeanMoveX(bonousTransform.transform.position.x, 0.5f).setEaseInExpo().setOnComplete(OnComplete);
            }
        }

        /// <summary>
        /// Entry point. A multiplier of 0 selects the spin card; any other value shows the gift box
        /// labelled with it. Both tweens scale with animationSpeed: the side element takes
        /// animationSpeed*5+0.01 s and the card takes animationSpeed*5+0.02 s.
        /// </summary>
        public void ShowData_BonousCard(int index, string uri, long bonusCardMultiplier, float animationSpeed, System.Action action)
        {
            this.index = index;
            isSpin = bonusCardMultiplier == 0;

            foreach (var item in bonousCards)
            {
                item.card.transform.localPosition = Vector2.zero;
                item.giftBox.transform.localPosition = Vector2.zero;
                item.spin.transform.localPosition = Vector2.zero;
            }
            header_Text.text = "";

            // Open Dilog Box
            gameObject.GetComponent<DilogBox_2>().Open();

            // Show Bonus Card...
            bonousCards[index].card.gameObject.SetActive(true);
            // Resources.Load returns null when no sprite exists at uri, which leaves the card
            // image without a sprite.
            bonousCards[index].card.sprite = Resources.Load<Sprite>(uri);

            // Show Animation
            bonousCards[index].animation.gameObject.SetActive(true);

            // Slide It
            bonousCards[index].card.gameObject.LeanMoveX(cardTransform.transform.position.x, ((animationSpeed * 5f) + 0.02f)).setEaseInExpo().
                setOnComplete(() =>
                {
                    // Runs when the card tween ends. With animationSpeed 0.1 that is after 0.52 s,
                    // 0.01 s after the 0.51 s side tween, so the side element is already in place
                    // when the handler shows the card, the action runs and the dialog starts
                    // closing.
                    bonous_Handler.EnableBonousCard(uri);
                    action?.Invoke();
                    gameObject.GetComponent<DilogBox_2>().Close(0.5f, 0.5f);
                });

            // Show Gift Box...
            if (bonusCardMultiplier == 0)
            {
                // Show Spin Card...
                bonousCards[index].spin.SetActive(true);
                // Slide It
                bonousCards[index].spin.gameObject.LeanMoveX(bonousTransform.transform.position.x, ((animationSpeed * 5f) + 0.01f)).
                    setEaseInExpo();

            }
            else
            {
                bonousCards[index].giftBox.SetActive(true);
                // Labels the box with the multiplier and an "X": for example, 5 becomes "5X".
                bonousCards[index].giftBox.GetComponentInChildren<TMPro.TMP_Text>().text = bonusCardMultiplier.ToString() + "X";
                // Slide It
                bonousCards[index].giftBox.gameObject.LeanMoveX(bonousTransform.transform.position.x, ((animationSpeed * 5f) + 0.01f)).
                    setEaseInExpo();
            }
        }

    }
}
