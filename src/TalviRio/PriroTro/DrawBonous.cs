/*
 * Fills a win-breakdown panel from one draw result: a hand title, a base payout, an optional bonus
 * multiplier, an optional second term with the screaming hot multiplier, and a total, laid out as
 * a row joined by plus and equal signs. There are two overloads with the same layout logic. One
 * reads GamePlayDrawDataList, turns its numeric fields into text and plays the win sound. The
 * other reads ResponsePacket_Leaderboard, uses its payout fields directly as text and plays no
 * sound. Three flags checked in order, screamingHotBonusWon, bonusWon, then spinBonus, pick one of
 * six cases. Each case writes every text field, using "-" for unused values, and toggles every
 * part object. The total is never computed here and is shown as sent.
 */
using TMPro;
using DG.Tweening;
using static TalviRio.PriroTro.RequestAndResponse;
using UnityEngine;

namespace TalviRio.PriroTro
{
    public class DrawBonous : MonoBehaviour
    {
        /// <summary>
        /// Bon_* fields show the hand payout and the bonus multiplier; FlushText_Text shows the
        /// hand title in every case.
        /// </summary>
        [Header("Bonous Sec... And Multipler....")]
        [SerializeField] private TMP_Text FlushText_Text;
        [SerializeField] private TMP_Text Bon_FlushText_Value;
        [SerializeField] private TMP_Text Bon_Multipler_Value;

        /// <summary>
        /// Src_* fields form the second term, the hand payout again with the screaming hot
        /// multiplier.
        /// </summary>
        [Header("Scr_Bonous Sec... And Scr_Multipler....")]
        [SerializeField] private TMP_Text Src_FlushText_Value;
        [SerializeField] private TMP_Text Src_Multipler_Value;

        [Header("Total Payout...")]
        [SerializeField] private TMP_Text TotalBonous_Value;

        /// <summary>
        /// Whole parts of the row are hidden through these objects; their text is still written
        /// even when the object is off.
        /// </summary>
        [SerializeField] private GameObject Bon_FlushText_Obj;
        [SerializeField] private GameObject Bon_Multipler_Obj;

        [SerializeField] private GameObject Src_FlushText_Obj;
        [SerializeField] private GameObject Src_Multipler_Obj;

        /// <summary>
        /// Plus_Obj sits between the Bon and Src terms and Equal_Obj before the total; Plus is on
        /// exactly when the Src term is on.
        /// </summary>
        [SerializeField] private GameObject Plus_Obj;
        [SerializeField] private GameObject Equal_Obj;

        /// <summary>
        /// The volume is copied from SoundManager's forGround_AS on each call, so the current
        /// setting applies to the win clip.
        /// </summary>
        [SerializeField] private AudioSource audio;
        public void ShowData(GamePlayDrawDataList data)
        {
            audio.volume = SoundManager.Instance.forGround_AS.volume;
            audio.PlayOneShot(SoundManager.Instance.drawWinner_Clip);
            // This outer flag decides whether the Src term appears; every case under it shows the
            // Src objects, Plus and Equal.
            if (data.screamingHotBonusWon)
            {
                if (data.bonusWon)
                {
                    // A spin bonus has no multiplier here, so the multiplier text is "-" and its
                    // object is hidden, while the payout stays visible.
                    if (data.spinBonus)
                    {
                        FlushText_Text.text = data.handRankingTitle ?? "";
                        Bon_FlushText_Value.text = data.handRankingPayout.ToString() ?? "";
                        Bon_Multipler_Value.text = "-";

                        Src_FlushText_Value.text = data.handRankingPayout.ToString() ?? "";
                        Src_Multipler_Value.text = data.screamingHotBonusMultiplier.ToString() + "X";

                        TotalBonous_Value.text = data.totalPayout.ToString() ?? "";

                        Bon_FlushText_Obj.SetActive(true);
                        Bon_Multipler_Obj.SetActive(false);

                        Src_FlushText_Obj.SetActive(true);
                        Src_Multipler_Obj.SetActive(true);

                        Plus_Obj.SetActive(true);
                        Equal_Obj.SetActive(true);

                    }
                    else
                    {
                        // Both multipliers are shown, for example payout 50, bonusMultiplier 2 and
                        // screamingHotBonusMultiplier 3 show "50", "2X", "50", "3X", then
                        // totalPayout.
                        FlushText_Text.text = data.handRankingTitle ?? "";
                        Bon_FlushText_Value.text = data.handRankingPayout.ToString() ?? "";
                        Bon_Multipler_Value.text = data.bonusMultiplier.ToString() + "X";

                        Src_FlushText_Value.text = data.handRankingPayout.ToString() ?? "";
                        Src_Multipler_Value.text = data.screamingHotBonusMultiplier.ToString() + "X";

                        TotalBonous_Value.text = data.totalPayout.ToString() ?? "";

                        Bon_FlushText_Obj.SetActive(true);
                        Bon_Multipler_Obj.SetActive(true);

                        Src_FlushText_Obj.SetActive(true);
                        Src_Multipler_Obj.SetActive(true);

                        Plus_Obj.SetActive(true);
                        Equal_Obj.SetActive(true);
                    }
                }
                else
                {
                    // Without a bonus win, the bonus multiplier text is still written but its
                    // object is hidden, so this case looks like the spin case above.
                    FlushText_Text.text = data.handRankingTitle ?? "";
                    Bon_FlushText_Value.text = data.handRankingPayout.ToString() ?? "";
                    Bon_Multipler_Value.text = data.bonusMultiplier.ToString() + "X";

                    Src_FlushText_Value.text = data.handRankingPayout.ToString() ?? "";
                    Src_Multipler_Value.text = data.screamingHotBonusMultiplier.ToString() + "X";

                    TotalBonous_Value.text = data.totalPayout.ToString() ?? "";

                    Bon_FlushText_Obj.SetActive(true);
                    Bon_Multipler_Obj.SetActive(false);

                    Src_FlushText_Obj.SetActive(true);
                    Src_Multipler_Obj.SetActive(true);

                    Plus_Obj.SetActive(true);
                    Equal_Obj.SetActive(true);
                }
            }
            else
            {
                // Without the screaming hot bonus, the Src texts are "-", their objects are
                // hidden, and Plus stays off in each case below.
                if (data.bonusWon)
                {
                    if (data.spinBonus)
                    {
                        // This case hides every object the method toggles, leaving only the title
                        // and total texts as they are set here.
                        FlushText_Text.text = data.handRankingTitle ?? "";
                        Bon_FlushText_Value.text = data.handRankingPayout.ToString() ?? "";
                        Bon_Multipler_Value.text = "-";

                        Src_FlushText_Value.text = "-";
                        Src_Multipler_Value.text = "-";

                        TotalBonous_Value.text = data.totalPayout.ToString() ?? "";

                        Bon_FlushText_Obj.SetActive(false);
                        Bon_Multipler_Obj.SetActive(false);

                        Src_FlushText_Obj.SetActive(false);
                        Src_Multipler_Obj.SetActive(false);

                        Plus_Obj.SetActive(false);
                        Equal_Obj.SetActive(false);
                    }
                    else
                    {
                        // Payout and multiplier are shown with Equal but no Plus, for example
                        // payout 20 and bonusMultiplier 5 show "20", "5X", then totalPayout.
                        FlushText_Text.text = data.handRankingTitle ?? "";
                        Bon_FlushText_Value.text = data.handRankingPayout.ToString() ?? "";
                        Bon_Multipler_Value.text = data.bonusMultiplier.ToString() + "X";

                        Src_FlushText_Value.text = "-";
                        Src_Multipler_Value.text = "-";

                        TotalBonous_Value.text = data.totalPayout.ToString() ?? "";

                        Bon_FlushText_Obj.SetActive(true);
                        Bon_Multipler_Obj.SetActive(true);

                        Src_FlushText_Obj.SetActive(false);
                        Src_Multipler_Obj.SetActive(false);

                        Plus_Obj.SetActive(false);
                        Equal_Obj.SetActive(true);
                    }
                }
                else
                {
                    // With no bonus of any kind, every term is "-" and hidden, and only the title
                    // and total are written with real values.
                    FlushText_Text.text = data.handRankingTitle ?? "";

                    Bon_FlushText_Value.text = "-";
                    Bon_Multipler_Value.text = "-";

                    Src_FlushText_Value.text = "-";
                    Src_Multipler_Value.text = "-";

                    TotalBonous_Value.text = data.totalPayout.ToString() ?? "";

                    Bon_FlushText_Obj.SetActive(false);
                    Bon_Multipler_Obj.SetActive(false);

                    Src_FlushText_Obj.SetActive(false);
                    Src_Multipler_Obj.SetActive(false);

                    Plus_Obj.SetActive(false);
                    Equal_Obj.SetActive(false);
                }
            }
        }

        /// <summary>
        /// Uses the same six cases as the draw overload, read from a leaderboard record; null
        /// payout strings become "" and no sound plays.
        /// </summary>
        public void ShowData(ResponsePacket_Leaderboard data)
        {
            if (data.screamingHotBonusWon)
            {
                if (data.bonusWon)
                {
                    if (data.spinBonus)
                    {
                        FlushText_Text.text = data.handRankingTitle ?? "";
                        Bon_FlushText_Value.text = data.handRankingPayout ?? "";
                        Bon_Multipler_Value.text = "-";

                        Src_FlushText_Value.text = data.handRankingPayout ?? "";
                        Src_Multipler_Value.text = data.screamingHotBonusMultiplier + "X";

                        TotalBonous_Value.text = data.totalPayout ?? "";

                        Bon_FlushText_Obj.SetActive(true);
                        Bon_Multipler_Obj.SetActive(false);

                        Src_FlushText_Obj.SetActive(true);
                        Src_Multipler_Obj.SetActive(true);

                        Plus_Obj.SetActive(true);
                        Equal_Obj.SetActive(true);

                    }
                    else
                    {
                        FlushText_Text.text = data.handRankingTitle ?? "";
                        Bon_FlushText_Value.text = data.handRankingPayout ?? "";
                        Bon_Multipler_Value.text = data.bonusMultiplier + "X";

                        Src_FlushText_Value.text = data.handRankingPayout ?? "";
                        Src_Multipler_Value.text = data.screamingHotBonusMultiplier + "X";

                        TotalBonous_Value.text = data.totalPayout ?? "";

                        Bon_FlushText_Obj.SetActive(true);
                        Bon_Multipler_Obj.SetActive(true);

                        Src_FlushText_Obj.SetActive(true);
                        Src_Multipler_Obj.SetActive(true);

                        Plus_Obj.SetActive(true);
                        Equal_Obj.SetActive(true);
                    }
                }
                else
                {
                    FlushText_Text.text = data.handRankingTitle ?? "";
                    Bon_FlushText_Value.text = data.handRankingPayout ?? "";
                    Bon_Multipler_Value.text = data.bonusMultiplier + "X";

                    Src_FlushText_Value.text = data.handRankingPayout ?? "";
                    Src_Multipler_Value.text = data.screamingHotBonusMultiplier + "X";

                    TotalBonous_Value.text = data.totalPayout ?? "";

                    Bon_FlushText_Obj.SetActive(true);
                    Bon_Multipler_Obj.SetActive(false);

                    Src_FlushText_Obj.SetActive(true);
                    Src_Multipler_Obj.SetActive(true);

                    Plus_Obj.SetActive(true);
                    Equal_Obj.SetActive(true);
                }
            }
            else
            {
                // Without the screaming hot bonus, the Src parts and Plus are off here too, the
                // same as in the draw overload.
                if (data.bonusWon)
                {
                    if (data.spinBonus)
                    {
                        FlushText_Text.text = data.handRankingTitle ?? "";
                        Bon_FlushText_Value.text = data.handRankingPayout ?? "";
                        Bon_Multipler_Value.text = "-";

                        Src_FlushText_Value.text = "-";
                        Src_Multipler_Value.text = "-";

                        TotalBonous_Value.text = data.totalPayout ?? "";

                        Bon_FlushText_Obj.SetActive(false);
                        Bon_Multipler_Obj.SetActive(false);

                        Src_FlushText_Obj.SetActive(false);
                        Src_Multipler_Obj.SetActive(false);

                        Plus_Obj.SetActive(false);
                        Equal_Obj.SetActive(false);
                    }
                    else
                    {
                        FlushText_Text.text = data.handRankingTitle ?? "";
                        Bon_FlushText_Value.text = data.handRankingPayout ?? "";
                        Bon_Multipler_Value.text = data.bonusMultiplier + "X";

                        Src_FlushText_Value.text = "-";
                        Src_Multipler_Value.text = "-";

                        TotalBonous_Value.text = data.totalPayout ?? "";

                        Bon_FlushText_Obj.SetActive(true);
                        Bon_Multipler_Obj.SetActive(true);

                        Src_FlushText_Obj.SetActive(false);
                        Src_Multipler_Obj.SetActive(false);

                        Plus_Obj.SetActive(false);
                        Equal_Obj.SetActive(true);
                    }
                }
                else
                {
                    // With no bonus of any kind, only the title and total carry data, and all
                    // toggled objects are off.
                    FlushText_Text.text = data.handRankingTitle ?? "";

                    Bon_FlushText_Value.text = "-";
                    Bon_Multipler_Value.text = "-";

                    Src_FlushText_Value.text = "-";
                    Src_Multipler_Value.text = "-";

                    TotalBonous_Value.text = data.totalPayout ?? "";

                    Bon_FlushText_Obj.SetActive(false);
                    Bon_Multipler_Obj.SetActive(false);

                    Src_FlushText_Obj.SetActive(false);
                    Src_Multipler_Obj.SetActive(false);

                    Plus_Obj.SetActive(false);
                    Equal_Obj.SetActive(false);
                }
            }
        }
    }
}
