/*
 * Restarts the Nc effect animations under this object each time it is enabled. Awake records the
 * NcUvAnimation, NcCurveAnimation and NcRotation components of this object and its active
 * descendants. OnEnable starts a coroutine that waits 0.01 seconds and then resets each recorded
 * animation or rotation.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class NxEffectReset : MonoBehaviour
{
	private Dictionary<GameObject, List<NcEffectBehaviour>> m_effectInfo = new Dictionary<GameObject, List<NcEffectBehaviour>>();
	// Use this for initialization
	void Awake ()
	{
		// Without includeInactive, children that are inactive at Awake are not recorded.
		Transform[] allChildObject = gameObject.GetComponentsInChildren<Transform>();
		foreach (Transform child in allChildObject)
		{
			GameObject go = child.gameObject;

			AddScript(go, go.GetComponents<NcUvAnimation>());
			AddScript(go, go.GetComponents<NcCurveAnimation>());
			AddScript(go, go.GetComponents<NcRotation>());
		}
	}

	void OnDestroy()
	{
		StopCoroutine("ResetEffect");
	}

	void Start ()
	{

	}

	void OnEnable()
	{
		Reset();
	}

	void OnDisable()
	{
		StopCoroutine("ResetEffect");
	}

	// Update is called once per frame
	void Update ()
	{

	}

	void OnBecameVisible()
	{

	}
	
	void OnBecameInvisible()
	{

	}

	void OnPreCull()
	{
	}

	void OnPreRender()
	{
		
	}

	void OnWillRenderObject()
	{
		
	}
	
	void OnRenderObject()
	{
		
	}

	void OnPostRender()
	{
	}

	private IEnumerator m_resetRoutine;

	public void Reset()
	{
		// The previous pending reset is stopped first, so only one runs at a time.
		if (null != m_resetRoutine)
		{
			StopCoroutine(m_resetRoutine);
		}
		m_resetRoutine = ResetEffect();
		StartCoroutine(m_resetRoutine);
	}

	IEnumerator ResetEffect()
	{
		yield return new WaitForSeconds(0.01f);
		foreach (KeyValuePair<GameObject, List<NcEffectBehaviour>> pair in m_effectInfo)
		{
			for (int i = 0; i < pair.Value.Count; i++)
			{
				NcEffectBehaviour script = pair.Value[i];
				if (null != script)
				{

					if (script is NcUvAnimation || script is NcCurveAnimation)
					{
						(script as NcEffectAniBehaviour).ResetAnimation();
					}
					else if (script is NcRotation)
					{
						(script as NcRotation).Reset();
					}
				}
			}
		}
	}

	private void AddScript(GameObject obj, NcEffectBehaviour[] scripts)
	{
		if(scripts != null)
		{
			// GetComponents returns an empty array rather than null, so every child gets an entry,
			// possibly an empty list.
			if(!m_effectInfo.ContainsKey(obj))
			{
				List<NcEffectBehaviour> list = new List<NcEffectBehaviour>();
				m_effectInfo.Add(obj, list);	
			}
			
			foreach(NcEffectBehaviour script in scripts)
			{
				m_effectInfo[obj].Add(script);
			}
		}	
	}
}
