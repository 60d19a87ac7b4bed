/*
 * Boots the game from a scene MonoBehaviour. Awake flags the first launch through a PlayerPrefs
 * key, and Start sets the debug flag and screen options and starts the update coroutine. Only when
 * that coroutine calls back are the gesture object and the modules created. Each frame Update
 * ticks sound and arms a flag that lets FixedUpdate run the network tick at most once per rendered
 * frame, while LateUpdate applies a one-time resolution cap on mobile. Destroy and quit both stop
 * the unserializer, destroy the modules and clear the network singleton.
 */
using UnityEngine;
using Dalmedex.NX;
using Soldevio.SDK;

public class ApplicationStart : MonoBehaviour
{
   const string FirstEnterGameKey = "FirstEnterGameKey";
   
   bool m_turnResolution;
   public bool isDebug = true;

   bool m_hasUpdate = true;
   
   public static bool bQuitApp = false;

	private void Awake()
	{
      // The key is missing only before it has ever been written, so setting it right after
      // flagging first entry makes every later launch skip this block.
      if (!PlayerPrefs.HasKey(FirstEnterGameKey))
      {
         Debug.Log("------first enter game-----");
         Resource.UpdateParmsData.isFirstEnterGame = true;
         PlayerPrefs.SetInt(FirstEnterGameKey, 1);
      }
   }

	// Use this for initialization
	void Start ()
   {
      Resource.ResourceManager.isDebug = isDebug;
      Screen.sleepTimeout = SleepTimeout.NeverSleep;
      if (UnityEngine.Application.platform == RuntimePlatform.Android || UnityEngine.Application.platform == RuntimePlatform.IPhonePlayer)
      {
         Screen.fullScreen = true;
         // Mobile only: schedules the resolution cap that LateUpdate applies once.
         m_turnResolution = true;
      }

      // The Load coroutine gets OnUpdateFinish as its completion callback, so module
      // initialization waits until loading has finished.
      StartCoroutine(Resource.UpdateManager.Instance.Load(OnUpdateFinish));
   }

   void OnUpdateFinish()
   {
      Debug.Log("----StartGame----");
      InitComponent();
      Dalmedex.NX.Singleton<Dalmedex.NX.ModulesLoader>.Instance.InitModules();
   }

	void OnDestroy()
	{
      UnSerialProto.Instance.StopUnSerialize();
      Dalmedex.NX.Singleton<Dalmedex.NX.ModulesLoader>.Instance.DestroyModels();
      Dalmedex.NX.Singleton<Dalmedex.NX.GameNetWork>.Instance.Clear();
   }

   void OnApplicationFocus()
	{
	}
	void OnApplicationPause()
	{
	}
	void OnApplicationQuit()
	{
      // Static flag that other code can read once quitting has begun.
      bQuitApp = true;
      UnSerialProto.Instance.StopUnSerialize();
      Dalmedex.NX.Singleton<Dalmedex.NX.ModulesLoader>.Instance.DestroyModels();
      Dalmedex.NX.Singleton<Dalmedex.NX.GameNetWork>.Instance.Clear();
   }


   // Update is called once per frame
   void Update ()
   {
      float time = Time.time;
      float deltaTime = Time.smoothDeltaTime;
      SoundManager.Instance.Update(time, deltaTime);

      // Paired with FixedUpdate: when several fixed steps fall in one frame the network update
      // runs only once, and a frame with no fixed step skips it.
      m_hasUpdate = true;
      if (Input.GetKeyDown(KeyCode.Escape))
      {
         JhSDKInterface.Instance.SDKCall("exit", null);
      }
      
   }
   
   void FixedUpdate()
   {
      if (m_hasUpdate)
      {
         m_hasUpdate = false;
         float fixedTime = Time.fixedTime;
         float fixedDeltaTime = Time.fixedDeltaTime;

         if (LuaToCsInterface.Instance.isBackToLogin)
         {
            LuaToCsInterface.Instance.OnBackToLogin();
         }

         Singleton<GameNetWork>.Instance.Update(fixedTime, fixedDeltaTime);
      }
   }
   
   void LateUpdate()
   {
      if (m_turnResolution)
      {
         m_turnResolution = false;
         int width = Screen.currentResolution.width;
         int height = Screen.currentResolution.height;
         // Caps the height at 1334 and keeps the aspect ratio; e.g. 1440x2560 gives newWidth =
         // (1440/2560)*1334 = 750.375, truncated to 750.
         if (height > 1334)
         {
            int newWidth = (int)(((float)width / (float)height) * 1334);
            Screen.SetResolution(newWidth, 1334, Screen.fullScreen);
         }
      }
   }

   private void InitComponent()
   {
      GameObject goGestureService = GameObject.Find("Gesture");
      if (null == goGestureService)
      {
         goGestureService = new GameObject();
         goGestureService.name = "Gesture";
      }
   }
}
