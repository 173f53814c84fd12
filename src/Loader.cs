/*
 * A persistent singleton spinner. ShowLoader(true) activates the loader object and starts rotating
 * it every frame. ShowLoader(false) stops the rotation and leaves closing to the object's
 * DilogBox, which animates it out and deactivates it.
 */
using UnityEngine;
using TMPro;

public class Loader : MonoBehaviour
{
    public static Loader Instance;

    [SerializeField] Transform rotate_transform;
    [SerializeField] GameObject loader_Obj;
    [SerializeField] TMP_Text loaing_Text;
    bool isActive;

    void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }
        else if (Instance != this)
        {
            Destroy(gameObject);
        }
        DontDestroyOnLoad(this.gameObject);
    }

    public void ShowLoader(bool input)
    {
        isActive = input;

        if (input)
        {
            loader_Obj.SetActive(input);
        }
        else
        {
            loader_Obj.GetComponent<DilogBox>().ClosingDialog();
        }
    }

    private void Update()
    {
        if (isActive)
        {
            // Turns 5 degrees per frame, so the spin speed follows the frame rate.
            rotate_transform.Rotate(0, 0, -5);
        }
    }
}
