/*
 * Drives the round-result banner: one of several panels is shown, animator flags are set, and
 * sprites are loaded from Resources folders named after GameManager.Instance.GameTypeName.
 * Deal_Result and Countdown_Result pick the panel for a bonus, a spin or a remaining-spin count.
 * SpinMinusAnimation then counts down by parsing the number back out of the countdown text. A
 * separate card area is shown face-down on enable and turned face-up by EnableBonousCard, which
 * BonousCard_Obj calls when its card tween ends.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TalviRio.PriroTro
{
    /// <summary>
    /// Handles display of bonus multipliers and spin counts once a round has
    /// been completed.
    /// </summary>
    public class Bonous_Handler : MonoBehaviour
    {
        /// <summary>
        /// Result panels. Each public method below hides the panels it does not want and shows one,
        /// so callers need not reset them first.
        /// </summary>
        [Header("Them Sec....")]
        [SerializeField] GameObject Deal_Result_Normal;
        [SerializeField] GameObject Deal_Result_Bonous;
        [SerializeField] GameObject Deal_Result_Bonous_ScreaminHot;
        [SerializeField] GameObject Deal_Result_Spin;
        [SerializeField] GameObject Deal_Result_SpinCount;

        [SerializeField] TMPro.TMP_Text Multipler_Text;
        [SerializeField] Image Multipler_Img;
        [SerializeField] Image Bonous_Img;
        /// <summary>
        /// The text also stores the remaining count. SpinMinusAnimation parses it back, so its
        /// format must stay "Free Games Remaining N".
        /// </summary>
        [SerializeField] TMPro.TMP_Text Countdown_Text;

        /// <summary>
        /// Cached in Awake. The result methods use it, so they must not run before Awake.
        /// </summary>
        Animator anim;

        [SerializeField] Color colorCLASSIC;
        [SerializeField] Color colorPROFESSIONAL;
        [SerializeField] Color colorSCREAMINS_HOT;
        [SerializeField] TMPro.TMP_Text[] colorTexts;

        [Header("Bonous Container...")]
        [SerializeField] GameObject BonousCard_BG_Back;
        [SerializeField] GameObject BonousCard;


        /// <summary>
        /// Matches exact game-type strings. Any other name leaves the colours set in the inspector.
        /// </summary>
        void Awake()
        {
            anim = gameObject.GetComponent<Animator>();

            if (GameManager.Instance.GameTypeName == "CLASSIC")
            {
                foreach (var item in colorTexts)
                {
                    item.color = colorCLASSIC;
                }
            }
            if (GameManager.Instance.GameTypeName == "PROFESSIONAL")
            {
                foreach (var item in colorTexts)
                {
                    item.color = colorPROFESSIONAL;
                }
            }
            if (GameManager.Instance.GameTypeName == "SCREAMINS_HOT")
            {
                foreach (var item in colorTexts)
                {
                    item.color = colorSCREAMINS_HOT;
                }
            }
        }

        /// <summary>
        /// Resets bonus UI to its normal state and updates theme sprites
        /// based on the current game type.
        /// </summary>
        public void Normal_Result()
        {
            // For example, the type CLASSIC loads "Image/GamePlay/CLASSIC/BG", "…/Text" and
            // "…/BonousBG".
            gameObject.GetComponent<Image>().sprite = Resources.Load<Sprite>("Image/GamePlay/" + GameManager.Instance.GameTypeName + "/BG");
            Multipler_Img.sprite = Resources.Load<Sprite>("Image/GamePlay/" + GameManager.Instance.GameTypeName + "/Text");
            Bonous_Img.sprite = Resources.Load<Sprite>("Image/GamePlay/" + GameManager.Instance.GameTypeName + "/BonousBG");

            Deal_Result_Normal.SetActive(true);
            Deal_Result_Bonous.SetActive(false);
            Deal_Result_Bonous_ScreaminHot.SetActive(false);
            Deal_Result_Spin.SetActive(false);
            Deal_Result_SpinCount.SetActive(false);

            anim.SetBool("Bonous", false);
            anim.SetBool("Bonous_ScreaminHot", false);
            anim.SetBool("Result_Spin", false);
            anim.SetBool("Result_SpinCount", false);
        }
        /// <summary>
        /// Shows the result of the bonus round based on the received
        /// <see cref="RequestAndResponse.BeanBonusMultiplierList"/>.
        /// </summary>
        internal void Deal_Result(RequestAndResponse.BeanBonusMultiplierList data, GamePlay gamePlay)
        {
            // Clears every panel and animator flag first, so exactly one result panel and one flag
            // remain afterwards.
            Deal_Result_Normal.SetActive(false);
            Deal_Result_Bonous.SetActive(false);
            Deal_Result_Spin.SetActive(false);
            Deal_Result_SpinCount.SetActive(false);
            Deal_Result_Bonous_ScreaminHot.SetActive(false);

            anim.SetBool("Bonous", false);
            anim.SetBool("Bonous_ScreaminHot", false);
            anim.SetBool("Result_Spin", false);
            anim.SetBool("Result_SpinCount", false);

            // The ScreaminHot panel stays hidden on both branches. The multiplier text is shown
            // verbatim from the response string.
            if (data.spin)
            {
                Deal_Result_Spin.SetActive(true);
                anim.SetBool("Result_Spin", true);
            }
            else
            {
                Deal_Result_Bonous.SetActive(true);
                anim.SetBool("Bonous", true);
                Multipler_Text.text = data.bonusMultiplierStr;
            }
        }

        /// <summary>
        /// Resets bonus UI after a spin round with the given spin state.
        /// </summary>
        public void Reset_deal(bool isSpin)
        {
            // A true value shows the spin-count panel in place of the normal one. The animator
            // flags are left as they were.
            Deal_Result_Normal.SetActive(!isSpin);
            Deal_Result_Bonous.SetActive(false);
            Deal_Result_Spin.SetActive(false);
            Deal_Result_SpinCount.SetActive(isSpin);
            Deal_Result_Bonous_ScreaminHot.SetActive(false);
            // Disable The Bonous Card...
            DisableBonousCard();
        }
        /// <summary>
        /// Displays the remaining spins for the player.
        /// </summary>
        public void Countdown_Result(int spinCount)
        {
            Deal_Result_Normal.SetActive(false);
            Deal_Result_Bonous.SetActive(false);
            Deal_Result_Spin.SetActive(false);
            Deal_Result_Bonous_ScreaminHot.SetActive(false);
            Deal_Result_SpinCount.SetActive(true);
            // For example, spinCount 3 gives "Free Games Remaining 3".
            if (spinCount > 1)
                Countdown_Text.text = "Free Games Remaining " + spinCount.ToString();
            else
                Countdown_Text.text = "Free Games Remaining " + spinCount.ToString();

            // Result_SpinCount is not touched here, so it keeps whatever value an earlier call
            // left.
            anim.SetBool("Bonous", false);
            anim.SetBool("Bonous_ScreaminHot", false);
            anim.SetBool("Result_Spin", true);
        }

        void OnEnable()
        {
            // Each enable starts with the bonus card face-down.
            DisableBonousCard();
        }
        public void DisableBonousCard()
        {
            BonousCard_BG_Back.SetActive(true);
            BonousCard.SetActive(false);
            // Loads the back sprite for the current game type, for example
            // "Image/GamePlay/CLASSIC/BonousCard_BG_Back".
            BonousCard_BG_Back.GetComponent<Image>().sprite = Resources.Load<Sprite>("Image/GamePlay/" + GameManager.Instance.GameTypeName + "/BonousCard_BG_Back");
        }
        public void EnableBonousCard(string uri)
        {
            BonousCard_BG_Back.SetActive(true);
            BonousCard.SetActive(true);
            BonousCard_BG_Back.GetComponent<Image>().sprite = Resources.Load<Sprite>("Image/GamePlay/" + GameManager.Instance.GameTypeName + "/BonousCard_BG_Frount");
            // Shows the card image loaded from the same resource path that BonousCard_Obj slid
            // into place.
            BonousCard.GetComponent<Image>().sprite = Resources.Load<Sprite>(uri);
        }

        /// <summary>
        /// Decreases the spin count displayed on screen and plays the minus
        /// animation.
        /// </summary>
        public void SpinMinusAnimation()
        {
            // Strips the prefix and parses the rest: "Free Games Remaining 3" gives 3. Any other
            // text makes int.Parse throw a FormatException.
            int spin = int.Parse(Countdown_Text.text.Replace("Free Games Remaining ", ""));
            // Stops at zero and skips hidden text, so the count never goes negative or changes
            // unseen.
            if (spin > 0 && Countdown_Text.gameObject.activeSelf)
            {
                Countdown_Text.text = "Free Games Remaining " + (spin - 1).ToString();
                // Plays a clip on the legacy Animation component, which must contain a clip of
                // this exact name.
                Countdown_Text.GetComponent<Animation>().Play("Minus Spiner");
            }
        }
    }
}
