/*
 * Keeps one loader that survives scene changes. It shows a loading screen, picks that screen's
 * background, and loads a level's scene by build index asynchronously. Each frame it updates a
 * fill bar and a percentage label until the load completes, then hides the screen. Each Levels
 * entry pairs a build index with an optional background sprite.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using TMPro;

public class LevelLoader : MonoBehaviour   //Singleton Scene

{
    public static LevelLoader Instance;

    public GameObject loadingScreen;

    [SerializeField] Image loaderSlider;
    [SerializeField] TMP_Text loading_Text;
    [SerializeField] Image BGImage;
    [SerializeField] Sprite BGSprite;

    [System.Serializable]
    public class Levels
    {
        public int index;
        public string name;
        public Sprite sprite;
        public AudioClip audio_Clip;
    }

    public Levels Splash;
    public Levels Login_Register;
    public Levels Dashboard;
    public Levels FishGame;
    public Levels SloatGame;
    public Levels KenoGame;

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

    public void LoadLevel(Levels level)
    {
        loadingScreen.SetActive(true);
        loaderSlider.fillAmount = 0;

        // A level without its own sprite falls back to the default background.
        if (level.sprite != null)
            BGImage.sprite = level.sprite;
        else
            BGImage.sprite = BGSprite;

        StartCoroutine(LoadAsynchronously(level.index));
    }

    /// <summary>
    /// The parameter receives the build index passed in by LoadLevel.
    /// </summary>
    IEnumerator LoadAsynchronously(int sceneName)
    {
        AsyncOperation operation = SceneManager.LoadSceneAsync(sceneName);

        while (!operation.isDone)
        {
            // Unity reports load progress only up to 0.9 before activation, so dividing by 0.9
            // rescales it to 0..1. For example, 0.45 becomes 0.5 and is shown as "Loading... 50%".
            float progress = Mathf.Clamp01(operation.progress / .9f);
          
            loaderSlider.fillAmount = progress;
            loading_Text.text = "Loading... " + (progress * 100f).ToString() + "%";
            yield return null;
        }

        if (operation.isDone)
        {
            loadingScreen.SetActive(false);
        }
    }
}
