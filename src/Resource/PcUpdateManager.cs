/*
 * Desktop start-up with no real update. OnLoad fixes UpdateParmsData to a LAN debug build without
 * update or SDK. It makes sure a GameObject named Gesture exists and adds a NetWorkPing to it. It
 * then starts OnStartUpdate from the callback passed to UpdateProcessView.Init. OnStartUpdate
 * waits a frame, reports 10 of 10 done with state End, and calls the finish callback one frame
 * later.
 */
using System.Collections;
using UnityEngine;

namespace Resource
{
    public class PcUpdateManager: UpdateManager
    {
        protected override void OnLoad(UpdateFinishCallback callback)
        {
            UpdateParmsData.buildTime = string.Empty;
            UpdateParmsData.isUpdate = false;
            UpdateParmsData.isUseSDK = false;
            // LAN also makes ResourcePath.SetCdnPath build http rather than https URLs.
            UpdateParmsData.networkType = NetworkType.LAN;
            UpdateParmsData.versionType = VersionType.Debug;
            GameObject goGestrue = GameObject.Find("Gesture");
            if (null == goGestrue)
            {
                goGestrue = new GameObject();
                goGestrue.name = "Gesture";
            }
            goGestrue.AddComponent<NetWorkPing>();
            UpdateProcessView.Init(m_updateStateMVo, () =>
            {
                this.StartCoroutine(OnStartUpdate(callback));
            });
        }

        protected virtual IEnumerator OnStartUpdate(UpdateFinishCallback callback)
        {
            yield return new WaitForEndOfFrame();
            // Current and total are both set to 10, so counts and sizes read as complete.
            m_updateStateMVo.m_totalUpdateCount = 10;
            m_updateStateMVo.m_currentUpdateCount = 10;
            m_updateStateMVo.m_currentUpdateSize = 10;
            m_updateStateMVo.m_totalUpdateSize = 10;
            m_updateStateMVo.m_updateState = UpdateState.End;
            yield return new WaitForEndOfFrame();
            callback();
        }

        public override void CheckUpdate(int intLv, System.Action onCall)
        {
            base.CheckUpdate(intLv,onCall);
        }
    }

}
