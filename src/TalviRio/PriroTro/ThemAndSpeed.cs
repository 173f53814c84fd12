/*
 * Cycles an animation speed setting with one button. Each press moves index through 0, 1, 2 and
 * back to 0, lights one, two or three indicator images, and writes the matching speed to both
 * AnimationSpeed fields of the GamePlay component on the same object.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace TalviRio.PriroTro
{
    public class ThemAndSpeed : MonoBehaviour
    {
        #region Private

        [SerializeField] private Button speedButton;
        [SerializeField] private GameObject[] speed_objs;
        [SerializeField] private Sprite[] speed_sprites;

        [Range(0.04f, 0.17f)][SerializeField] private float Speed = 0.04f;        
        #endregion

        [SerializeField]
        public class Them
        {


        }

        public int index;
        // Start is called before the first frame update
        void Start()
        {
            // SpeedCalculation increments before use, so starting from 0 the first state applied
            // is index 1: two indicators lit and a speed of 0.05.
            index = 0;
            SpeedCalculation();
            speedButton.onClick.AddListener(SpeedCalculation);
        }

        private void SpeedCalculation()
        {
            index++;

            if (index >= 3)
            {
                index = 0;
            }

            // All indicators are first reset to speed_sprites[1], then the first index + 1 of them
            // are switched to speed_sprites[0]. So speed_objs needs at least three entries and
            // speed_sprites at least two.
            foreach (var item in speed_objs)
            {
                item.GetComponent<Image>().sprite = speed_sprites[1];
            }

            switch (index)
            {
                case 0:
                    speed_objs[0].GetComponent<Image>().sprite = speed_sprites[0];
                    Speed = .1f;
                    break;
                case 1:
                    for (int i = 0; i < 2; i++)
                    {
                        speed_objs[i].GetComponent<Image>().sprite = speed_sprites[0];
                    }
                    Speed = .05f;
                    break;
                case 2:
                    for (int i = 0; i < 3; i++)
                    {
                        speed_objs[i].GetComponent<Image>().sprite = speed_sprites[0];
                    }
                    Speed = .01f;
                    break;
            }

            // GamePlay must be on this same GameObject, or GetComponent returns null and this line
            // throws.
            gameObject.GetComponent<GamePlay>().AnimationSpeed = Speed;
            gameObject.GetComponent<GamePlay>().AnimationSpeed_ = Speed;

        }

    }
}
