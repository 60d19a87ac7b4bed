/*
 * Animates a UISprite by cycling through spriteName at v names per second. For example, at t=1.25
 * with v=10 and four names, the index is (int)(12.5 % 4) = 0.
 */
using UnityEngine;
using LuaInterface;

public class SynchroEffect : MonoBehaviour {

	[NoToLuaAttribute]
	public string[] spriteName;
	UISprite mSp;
	public int v = 10;
 	
	public void SetSprite(string[] value)
	{
		spriteName = value;
	}
 
	void Start()
	{
		mSp = gameObject.GetComponent<UISprite>();
	}

	void Update()
	{
		float t = RealTime.time;
		mSp.spriteName = spriteName[(int)(t * v % spriteName.Length)];
	}
}
