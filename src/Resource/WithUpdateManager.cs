/*
 * Phone start-up that contacts servers before play. OnStartUpdate waits for a network connection,
 * reads a whitelist and CDN settings, and runs DeComposeResource. It then compares versions and
 * branches on the result kept in m_intCompareVesResult. Result 1 stops at StartDownApp without
 * calling the finish callback. Result 2 runs CompareAssetAndDownload and InitMaifestInfo, while 0
 * and any other value run InitAssetMd5Info. Every branch except 1 sets End and calls back. Later
 * level checks and module downloads also run as coroutines on this component.
 */
using System.Collections;
using System.Collections.Generic;
using Soldevio.SDK;
using LitJson;
using UnityEngine;
namespace Resource
{
    public class WithUpdateManager : PhoneUpdateManager
    {
        /// <summary>
        /// Set by OnBackCompareVersion while OnCompareVersion runs, and 0 until the first
        /// comparison reports.
        /// </summary>
        private int m_intCompareVesResult;

        public override void CompareVersion(System.Action<int> oncall, bool isFirst = false)
        {
            StartCoroutine(OnCompareVersion(oncall, isFirst));
        }

        protected override IEnumerator OnStartUpdate(UpdateFinishCallback callback)
        {
            //获取cdn信息
            yield return StartCoroutine(RequestCdnInfo());
            //解压本地资源
            yield return StartCoroutine(DeComposeResource());
     
            //检测更新
            m_updateStateMVo.m_updateState = UpdateState.CheckUpdate;
            yield return StartCoroutine(OnCompareVersion(OnBackCompareVersion,true));
            // Reads the value stored during the comparison coroutine. If that coroutine never
            // reported, the field keeps its earlier value.
            if(m_intCompareVesResult ==0)
            {
                yield return StartCoroutine(InitAssetMd5Info());
                m_updateStateMVo.m_updateState = UpdateState.End;
                callback();
            }
            else if(m_intCompareVesResult ==1)
            {
                m_updateStateMVo.m_updateState = UpdateState.StartDownApp;
                yield break;                
            }
            else if(m_intCompareVesResult ==2)
            {
                m_updateStateMVo.m_updateState = UpdateState.Start;
                yield return StartCoroutine(CompareAssetAndDownload());
                yield return StartCoroutine(InitMaifestInfo());
                m_updateStateMVo.m_updateState = UpdateState.End;
                callback();
                yield break;
            }
            else
            {
                yield return StartCoroutine(InitAssetMd5Info());
                m_updateStateMVo.m_updateState = UpdateState.End;
                callback();
                yield break;
            }
        }

        protected override void OnDownModuleRes(List<UpdateFileInfo> listRes, System.Action<int> onDownEnd)
        {
            StartCoroutine(StartDownModuleRes(listRes, onDownEnd));
        }

        protected override void OnCheckUpdate(int intLv, System.Action onCall)
        {
            // The level check only starts from the callback passed to UpdateProcessView.Init.
            UpdateProcessView.Init(m_updateStateMVo, () =>
            {
                StartCoroutine(StartCheck(intLv, onCall));
            });
        }

        private IEnumerator StartCheck(int intLv, System.Action onCall)
        {
            // onCall runs after the state is set to End, whatever the download step did.
            yield return StartCoroutine(CompareAssetAndDownload(intLv));
            m_updateStateMVo.m_updateState = UpdateState.End;
            onCall();
        }

        private IEnumerator RequestCdnInfo()
        {
            // Loops until the device reports a connection. While unreachable it yields the enum
            // value, which resumes it on a later frame. The first reachable check sets
            // m_networkState to Enable, so a later call skips the wait.
            while (NetworkState.Enable != m_networkState)
            {
                if (Application.internetReachability == NetworkReachability.NotReachable)
                {
                    Debug.Log("---network is disconnect---");
                    yield return m_networkState;
                }
                else
                {
                    m_networkState = NetworkState.Enable;
                }
            }
            string strWhiteListUrl = string.Empty;
            if (UpdateParmsData.networkType == NetworkType.LAN)
            {
                strWhiteListUrl = "http://lan-server.example/white.php";
            }
            else
            {
                strWhiteListUrl = "https://server.example/white.php";
            }
            // The type query names the platform: android, ios, or exe for anything else.
            switch (Application.platform)
            {
                case RuntimePlatform.Android:
                    strWhiteListUrl = string.Format("{0}?type=android",strWhiteListUrl);
                    break;
                case RuntimePlatform.IPhonePlayer:
                    strWhiteListUrl = string.Format("{0}?type=ios", strWhiteListUrl);
                    break;
                default:
                    strWhiteListUrl = string.Format("{0}?type=exe", strWhiteListUrl);
                    break;
            }
            WWW w = new WWW(strWhiteListUrl);
            yield return w;
            // An HTTP error is only logged. Parsing still runs on the response text, and a parse
            // failure is caught and logged, leaving isInWhiteList unchanged.
            if (w.error != null)
            {
                Debug.Log("request whitelist http fail:" + w.error);
            }
            try
            {
                // Expects a JSON array of strings and sets isInWhiteList when any entry equals the
                // device UUID returned by the SDK call getUUID.
                JsonData listInfo = JsonMapper.ToObject(w.text);
                string strUUID = JhSDKInterface.Instance.SDKCallWithReturn("getUUID",null);
                for (int i = 0; i < listInfo.Count; i++)
                {
                    if (strUUID == (string)listInfo[i])
                    {
                        UpdateParmsData.isInWhiteList = true;
                        break;
                    }
                }
            }
            catch
            {
				UnityEngine.Debug.LogError("back whiteList parms error:" + w.text);
            }
            w.Dispose();
            // Reads the version file from the packaged streaming assets as text; it is sent as the
            // ver parameter below.
            ABWwwLoader streamVesLoader = new ABWwwLoader(versionFileName, false, true);
            yield return StartCoroutine(streamVesLoader.LoadAsync(null, AssetBundleLoader.LoadType.Stream));
            string strVersion = streamVesLoader.text;
            streamVesLoader.Unload();
            streamVesLoader = null;
            string strUrl = string.Empty;
            if (UpdateParmsData.networkType == NetworkType.LAN)
            {
                strUrl = "http://lan-server.example/cdn.php";
            }
            else
            {
                strUrl = "https://server.example/cdn.php";
            }
            switch (Application.platform)
            {
                case RuntimePlatform.Android:
                    // The test flag is 1 when the device is whitelisted or the build is Debug, and
                    // 0 otherwise.
                    strUrl = string.Format("{0}?type=android&channel={1}&test={2}&ver={3}",
                        strUrl,
                        UpdateParmsData.strGameChanneld, 
                        (UpdateParmsData.isInWhiteList||VersionType.Debug ==UpdateParmsData.versionType) ? 1 : 0,
                        strVersion
                    );
                    break;
                case RuntimePlatform.IPhonePlayer:
                    strUrl = string.Format("{0}?type=ios&channel={1}&test={2}&ver={3}",
                        strUrl,
                        UpdateParmsData.strGameChanneld,
                        (UpdateParmsData.isInWhiteList || VersionType.Debug == UpdateParmsData.versionType) ? 1 : 0,
                        strVersion
                    );
                    break;
                default:
                    strUrl = string.Format("{0}?type=exe&channel={1}&test={2}&ver={3}",
                        strUrl,
                        UpdateParmsData.strGameChanneld,
                        (UpdateParmsData.isInWhiteList || VersionType.Debug == UpdateParmsData.versionType) ? 1 : 0,
                        strVersion
                    );
                    break;
             }
            w = new WWW(strUrl);
            yield return w;
            // On failure, isUpdate is cleared and the coroutine ends without setting CDN or app
            // URLs, so OnStartUpdate continues with whatever ResourcePath already holds.
            if (w.error != null)
            {
                UpdateParmsData.isUpdate = false;
                Debug.Log(strUrl + ":request cnd http fail:" + w.error);
                w.Dispose();
                yield break;
            }
            else
            {
                Debug.Log(strUrl + "===request cdn=" + w.text);
                try
                {
                    JsonData listInfo = JsonMapper.ToObject(w.text);
                    // One entry is picked at random from each URL array. Random.Range with int
                    // bounds excludes the upper bound, so three entries give index 0, 1 or 2. A
                    // missing key or wrong type throws into the catch below, leaving the paths
                    // unset.
                    string strApkUrl = (string)listInfo["apk_url"][Random.Range(0, listInfo["apk_url"].Count)];
                    string strPreApkUrl = (string)listInfo["pre_apk_url"][Random.Range(0, listInfo["pre_apk_url"].Count)];

                    ResourcePath.SetCdnPath((string)listInfo["cdn_domain"], (string)listInfo["pre_cdn_domain"]);
                    ResourcePath.SetLoadAppUrl(strApkUrl, strPreApkUrl);     
                

                }
                catch
                {
                    UnityEngine.Debug.LogError("back cdn parms error:" + w.text);
                    w.Dispose();
                    yield break;
                }
            }            
            w.Dispose();
        }

        private void OnBackCompareVersion(int intResult)
        {
            m_intCompareVesResult = intResult;
        }
    }
}
