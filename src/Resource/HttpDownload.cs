/*
 * Downloads one URL to savePath/fileName on a background thread, resuming from a partial file.
 * DownFile asks for the length with a HEAD request, then appends the rest to fileName.temp through
 * a range request in 1024-byte reads. It renames the temp file once the file is complete.
 * Progress, fileLength, totalLength and isDone are written by that thread and read by the owner;
 * Pause stops the loop at the next read and keeps the partial file.
 */
using System;
using System.Threading;
using System.Net;
using System.IO;

namespace Resource
{
    class HttpDownload
    {
        /// <summary>
        /// Milliseconds: 2 seconds for each stream read or write, 5 for getting the response.
        /// </summary>
        const int ReadWriteTimeOut = 2 * 1000;//超时等待时间
        const int TimeOutWait = 5 * 1000;//超时等待时间

        private Thread thread;
        private HttpWebRequest request;
        private FileStream fs;
        private bool isStop;

        string savePath = string.Empty;
        string url = string.Empty;
        string fileName = string.Empty;

        public HttpDownload(string url, string savePath, string fileName)
        {
            this.url = url;
            this.savePath = savePath;
            this.fileName = fileName;
        }

        public bool isDone
        {
            get;
            private set;
        }

        public float progress
        {
            get;
            private set;
        }

        public Int64 totalLength
        {
            get;
            private set;
        }

        public Int64 fileLength
        {
            get;
            private set;
        }

        public void DownLoad()
        {
            isStop = false;
            isDone = false;
            // An existing final file counts as finished at once, with no thread started and the
            // lengths left unset.
            if (File.Exists(savePath + "/" + fileName))
            {
                progress = 1f;
                isDone = true;
                return;
            }

            thread = new Thread(() =>
            {
                try
                {
                    DownFile();
                }
                catch
                {
                    if (!isDone)
                    {
                        Thread.Sleep(500);
                        OnDispose();
                        try
                        {
                            DownFile();
                        }
                        catch
                        {
                            OnDispose();
                        }
                    }
                }
            });
            thread.IsBackground = true;
            thread.Start();
        }

        public void Pause()
        {
            isStop = true;
        }

        public void DestroyThread()
        {
            if (thread != null)
            {
                thread.Abort();
                thread = null;
            }
        }

        /// <summary>
        /// Any failure returns -1; HttpWebResponse.ContentLength is also -1 when the server sends
        /// no length.
        /// </summary>
        private long GetLength(string url)
        {
            try
            {
                HttpWebRequest req = WebRequest.Create(url) as HttpWebRequest;
                req.Method = "HEAD";
                HttpWebResponse res = req.GetResponse() as HttpWebResponse;
                long len = res.ContentLength;
                res.Close();
                return len;
            }
            catch
            {
                return -1;
            }
        }

        private void DownFile()
        {
            if (!Directory.Exists(savePath))
            {
                Directory.CreateDirectory(savePath);
            }
            long urlLength = GetLength(url);
            // Polls once a second until a length comes back, blocking this thread until then.
            while (urlLength == -1)
            {
                Thread.Sleep(1000);
                urlLength = GetLength(url);
            }
            totalLength = urlLength;
            var savePathName = savePath + "/" + fileName;
            //检查本地文件
            var tempFile = savePathName + ".temp";
            // OpenOrCreate keeps bytes from an earlier attempt, and their count is the resume
            // offset.
            fs = new FileStream(tempFile, FileMode.OpenOrCreate, FileAccess.Write);
            fileLength = fs.Length;
            //断点续传核心，设置本地文件流的起始位置
            if (fileLength < totalLength)
            {
                // E.g. with 4000 of 10000 bytes on disk, writing resumes at 4000 and the range
                // header asks for bytes 4000 onward. The first full read then brings progress to
                // 5024 / 10000.
                fs.Seek(fileLength, SeekOrigin.Begin);
                request = WebRequest.Create(url) as HttpWebRequest;
                request.ReadWriteTimeout = ReadWriteTimeOut;
                request.Timeout = TimeOutWait;
                request.ServicePoint.ConnectionLimit = 50;
                request.Proxy = null;
                request.AddRange((int)fileLength);       
                Stream resstream = request.GetResponse().GetResponseStream();

                byte[] bytes = new byte[1024];
                while (fileLength < totalLength)
                {
                    if (isStop)
                        break;

                    int readLength = resstream.Read(bytes, 0, bytes.Length);
                    if (readLength > 0)
                    {
                        fs.Write(bytes, 0, readLength);
                        fileLength += readLength;
                        progress = (float)fileLength / (float)totalLength;
                    }
                    else
                    {
                        // An early end of the stream is raised as an error so the retry in
                        // DownLoad can resume.
                        throw new IOException("The server closed the stream before the whole file was sent");
                    }
                }
                resstream.Close();
                resstream.Dispose();
                
            }
            else
            {
                progress = 1;
            }
            fs.Close();
            fs.Dispose();
            // Only a complete file is renamed; after a Pause the temp file stays for the next
            // DownLoad. isDone is set before the thread aborts itself, so the catch in DownLoad
            // sees it and does not retry.
            if (progress == 1)
            {
                File.Move(tempFile, savePathName);
                isDone = true;
                thread.Abort();
            }
        }

        /// <summary>
        /// Releases the request and the temp stream so a retry can open the temp file again.
        /// </summary>
        private void OnDispose()
        {
            if(request != null)
            {
                request.Abort();
                request = null;
            }

            if (fs != null)
            {
                fs.Close();
                fs.Dispose();
                fs = null;
            }
        }
    }
}
