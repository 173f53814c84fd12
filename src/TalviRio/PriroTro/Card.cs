/*
 * Drives one playing-card view on a UI button. The ShowData overloads, ShowData_Deal and
 * ShowData_Draw load the face sprite from Resources, copy the index and hold flag from a
 * CardModel, and set one of four click modes in states. Clicks go through Button_Fun: in mode B it
 * toggles the held marker and reports (held, id) to action, and in mode C it reports (true, id) to
 * action_profesional. Deal and draw setups choose mode A, where a click only plays a sound, and
 * the ShowData_Draw overloads also disable the button. LateUpdate spins the wheel graphic whenever
 * spin_Obj is shown, and ResetCard relies on the CardModel stored by an earlier setup call.
 */
namespace TalviRio.PriroTro
{
    using static TalviRio.PriroTro.RequestAndResponse;
    using System;
    using TMPro;
    using UnityEngine;
    using UnityEngine.UI;

    public class Card : MonoBehaviour
    {
        /// <summary>
        /// Card position taken from CardModel.index or from the id given to ShowData_Profesenal,
        /// and passed back to both callbacks.
        /// </summary>
        public int id;
        public Image Another_img_Obj;
        public GameObject heldCard_Obj, Demo_Obj, Select_Obj, UnSelect_Obj, spin_Obj, bonous_Obj;
        /// <summary>
        /// isActivate mirrors the hold state shown by heldCard_Obj. isSelected is written only in
        /// PROFESSIONAL games, and it becomes true when bonusCardMultiplier is 0 or more.
        /// </summary>
        public bool isActivate, isSelected;
        public bool isProfessional;
        public Transform spinCircle_transform;
        [SerializeField] private Button btn;
        CardModel card;
        public States states;
        /// <summary>
        /// Click mode. A and D do nothing beyond the click sound, B toggles hold, and C forwards
        /// the click to action_profesional when isProfessional is set.
        /// </summary>
        public enum States { A, B, C, D }
        /// <summary>
        /// Receives (held, id) after each hold toggle in mode B. ShowData_Deal, the four-argument
        /// ShowData_Draw and ShowData_Profesenal clear it.
        /// </summary>
        public Action<bool, int> action;
        public Action<bool, int> action_profesional;

        private void Awake()
        {
            // Both selection overlays start hidden. The listener is added once here, so Button_Fun
            // runs once per click for the card's whole lifetime.
            Select_Obj.SetActive(false);
            UnSelect_Obj.SetActive(false);
            btn.onClick.AddListener(Button_Fun);
        }

        private void Button_Fun()
        {
            // The sound plays in every mode, including A and D where nothing else happens.
            SoundManager.Instance.CardClick_Fun();
            
            switch (states)
            {
                case States.A:

                    break;

                case States.B:
                    
                    // Flips the hold, so an unheld card becomes held and a held card becomes
                    // unheld. The marker and the callback then both receive the new value.
                    if (isActivate)
                    {
                        isActivate = false;
                    }
                    else
                    {
                        isActivate = true;
                    }
                    heldCard_Obj.SetActive(isActivate);
                    
                    if (action != null) 
                    { 
                        action(isActivate, id);
                    }

                    break;

                case States.C:

                    // A professional click always reports true. A card whose isProfessional is
                    // false stays silent even in mode C.
                    if (isProfessional)
                    {
                        if (action_profesional != null)
                        {
                            action_profesional(true, id);
                        }
                    }

                    break;

                case States.D:

                    break;

                default:
                    break;
            }
        }

        public void ShowData(string Deck_Name, string CardSute, string CardRank, bool isDemo)
        {
            // An AudioSource is added on the first reveal and reused after that. Each time it
            // takes the foreground source's current volume before it plays the open clip.
            if (null == gameObject.GetComponent<AudioSource>())
            {
                AudioSource audioSource = gameObject.AddComponent<AudioSource>(); // AudioSource
                audioSource.volume = SoundManager.Instance.forGround_AS.volume; // AudioSource
                audioSource.PlayOneShot(SoundManager.Instance.cardOpen_Clip); // AudioSource
            }
            else
            {
                AudioSource audioSource = gameObject.GetComponent<AudioSource>();
                audioSource.volume = SoundManager.Instance.forGround_AS.volume;
                audioSource.PlayOneShot(SoundManager.Instance.cardOpen_Clip);
            }

            // Resources path built from deck, suit and rank: deck "Red", suit "Hearts" and rank
            // "10" give Image/Card/Red/Hearts_10. A missing asset makes Resources.Load return
            // null, which leaves the image without a sprite.
            string uri_ = $"Image/Card/{Deck_Name}/{CardSute}_{CardRank}";
            Another_img_Obj.sprite = Resources.Load<Sprite>(uri_);

            Demo_Obj.SetActive(isDemo);
        }

        /// <summary>
        /// Hold setup in mode B: the face is always shown, clicks toggle hold, and each toggle
        /// calls the given action.
        /// </summary>
        public void ShowData(CardModel card, string Deck_Name, Action<bool, int> action)
        {
            this.card = card;
            string uri_ = $"Image/Card/{Deck_Name}/{card.suit}_{card.rank}";
            Another_img_Obj.sprite = Resources.Load<Sprite>(uri_);

            isActivate = card.heldCard;
            id = card.index;
            this.action = action;
            action_profesional = null;
            states = States.B;
            Select_Obj.SetActive(false);
            UnSelect_Obj.SetActive(false);

            // isSelected changes only in PROFESSIONAL games. In any other game type it keeps its
            // earlier value.
            if (GameManager.Instance.GameTypeName == "PROFESSIONAL")
            {
                if (card.bonusCardMultiplier >= 0)
                {
                    isSelected = true;
                }
                else
                {
                    isSelected = false;
                }
            }

            // A multiplier of 0 shows the spinning wheel, and a positive one shows a badge, so 3
            // reads "3X". A negative multiplier leaves both objects as they were.
            if (card.bonusCardMultiplier >= 0)
            {
                if (card.bonusCardMultiplier == 0)
                {
                    bonous_Obj.SetActive(false);
                    spin_Obj.SetActive(true);
                }
                else if (card.bonusCardMultiplier > 0)
                {
                    spin_Obj.SetActive(false);
                    bonous_Obj.SetActive(true);
                    TMP_Text bonous_text = bonous_Obj.GetComponentInChildren<TMP_Text>();
                    bonous_text.text = card.bonusCardMultiplier + "X";
                }
            }
        }

        /// <summary>
        /// Deal setup in mode A, so clicks are inert and the held marker is hidden. The face sprite
        /// is shown only for held cards; any other card shows the sprite at uri_.
        /// </summary>
        public void ShowData_Deal(CardModel card, string uri_, string Deck_Name)
        {
            this.card = card;
            string cardSprite_ = $"Image/Card/{Deck_Name}/{card.suit}_{card.rank}";
            isActivate = card.heldCard;
            id = card.index;
            action_profesional = null;
            action = null;
            states = States.A;
            heldCard_Obj.SetActive(false);

            // The spin and badge objects follow the hold flag, so only held cards show their
            // bonus. For example, a held card with multiplier 2 shows a badge reading "2X".
            if (card.bonusCardMultiplier >= 0)
            {
                if (card.bonusCardMultiplier == 0)
                {
                    spin_Obj.SetActive(isActivate);
                }
                else if (card.bonusCardMultiplier > 0)
                {
                    bonous_Obj.SetActive(isActivate);
                    // Passing true includes inactive children. This is needed because bonous_Obj
                    // stays hidden when the card is not held.
                    TMP_Text bonous_text = bonous_Obj.GetComponentInChildren<TMP_Text>(true);
                    bonous_text.text = card.bonusCardMultiplier + "X";
                }
            }

            if (isActivate)
            {
                Another_img_Obj.sprite = Resources.Load<Sprite>(cardSprite_);
            }
            else
            {
                Another_img_Obj.sprite = Resources.Load<Sprite>(uri_);
            }
        }

        /// <summary>
        /// Reveal after a draw. It plays the open sound, always shows the face, sets the held
        /// marker from card.heldCard, hides the bonus graphics and disables the button so the card
        /// takes no more clicks.
        /// </summary>
        public void ShowData_Draw(CardModel card, bool isActivate, string Deck_Name, bool isCard)
        {
            if (null == gameObject.GetComponent<AudioSource>())
            {
                AudioSource audioSource = gameObject.AddComponent<AudioSource>(); // AudioSource
                audioSource.volume = SoundManager.Instance.forGround_AS.volume; // AudioSource
                audioSource.PlayOneShot(SoundManager.Instance.cardOpen_Clip); // AudioSource
            }
            else
            {
                AudioSource audioSource = gameObject.GetComponent<AudioSource>();
                audioSource.volume = SoundManager.Instance.forGround_AS.volume;
                audioSource.PlayOneShot(SoundManager.Instance.cardOpen_Clip);
            }

            this.card = card;
            string uri_ = $"Image/Card/{Deck_Name}/{card.suit}_{card.rank}";
            Another_img_Obj.sprite = Resources.Load<Sprite>(uri_);
            this.isActivate = card.heldCard;
            id = card.index;
            action_profesional = null;
            action = null;
            states = States.A;
            heldCard_Obj.SetActive(isActivate);
            bonous_Obj.SetActive(false);
            spin_Obj.SetActive(false);

            btn.enabled = false;

            // isSelected is updated only in PROFESSIONAL games when isCard is true; otherwise it
            // keeps its earlier value.
            if (GameManager.Instance.GameTypeName == "PROFESSIONAL")
            {
                if (isCard)
                {
                    if (card.bonusCardMultiplier >= 0)
                    {
                        isSelected = true;
                    }
                    else
                    {
                        isSelected = false;
                    }
                }
            }
        }

        /// <summary>
        /// Locks the card without changing its face: it hides the bonus graphics and disables
        /// clicks.
        /// </summary>
        public void ShowData_Draw()
        {
            bonous_Obj.SetActive(false);
            spin_Obj.SetActive(false);

            btn.enabled = false;
        }

        /// <summary>
        /// Switches to mode C and drops any mode-B handler, so later clicks go only to the
        /// professional callback.
        /// </summary>
        public void ShowData_Profesenal(int id, bool isProfessional, Action<bool, int> action)
        {
            this.isProfessional = isProfessional;
            this.action_profesional = action;
            this.action = null;
            this.id = id;
            states = States.C;
        }

        private void LateUpdate()
        {
            // Turns the wheel 2 degrees clockwise each frame while spin_Obj is shown, which is
            // about 120 degrees a second at 60 frames a second.
            if (spin_Obj.activeSelf)
            {
                spinCircle_transform.Rotate(0, 0, -2);
            }
        }

        public void ResetCard(string uri_)
        {
            // Held cards keep their face, and other cards load the sprite at uri_. It needs a
            // CardModel stored by an earlier ShowData, ShowData_Deal or ShowData_Draw call.
            if (!card.heldCard)
            {
                Another_img_Obj.sprite = Resources.Load<Sprite>(uri_);
            }
        }

        /// <summary>
        /// Stores the card and swaps in its face sprite. The mode, hold flag, callbacks and button
        /// are left untouched.
        /// </summary>
        public void ShowData_Draw(CardModel card, string Deck_Name)
        {
            this.card = card;
            string uri_ = $"Image/Card/{Deck_Name}/{card.suit}_{card.rank}";
            Another_img_Obj.sprite = Resources.Load<Sprite>(uri_);
        }
    }
}
