/*
 * Keeps the local copies of asset bundles and lua scripts in step with a server, running as Unity
 * coroutines on a single persistent component. When the packaged version text changes or local
 * files are missing, the packaged version text, lua scripts and protobuf asset list (name, md5,
 * size and location flags per file) are extracted locally. The cached and server version strings
 * and asset lists are then compared, and changed files are downloaded under the local decompress
 * path. Shared state lives in m_dicResVesData and m_dicLuaVesData, which the compare step
 * rebuilds, the download loops extend and the saved asset list mirrors, and in the static
 * UpdateParmsData version strings. InitMaifestInfo must have run before GetAbName and
 * GetAllDependencies return more than their fallbacks, and Instance chooses which derived
 * component does the work.
 */
namespace Resource
{
    using ComponentAce.Compression.Libs.zlib;
    using Soldevio.SDK;
    using ProtoBuf;
    using ProtoBuf.Meta;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.IO;
    using System.Security.Cryptography;
    using System.Text;
    using UnityEngine;
    using UnityEngine.UI;

    /// <summary>
    /// A MonoBehaviour, so the update steps can run as coroutines on it. The base versions of
    /// CheckUpdate, CompareVersion, DownModuleRes and OnLoad complete at once, and the Instance
    /// getter decides which derived component is attached.
    /// </summary>
    public class UpdateManager : MonoBehaviour
    {
        protected NetworkState m_networkState;
        /// <summary>
        /// Threshold for periodic asset-list saves during the bundle download loop. Once the summed
        /// file.size since the last save reaches 0x100000 (1,048,576), the list is rewritten and
        /// the counter resets. With three files of 400,000 each, the save happens after the third,
        /// at 1,200,000.
        /// </summary>
        private int m_perResAutoSave = 0x100000;
        /// <summary>
        /// Set by InitMaifestInfo; until then GetAllDependencies returns an empty array.
        /// </summary>
        private AssetBundleManifest m_mainfest;
        /// <summary>
        /// Backing field for Instance; holds whichever derived component the getter attached.
        /// </summary>
        private static UpdateManager instance;
        /// <summary>
        /// Relative names used for both the cached and the server copies; some methods pass the
        /// same literals directly instead of these constants.
        /// </summary>
        protected const string versionFileName = "version.txt";
        protected const string assetListFileName = "assetlist";
        protected const string luaFileName = "lua/lua";
        /// <summary>
        /// Progress snapshot (state, file counts and sizes) written by DeComposeResource and
        /// CompareAssetAndDownload while they run.
        /// </summary>
        protected UpdateStateMVo m_updateStateMVo = new UpdateStateMVo();
        /// <summary>
        /// Bundle entries known to be on disk, keyed by bundle name. The compare step rebuilds it,
        /// the download loops grow it, and it is persisted as the dicResInfo of the asset list.
        /// </summary>
        private Dictionary<string, UpdateFileInfo> m_dicResVesData = new Dictionary<string, UpdateFileInfo>();
        /// <summary>
        /// Lua counterpart of m_dicResVesData. It is filled only inside CompareAssetAndDownload and
        /// cleared at the end of that method, after it has been saved.
        /// </summary>
        private Dictionary<string, UpdateFileInfo> m_dicLuaVesData = new Dictionary<string, UpdateFileInfo>();
        /// <summary>
        /// Maps an asset path to its merged bundle and asset name. InitMaifestInfo loads it from
        /// mergeConfig and GetAbName consults it.
        /// </summary>
        private Dictionary<string, MergeBundleConfigBVo> m_dicAssetsToAb = new Dictionary<string, MergeBundleConfigBVo>();

        /// <summary>
        /// Writes bytes to path, creating the parent directory first. The directory is everything
        /// before the last '/', so path needs at least one forward slash, or Substring gets -1 and
        /// throws. The old file is deleted before opening because FileMode.OpenOrCreate does not
        /// truncate: writing 10 bytes over a 50-byte file would otherwise leave its last 40 bytes
        /// in place.
        /// </summary>
        public static void CreateFile(string path, byte[] bytes)
        {
            string directoryPath = path.Substring(0, path.LastIndexOf("/"));
            DirectoryInfo directoryInfo = new DirectoryInfo(directoryPath);
            if (!directoryInfo.Exists)
            {
                directoryInfo.Create();
            }
            if (File.Exists(path))
            {
                File.Delete(path);
            }
            using (FileStream fsStream = new FileStream(path, FileMode.OpenOrCreate, FileAccess.Write))
            {
                fsStream.Write(bytes, 0, bytes.Length);
                fsStream.Flush();
                fsStream.Close();
                fsStream.Dispose();
            }
        }

        /// <summary>
        /// Writes the text as UTF-8. Encoding.UTF8.GetBytes emits no byte-order mark, so the file
        /// holds only the encoded characters.
        /// </summary>
        public static void CreateFile(string path, string content)
        {
            CreateFile(path, Encoding.UTF8.GetBytes(content));
        }

        /// <summary>
        /// Empties a directory tree depth first. Attributes are reset to Normal before each delete
        /// so that read-only files do not make File.Delete throw. Subdirectories are passed
        /// deleRoot true and are removed. The top directory stays unless the caller passes true;
        /// DeComposeResource relies on this to wipe the contents of the local folder while keeping
        /// the folder itself.
        /// </summary>
        public static void DeleteAllFile(string path, bool deleRoot = false)
        {
            string[] files = Directory.GetFiles(path);
            string[] directories = Directory.GetDirectories(path);
            foreach (string file in files)
            {
                File.SetAttributes(file, FileAttributes.Normal);
                File.Delete(file);
            }
            foreach (string directory in directories)
            {
                DeleteAllFile(directory, true);
            }
            if (deleRoot)
            {
                DirectoryInfo info = new DirectoryInfo(path);
                if (info.Exists)
                {
                    info.Delete(true);
                }
            }
        }

        /// <summary>
        /// zlib inflate, used for downloaded lua payloads; bundle files are written as downloaded
        /// and never pass through here.
        /// </summary>
        private byte[] DeComPress(byte[] data)
        {
            return ZlibCompress.DecompressBytes(data);
        }

        /// <summary>
        /// Throws IOException for a null, empty or rooted name, or when any segment equals ".."
        /// after splitting on either slash kind. So "lua/a.bytes" passes, while "../a" and "a\..\b"
        /// throw. Callers run it inside their try blocks, so a rejected name counts as a failed
        /// download.
        /// </summary>
        private static void CheckRelativeFileName(string name)
        {
            if (string.IsNullOrEmpty(name) || Path.IsPathRooted(name))
            {
                throw new IOException("invalid file name: " + name);
            }
            foreach (string part in name.Split(new char[] { '/', '\\' }))
            {
                if (part == "..")
                {
                    throw new IOException("invalid file name: " + name);
                }
            }
        }

        /// <summary>
        /// Returns every bundle that strBundleName depends on according to the loaded manifest, or
        /// an empty array when InitMaifestInfo has not set the manifest yet.
        /// </summary>
        public string[] GetAllDependencies(string strBundleName)
        {
            if (m_mainfest == null)
            {
                return new string[0];
            }
            return m_mainfest.GetAllDependencies(strBundleName);
        }

        /// <summary>
        /// Resolves an asset path to a bundle. A path listed in the merge map yields its merged
        /// bundle and inner asset name. Any other path is its own bundle, lowercased, with
        /// assetName left null; for example, an unmapped "UI/Main.prefab" gives abName
        /// "ui/main.prefab". The map lookup itself is case-sensitive, so keys must match the
        /// caller's casing exactly.
        /// </summary>
        public void GetAbName(string path, out string abName, out string assetName)
        {
            assetName = null;
            if (m_dicAssetsToAb.ContainsKey(path))
            {
                MergeBundleConfigBVo vo = m_dicAssetsToAb[path];
                abName = vo.strBundle;
                assetName = vo.strAssetName;
            }
            else
            {
                abName = path.ToLower();
            }
        }

        /// <summary>
        /// The base behaviour finishes at once without checking anything; intLv is ignored here.
        /// </summary>
        public virtual void CheckUpdate(int intLv, Action onCall)
        {
            onCall();
        }

        /// <summary>
        /// The base version reports 0, the same code OnCompareVersion uses for matching versions.
        /// </summary>
        public virtual void CompareVersion(Action<int> oncall, bool isFirst = false)
        {
            oncall(0);
        }

        /// <summary>
        /// The base version reports 1, the success code StartDownModuleRes passes, without
        /// downloading anything.
        /// </summary>
        public virtual void DownModuleRes(List<UpdateFileInfo> listRes, Action<int> onDownEnd)
        {
            onDownEnd(0x1);
        }

        /// <summary>
        /// Returns nonzero when the bundle is on local disk. A known entry answers from its
        /// location bit mask, so the result is the InLocalPath bit value or 0. An unknown name
        /// falls back to checking the decompress path and returns 1 or 0. Callers should therefore
        /// test for nonzero rather than for a specific value.
        /// </summary>
        public int GetResLocation(string abName)
        {
            if (m_dicResVesData.ContainsKey(abName))
            {
                UpdateFileInfo info = m_dicResVesData[abName];
                return (info.location & UpdateFileTag.InLocalPath);
            }
            if (File.Exists(ResourcePath.GetDecompressFilePath(abName)))
            {
                return 1;
            }
            return 0;
        }

        /// <summary>
        /// Hashes the bytes with MD5 and returns 32 lowercase hex characters, two per byte from the
        /// "x2" format (byte 0x0A becomes "0a"). Any failure is rethrown as a plain Exception whose
        /// message starts with "GetMD5 error:".
        /// </summary>
        public static string GetMD5(byte[] bytes)
        {
            try
            {
                HashAlgorithm algorithm = new MD5CryptoServiceProvider();
                byte[] buffer = algorithm.ComputeHash(bytes);
                StringBuilder builder = new StringBuilder();
                for (int i = 0; i < buffer.Length; i++)
                {
                    builder.Append(buffer[i].ToString("x2"));
                }
                return builder.ToString();
            }
            catch (Exception exception)
            {
                throw new Exception("GetMD5 error:" + exception.Message);
            }
        }

        /// <summary>
        /// Uses the same hex format as the byte overload, hashing the UTF-8 bytes of str.
        /// DeComposeResource uses it to fingerprint the packaged version text.
        /// </summary>
        public static string GetMD5(string str)
        {
            MD5 md = MD5.Create();
            byte[] buffer = md.ComputeHash(Encoding.UTF8.GetBytes(str));
            StringBuilder builder = new StringBuilder();
            for (int i = 0; i < buffer.Length; i++)
            {
                builder.Append(buffer[i].ToString("x2"));
            }
            return builder.ToString();
        }

        /// <summary>
        /// Starts StartLoadOrDownload as a coroutine on this component, so the load runs only while
        /// this object is alive.
        /// </summary>
        public void LoadOrDownload(AssetBundleLoader loader, Action<AssetBundleLoader> callback = null, bool isUnloadBundle = true)
        {
            base.StartCoroutine(StartLoadOrDownload(loader, callback, isUnloadBundle));
        }

        /// <summary>
        /// Hook that Load runs after the manifest is ready; the base version just invokes the
        /// callback.
        /// </summary>
        protected virtual void OnLoad(UpdateFinishCallback callback)
        {
            callback();
        }

        /// <summary>
        /// Serializes a protobuf message and returns exactly the written bytes. GetBuffer returns
        /// the stream's internal array, which is usually longer than the data, so only the first
        /// dest.Length bytes are copied. Copying the whole buffer would append zero padding to the
        /// saved asset list.
        /// </summary>
        public static byte[] SerializeToBytes(IExtensible extensible)
        {
            MemoryStream dest = new MemoryStream();
            Serializer.Serialize(dest, extensible);
            byte[] buffer = new byte[dest.Length];
            byte[] srcArray = dest.GetBuffer();
            for (int i = 0; i < buffer.Length; i++)
            {
                buffer[i] = srcArray[i];
            }
            return buffer;
        }

        /// <summary>
        /// Downloads the listed bundles that are not yet in m_dicResVesData, writing each under the
        /// decompress path and recording it with the InLocalPath flag. An empty download or a write
        /// error reports 0 and stops at once; files written earlier in the same call stay on disk
        /// and in the dictionary. If at least one file was fetched, the asset list is rewritten,
        /// read back through InitAssetMd5Info, and the merge map and manifest are reloaded before 1
        /// is reported. Entries already present are skipped, so repeating the same list downloads
        /// nothing and reports 1.
        /// </summary>
        protected IEnumerator StartDownModuleRes(List<UpdateFileInfo> listRes, Action<int> onDownEnd)
        {
            // saveData shares m_dicResVesData rather than copying it, so entries added in the loop
            // below end up in the file written after the loop. Its version strings come from
            // UpdateParmsData, so this call leaves the saved versions unchanged.
            UpdateFileInfoDic saveData = new UpdateFileInfoDic();
            saveData.strResVersion = UpdateParmsData.strResVersion;
            saveData.strAppVersion = UpdateParmsData.strAppVersion;
            saveData.strCodeVersion = UpdateParmsData.strCodeVersion;
            saveData.dicResInfo = this.m_dicResVesData;
            bool hasNewRes = false;
            int i = 0;
            int max = listRes.Count;
            while (i < max)
            {
                UpdateFileInfo fileInfo = listRes[i];
                if (!m_dicResVesData.ContainsKey(fileInfo.name))
                {
                    string downloadFilePath = ResourcePath.GetServerFilePath(fileInfo.name, fileInfo.md5);
                    ABWwwLoader loader = new ABWwwLoader(downloadFilePath, true, true);
                    yield return base.StartCoroutine(loader.LoadAsync(null, AssetBundleLoader.LoadType.Default));
                    // Missing or empty bytes count as a failed download; the loader is released
                    // after the callback.
                    if (loader.bytes == null || loader.bytes.Length == 0)
                    {
                        onDownEnd(0);
                        loader.Unload(true);
                        yield break;
                    }
                    hasNewRes = true;
                    try
                    {
                        CheckRelativeFileName(fileInfo.name);
                        CreateFile(ResourcePath.GetDecompressFilePath(fileInfo.name), loader.bytes);
                    }
                    catch (Exception exception)
                    {
                        Debug.LogError("down module error3:::" + fileInfo.name + "  msg:" + exception.ToString());
                        onDownEnd(0);
                        loader.Unload(true);
                        yield break;
                    }
                    loader.Unload(true);
                    fileInfo.location = fileInfo.location | UpdateFileTag.InLocalPath;//文件已被解压到本地
                    m_dicResVesData.Add(fileInfo.name, fileInfo);
                    Debug.Log("res load:" + fileInfo.name);
                }
                i++;
            }
            // Rewrite and reload only when something changed. InitAssetMd5Info then replaces
            // m_dicResVesData with the deserialized copy of what was just saved.
            if (hasNewRes)
            {
                CreateFile(ResourcePath.GetDecompressFilePath(assetListFileName), SerializeToBytes(saveData));
                yield return base.StartCoroutine(InitAssetMd5Info());
                yield return base.StartCoroutine(InitMaifestInfo());
            }
            onDownEnd(1);
        }

        /// <summary>
        /// Extracts the packaged lua scripts, version text and asset list into the local folder
        /// when needed. It is needed when the stored ResVersionMD5 preference is empty or differs
        /// from the MD5 of the packaged version text, or when the local assetlist or version.txt is
        /// missing. The preference is saved last, after every file is written, so a run interrupted
        /// midway leaves the old or empty value and the extraction repeats on the next start. When
        /// nothing is needed, the coroutine just ends.
        /// </summary>
        protected IEnumerator DeComposeResource()
        {
            ABWwwLoader streamVesLoader = new ABWwwLoader("version.txt", false, true);
            yield return base.StartCoroutine(streamVesLoader.LoadAsync(null, AssetBundleLoader.LoadType.Stream));
            string strLocalVersion = streamVesLoader.text;
            streamVesLoader.Unload(true);
            streamVesLoader = null;
            string streamMd5 = GetMD5(strLocalVersion);
            string prefsMd5 = PlayerPrefs.GetString("ResVersionMD5", null);
            if (((string.IsNullOrEmpty(prefsMd5) || (streamMd5 != prefsMd5)) || !ResourcePath.ExitsLocalFile("assetlist")) || !ResourcePath.ExitsLocalFile("version.txt"))
            {
                m_updateStateMVo.m_updateState = UpdateState.Uncompress;
                m_updateStateMVo.m_currentUncompressSize = 0;
                m_updateStateMVo.m_totalUncompressSize = 1;// 这句可以让进度条晚点走，看起来协调点
                Debug.Log("first load game!:" + streamMd5 + ":" + prefsMd5 + ":" + ResourcePath.ExitsLocalFile("assetlist") + ":" + ResourcePath.ExitsLocalFile("version.txt"));
                // Clears everything under the local folder, including previously downloaded
                // bundles, so the packaged copies start from an empty tree while the folder itself
                // is kept.
                DeleteAllFile(ResourcePath.localFilePath);
                ABWwwLoader streamLuaLoader = new ABWwwLoader("lua/lua", false, true);
                yield return base.StartCoroutine(streamLuaLoader.LoadAsync(null, AssetBundleLoader.LoadType.Stream));
                TextAsset[] luaAsset = streamLuaLoader.LoadAllAssets<TextAsset>();
                // From here progress counts one step per lua file: with 300 scripts, the current
                // count runs from 0 to 300.
                m_updateStateMVo.m_totalUncompressSize = luaAsset.Length;
                float fltTime = Time.realtimeSinceStartup;
                for (int i = 0; i < luaAsset.Length; i++)
                {
                    m_updateStateMVo.m_currentUncompressSize++;
                    // Each lua text asset is written under luabytes/ by its asset name, using its
                    // raw bytes.
                    CreateFile(ResourcePath.GetDecompressFilePath(string.Format("luabytes/{0}", luaAsset[i].name)), luaAsset[i].bytes);
                }
                luaAsset = null;
                streamLuaLoader.Unload(true);
                Debug.Log("copy lua:" + (Time.realtimeSinceStartup - fltTime));
                ABWwwLoader streamMd5Loader = new ABWwwLoader("assetlist", false, true);
                yield return base.StartCoroutine(streamMd5Loader.LoadAsync(null, AssetBundleLoader.LoadType.Stream));
                // version.txt and assetlist are written only after every lua file, so their
                // presence, which the skip condition above checks, means the lua loop finished in
                // that run.
                CreateFile(ResourcePath.GetDecompressFilePath("version.txt"), strLocalVersion);
                CreateFile(ResourcePath.GetDecompressFilePath("assetlist"), streamMd5Loader.MainAsset<TextAsset>().bytes);
                streamMd5Loader.Unload(true);
                streamMd5Loader = null;
                PlayerPrefs.SetString("ResVersionMD5", streamMd5);
                PlayerPrefs.Save();
            }
        }

        /// <summary>
        /// Compares the cached version.txt with the server's and reports through oncall. The codes
        /// are: -1 when either text is missing; 1 when the first colon-separated field differs; 2
        /// when the second field differs, or when both have a third field and it differs; 0
        /// otherwise. For example, local "1:4:7" against server "1:4:8" gives 2, while "1:4"
        /// against "1:4:8" gives 0. isFirst is not read here.
        /// </summary>
        protected IEnumerator OnCompareVersion(Action<int> oncall, bool isFirst)
        {
            ABWwwLoader cacheResLoader = new ABWwwLoader("version.txt", false, true);
            yield return base.StartCoroutine(cacheResLoader.LoadAsync(null, AssetBundleLoader.LoadType.Cache));
            string strLocalVersion = cacheResLoader.text;
            cacheResLoader.Unload(true);
            cacheResLoader = null;
            // Only null counts as missing for the local copy; the server check below also rejects
            // an empty string.
            if (strLocalVersion == null)
            {
                Debug.Log("no find the local version.txt");
                oncall(-1);
            }
            else
            {
                ABWwwLoader serverVesLoder = new ABWwwLoader(ResourcePath.GetServerFilePath("version.txt"), true, true);
                yield return base.StartCoroutine(serverVesLoder.LoadAsync(null, AssetBundleLoader.LoadType.Default));
                string strServerRes = serverVesLoder.text;
                serverVesLoder.Unload(true);
                serverVesLoder = null;
                if (string.IsNullOrEmpty(strServerRes))
                {
                    Debug.Log("no find the server version.txt");
                    oncall(-1);
                }
                else
                {
                    string[] arrLocalVersions = strLocalVersion.Split(new char[] { ':' });
                    string[] arrServerVersions = strServerRes.Split(new char[] { ':' });
                    Debug.Log(string.Format("isPre:{0},localV:{1},serverV:{2}", UpdateParmsData.isPreServer, strLocalVersion, strServerRes));
                    if (arrLocalVersions[0] != arrServerVersions[0])
                    {
                        oncall(1);
                    }
                    else if (arrLocalVersions[1] != arrServerVersions[1])
                    {
                        oncall(2);
                    }
                    else if ((2 < arrLocalVersions.Length) && (2 < arrServerVersions.Length) && (arrLocalVersions[2] != arrServerVersions[2]))
                    {
                        oncall(2);
                    }
                    else
                    {
                        oncall(0);
                    }
                }
            }
        }

        /// <summary>
        /// Reads the cached asset list and, when it deserializes, copies its three version strings
        /// into UpdateParmsData and adopts its dicResInfo as m_dicResVesData. On a missing, empty
        /// or unreadable file it only logs, keeping the previous dictionary and versions.
        /// </summary>
        protected IEnumerator InitAssetMd5Info()
        {
            ABWwwLoader cacheMd5Loader = new ABWwwLoader("assetlist", false, true);
            yield return base.StartCoroutine(cacheMd5Loader.LoadAsync(null, AssetBundleLoader.LoadType.Cache));
            byte[] objTxtLocal = cacheMd5Loader.bytes;
            cacheMd5Loader.Unload(true);
            cacheMd5Loader = null;
            if ((objTxtLocal == null) || objTxtLocal.Length == 0)
            {
                Debug.Log("load local assetList fail!");
            }
            else
            {
                UpdateFileInfoDic dataLocalFile = null;
                if (UnSerialzeToT<UpdateFileInfoDic>(objTxtLocal, ref dataLocalFile))
                {
                    UpdateParmsData.strResVersion = dataLocalFile.strResVersion;
                    UpdateParmsData.strAppVersion = dataLocalFile.strAppVersion;
                    UpdateParmsData.strCodeVersion = dataLocalFile.strCodeVersion;
                    m_dicResVesData = dataLocalFile.dicResInfo;
                }
            }
        }

        /// <summary>
        /// Loads two things in order. First comes the mergeConfig bundle, whose text asset holds
        /// the protobuf merge map used by GetAbName. Then comes the manifest bundle named by
        /// ResourcePath.strManifestFile, used by GetAllDependencies. The merge map is replaced only
        /// when deserialization succeeds, so a bad file keeps the previous map.
        /// </summary>
        protected IEnumerator InitMaifestInfo()
        {
            ABFileLoader mergeLoader = new ABFileLoader("mergeConfig", true);
            yield return base.StartCoroutine(mergeLoader.LoadAsync(null, AssetBundleLoader.LoadType.Default));
            MergeResConfigB data = null;
            UnSerialzeToT<MergeResConfigB>(mergeLoader.MainAsset<TextAsset>().bytes, ref data);
            if (data != null)
            {
                m_dicAssetsToAb = data.dicMerge;
            }
            mergeLoader.Unload(true);
            ABFileLoader mainfestLoader = new ABFileLoader(ResourcePath.strManifestFile, false);
            yield return base.StartCoroutine(mainfestLoader.LoadAsync(null, AssetBundleLoader.LoadType.Default));
            m_mainfest = mainfestLoader.LoadAsset<AssetBundleManifest>("AssetBundleManifest");
            // Unloaded with false, unlike the merge loader, because m_mainfest keeps referring to
            // the manifest asset taken from this bundle.
            mainfestLoader.Unload(false);
            mainfestLoader = null;
        }

        /// <summary>
        /// Brings local bundles and lua files up to the server's asset list. It needs three inputs:
        /// the cached assetlist, the server assetlist and the server version.txt. If any of them is
        /// missing, empty or unreadable, it logs and ends without touching disk. Otherwise it
        /// decides what to fetch, downloads it, and saves a new asset list whose version strings
        /// move to the server's only for sections that finished without errors. intLv is not read
        /// here.
        /// </summary>
        protected IEnumerator CompareAssetAndDownload(int intLv = 0)
        {
            m_updateStateMVo.m_updateState = UpdateState.CheckUpdate;
            ABWwwLoader cacheMd5Loader = new ABWwwLoader("assetlist", false, true);
            yield return base.StartCoroutine(cacheMd5Loader.LoadAsync(null, AssetBundleLoader.LoadType.Cache));
            byte[] byteMd5Local = cacheMd5Loader.bytes;
            if (byteMd5Local == null)
            {
                Debug.Log("load local assetList fail! 1");
                cacheMd5Loader.Unload(true);
            }
            else if (byteMd5Local.Length == 0)
            {
                Debug.Log("load local assetList fail! 2");
                cacheMd5Loader.Unload(true);
            }
            else
            {
                Debug.Log("Read local Md5 list!, bytes length:" + byteMd5Local.Length);
                cacheMd5Loader.Unload(true);
                cacheMd5Loader = null;
                ABWwwLoader serverMd5Loder = new ABWwwLoader(ResourcePath.GetServerFilePath("assetlist"), true, true);
                yield return base.StartCoroutine(serverMd5Loder.LoadAsync(null, AssetBundleLoader.LoadType.Default));
                TextAsset objTxtServer = serverMd5Loder.MainAsset<TextAsset>();
                if (null == objTxtServer)
                {
                    Debug.Log("load server assetList fail! 1:" + ResourcePath.GetServerFilePath("assetlist"));
                    serverMd5Loder.Unload(true);
                }
                else if (objTxtServer.bytes.Length == 0)
                {
                    Debug.Log("load server assetList fail! 2:" + ResourcePath.GetServerFilePath("assetlist"));
                    serverMd5Loder.Unload(true);
                }
                else
                {
                    Debug.Log("Read server Md5 list!, bytes length:" + objTxtServer.bytes.Length);
                    byte[] byteMd5Server = objTxtServer.bytes;
                    objTxtServer = null;
                    serverMd5Loder.Unload(true);
                    serverMd5Loder = null;
                    ABWwwLoader serverVesLoder = new ABWwwLoader(ResourcePath.GetServerFilePath("version.txt"), true, true);
                    yield return base.StartCoroutine(serverVesLoder.LoadAsync(null, AssetBundleLoader.LoadType.Default));
                    string strServerVes = serverVesLoder.text;
                    serverVesLoder.Unload(true);
                    serverVesLoder = null;
                    if (string.IsNullOrEmpty(strServerVes))
                    {
                        Debug.Log("load server version.txt fail!");
                    }
                    else
                    {
                        UpdateFileInfoDic dataLocalFile = null;
                        UpdateFileInfoDic dataServerFile = null;
                        UpdateFileInfoDic dataCacheFile = null;
                        UnSerialzeToT<UpdateFileInfoDic>(byteMd5Local, ref dataLocalFile);
                        UnSerialzeToT<UpdateFileInfoDic>(byteMd5Server, ref dataServerFile);
                        if (dataLocalFile == null || dataServerFile == null)
                        {
                            Debug.Log(string.Concat(new object[] { "assetlist data unserial error!", dataLocalFile, ":", dataServerFile }));
                        }
                        else
                        {
                            List<UpdateFileInfo> downResList = new List<UpdateFileInfo>();
                            List<UpdateFileInfo> downLuaList = new List<UpdateFileInfo>();
                            UpdateFileInfo serverFile = null;
                            UpdateFileInfo localFile = null;
                            m_updateStateMVo.m_totalUpdateSize = 0f;
                            // Bundles are diffed only when the resource version strings differ.
                            // The in-memory table is rebuilt from scratch: entries with the same
                            // md5 are kept from the local list, changed entries are queued, and
                            // server-only entries are queued unless flagged DynLoad. DynLoad
                            // entries stay out of the table until fetched on demand, as
                            // StartDownModuleRes does for unknown names. Local entries absent from
                            // the server list drop out of the table.
                            if (dataServerFile.strResVersion != dataLocalFile.strResVersion)
                            {
                                this.m_dicResVesData.Clear();
                                Dictionary<string, UpdateFileInfo> dicResLocal = dataLocalFile.dicResInfo;
                                foreach (KeyValuePair<string, UpdateFileInfo> keyValuePair in dataServerFile.dicResInfo)
                                {
                                    serverFile = keyValuePair.Value;
                                    if (dicResLocal.ContainsKey(keyValuePair.Key))
                                    {
                                        localFile = dicResLocal[keyValuePair.Key];
                                        if (localFile.md5 != serverFile.md5)
                                        {
                                            downResList.Add(serverFile);
                                            m_updateStateMVo.m_totalUpdateSize += serverFile.size;
                                        }
                                        else
                                        {
                                            m_dicResVesData.Add(keyValuePair.Key, localFile);
                                        }
                                    }
                                    else
                                    {
                                        if (0 == (UpdateFileTag.DynLoad & serverFile.location))
                                        {
                                            downResList.Add(serverFile);
                                            m_updateStateMVo.m_totalUpdateSize += serverFile.size;
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // With equal versions, the local table is adopted as it is and
                                // nothing is queued.
                                this.m_dicResVesData = dataLocalFile.dicResInfo;
                            }
                            // Lua files follow the same rule, keyed on the code version, except
                            // that every server-only lua entry is queued; there is no DynLoad
                            // exception.
                            if (dataServerFile.strCodeVersion != dataLocalFile.strCodeVersion)
                            {
                                this.m_dicLuaVesData.Clear();
                                Dictionary<string, UpdateFileInfo> dicLuaLocal = dataLocalFile.dicLuaInfo;
                                foreach (KeyValuePair<string, UpdateFileInfo> keyValuePair in dataServerFile.dicLuaInfo)
                                {
                                    serverFile = keyValuePair.Value;
                                    if (dicLuaLocal.ContainsKey(keyValuePair.Key))
                                    {
                                        localFile = dicLuaLocal[keyValuePair.Key];
                                        if (localFile.md5 != serverFile.md5)
                                        {
                                            downLuaList.Add(serverFile);
                                            this.m_updateStateMVo.m_totalUpdateSize += serverFile.size;
                                        }
                                        else
                                        {
                                            m_dicLuaVesData.Add(keyValuePair.Key, localFile);
                                        }
                                    }
                                    else
                                    {
                                        downLuaList.Add(serverFile);
                                        this.m_updateStateMVo.m_totalUpdateSize += serverFile.size;
                                    }
                                }
                            }
                            else
                            {
                                this.m_dicLuaVesData = dataLocalFile.dicLuaInfo;
                            }
                            m_updateStateMVo.m_updateState = UpdateState.Updating;
                            // The totals cover both queues, so progress runs across bundles and
                            // lua together; m_totalUpdateSize was summed from the queued sizes
                            // above.
                            m_updateStateMVo.m_totalUpdateCount = downResList.Count + downLuaList.Count;
                            m_updateStateMVo.m_currentUpdateCount = 0;
                            m_updateStateMVo.m_currentUpdateSize = 0f;
                            // dataCacheFile shares the two live dictionaries, so every successful
                            // download is included whenever the list is saved. Its versions start
                            // at the local ones and move to the server's only after an error-free
                            // loop, so a failed or interrupted update still looks outdated on the
                            // next comparison.
                            dataCacheFile = new UpdateFileInfoDic();
                            dataCacheFile.dicResInfo = this.m_dicResVesData;
                            dataCacheFile.dicLuaInfo = this.m_dicLuaVesData;
                            dataCacheFile.strAppVersion = dataLocalFile.strAppVersion;
                            dataCacheFile.strResVersion = dataLocalFile.strResVersion;
                            dataCacheFile.strCodeVersion = dataLocalFile.strCodeVersion;
                            // One flag serves both loops. A bundle failure also keeps the code
                            // version from being promoted, and any failure suppresses writing the
                            // server version.txt.
                            bool isDownFail = false;
                            if (0 < downResList.Count)
                            {
                                Debug.Log(dataLocalFile.strResVersion + ": " + dataServerFile.strResVersion + " file num1:" + downResList.Count);
                                long lgAutoSaveLength = 0L;
                                int i = 0;
                                while (i < downResList.Count)
                                {
                                    UpdateFileInfo file = downResList[i];
                                    string downloadFileName = file.name;
                                    string downloadFilePath = ResourcePath.GetServerFilePath(file.name, file.md5);
                                    ABWwwLoader loader = new ABWwwLoader(downloadFilePath, true, true);
                                    yield return base.StartCoroutine(loader.LoadAsync(null, AssetBundleLoader.LoadType.Default));
                                    // A failure on one file is logged and the loop moves on, so
                                    // the rest of the queue is still attempted. The failed entry
                                    // stays out of the table and therefore out of the saved list.
                                    try
                                    {
                                        CheckRelativeFileName(downloadFileName);
                                        if (null == loader.bytes || 0 == loader.bytes.Length)
                                        {
                                            throw new IOException("no bytes");
                                        }
                                        CreateFile(ResourcePath.GetDecompressFilePath(downloadFileName), loader.bytes);
                                        // Marks the entry as present on disk before it enters the
                                        // table; GetResLocation reads this bit.
                                        file.location = file.location | UpdateFileTag.InLocalPath;
                                        m_dicResVesData.Add(file.name, file);
                                    }
                                    catch (Exception exception)
                                    {
                                        isDownFail = true;
                                        if (loader.bytes != null)
                                        {
                                            Debug.LogError(string.Concat("update error1:::", downloadFileName, "  msg:", exception.ToString()));
                                        }
                                        else
                                        {
                                            Debug.LogError(string.Concat("update error2:::", downloadFileName, "  msg:", exception.ToString()));
                                        }
                                    }
                                    // Progress and the save counter advance for failed files too,
                                    // so the current count reaches the total when the loop ends.
                                    lgAutoSaveLength += file.size;
                                    m_updateStateMVo.m_currentUpdateCount++;
                                    m_updateStateMVo.m_currentUpdateSize += file.size;
                                    loader.Unload(true);
                                    // Saving periodically keeps finished downloads recorded if the
                                    // app stops midway through the update. A failed save is logged
                                    // and the loop continues.
                                    if (m_perResAutoSave <= lgAutoSaveLength)
                                    {
                                        try
                                        {
                                            CreateFile(ResourcePath.GetDecompressFilePath(assetListFileName), SerializeToBytes(dataCacheFile));
                                        }
                                        catch (Exception exception)
                                        {
                                            Debug.LogError("update error3:::" + SerializeToBytes(dataCacheFile).Length + "  msg:" + exception.ToString());
                                        }
                                        lgAutoSaveLength = 0L;
                                    }
                                    i++;
                                }
                                if (!isDownFail)
                                {
                                    dataCacheFile.strResVersion = dataServerFile.strResVersion;
                                }
                            }
                            if (0 < downLuaList.Count)
                            {
                                Debug.Log(dataLocalFile.strCodeVersion + ": " + dataServerFile.strCodeVersion + " file num2:" + downLuaList.Count);
                                long lgAutoSaveLength = 0L;
                                int i = 0;
                                while (i < downLuaList.Count)
                                {
                                    UpdateFileInfo file = downLuaList[i];
                                    string downloadFileName = file.name;
                                    string downloadFilePath = ResourcePath.GetServerFilePath(file.name, file.md5);
                                    ABWwwLoader loader = new ABWwwLoader(downloadFilePath, true, true);
                                    yield return base.StartCoroutine(loader.LoadAsync(null, AssetBundleLoader.LoadType.Default));
                                    byte[] luaBytes = null;
                                    try
                                    {
                                        // Lua payloads are inflated before writing; a null result
                                        // is turned into a failure, so nothing is written for that
                                        // file.
                                        luaBytes = DeComPress(loader.bytes);
                                        CheckRelativeFileName(downloadFileName);
                                        if (null == luaBytes)
                                        {
                                            throw new IOException("decompress fail");
                                        }
                                        CreateFile(ResourcePath.GetDecompressFilePath(downloadFileName), luaBytes);
                                        file.location = file.location | UpdateFileTag.InLocalPath;
                                        m_dicLuaVesData.Add(file.name, file);
                                    }
                                    catch (Exception exception)
                                    {
                                        isDownFail = true;
                                        if (loader.bytes != null)
                                        {
                                            Debug.LogError("update error4:::" + downloadFileName + "=decom=" + (null == luaBytes) + "  msg:" + exception.ToString());
                                        }
                                        else
                                        {
                                            Debug.LogError("update error5:::" + downloadFileName + "  msg:" + exception.ToString());
                                        }
                                    }
                                    // Lua downloads add to progress like bundles but never trigger
                                    // the periodic save, so their entries are recorded only by the
                                    // save after this loop.
                                    lgAutoSaveLength += file.size;
                                    m_updateStateMVo.m_currentUpdateCount++;
                                    m_updateStateMVo.m_currentUpdateSize += file.size;
                                    loader.Unload(true);
                                    i++;
                                }
                                if (!isDownFail)
                                {
                                    dataCacheFile.strCodeVersion = dataServerFile.strCodeVersion;
                                }
                            }
                            if (m_updateStateMVo.m_totalUpdateCount == 0)
                            {
                                Debug.Log("no down!");
                            }
                            // Publishes the versions actually reached, which can be a mix: after a
                            // lua failure, the resource version may have moved to the server's
                            // while the code version stays local.
                            UpdateParmsData.strResVersion = dataCacheFile.strResVersion;
                            UpdateParmsData.strCodeVersion = dataCacheFile.strCodeVersion;
                            UpdateParmsData.strAppVersion = dataCacheFile.strAppVersion;
                            // The asset list is saved here even after failures, so the successful
                            // part of the update is kept.
                            CreateFile(ResourcePath.GetDecompressFilePath(assetListFileName), SerializeToBytes(dataCacheFile));
                            if (!isDownFail)
                            {
                                // version.txt is replaced only on full success. Otherwise the old
                                // text stays, and OnCompareVersion will report a difference again.
                                CreateFile(ResourcePath.GetDecompressFilePath(versionFileName), strServerVes);
                            }
                            // The lua table has been saved and is not kept in memory;
                            // m_dicResVesData stays for GetResLocation and StartDownModuleRes.
                            m_dicLuaVesData.Clear();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Loads the merge map and manifest, then hands over to OnLoad. It must run as a coroutine,
        /// because it yields on InitMaifestInfo.
        /// </summary>
        public System.Collections.IEnumerator Load(UpdateFinishCallback callback)
        {
            yield return base.StartCoroutine(this.InitMaifestInfo());
            this.OnLoad(callback);
        }

        /// <summary>
        /// Runs a loader and passes it to callback while it is still loaded. Only afterwards, when
        /// isUnloadBundle is true, is it unloaded with false. A callback that needs the loader
        /// later should pass isUnloadBundle false.
        /// </summary>
        public IEnumerator StartLoadOrDownload(AssetBundleLoader loader, Action<AssetBundleLoader> callback = null, bool isUnloadBundle = true)
        {
            yield return base.StartCoroutine(loader.LoadAsync(null, AssetBundleLoader.LoadType.Default));
            if (callback != null)
            {
                callback(loader);
            }
            if (isUnloadBundle)
            {
                loader.Unload(false);
            }
        }

        /// <summary>
        /// Created on first access: a GameObject kept across scene loads gets one update component,
        /// chosen by platform and the isUpdate flag. Android and iOS read the build settings first
        /// (build time, network type, version type, update flag and SDK flag); other platforms skip
        /// that and always get PcUpdateManager. A flag counts as set only for the exact,
        /// case-sensitive text "true", so "True" reads as false.
        /// </summary>
        public static UpdateManager Instance
        {
            get
            {
                if (null == instance)
                {
                    GameObject newObj = new GameObject("UpdateManager");
                    DontDestroyOnLoad(newObj);
                    if (UnityEngine.Application.platform == RuntimePlatform.Android)
                    {
                        TextAsset assetConfig = Resources.Load<TextAsset>("apk_config");
                        // After CRLF pairs are removed, apk_config is split on ';'. It must have
                        // at least five fields, in the order build time, network type, version
                        // type, update flag, SDK flag, or the indexing below throws.
                        string[] strArrays = assetConfig.text.Replace("\r\n", string.Empty).Split(new char[] { ';' });
                        Resources.UnloadAsset(assetConfig);
                        string strDate = strArrays[0];
                        string strNetwork = strArrays[1];
                        string strVersion = strArrays[2];
                        string strUpdate = strArrays[3];
                        string strUseSDK = strArrays[4];
                        UpdateParmsData.buildTime = strDate;
                        UpdateParmsData.isUpdate = "true".Equals(strUpdate);
                        UpdateParmsData.isUseSDK = "true".Equals(strUseSDK);
                        UpdateParmsData.SetNetworkType(strNetwork);
                        UpdateParmsData.SetVersionType(strVersion);
                        // 接收平台数据
                        string ret = JhSDKInterface.Instance.SDKCallWithReturn("getSdkInfo", null);
                        // Channel and game ids come from the SDK's JSON reply and are set only
                        // when the reply is non-empty; each of the three keys is cast to string.
                        if (!string.IsNullOrEmpty(ret))
                        {
                            LitJson.JsonData dataJson = LitJson.JsonMapper.ToObject(ret);
                            UpdateParmsData.strChanneld = (string)dataJson["channel_id"];
                            UpdateParmsData.strGameChanneld = (string)dataJson["game_channel_id"];
                            UpdateParmsData.strGameId = (string)dataJson["game_id"];
                        }
                        // Without the SDK, the ping component is attached to the object named
                        // Gesture, which is created when absent.
                        if (!UpdateParmsData.isUseSDK)
                        {
                            GameObject ObjGesture = GameObject.Find("Gesture");
                            if (null == ObjGesture)
                            {
                                ObjGesture = new GameObject();
                                ObjGesture.name = "Gesture";
                            }
                            ObjGesture.AddComponent<NetWorkPing>();//检测网络延迟
                        }
                        Debug.Log(string.Format("----ApplicationStart---- buildTime:{0}  networkType:{1}  versionType:{2}  isUpdate:{3}  isUseSDK:{4}",
                            new object[] { UpdateParmsData.buildTime, UpdateParmsData.networkType, UpdateParmsData.versionType, UpdateParmsData.isUpdate, UpdateParmsData.isUseSDK }));
                    }
                    else if (UnityEngine.Application.platform == RuntimePlatform.IPhonePlayer)
                    {
                        // On iOS the same five settings arrive as JSON from the getAppConfig call,
                        // and the SDK interface is reset before the getSdkInfo call below.
                        string ret = JhSDKInterface.Instance.SDKCallWithReturn("getAppConfig", null);
                        JhSDKInterface.Reset();
                        LitJson.JsonData dataJson = LitJson.JsonMapper.ToObject(ret);
                        string strDate = (string)dataJson["buildTime"];
                        string strNetwork = (string)dataJson["netType"];
                        string strVersion = (string)dataJson["vesType"];
                        string strUpdate = (string)dataJson["isUpdate"];
                        string strUseSDK = (string)dataJson["isSdk"];
                        UpdateParmsData.buildTime = strDate;
                        UpdateParmsData.isUpdate = "true".Equals(strUpdate);
                        UpdateParmsData.isUseSDK = "true".Equals(strUseSDK);
                        UpdateParmsData.SetNetworkType(strNetwork);
                        UpdateParmsData.SetVersionType(strVersion);
                        // 接收平台数据
                        ret = JhSDKInterface.Instance.SDKCallWithReturn("getSdkInfo", null);
                        if (!string.IsNullOrEmpty(ret))
                        {
                            LitJson.JsonData dataJson1 = LitJson.JsonMapper.ToObject(ret);
                            UpdateParmsData.strChanneld = (string)dataJson1["channel_id"];
                            UpdateParmsData.strGameChanneld = (string)dataJson1["game_channel_id"];
                            UpdateParmsData.strGameId = (string)dataJson1["game_id"];
                        }
                        if (!UpdateParmsData.isUseSDK)
                        {
                            GameObject ObjGesture = GameObject.Find("Gesture");
                            if (null == ObjGesture)
                            {
                                ObjGesture = new GameObject();
                                ObjGesture.name = "Gesture";
                            }
                            ObjGesture.AddComponent<NetWorkPing>();
                        }
                        Debug.Log(string.Format("----ApplicationStart---- buildTime:{0}  networkType:{1}  versionType:{2}  isUpdate:{3}  isUseSDK:{4}",
                            new object[] { UpdateParmsData.buildTime, UpdateParmsData.networkType, UpdateParmsData.versionType, UpdateParmsData.isUpdate, UpdateParmsData.isUseSDK }));
                    }
                    // Both mobile platforms get WithUpdateManager when updating is on and
                    // WithoutUpdateManager when it is off; every other platform gets
                    // PcUpdateManager either way.
                    if (UpdateParmsData.isUpdate)
                    {
                        if (UnityEngine.Application.platform == RuntimePlatform.Android)
                        {
                            instance = newObj.AddComponent<WithUpdateManager>();
                        }
                        else if (UnityEngine.Application.platform == RuntimePlatform.IPhonePlayer)
                        {
                            instance = newObj.AddComponent<WithUpdateManager>();
                        }
                        else
                        {
                            instance = newObj.AddComponent<PcUpdateManager>();
                        }
                    }
                    else
                    {
                        if (UnityEngine.Application.platform == RuntimePlatform.Android)
                        {
                            instance = newObj.AddComponent<WithoutUpdateManager>();
                        }
                        else if (UnityEngine.Application.platform == RuntimePlatform.IPhonePlayer)
                        {
                            instance = newObj.AddComponent<WithoutUpdateManager>();
                        }
                        else
                        {
                            instance = newObj.AddComponent<PcUpdateManager>();
                        }
                    }
                }
                return instance;
            }
        }

        /// <summary>
        /// Deserializes a protobuf message of type T through the default runtime model. It returns
        /// false for null or empty input and for any exception. In those cases tObj keeps whatever
        /// the caller passed in, so callers must check either the result or the value.
        /// </summary>
        public static bool UnSerialzeToT<T>(byte[] buffer, ref T tObj)
        {
            if ((buffer == null) || (0 == buffer.Length))
            {
                return false;
            }
            try
            {
                tObj = (T)RuntimeTypeModel.Default.Deserialize(new MemoryStream(buffer), null, typeof(T));
            }
            catch
            {
                Debug.Log("UnSerialzeToT error!");
                return false;
            }
            return true;
        }
    }
}
