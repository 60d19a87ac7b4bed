/*
 * Builds the local, streaming and server paths used for bundle and Lua files, chosen by the
 * running platform. SetCdnPath and SetLoadAppUrl store normal and pre-release roots in static
 * fields. serverPath and GetLoadAppUrl pick one of them by UpdateParmsData.isPreServer, so the
 * setters must run before server paths are built. The helpers join a root, a relative path and the
 * empty assetBundleSuffix. FilePath roots suit System.IO, while WwwPath roots carry a URL scheme.
 */
using UnityEngine;

namespace Resource
{
    public class ResourcePath
    {      
        public const string assetBundleSuffix = "";
        public const string lzmaSuffix = ".7z";       

        private static string resUrlNormal = string.Empty;
        private static string resUrlPre = string.Empty;

        private static string loadAppUrlNormal = string.Empty;
        private static string loadAppUrlPre = string.Empty;

        /// <summary>
        /// A null or empty pre-release root falls back to the normal one. Each URL is scheme, host,
        /// platform folder and a trailing slash, using http on LAN and https otherwise. On
        /// platforms other than Android and iOS, both URLs keep their previous values, which start
        /// empty.
        /// </summary>
        public static void SetCdnPath(string rootNormal,string rootPre)
        {
            if (string.IsNullOrEmpty(rootPre))
            {
                rootPre = rootNormal;
            }
            UnityEngine.Debug.Log(string.Format("Set cnd root:{0} preRoot:{1}",
                rootNormal,rootPre));
            if (Application.platform == RuntimePlatform.Android)
            {
                if (UpdateParmsData.networkType == NetworkType.LAN)
                {
                    resUrlNormal = string.Format("http://{0}/Android/", rootNormal);
                    resUrlPre = string.Format("http://{0}/Android/", rootPre);
                }
                else
                {
                    resUrlNormal = string.Format("https://{0}/Android/", rootNormal);
                    resUrlPre = string.Format("https://{0}/Android/", rootPre);
                }
            }
            else if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                if (UpdateParmsData.networkType == NetworkType.LAN)
                {
                    resUrlNormal = string.Format("http://{0}/IOS/", rootNormal);
                    resUrlPre = string.Format("http://{0}/IOS/", rootPre);
                }
                else
                {
                    resUrlNormal = string.Format("https://{0}/IOS/", rootNormal);
                    resUrlPre = string.Format("https://{0}/IOS/", rootPre);
                }
            }
        }

        public static void SetLoadAppUrl(string urlNormal,string urlPre)
        {
            loadAppUrlNormal = urlNormal;
            loadAppUrlPre = urlPre;
        }

        public static string GetLoadAppUrl()
        {
            return UpdateParmsData.isPreServer ? loadAppUrlPre : loadAppUrlNormal;
        }

        public static string strManifestFile
        {
            get
            {
                // The manifest bundle is named after the platform folder that streamingFilePath uses.
                if (Application.platform == RuntimePlatform.IPhonePlayer)
                {
                    return "IOS";
                }
                return "Android"; 
            }
        }

        public static string streamingFilePath
        {
            get
            {
                // Editor and desktop builds fall through to the Android folder, matching
                // strManifestFile.
                if (Application.platform == RuntimePlatform.Android)
                {
                    return string.Format("{0}/Android/",Application.streamingAssetsPath);
                }
                else if (Application.platform == RuntimePlatform.IPhonePlayer)
                {
                    return string.Format("{0}/IOS/", Application.streamingAssetsPath);
                }
                else
                {
                    return string.Format("{0}/Android/", Application.streamingAssetsPath); ;
                }

            }
        }

        public static string streamingWwwPath
        {
            get
            {
                if (Application.platform == RuntimePlatform.Android)
                {
                    return Application.streamingAssetsPath + "/Android/";
                }
                else if (Application.platform == RuntimePlatform.IPhonePlayer)
                {
                    return "file://" + Application.streamingAssetsPath + "/IOS/";
                }
                else
                {
                    return "file:///" + Application.streamingAssetsPath + "/Android/";
                }
            }
        }

        public static string localFilePath
        {
            get
            {
                return Application.persistentDataPath + "/";
            }
        }

        public static string localWwwPath
        {
            get
            {
                return "file://" + Application.persistentDataPath + "/";
            }
        }

        public static string serverPath
        {
            get
            {
                return UpdateParmsData.isPreServer ? resUrlPre : resUrlNormal;
            }
        }

        /// <summary>
        /// Keeps only the text after the last dot, or, if there is no dot, after the last slash,
        /// and places it under luabytes in persistent data. For example, ui.login.view becomes
        /// view.
        /// </summary>
        public static string GetLuaFilePath(string fileName)
        {
            int index = fileName.LastIndexOf(".");
            if (index != -1)
            {
                fileName = fileName.Substring(index + 1);
            }
            else
            {
                index = fileName.LastIndexOf("/");
                if (index != -1)
                {
                    fileName = fileName.Substring(index + 1);
                }
            }
            return string.Format("{0}/luabytes/{1}", localFilePath, fileName);
        }

        public static string GetStreamFilePath(string path)
        {
            // assetBundleSuffix is empty, so this and the next three helpers return just the root
            // plus path.
            return string.Format("{0}{1}{2}", streamingFilePath, path, assetBundleSuffix);
        }

        public static string GetStreamWwwPath(string path)
        {
            return string.Format("{0}{1}{2}", streamingWwwPath, path, assetBundleSuffix);
        }

        public static string GetDecompressFilePath(string path)
        {
            return string.Format("{0}{1}{2}", localFilePath, path, assetBundleSuffix);
        }

        public static string GetDecompressWwwPath(string path)
        {
            return string.Format("{0}{1}{2}", localWwwPath, path, assetBundleSuffix);
        }

        public static string GetServerFilePath(string path)
        {
            // Appends whole seconds since the Unix epoch as the query string, so requests made in
            // different seconds use different URLs.
            string strNow = System.Convert.ToInt64((System.DateTime.UtcNow - new System.DateTime(1970, 1, 1, 0, 0, 0, 0)).TotalSeconds).ToString();
            string strPath = string.Format("{0}{1}{2}?{3}", serverPath, path, assetBundleSuffix, strNow);
            return strPath;
        }

        public static string GetServerFilePath(string path,string strCrc)
        {
            // Uses the given CRC as the query instead, so the URL stays the same until that CRC
            // changes.
            string strPath = string.Format("{0}{1}{2}?{3}", serverPath, path, assetBundleSuffix, strCrc);
            return strPath;
        }

        public static bool ExitsLocalFile(string strFile)
        {
            // Checks the copy under the persistent data path, not the packaged streaming assets.
            return System.IO.File.Exists(GetDecompressFilePath(strFile));
        }



    }
}
