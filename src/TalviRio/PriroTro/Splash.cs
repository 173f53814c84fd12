/*
 * Fills a progress image over SplashTime seconds, then loads the next scene. If PlayerPrefs holds
 * "DirectLoginData", which SplashLogin writes after a successful login, it restores that login and
 * loads scene 2; otherwise it loads scene 1.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

namespace TalviRio.PriroTro
{
    public class Splash : MonoBehaviour
    {
        #region Private

        [Header("Splash Section...")]
        [Range(0f, 200)][SerializeField] private float SplashTime = 5f;
        [SerializeField] private Image slider_Img;
        #endregion

        private void Awake()
        {
        }
        // Start is called before the first frame update
        void Start()
        {

            StartCoroutine(ShowSplash(SplashTime));
        }

        private IEnumerator ShowSplash(float time)
        {
            // Runs 180 steps of time/180 each. With the default 5 s, each step waits about 0.028 s
            // and fillAmount reaches exactly 1 on the last step. WaitForSeconds uses scaled time.
            for (int i = 1; i <= 180; i++)
            {
                slider_Img.fillAmount = (float)i / 180f;
                yield return new WaitForSeconds(time / 180f);
            }



            if (PlayerPrefs.HasKey("DirectLoginData"))
            {
                GameManager.Instance.response = new RequestAndResponse.Login_Response();
                GameManager.Instance.response = JsonUtility.FromJson<RequestAndResponse.Login_Response>(PlayerPrefs.GetString("DirectLoginData"));
                // The token is taken from the stored response, so later requests can use it
                // without logging in again.
                GameManager.Instance.AccessToken = GameManager.Instance.response.responsePacket.secreteKey;
                SceneManager.LoadScene(2);

            }
            else
            {
                SceneManager.LoadScene(1);
            }

        }
    }
}
