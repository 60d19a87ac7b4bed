public partial class DelegateFactory {
	/// <summary>
	/// Every field in this class is private and static, so each holds one delegate shared by all
	/// users of the class rather than one per instance, and each starts as null until something
	/// assigns it.
	/// </summary>
	private static System.Action systemAction;
	private static UnityEngine.Events.UnityAction unityAction;
	/// <summary>
	/// These are generic System delegates closed over int. The same trio of predicate, action and
	/// comparison appears again below for string and for float.
	/// </summary>
	private static System.Predicate<int> predicateInt;
	private static System.Action<int> actionInt;
	private static System.Comparison<int> comparisonInt;
	private static System.Func<int, int> funcIntInt;
	/// <summary>
	/// These delegate types are declared in the Dalmedex.NX namespace and Spine.Unity. Their
	/// parameter and return types come from those declarations, not from this class.
	/// </summary>
	private static Dalmedex.NX.OnLuaSocketMessage onLuaSocketMessage;
	private static Dalmedex.NX.TextureLoadedCall textureLoadedCall;
	private static Dalmedex.NX.HttpCallback httpCallback;
	private static Spine.Unity.UpdateBonesDelegate updateBonesDelegate;
	/// <summary>
	/// These are callback delegate types nested in the UnityEngine Camera, Application and
	/// AudioClip classes.
	/// </summary>
	private static UnityEngine.Camera.CameraCallback cameraCallback;
	private static UIPopupList.LegacyEvent popupListLegacyEvent;
	private static UnityEngine.Application.LowMemoryCallback lowMemoryCallback;
	private static UnityEngine.Application.AdvertisingIdentifierCallback advertisingIdentifierCallback;
	/// <summary>
	/// Application.LogCallback receives the log message, its stack trace and its LogType.
	/// </summary>
	private static UnityEngine.Application.LogCallback logCallback;
	/// <summary>
	/// AudioClip.Create takes these two callbacks for streamed clips. PCMReaderCallback fills a
	/// float array with samples, and PCMSetPositionCallback receives the new sample position.
	/// </summary>
	private static UnityEngine.AudioClip.PCMReaderCallback pcmReaderCallback;
	private static UnityEngine.AudioClip.PCMSetPositionCallback pcmSetPositionCallback;
	private static System.Predicate<string> predicateString;
	private static System.Action<string> actionString;
	private static System.Comparison<string> comparisonString;
	private static System.Predicate<float> predicateFloat;
	private static System.Action<float> actionFloat;
	private static System.Comparison<float> comparisonFloat;
	/// <summary>
	/// These are delegates nested in UICamera: input hooks such as key state, axis, mouse and
	/// touch, followed by event delegates with void, bool, float, vector, object, key code and move
	/// argument shapes.
	/// </summary>
	private static UICamera.GetKeyStateFunc cameraGetKeyStateFunc;
	private static UICamera.GetAxisFunc cameraGetAxisFunc;
	private static UICamera.GetAnyKeyFunc cameraGetAnyKeyFunc;
	private static UICamera.GetMouseDelegate cameraGetMouseDelegate;
	private static UICamera.GetTouchDelegate cameraGetTouchDelegate;
	private static UICamera.RemoveTouchDelegate cameraRemoveTouchDelegate;
	private static UICamera.OnScreenResize cameraOnScreenResize;
	private static UICamera.OnCustomInput cameraOnCustomInput;
	private static UICamera.OnSchemeChange cameraOnSchemeChange;
	private static UICamera.VoidDelegate cameraVoidDelegate;
	private static UICamera.BoolDelegate cameraBoolDelegate;
	private static UICamera.FloatDelegate cameraFloatDelegate;
	private static UICamera.VectorDelegate cameraVectorDelegate;
	private static UICamera.ObjectDelegate cameraObjectDelegate;
	private static UICamera.KeyCodeDelegate cameraKeyCodeDelegate;
	private static UICamera.MoveDelegate cameraMoveDelegate;
	private static UICamera.GetTouchCountCallback cameraGetTouchCountCallback;
	private static UICamera.GetTouchCallback cameraGetTouchCallback;
	/// <summary>
	/// These are delegates nested in UIWidget, UIDrawCall, EventDelegate, NxScrollPageEvent,
	/// UIProgressBar and UIPanel.
	/// </summary>
	private static UIWidget.OnDimensionsChanged widgetOnDimensionsChanged;
	private static UIWidget.OnPostFillCallback widgetOnPostFillCallback;
	private static UIDrawCall.OnRenderCallback drawCallOnRenderCallback;
	private static UIWidget.HitCheck widgetHitCheck;
	private static EventDelegate.Callback eventDelegateCallback;
	private static NxScrollPageEvent.VoidDelegate scrollPageVoidDelegate;
	private static NxScrollPageEvent.BoolDelegate scrollPageBoolDelegate;
	private static UIProgressBar.OnDragFinished progressBarOnDragFinished;
	private static UIPanel.OnGeometryUpdated panelOnGeometryUpdated;
	private static UIPanel.OnClippingMoved panelOnClippingMoved;
	private static UIPanel.OnCreateMaterial panelOnCreateMaterial;
	private static UIDrawCall.OnCreateDrawCall drawCallOnCreateDrawCall;
	private static UILabel.ModifierFunc labelModifierFunc;
	private static UIGrid.OnReposition gridOnReposition;
	/// <summary>
	/// A Comparison&lt;Transform&gt; orders two Transforms by returning a negative, zero or
	/// positive int.
	/// </summary>
	private static System.Comparison<UnityEngine.Transform> comparisonTransform;
	private static UITable.OnReposition tableOnReposition;
	private static UIInput.OnValidate inputOnValidate;
	private static UIScrollView.OnDragNotification scrollViewOnDragNotification;
	/// <summary>
	/// These delegate shapes repeat the UICamera ones above, yet each declaring type needs its own
	/// field. Delegate types with equal signatures are still distinct types and do not convert to
	/// one another.
	/// </summary>
	private static UIEventListener.VoidDelegate listenerVoidDelegate;
	private static UIEventListener.BoolDelegate listenerBoolDelegate;
	private static UIEventListener.FloatDelegate listenerFloatDelegate;
	private static UIEventListener.VectorDelegate listenerVectorDelegate;
	private static UIEventListener.ObjectDelegate listenerObjectDelegate;
	private static UIEventListener.KeyCodeDelegate listenerKeyCodeDelegate;
	private static SpringPanel.OnFinished springPanelOnFinished;
	private static UICenterOnChild.OnCenterCallback centerOnChildOnCenterCallback;
	private static UIWrapContent.OnInitializeItem wrapContentOnInitializeItem;
	private static UIToggle.Validate toggleValidate;
	private static Localization.LoadFunction localizationLoadFunction;
	private static Localization.OnLocalizeNotification localizationOnLocalizeNotification;
	/// <summary>
	/// These are delegates nested in Resource, Resource.AssetBundleLoader, UIModelManager,
	/// GameModelPool, SceneScrollScript and NxActiveEventListener.
	/// </summary>
	private static Resource.ResourceCallback resourceCallback;
	private static Resource.AssetBundleLoader.OnLoaderLoaded assetBundleLoaderOnLoaderLoaded;
	private static Dalmedex.NX.UIModelManager.LoadUIFinish modelManagerLoadUIFinish;
	private static GameModelPool.GetSeedFinish modelPoolGetSeedFinish;
	private static GameModelPool.GetModeFinish modelPoolGetModeFinish;
	private static SceneScrollScript.OnMoved sceneScrollOnMoved;
	private static Dalmedex.NX.NxActiveEventListener.VoidDelegate activeListenerVoidDelegate;
	private static Dalmedex.NX.NxActiveEventListener.BoolDelegate activeListenerBoolDelegate;
	/// <summary>
	/// System.AsyncCallback takes an IAsyncResult, which is the shape used by Begin/End
	/// asynchronous method pairs.
	/// </summary>
	private static System.AsyncCallback asyncCallback;
	/// <summary>
	/// These are Spine runtime delegates. TrackEntryDelegate and TrackEntryEventDelegate are the
	/// handler types of the track-entry events on AnimationState.
	/// </summary>
	private static Spine.Unity.SkeletonRenderer.SkeletonRendererDelegate skeletonRendererDelegate;
	private static Spine.Unity.MeshGeneratorDelegate meshGeneratorDelegate;
	private static Spine.Unity.SkeletonRenderer.InstructionDelegate skeletonInstructionDelegate;
	private static Spine.AnimationState.TrackEntryDelegate trackEntryDelegate;
	private static Spine.AnimationState.TrackEntryEventDelegate trackEntryEventDelegate;

	/// <summary>
	/// This public parameterless constructor has an empty body. Since all state here is static,
	/// creating an instance adds none.
	/// </summary>
	public DelegateFactory() {
	}

	/// <summary>
	/// Init takes no arguments and forwards straight to Register, so every call to Init makes
	/// exactly one call to Register.
	/// </summary>
	public static void Init() {
		Register();
	}
}
