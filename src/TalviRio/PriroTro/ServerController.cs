/*
 * Static coroutine helpers that wrap Unity's web request types for JSON GET, POST and PUT calls,
 * texture downloads and image uploads. The JSON helpers report through an Action whose first
 * argument is true on failure, paired with the error text, and false on success, paired with the
 * response body. The image helpers drive the shared Loader overlay, showing it before an upload
 * and hiding it when a request ends; several of them call back only on success. Each method is an
 * iterator and does no work until it is run with StartCoroutine.
 */
using System.Collections;
using System.Text;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;


namespace TalviRio.PriroTro
{
    public class ServerController : MonoBehaviour
    {

        //<summary >
        //          GET REQUEST
        //</summary>
        public static IEnumerator GetRequest(string uri, string auth, Action<bool, string> action)
        {
            using (UnityWebRequest webRequest = UnityWebRequest.Get(uri))
            {
                webRequest.SetRequestHeader("Referrer-Policy", "strict-origin-when-cross-origin");
                webRequest.SetRequestHeader("Access-Control-Allow-Credentials", "true");
                webRequest.SetRequestHeader("Access-Control-Allow-Origin", "*");
                webRequest.SetRequestHeader("Authorization", auth);

                webRequest.SetRequestHeader("Content-Type", "application/json");

                yield return webRequest.SendWebRequest();

                // The last path segment labels the error logs. For a uri ending in
                // /api/player/getPayTables, the prefix is getPayTables.
                string[] pages = uri.Split('/');
                int page = pages.Length - 1;

                switch (webRequest.result)
                {
                    case UnityWebRequest.Result.ConnectionError:
                        Debug.LogError(pages[page] + ": ConnectionError: " + webRequest.error);
                        action.Invoke(true, webRequest.error);
                        break;
                    case UnityWebRequest.Result.DataProcessingError:
                        Debug.LogError(pages[page] + ": Error: " + webRequest.error);
                        action.Invoke(true, webRequest.error);
                        break;
                    case UnityWebRequest.Result.ProtocolError:
                        Debug.LogError(pages[page] + ": HTTP Error: " + webRequest.error);
                        action.Invoke(true, webRequest.error);
                        break;
                    // On success the callback receives the raw response text and is left to parse
                    // it itself.
                    case UnityWebRequest.Result.Success:
                        Debug.Log("Received: " + webRequest.downloadHandler.text);
                        action.Invoke(false, webRequest.downloadHandler.text);
                        break;
                }
            }
        }


        //<summary >
        //          POST REQUEST
        //</summary>
        public static IEnumerator PostRequest(string uri, string auth, string body, Action<bool, string> action)
        {
            // Created without a using block, unlike GetRequest, so the request is disposed at the
            // end.
            UnityWebRequest webRequest = new UnityWebRequest(uri, "POST");
            var bodyRaw = Encoding.UTF8.GetBytes(body);
            // UploadHandlerRaw sends the UTF-8 bytes of body unchanged, so body must already be
            // serialized JSON to match the Content-Type set below.
            webRequest.uploadHandler = new UploadHandlerRaw(bodyRaw);
            webRequest.downloadHandler = new DownloadHandlerBuffer();
            webRequest.SetRequestHeader("Referrer-Policy", "strict-origin-when-cross-origin");
            webRequest.SetRequestHeader("Access-Control-Allow-Credentials", "true");
            webRequest.SetRequestHeader("Access-Control-Allow-Origin", "*");
            // A null auth leaves the Authorization header out entirely.
            if (auth != null)
            {
                webRequest.SetRequestHeader("Authorization", auth);

            }
            webRequest.SetRequestHeader("Content-Type", "application/json");

            yield return webRequest.SendWebRequest();

            // Any result other than Success, whether a connection, protocol or data-processing
            // error, goes to the failure branch with only the error text, so the body of an HTTP
            // error response is not passed on.
            if (webRequest.result != UnityWebRequest.Result.Success)
            {
                Debug.Log(webRequest.error);
                action.Invoke(true, webRequest.error);
            }
            else
            {
                action.Invoke(false, webRequest.downloadHandler.text);
            }
            webRequest.Dispose();

        }


        //<summary >
        //          PUT REQUEST
        //</summary>
        public static IEnumerator PutRequest(string uri, string auth, string body, Action<bool, string> action)
        {
            UnityWebRequest webRequest = new UnityWebRequest(uri, "PUT");
            var bodyRaw = Encoding.UTF8.GetBytes(body);
            webRequest.uploadHandler = new UploadHandlerRaw(bodyRaw);
            webRequest.downloadHandler = new DownloadHandlerBuffer();
            webRequest.SetRequestHeader("Referrer-Policy", "strict-origin-when-cross-origin");
            webRequest.SetRequestHeader("Access-Control-Allow-Credentials", "true");
            webRequest.SetRequestHeader("Access-Control-Allow-Origin", "*");
            if (auth != null)
            {
                webRequest.SetRequestHeader("Authorization", auth);

            }

            webRequest.SetRequestHeader("Content-Type", "application/json");

            yield return webRequest.SendWebRequest();

            if (webRequest.result != UnityWebRequest.Result.Success)
            {
                Debug.Log(webRequest.error);
                action.Invoke(true, webRequest.error);
            }
            else
            {
                action.Invoke(false, webRequest.downloadHandler.text);
            }
            webRequest.Dispose();

        }


        //<summary >
        //          UPLOAD A FILE
        //</summary>
        public static IEnumerator UploadAFile(string pUrl, byte[] bytes, Action<string> pCallback)
        {
            Loader.Instance.ShowLoader(true);
            // Waiting for the end of the frame lets the loader shown just above be rendered before
            // the upload begins.
            yield return new WaitForEndOfFrame();

            WWWForm form = new WWWForm();
            form.AddBinaryData("file", bytes, "UserImage.png", "image/png");

            WWW www = new WWW(pUrl, form);
            yield return www;
            if (www.error != null)
            {
                Loader.Instance.ShowLoader(false);
            }
            else
            {
                Loader.Instance.ShowLoader(false);
                print("Data" + www.text);
                pCallback(www.text);
            }
            www.Dispose();
        }


        //<summary >
        //          DOWNLOAD IMAGE WITH WWW
        //</summary>
        public static IEnumerator downloadImage(string pUrl, Action<Texture2D> pCallback)
        {
            Texture2D texture2D = null;
            WWW www = new WWW(pUrl);
            yield return www;
            texture2D = www.texture;
            pCallback(texture2D);
        }

        /// <summary>
        /// Like the overload above, but it also hands back pUrl, so one callback can tell several
        /// downloads apart.
        /// </summary>
        public static IEnumerator downloadImage(string pUrl, Action<string, Texture2D> pCallback)
        {
            Texture2D texture2D = null;
            WWW www = new WWW(pUrl);
            yield return www;
            texture2D = www.texture;
            pCallback(pUrl, texture2D);
        }


        //<summary >
        //          DOWNLOAD TEXTURE 2D
        //</summary>
        public static IEnumerator DownloadImage(string pUrl, Action<Texture2D> pCallback)
        {
            using (UnityWebRequest req = UnityWebRequestTexture.GetTexture(pUrl))
            {
                req.SetRequestHeader("Access-Control-Allow-Origin", "*");

                yield return req.SendWebRequest();
                if (req.isNetworkError || req.isHttpError)
                {
                    Loader.Instance.ShowLoader(false);
                }
                else
                {
                    // For Setting User_Image

                    Texture2D texture_ = DownloadHandlerTexture.GetContent(req);
                    pCallback(texture_);
                }
            }
        }

        /// <summary>
        /// Unlike the single-argument overload, a failure still calls back, with a null texture, so
        /// callers must handle null. pUrl is echoed so each result can be matched to its request.
        /// </summary>
        public static IEnumerator DownloadImage(string pUrl, Action<string, Texture2D> pCallback)
        {
            using (UnityWebRequest req = UnityWebRequestTexture.GetTexture(pUrl))
            {
                req.SetRequestHeader("Access-Control-Allow-Origin", "*");

                yield return req.SendWebRequest();
                if (req.isNetworkError || req.isHttpError)
                {
                    Loader.Instance.ShowLoader(false);
                    Debug.LogError(pUrl);
                    pCallback(pUrl, null);
                }
                else
                {
                    pCallback(pUrl, DownloadHandlerTexture.GetContent(req));
                }
            }
        }

        /// <summary>
        /// Echoes both pUrl and id back, letting the caller key results by an id of its own; a
        /// failure passes a null texture.
        /// </summary>
        public static IEnumerator DownloadImage(string pUrl, string id, Action<string, string, Texture2D> pCallback)
        {
            using (UnityWebRequest req = UnityWebRequestTexture.GetTexture(pUrl))
            {
                req.SetRequestHeader("Access-Control-Allow-Origin", "*");

                yield return req.SendWebRequest();
                if (req.isNetworkError || req.isHttpError)
                {
                    Loader.Instance.ShowLoader(false);
                    pCallback(pUrl, id, null);
                }
                else
                {
                    pCallback(pUrl, id, DownloadHandlerTexture.GetContent(req));
                }
            }
        }


        //<summary >
        //          UPLOAD IMAGE WITH POST
        //</summary>
        public static IEnumerator UploadImage(string pUrl, string pParams, Action<string> pCallback)
        {
            Loader.Instance.ShowLoader(true);
            Dictionary<string, string> headers = new Dictionary<string, string>();
            headers.Add("Referrer-Policy", "strict-origin-when-cross-origin");
            headers.Add("Access-Control-Allow-Credentials", "true");
            headers.Add("Access-Control-Allow-Headers", "Origin, X-Requested-With, Content-Type, Accept, X-Access-Token, X-Application-Name, X-Request-Sent-Time");
            headers.Add("Access-Control-Allow-Methods", "GET, POST, OPTIONS");
            headers.Add("Access-Control-Allow-Origin", "*");
            headers.Add("Content-Type", "application/json");

            // Sent as UTF-8, the encoding of JSON.
            byte[] pData = Encoding.UTF8.GetBytes(pParams.ToCharArray());
            WWW wwwPostRequest = new WWW(pUrl, pData, headers);
            yield return wwwPostRequest;
            if (string.IsNullOrEmpty(wwwPostRequest.error))
            {
                Loader.Instance.ShowLoader(false);
                pCallback(wwwPostRequest.text);
            }
            else
            {
                Loader.Instance.ShowLoader(false);
            }
        }
    }
}
