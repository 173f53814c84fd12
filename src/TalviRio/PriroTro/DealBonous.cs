/*
 * Shows one bonus-multiplier slot. ShowData either spins a wheel or prints the multiplier text,
 * sets isActive from the selected flag, and turns the toggle off. LateUpdate turns the wheel 2
 * degrees per frame while isRotate is set, and Re_set hides everything.
 */
namespace TalviRio.PriroTro
{
    using static TalviRio.PriroTro.RequestAndResponse;
    using UnityEngine;
    using UnityEngine.UI;

    public class DealBonous : MonoBehaviour
    {
        [SerializeField]
        private Toggle tg;
        [SerializeField]
        private GameObject Un_Show_Obj, Whell_Obj;
        [SerializeField]
        private Text text;

        public bool isActive;
        private bool isRotate;

        public void Re_set()
        {
            // Assigning isOn raises the toggle's onValueChanged listeners whenever the value
            // actually changes.
            tg.isOn = false;
            Un_Show_Obj.SetActive(false);
            Whell_Obj.SetActive(false);
            isRotate = false;
            text.text = "";
        }

        public void ShowData(BeanBonusMultiplierList list_Data)
        {
            isActive = false;

            tg.isOn = false;
            isRotate = false;

            // A spin entry shows the rotating wheel with empty text; otherwise the wheel is hidden
            // and bonusMultiplierStr is shown.
            if (list_Data.spin)
            {
                tg.isOn = false;
                Un_Show_Obj.SetActive(true);
                Whell_Obj.SetActive(true);
                isRotate = true;
                text.text = "";
            }
            else
            {
                tg.isOn = false;
                Un_Show_Obj.SetActive(true);
                isRotate = false;
                Whell_Obj.SetActive(false);
                text.text = list_Data.bonusMultiplierStr;
            }

            // isActive becomes true only for selected entries, because each call first resets it
            // to false.
            if (list_Data.selected)
            {
                Un_Show_Obj.SetActive(true);
                isActive = true;
            }
        }

        public void Toggle(bool isOn)
        {
            tg.isOn = isOn;
        }

        private void LateUpdate()
        {
            if (isRotate)
            {
                Whell_Obj.transform.Rotate(0, 0, -2);
            }
        }
    }
}
