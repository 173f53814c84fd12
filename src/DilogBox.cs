/*
 * Animates a dialog in and out. On enable it fades the background from transparent to opaque and
 * slides the box up from below the screen to its centre. ClosingDialog reverses both and
 * deactivates the object once the slide ends.
 */
using UnityEngine;
using DG.Tweening;


public class DilogBox : MonoBehaviour
{
    [SerializeField] CanvasGroup background;
    [SerializeField] Transform box;
    [SerializeField] bool isSlide;
   void OnEnable()
    {
        background.alpha = 0f;
        background.LeanAlpha(1, 0.5f);

        if (isSlide)
        {
            // With isSlide the start offset is the screen width instead of the height.
            box.localPosition = new Vector2(0, -Screen.width);
        }
        else
        {
            box.localPosition = new Vector2(0, -Screen.height);
        }
        // The slide waits 0.1 seconds, so the fade is already underway when the box moves.
        box.LeanMoveLocalY(0, 0.5f).setEaseOutExpo().delay = 0.1f;
    }

    public void ClosingDialog()
    {
        background.LeanAlpha(0, 0.5f);
        if (isSlide)
        {
            box.LeanMoveLocalY(-Screen.width, 0.5f).setEaseInExpo().setOnComplete(OnComplete);
        }
        else
        {
            box.LeanMoveLocalY(-Screen.height, 0.5f).setEaseInExpo().setOnComplete(OnComplete);
        }
    }
    void OnComplete()
    {
        gameObject.SetActive(false);
    }
}
