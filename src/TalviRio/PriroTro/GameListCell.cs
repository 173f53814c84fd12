/*
 * A dashboard list cell that shows a game's background sprite loaded by name and, when clicked,
 * plays the click sound and passes its id, name and title to the caller's callback.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TalviRio.PriroTro
{
    public class GameListCell : MonoBehaviour
    {
        [SerializeField] private string id;
        [SerializeField] private string name;

        [SerializeField] private Image img;
        [SerializeField] private Button btn;

        public void Show(string id, string name, string title, System.Action<string, string, string> action)
        {
            this.id = id;
            this.name = name;

            // For a name such as "X", the path is "Image/Dashboard/X_BG".
            img.sprite = Resources.Load<Sprite>("Image/Dashboard/" + name + "_BG");

            btn.onClick.AddListener(() =>
            {
                SoundManager.Instance.Click_Fun();
                action(this.id, this.name, title);
            });
        }
    }
}
