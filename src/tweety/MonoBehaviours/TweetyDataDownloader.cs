/*
 * Fetches bytes over HTTP in a Unity coroutine and reports the outcome through
 * OnDataDownloadCompleted, tagged with the caller's id. Because this is a MonoBehaviour, Download
 * needs an active component instance to start the coroutine. Each request ends in exactly one
 * event, carrying null data and Success false on a network or HTTP error.
 */
using System;
using System.Collections;
using UnityEngine.Networking;
using UnityEngine;
using tweety.Utils;
using Logger = tweety.Utils.Logger;

namespace tweety.MonoBehaviours
{
    public class TweetyDataDownloader : MonoBehaviour
    {
        public event Action<DownloadedData> OnDataDownloadCompleted = a => { };

        public void Download(string dataId, string url)
        {
            StartCoroutine(GetData(dataId, url));
        }

        private IEnumerator GetData(string dataId, string url)
        {
            Logger.Info("Downloading from: " + url);

            // The using declaration disposes the request when the coroutine ends, after the event
            // has been raised.
            using var www = UnityWebRequest.Get(url);

            // Suspends the coroutine until the request finishes.
            yield return www.SendWebRequest();

            if (www.isNetworkError || www.isHttpError)
            {
                Logger.Error("error occurred while downloading: " + www.error);
                OnDataDownloadCompleted(new DownloadedData(dataId, null, false));
            }
            else
            {
                OnDataDownloadCompleted(new DownloadedData(dataId, www.downloadHandler.data, true));
            }
        }

        public struct DownloadedData
        {
            public string DataId;
            public byte[] Data;
            public bool Success;

            public DownloadedData(string dataId, byte[] data, bool success)
            {
                DataId = dataId;
                Data = data;
                Success = success;
            }
        }
    }
}
