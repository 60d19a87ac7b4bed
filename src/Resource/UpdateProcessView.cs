/*
 * Shows the update progress screen and drives the in-app package download from the shared
 * UpdateStateMVo. Init loads the UIUpdateView prefab through UIModelManager, adds this component,
 * hands it the state object and activates it before running the caller's callback. Each processed
 * frame maps m_updateState to a label text and a fill amount. Other code advances the state,
 * except that this view moves DownAppUpdating to DownAppEnd and the alert's download button moves
 * StartDownApp to DownAppUpdating. On End the view destroys itself after a short hold, and
 * OnDestroy releases the download and unused assets.
 */
using System;
using Dalmedex.NX;
using UnityEngine;

namespace Resource
{
    public class UpdateProcessView : MonoBehaviour
    {
        /// <summary>
        /// Set by the latest Awake and cleared in OnDestroy; Destroy acts only on this instance.
        /// </summary>
        private static UpdateProcessView m_instance;

        private float m_fltEndTime;

        /// <summary>
        /// Bytes per megabyte for the resource label; m_fltAppRate has the same value and is used
        /// for the package download.
        /// </summary>
        private readonly float m_fltRate = 1024*1024;
        private readonly float m_fltAppRate = 1024*1024;
        private int m_intBarW;
        private GameObject m_go;
        /// <summary>
        /// Ensures the prefab is unloaded only once per enable; OnEnable resets it.
        /// </summary>
        private bool m_hasUnload;
        private GameObject m_objAlert;
        private UpdateStateMVo m_updateStateMvo;
        private UILabel m_updateTipsLabel;
        private UISprite m_spProcess;
        private int m_stepUpdate = 0;

        public static void Init(UpdateStateMVo mvo, Action call)
        {
            UIModelManager.Instance.GetUIGameObject("UIPb/Update/UIUpdateView", (GameObject obj, System.Object parms) =>
            {
                UpdateProcessView script = obj.AddComponent<UpdateProcessView>();
                // Assigned before SetActive, so m_updateStateMvo is already set when any Update
                // reads it.
                script.updateStateMvo = mvo;
                obj.SetActive(true);
                call();
            });
        }

        public static void Destroy()
        {
            if (null != m_instance)
            {
                NGUITools.Destroy(m_instance.gameObject);
            }
        }

        public UpdateStateMVo updateStateMvo
        {
            set { m_updateStateMvo = value; }
        }

        private void Awake()
        {
            m_instance = this;
            m_updateTipsLabel = NxUICommonTools.GetChild<UILabel>(gameObject, "Bar/Label");
            m_spProcess = NxUICommonTools.GetChild<UISprite>(gameObject, "Bar");
            m_spProcess.fillAmount = 0;
            m_objAlert = NxUICommonTools.GetChild(gameObject, "ObjAlert");
            NxUICommonTools.SetEventDel(NxUICommonTools.GetChild<UIButton>(m_objAlert, "BtnLeft").onClick, OnClickDown);
            NxUICommonTools.SetEventDel(NxUICommonTools.GetChild<UIButton>(m_objAlert, "BtnRight").onClick, OnClickQuit);
            m_objAlert.SetActive(false);
        }

        private void OnEnable()
        {
            m_hasUnload = false;
            m_fltEndTime = 0;
        }

        private void Update()
        {
            if (false == m_hasUnload)
            {
                m_hasUnload = true;
                UIModelManager.Instance.UnLoad("UIPb/Update/UIUpdateView", false);
            }

            if (null != m_updateTipsLabel)
            {
                // The first call makes the count 1 and goes on; the second makes it 2 and returns.
                // The UnLoad step above still runs every frame.
                m_stepUpdate ++;
                if (m_stepUpdate % 2 == 0)
                {
                    // 两次刷新才计算一次过程信息
                    return;
                }
                switch (m_updateStateMvo.m_updateState)
                {
                    case UpdateState.Connecting:
                        m_updateTipsLabel.text = "正在连接服务器...";
                        m_spProcess.fillAmount = 0;
                        break;
                    case UpdateState.StartDownApp:
                        m_updateTipsLabel.text = "准备下载新包...";
                        m_spProcess.fillAmount = 0;
                        // The alert stays up until BtnLeft starts the download or BtnRight quits;
                        // the state does not change on its own here.
                        if (!m_objAlert.activeSelf)
                        {
                            m_objAlert.SetActive(true);
                        }
                        break;
                    case UpdateState.DownAppUpdating:
                        // Polls DownApk each processed frame. When the download is done,
                        // OnDownloadEnd runs once, because the state switches to DownAppEnd in the
                        // same frame.
                        if (DownApk.Instance.IsDone)
                        {
                            DownApk.Instance.OnDownloadEnd();
                            m_updateStateMvo.m_updateState = UpdateState.DownAppEnd;
                        }
                        else
                        {
                            m_updateTipsLabel.text =
                                string.Format(
                                    "正在下载游戏包({0}M/{1}M)",
                                    (DownApk.Instance.GetCurFileSize()/m_fltAppRate).ToString("f2"),
                                    (DownApk.Instance.GetTotalFileSize()/m_fltAppRate).ToString("f2")
                                    );
                            m_spProcess.fillAmount = DownApk.Instance.GetProgress();
                        }
                        break;
                    case UpdateState.DownAppEnd:
                        m_updateTipsLabel.text = "下载完成，准备安装...";
                        m_spProcess.fillAmount = 1;
                        break;
                    case UpdateState.Uncompress:
                        m_updateTipsLabel.text = string.Format("正在解压资源...");
                        m_spProcess.fillAmount = 0;
                        break;
                    case UpdateState.CheckUpdate:
                        m_updateTipsLabel.text = "正在检查资源更新...";
                        break;
                    case UpdateState.Updating:
                        // Resource sizes are divided by m_fltRate (1024*1024). For example, 6291456
                        // shows as 6.00M.
                        m_updateTipsLabel.text =
                            string.Format(
                                "正在下载资源,共({0}M/{1}M)({2}/{3})",
                                (m_updateStateMvo.m_currentUpdateSize/m_fltRate).ToString("f2"),
                                (m_updateStateMvo.m_totalUpdateSize/m_fltRate).ToString("f2"),
                                m_updateStateMvo.m_currentUpdateCount,
                                m_updateStateMvo.m_totalUpdateCount
                                );
                        // Fill is files done over files total, so 3 of 12 gives 0.25. The float
                        // cast avoids integer division, and a total of 0 gives NaN or infinity
                        // instead of throwing.
                        m_spProcess.fillAmount = m_updateStateMvo.m_currentUpdateCount/(float) m_updateStateMvo.m_totalUpdateCount;
                        break;
                    case UpdateState.End:
                        m_spProcess.fillAmount = 1;
                        m_updateTipsLabel.text = "资源加载完成";
                        // Time builds up only on processed frames, which are half of all frames,
                        // so reaching 1 takes about two seconds. At 30 fps, about 0.033 is added
                        // 15 times per second.
                        m_fltEndTime += Time.smoothDeltaTime;
                        if (1 <= m_fltEndTime)
                        {
                            m_fltEndTime = 0;
                            NGUITools.Destroy(gameObject);
                        }
                        break;
                    default:

                        break;
                }
            }
        }

        private void OnDestroy()
        {
            // Besides clearing the instance, this tears down DownApk's download, then unloads
            // unused assets and forces a garbage collection.
            m_instance = null;
            DownApk.Instance.DestroyDown();
            Resources.UnloadUnusedAssets();
            System.GC.Collect();
        }

        private void OnClickDown()
        {
            // The state changes before the download begins, so the next processed frame shows
            // download progress.
            m_updateStateMvo.m_updateState = UpdateState.DownAppUpdating;
            string storageUrl = ResourcePath.GetLoadAppUrl();
            // Builds the file name from the URL: ".../game.apk" with strAppVersion "1.2" gives
            // "game1.2.apk". A URL with no '/' uses the whole string, and a last segment without
            // ".apk" makes Substring throw.
            int nIndex = storageUrl.LastIndexOf("/");
            string storageName = storageUrl.Substring(nIndex + 1, storageUrl.Length - nIndex - 1);
            storageName = storageName.Substring(0, storageName.LastIndexOf(".apk"));
            storageName = storageName + UpdateParmsData.strAppVersion + ".apk";
            DownApk.Instance.Begin(storageUrl, storageName);
            m_objAlert.SetActive(false);
        }

        private void OnClickQuit()
        {
            Application.Quit();
        }
    }
}
