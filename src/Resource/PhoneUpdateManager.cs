/*
 * Base for phone start-up. OnLoad sets state Connecting and, from the callback passed to
 * UpdateProcessView.Init, runs OnStartUpdate, whose default sets End after one frame. CheckUpdate
 * and DownModuleRes route to virtual hooks that by default call back at once, with downloads
 * reporting 1. Subclasses override these hooks to do real work.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Resource
{

    public class PhoneUpdateManager : UpdateManager
    {
        protected override void OnLoad(UpdateFinishCallback callback)
        {
            m_updateStateMVo.m_updateState = UpdateState.Connecting;
            UpdateProcessView.Init(m_updateStateMVo, () =>
            {
                this.StartCoroutine(OnStartUpdate(delegate()
                    {
                        // A null finish callback is skipped here, so OnStartUpdate overrides can
                        // call their callback unconditionally.
                        if (callback != null)
                        {
                            callback();
                        }
                    }));
            });
        }

        public override void CheckUpdate(int intLv, System.Action onCall)
        {
            OnCheckUpdate(intLv, onCall);
        }

        public override void DownModuleRes(List<UpdateFileInfo> listRes, System.Action<int> onDownEnd)
        {
            OnDownModuleRes(listRes, onDownEnd);
        }

        protected virtual IEnumerator OnStartUpdate(UpdateFinishCallback callback)
        {
            yield return new WaitForEndOfFrame();
            m_updateStateMVo.m_updateState = UpdateState.End;
            callback();
        }

        protected virtual void OnCheckUpdate(int intLv, System.Action onCall)
        {
            onCall();
        }

        protected virtual void OnDownModuleRes(List<UpdateFileInfo> listRes, System.Action<int> onDownEnd)
        {
            onDownEnd(1);
        }
    }

}
