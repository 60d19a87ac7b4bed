/*
 * Keeps voice recordings as files in a "record/" folder under the local resource path, on the same
 * "RecordTool" GameObject as RecordCallback. On start it creates the folder and deletes every file
 * in it. StringToRecordFile writes the given bytes to a file and reports the result through
 * RecordCallback. MyRecordToString reads a file back through a WWW request in a coroutine and
 * hands its bytes to Lua through OnResToStringOver.
 */
namespace Dalmedex.NX
{
    using UnityEngine;
    using System.Collections;
    using Resource;
    using System.IO;

    public class RecordManager : MonoBehaviour
    {
        private static RecordManager _instance = null;

        /// <summary>
        /// The same folder twice: a file system path for System.IO here, and a URL form below for
        /// the WWW request in UploadRes.
        /// </summary>
        public string RecordFilePath { get { return ResourcePath.localFilePath + "record/";} }
        public string RecordWwwPath { get { return ResourcePath.localWwwPath + "record/"; } }

        public static RecordManager Instance
        {
            get
            {
                if (null == _instance)
                {
                    // Looks up the name RecordCallback uses, so both components end up on one
                    // object.
                    GameObject gm = GameObject.Find("RecordTool");
                    if (null == gm)
                    {
                        gm = new GameObject("RecordTool");
                        DontDestroyOnLoad(gm);
                        _instance = gm.AddComponent<RecordManager>();
                    }
                    else
                    {
                        _instance = gm.GetComponent<RecordManager>();

                        if (null == _instance)
                        {
                            _instance = gm.AddComponent<RecordManager>();
                        }
                    }
                    
                }
                return _instance;
            }
        }


        void Start()
        {
            // Runs once after the component is added, so recordings from an earlier run are gone
            // before any new ones are written.
            if (!Directory.Exists(RecordFilePath))
            {
                Directory.CreateDirectory(RecordFilePath);
            }
            ClearFiles(RecordFilePath);
        }

		public bool ResIsExist (string fileName)
		{
			string localPath = RecordFilePath + fileName;
			return System.IO.File.Exists (localPath);
		}

        //语音string转换为文件
        public void StringToRecordFile(byte[] bytes, string fileName)
        {
            try
            {
                CreatFile(bytes,fileName);
                // CreatFile logs a failed write and throws it on, so it reaches ErrorEvent.
                RecordCallback.Instance.OnConvertOver(fileName);
            }
            catch(System.Exception e)
            {
                // The error string is "convert|", the file name, "|", then the exception text.
                RecordCallback.Instance.ErrorEvent("convert|" + fileName + "|" + e);
            }
        }

        //语音文件转换为string
        public void MyRecordToString(string fileName)
        {
            // Returns at once; the result arrives later through OnResToStringOver or ErrorEvent.
            StartCoroutine(UploadRes(fileName));
        }

        IEnumerator UploadRes(string fileName)
        {
            string url = RecordWwwPath + fileName;
            using (WWW www = new WWW(url))
            {
                yield return www;
                if (!string.IsNullOrEmpty(www.error))
                {
                    RecordCallback.Instance.ErrorEvent("upload|" + url + "|" + fileName);
                    yield break;
                }

                // The file name is passed as the content argument, alongside the downloaded bytes.
                RecordCallback.Instance.OnResToStringOver(fileName, www.bytes);
            }
        }

        /// <summary>
        /// 创建文本
        /// </summary>
        private void CreatFile(byte[] bytes,string fileName)
        {
            try
            {
                string fData = RecordFilePath + fileName;
                FileInfo f = new FileInfo(fData);
                // FileInfo.Create overwrites a file of the same name.
                using (Stream stream = f.Create())
                {
                    stream.Write(bytes, 0, bytes.Length);
                    stream.Close();
                }
            }
            catch (System.Exception e)
            {
                Debug.LogError("CreatFile error:"+e);
                throw;
            }
        }

        /// <summary>
        /// 清理文件夹下文本
        /// </summary>
        private void ClearFiles(string dirPath)
        {
            try
            {
                DirectoryInfo dir = new DirectoryInfo(dirPath);
                FileSystemInfo[] filess = dir.GetFileSystemInfos();
                // An exception stops the loop and leaves the remaining entries in place; it is
                // only logged.
                foreach (FileSystemInfo file in filess)
                {
                    File.Delete(file.FullName);
                }
            }
            catch (System.Exception e) {
                Debug.Log(e);
            }
        }
    }
}
