/*
 * Holds the game's audio sources and clips in one persistent object that other scripts reach
 * through Instance. Each named play method hands its clip to ForGround_Play_Sound, which does
 * nothing while isOn_ForGround is false and stops the foreground source before playing the new
 * clip. ScreemingBG_AS is a separate source that ScreemingBGSound starts and stops; it does not
 * check isOn_ForGround. Both volumes are set by GameplayMenu's slider.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TalviRio.PriroTro
{
    public class SoundManager : MonoBehaviour
    {
        public static SoundManager Instance;
        [Header("is Active Or Not")]
        public bool isOn_ForGround = true;
        public bool isOn_Vibrate = true;
        [Header("Design Audio Source :-")]
        public AudioSource forGround_AS;
        public AudioSource ScreemingBG_AS;

        [Header("Design Audio Clip :-")]
        public AudioClip swip_Clip;
        public AudioClip popUpShow_Clip;
        public AudioClip Error_Clip;
        public AudioClip click_Clip;
        public AudioClip deal_Clip;
        public AudioClip circularAnimation_Clip;
        public AudioClip circularAnimationEnd_Clip;
        public AudioClip cardClick_Clip;
        public AudioClip cardOpen_Clip;
        public AudioClip drawWinner_Clip;
        public AudioClip CoinCollection_Clip;
        public AudioClip win_Clip;
        public AudioClip loose_Clip;
        public AudioClip gameResult_Clip;
        public AudioClip gameStart_Clip;
        public AudioClip blast_Clip;
        public AudioClip rocket_Clip;


        /// <summary>
        /// The first SoundManager is kept, and any later copy destroys its whole GameObject, so the
        /// clips assigned on the first copy stay in use.
        /// </summary>
        private void Awake()
        {
            if (Instance == null)
            {
                Instance = this;
            }
            else if (Instance != this)
            {
                Destroy(gameObject);
            }
            DontDestroyOnLoad(gameObject);
        }

        void Start()
        {

        }


        public void Swip_Sound()
        {
            ForGround_Play_Sound(swip_Clip);
        }

        public void PopUpShow_Sound()
        {
            ForGround_Play_Sound(popUpShow_Clip);
        }

        public void Error_Sound()
        {
            ForGround_Play_Sound(Error_Clip);
        }

        public void Click_Fun()
        {
            ForGround_Play_Sound(click_Clip);
        }

        public void Deal_Fun()
        {
            ForGround_Play_Sound(deal_Clip);
        }

        public void CirculerAnimation_Fun()
        {
            ForGround_Play_Sound(circularAnimation_Clip);
        }

        public void CirculerAnimationEnd_Fun()
        {
            ForGround_Play_Sound(circularAnimationEnd_Clip);
        }

        public void CardClick_Fun()
        {
            ForGround_Play_Sound(cardClick_Clip);
        }
        public void CardOpen_Fun()
        {
            ForGround_Play_Sound(cardOpen_Clip);
        }
        public void DrawWinner_Fun()
        {
            ForGround_Play_Sound(drawWinner_Clip);
        }

        public void Win_Fun()
        {
            ForGround_Play_Sound(win_Clip);
        }

        public void CoinCollection_Fun()
        {
            ForGround_Play_Sound(CoinCollection_Clip);
        }

        public void Loose_Fun()
        {
            ForGround_Play_Sound(loose_Clip);
        }

        public void GameResult_Fun()
        {
            ForGround_Play_Sound(gameResult_Clip);
        }

        public void GameStart_Fun()
        {
            ForGround_Play_Sound(gameStart_Clip);
        }

        /// <summary>
        /// true starts the background source and false stops it, whatever the value of
        /// isOn_ForGround.
        /// </summary>
        public void ScreemingBGSound(bool isInput)
        {
            if (isInput)
            {
                ScreemingBG_AS.Play();
            }
            else
            {
                ScreemingBG_AS.Stop();
            }
        }

        /// <summary>
        /// Stopping first also cuts off one-shots still playing on this source, so each new effect
        /// replaces the previous one instead of overlapping it.
        /// </summary>
        void ForGround_Play_Sound(AudioClip clip)
        {
            if (isOn_ForGround)
            {
                if (forGround_AS.isPlaying)
                {
                    forGround_AS.Stop();
                    forGround_AS.PlayOneShot(clip);
                }
                else
                {
                    forGround_AS.PlayOneShot(clip);
                }
            }
        }

        /// <summary>
        /// Stops everything on the foreground source, including one-shots started through
        /// ForGround_Play_Sound.
        /// </summary>
        public void StopSound()
        {
            forGround_AS.Stop();
        }

        public void Vibrate()
        {
            var AndroidVibrate = isOn_Vibrate;
        }
    }
}
