/*
 * Phone start-up variant that only runs DeComposeResource, then sets the update state to End and
 * calls the finish callback.
 */
using System.Collections;

namespace Resource
{
    public class WithoutUpdateManager: PhoneUpdateManager
    {
        protected override IEnumerator OnStartUpdate(UpdateFinishCallback callback)
        {
            yield return StartCoroutine(DeComposeResource());
            m_updateStateMVo.m_updateState = UpdateState.End;
            callback();
        }
    }
}
