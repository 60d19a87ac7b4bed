/*
 * Downloads an installer package to the DownCache folder under persistentDataPath and hands it to
 * Android's package installer. Begin creates one HttpDownload and starts it. Progress, sizes and
 * IsDone are read from that download and report zero or false while none exists. OnDownloadEnd
 * starts an ACTION_VIEW intent for the saved file from Unity's current activity.
 */
using System;
using UnityEngine;

namespace Resource
{
    public class DownApk
    {
        static DownApk _instance = null;
        private HttpDownload http;
        private AndroidJavaClass UnityPlayer;
        private AndroidJavaClass Intent;
        private AndroidJavaClass Uri;
        private AndroidJavaObject currentActivity;

        string savePath = Application.persistentDataPath + "/DownCache";
        string fullPath;

        public static DownApk Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new DownApk();
                }
                return _instance;
            }
        }

        /// <summary>
        /// An existing HttpDownload is reused as is, so a later Begin resumes it with its first URL
        /// and file name while fullPath takes the new name. DestroyDown must run first to switch
        /// files.
        /// </summary>
        public void Begin(string url, string fileName)
        {
            fullPath = string.Format("{0}/{1}", savePath, fileName);
            if (http == null)
            {
                http = new HttpDownload(url, savePath, fileName);
            }
            http.DownLoad();
        }

        /// <summary>
        /// Tries the explicit installer activity first and, if that throws, sends a plain intent
        /// that lets Android choose the handler.
        /// </summary>
        public void OnDownloadEnd()
        {
            if (!InstallApk(fullPath, false))
                InstallApk(fullPath, true);
        }

        public float GetProgress()
        {
            if (http != null)
                return http.progress;
            else
                return 0f;
        }

        public Int64 GetCurFileSize()
        {
            if (http != null)
                return http.fileLength;
            else
                return 0;
        }

        public Int64 GetTotalFileSize()
        {
            if (http != null)
                return http.totalLength;
            else
                return 0;
        }

        public bool IsDone
        {
            get
            {
                if (http != null)
                    return http.isDone;
                return false;
            }
        }

        /// <summary>
        /// Only stops the transfer loop; the partial .temp file stays, so a later Begin resumes
        /// from it.
        /// </summary>
        public void PauseDown()
        {
            if (http != null)
                http.Pause();
        }

        public void DestroyDown()
        {
            if (http != null)
            {
                http.Pause();
                http.DestroyThread();
                http = null;
            }
        }

        /// <summary>
        /// Builds an intent with a file Uri and the APK MIME type and starts it. Any Java exception
        /// is logged and turned into false. The retry leaves out both the new-task flag and the
        /// fixed component.
        /// </summary>
        private bool InstallApk(string path,bool bReTry)
        {
            try
            {
                //android intent open apk
                AndroidJavaClass intent = new AndroidJavaClass("android.content.Intent");

                var ACTION_VIEW = intent.GetStatic<string>("ACTION_VIEW");

                var FLAG_ACTIVITY_NEW_TASK = intent.GetStatic<int>("FLAG_ACTIVITY_NEW_TASK");
                AndroidJavaObject javaObject = new AndroidJavaObject("android.content.Intent", ACTION_VIEW); //描述一个动作  调用setAction 
                AndroidJavaObject fileObject = new AndroidJavaObject("java.io.File", path);                 //描述数据  setData

                AndroidJavaClass uriClass = new AndroidJavaClass("android.net.Uri");
                AndroidJavaObject uriObject = uriClass.CallStatic<AndroidJavaObject>("fromFile", fileObject);

                javaObject.Call<AndroidJavaObject>("setDataAndType", uriObject, "application/vnd.android.package-archive");
                if (!bReTry)
                {
                    javaObject.Call<AndroidJavaObject>("addFlags", FLAG_ACTIVITY_NEW_TASK);
                    javaObject.Call<AndroidJavaObject>("setClassName",
                    "com.android.packageinstaller",
                    "com.android.packageinstaller.PackageInstallerActivity");
                }
      
                AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                AndroidJavaObject currentActivity = jc.GetStatic<AndroidJavaObject>("currentActivity");
                currentActivity.Call("startActivity", javaObject);
                Debug.Log("Install New Apk Ok");
                return true;
            }
            catch (Exception e)
            {
                Debug.LogError("Error Install APK:" + e.Message + " -- " + e.StackTrace + "  bRetry=" + bReTry);
                return false;
            }
        }
    }
}
