/*
 * Plays the payout presentation. ShowResult resets the panel, fades in the backdrop and pops in
 * the box; the Complete coroutine then counts the amount up in 100 steps, holds, fades everything
 * out, calls the caller's action and deactivates the object. The skip button sets isSkip, which
 * Complete reads to cut the count short. The flag is cleared only in the final fade callback, so a
 * skip lasts for the whole run.
 */
using System;
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;


namespace TalviRio.PriroTro
{
    public class Result : MonoBehaviour
    {
        [Header("JackPot Wining")]
        [Tooltip("So, This container takes the jack pot Elements and show the result...")]
        [SerializeField] CanvasGroup BG_CG;
        [SerializeField] Transform Box_Tr;
        [SerializeField] GameObject Firework_Obj;
        [SerializeField] GameObject Coin_Obj;
        [SerializeField] TMP_Text Result_text;
        [SerializeField] Button SkpiBtn;

        bool isSkip;

        private void Start()
        {
            SkpiBtn.onClick.AddListener(() => { SkpiBtn.gameObject.SetActive(false); isSkip = true; });
        }

        public void ShowResult(long totalPayout, float animationSpeed, Action action)
        {
            // The volume is copied from the foreground source once per call, so later changes to
            // that source during the sequence are not followed.
            gameObject.GetComponent<AudioSource>().volume = SoundManager.Instance.forGround_AS.volume;
            gameObject.GetComponent<AudioSource>().Play();
            SkpiBtn.gameObject.SetActive(true);
            Result_text.text = "";
            Coin_Obj.SetActive(false);
            Firework_Obj.SetActive(false);

            Box_Tr.localScale = Vector3.zero;
            BG_CG.alpha = 0;

            BG_CG.LeanAlpha(1, 0.5f);

            Box_Tr.LeanScale(Vector3.one, 0.5f).setEaseOutBack().setOnComplete(() => {
                Firework_Obj.SetActive(true);
                StartCoroutine(Complete(totalPayout, animationSpeed, action));
            });
        }

        IEnumerator Complete(long totalPayout, float animationSpeed, Action action)
        {
            yield return new WaitForSeconds(1);

            Coin_Obj.SetActive(true);

            // Integer division drops the remainder. For 250, each step adds 2 and the count
            // reaches 200; the line after the loop then shows the exact 250.
            var net = totalPayout / 100;
            long Amount = 0;
            for (int i = 0; i < 100; i++)
            {
                // Once skipped, the remaining passes neither add nor wait, so the loop finishes
                // within the same frame.
                if (!isSkip)
                {
                    Amount += net;
                    Result_text.text = Amount.ToString("");
                    yield return new WaitForSeconds(animationSpeed * 1.06f);
                }
            }
            Result_text.text = totalPayout.ToString("");
            Coin_Obj.SetActive(false);
            yield return new WaitForSeconds(2);

            Firework_Obj.SetActive(false);

            yield return new WaitForSeconds(0.5f);

            Box_Tr.LeanScale(Vector3.zero, 0.5f).setEaseInBack();

            BG_CG.LeanAlpha(0, 0.7f).setOnComplete(() =>
            {
                SkpiBtn.gameObject.SetActive(false);
                isSkip = false;
                action();
                gameObject.SetActive(false);
            });

        }
    }
}
