/*
 * Flies a meteor from Execuation_Point to a target object and then bursts it open with a blast
 * that reveals the target showing the given text. The flight is a three-second ease-in-expo
 * LeanTween move; its completion callback spawns the blast, activates the target, sets the text in
 * the target's first TMP_Text child and destroys both effects shortly after. Both sounds use the
 * foreground volume at the moment they start.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

namespace TalviRio.PriroTro
{

    public class MeteorsAnimation : MonoBehaviour
    {
        [SerializeField]
        private GameObject Meteors_Obj, Blast_Obj;

        [SerializeField]
        private Transform Execuation_Point;

        public IEnumerator Show(GameObject obj, string st)
        {
            GameObject Meture_Obj = Instantiate(Meteors_Obj, Execuation_Point);
            Meture_Obj.SetActive(true);
            Meture_Obj.AddComponent<AudioSource>().volume = SoundManager.Instance.forGround_AS.volume;
            Meture_Obj.GetComponent<AudioSource>().loop = true;
            Meture_Obj.GetComponent<AudioSource>().PlayOneShot(SoundManager.Instance.rocket_Clip);
            Meture_Obj.LeanMove(obj.transform.position, 3).setEaseInExpo().setOnComplete(() =>
            {
                GameObject Meture_Blast = Instantiate(Blast_Obj, obj.transform);
                Meture_Blast.SetActive(true);
                obj.SetActive(true);
                Meture_Blast.AddComponent<AudioSource>().volume = SoundManager.Instance.forGround_AS.volume;
                Meture_Blast.GetComponent<AudioSource>().PlayOneShot(SoundManager.Instance.blast_Clip);
                obj.GetComponentInChildren<TMP_Text>().text = st;
                Destroy(Meture_Obj, 0.3f);
                Destroy(Meture_Blast, 1f);
            });
            // The coroutine ends after one frame while the tween keeps running, so a caller that
            // yields on Show does not wait for the blast.
            yield return null;
        }
    }
}
