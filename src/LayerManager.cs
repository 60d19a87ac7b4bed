/*
 * Lazily builds and caches the scene roots the game draws into: an NGUI 2D UI root with its own
 * orthographic camera, a hidden UI pool, a scaled root for head sprites, a hidden model root, a
 * UI3D root and a background camera copied from the main camera. Each getter creates its object on
 * first access and returns the cached one afterwards. Four of the six roots carry
 * LiveAcrossLevels, so they survive scene loads. UICamera and enableEvent depend on UIRoot2D
 * having been read, since that getter assigns mUICamera.
 */
using UnityEngine;

public class LayerManager
{
   private static LayerManager mInstance = null;

   private static GameObject mUIRoot2D;

   private UICamera mUICamera;
   private UnityEngine.GameObject mUIRoot2DNormalLayer;

   public static LayerManager Instance
   {
      get
      {
         if (mInstance == null)
         {
            mInstance = new LayerManager();
         }

         return mInstance;
      }
   }

   public UICamera UICamera
   {
      get { return mUICamera; }
   }

   public GameObject UIRoot2D
   {
      get
      {
         if (null == mUIRoot2D)
         {
            mUIRoot2D = new GameObject("UI Root");
            mUIRoot2D.layer = LayerMask.NameToLayer("UI");
            var root = mUIRoot2D.AddComponent<UIRoot>();
            mUIRoot2D.AddComponent<LiveAcrossLevels>();
            // Constrained scaling with both fit flags keeps the 750x1334 design area inside the
            // screen on either axis.
            root.scalingStyle = UIRoot.Scaling.Constrained;
            root.manualWidth = 750;
            root.manualHeight = 1334;
            root.fitHeight = true;
            root.fitWidth = true;

            var panel = mUIRoot2D.AddComponent<UIPanel>();
            panel.depth = -1;

            var camera2d = new GameObject("Camera");
            camera2d.transform.parent = mUIRoot2D.transform;
            var camera = camera2d.AddComponent<Camera>();
            // Depth 2 with a depth-only clear draws the UI over cameras of lower depth without
            // erasing their image.
            camera.depth = 2;
            camera.clearFlags = CameraClearFlags.Depth;
            camera.orthographic = true;
            camera.orthographicSize = 1;
            camera.nearClipPlane = -10;
            camera.farClipPlane = 10;
            // The camera renders, and NGUI takes events, only on the UI layer.
            camera.cullingMask = 1 << LayerMask.NameToLayer("UI");
            camera.eventMask = camera.cullingMask;

            mUICamera = camera2d.AddComponent<UICamera>();
            mUICamera.eventType = UICamera.EventType.UI_2D;
            mUICamera.eventReceiverMask = camera.cullingMask;
            mUICamera.autoHideCursor = false;
            mUICamera.debug = false;
         }

         return mUIRoot2D;
      }
   }

   //界面池子
   public GameObject uiPool
   {
      get
      {
         if (null == mUIRoot2DNormalLayer)
         {
            // Starts inactive so UI parked under it stays hidden; copying the UI root's layer and
            // scale builds UIRoot2D first if needed.
            mUIRoot2DNormalLayer = new GameObject();
            mUIRoot2DNormalLayer.SetActive(false);
            mUIRoot2DNormalLayer.name = "UIPool";
            mUIRoot2DNormalLayer.layer = UIRoot2D.layer;
            mUIRoot2DNormalLayer.transform.localScale = UIRoot2D.transform.localScale;
         }

         return mUIRoot2DNormalLayer;
      }
   }

   private static UnityEngine.GameObject mSpriteUIRoot;

   //头像，服重名
   public GameObject SpriteUIRoot
   {
      get
      {
         if (null == mSpriteUIRoot)
         {
            mSpriteUIRoot = new GameObject();
            mSpriteUIRoot.name = "UIUserHead";

            // Uniform 0.006 scale: a widget 100 units wide spans 0.6 world units under this root.
            mSpriteUIRoot.transform.localScale = UnityEngine.Vector3.one*0.006f;
            mSpriteUIRoot.AddComponent<LiveAcrossLevels>();

            var panel = mSpriteUIRoot.AddComponent<UIPanel>();
            panel.widgetsAreStatic = false;
         }

         return mSpriteUIRoot;
      }
   }

   private static UnityEngine.GameObject mModelRoot;

   public GameObject ModelRoot
   {
      get
      {
         if (null == mModelRoot)
         {
            mModelRoot = new GameObject();
            // Starts inactive, so models parented here stay hidden.
            mModelRoot.SetActive(false);
            mModelRoot.name = "ModelRoot";
            mModelRoot.AddComponent<LiveAcrossLevels>();
         }

         return mModelRoot;
      }
   }

   private static UnityEngine.GameObject mSoundRoot;

   public GameObject SoundRoot
   {
      get
      {
         // Returns the main camera's object on every call; mSoundRoot is not used by this getter.
         return Camera.main.gameObject;
      }
   }

   private GameObject m_ui3dRoot;

   public GameObject ui3dRoot
   {
      get
      {
         if (null == m_ui3dRoot)
         {
            m_ui3dRoot = new GameObject("UI3DRoot");
            m_ui3dRoot.layer = LayerMask.NameToLayer("UI3D");
         }

         return m_ui3dRoot;
      }
   }

   private Camera m_cameraBg;

   /// <summary>
   /// Created hidden on first read with the main camera's culling mask, projection and depth. Every
   /// read re-syncs position, rotation, clip planes and field of view, so callers get the main
   /// camera's current view.
   /// </summary>
   public Camera cutCamera
   {
      get
      {
         if (null == m_cameraBg)
         {
            GameObject obj = new GameObject("BgCamera");
            obj.SetActive(false);
            obj.AddComponent<LiveAcrossLevels>();
            m_cameraBg = obj.AddComponent<Camera>();

            m_cameraBg.cullingMask = Camera.main.cullingMask;
            m_cameraBg.projectionMatrix = Camera.main.projectionMatrix;
            m_cameraBg.depth = Camera.main.depth;
         }
         m_cameraBg.transform.position = Camera.main.transform.position;
         m_cameraBg.transform.rotation = Camera.main.transform.rotation;
         m_cameraBg.nearClipPlane = Camera.main.nearClipPlane;
         m_cameraBg.farClipPlane = Camera.main.farClipPlane;
         m_cameraBg.fieldOfView = Camera.main.fieldOfView;

         return m_cameraBg;
      }
   }

   /// <summary>
   /// Switches all NGUI input sources on or off together; needs UIRoot2D to have been read first,
   /// since that is what assigns mUICamera.
   /// </summary>
   public bool enableEvent
   {
      set
      {
         Debug.Log("enableEvent==" + value);
         mUICamera.useMouse = value;
         mUICamera.useTouch = value;
         mUICamera.useKeyboard = value;
         mUICamera.useController = value;
      }
   }
}
