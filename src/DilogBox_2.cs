/*
 * Pops a dialog open by scaling the box from zero to full size with an overshoot ease while fading
 * the background in. Close shrinks and fades it, then deactivates the object when the shrink
 * finishes.
 */
using DG.Tweening;
using UnityEngine;

public class DilogBox_2 : MonoBehaviour
{
    [SerializeField] CanvasGroup background;
    [SerializeField] Transform box;

    public void Open()
    {
        box.localScale = Vector3.zero;

        background.alpha = 0f;
        background.LeanAlpha(1, 0.5f);

        box.LeanScale(Vector3.one, 0.5f).setEaseOutBack();
    }

    /// <summary>
    /// This overload also recentres the box and takes both durations in seconds.
    /// </summary>
    public void Open(float backValue, float boxValue)
    {
        box.localPosition = Vector3.zero;
        box.localScale = Vector3.zero;

        background.alpha = 0f;
        background.LeanAlpha(1, backValue);

        box.LeanScale(Vector3.one, boxValue).setEaseOutBack();
    }
    public void Close(float backValue = 0.5f, float boxValue = 0.5f)
    {
        background.LeanAlpha(0, backValue);
        box.LeanScale(Vector3.zero, boxValue).setEaseInBack().setOnComplete(onComplete);
    }
    void onComplete()
    {
        gameObject.SetActive(false);
    }
}
