/*
 * Exercises the UI helpers that Lua reaches through CSToLuaInterManager, together with tweens,
 * event listeners, scene scrolling, render queues, particle clipping and scene effects, all over
 * the real frame loop. Some tests do the PC start through StartWithMain, which stores its log
 * handler in keep. Others only call Harness.NewRun and build objects directly. xUnit calls Dispose
 * after every test; it unsubscribes keep and quits the engine, so each test gets a fresh scene.
 * Touch input is fed one finger per frame through Engine.SetTouches.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Dalmedex.NX;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class UiTests : IDisposable
	{
		/// <summary>
		/// Only StartWithMain sets this. If a test never calls it, Dispose removes a null handler,
		/// which does nothing.
		/// </summary>
		Application.LogCallback keep;

		public void Dispose()
		{
			Application.logMessageReceived -= keep;
			Engine.Quit();
		}

		/// <summary>
		/// MainStart builds a panel holding a button and a label, prints the results of several
		/// helpers and binds the click. It then starts a typing effect and a two-pass PingPong
		/// tween on the label, and hooks the label's active and destroy events. It moves the update
		/// view's Bar under the panel and feeds six ping values. 'built' is printed last, and
		/// StartWithMain waits for it.
		/// </summary>
		const string LuaMain = @"
local M, UI, L = Dalmedex.NX.CSToLuaInterManager, Dalmedex.NX.UIModelManager.Instance, Dalmedex.NX.NxActiveEventListener
function MainStart()
  local panel = UI:AddChild(nil); M.AddComponent(panel, 'UIPanel'); M.SetGameObjectLayer(panel, 5)
  local button = UI:AddChild(panel); M.AddComponent(button, 'UIButton')
  local labelGo = UI:AddChild(panel); local label = M.TryGetComponent(labelGo, 'UILabel')
  print('unknown', (pcall(M.AddComponent, panel, 'NoSuchComponent')))
  print('long', M.LongDivFloor(-7, 2), M.LongMax(2, 1), M.LongNoMax(2, 1))
  M.PrintType('type', 1)
  local n = 0
  M.AddButtonClick(button, function()
    n = n + 1; print('clicked ' .. n)
    if n == 1 then M.OnIntoGame() else UI:DestroyUIGameObject(labelGo) end
  end)
  local show = Dalmedex.NX.TweenLabelShow.Begin(label, 0, 'Hello'); show.fltGap = 0.02
  M.SetEventDelegate(show.onFinished, function() print('label done ' .. show.value) end)
  local tw = M.AddComponent(labelGo, 'NxTweener'); tw.style = Dalmedex.NX.NxTweener.Style.PingPong; tw.duration = 0.05; tw.loop = 2
  M.SetEventDelegate(tw.onFinished, function() print('tween done', Dalmedex.NX.NxTweener.current == tw, tw.amountPerDelta) end)
  local l = L.Get(labelGo)
  l.onActiveSelf = function(on) print('label active', on, L.current == l) end
  l.onDestroy = function() print('label destroyed') end
  UI:GetUIGameObject('uipb/update/uiupdateview', function(view)
    local bar = M.GetChild(view, 'Bar'); local lb = L.Get(bar)
    lb.onAwake = function() print('bar awake', L.current == lb) end
    M.SetGameObjectParent(bar, panel)
  end)
  for i = 1, 6 do M.UpdatePingValue(i / 10) end
  print('built')
end
";

		/// <summary>From Lua: a panel, label and button built through CSToLuaInterManager, a click binding, TweenLabelShow, NxTweener, NxActiveEventListener and the ping.</summary>
		[Fact]
		public void LuaBuildsPanelThroughHelpersAndClickRunsItsFunction()
		{
			List<string> logs = StartWithMain(LuaMain);
			// pcall returns false for an unknown component type, so the error does not end
			// MainStart.
			Assert.Contains("unknown\tfalse", logs);
			// LongDivFloor(-7, 2) floors -3.5 to -4. LongMax(2, 1) is true and LongNoMax(2, 1) is
			// false. Lua's print joins its values with tabs.
			Assert.Contains("long\t-4\ttrue\tfalse", logs);
			Assert.Contains("===type", logs);
			// PrintType logs both '===type' and '0:1'.
			Assert.Contains("0:1", logs);

			// The click runs the bound function, which removes the update view at once.
			Assert.NotNull(GameObject.Find("UI Root/UIUpdateView(Clone)"));
			// AddChild keeps the default name, so the panel and the button are both 'New Game
			// Object'.
			Player.Command("click New Game Object/New Game Object");
			Harness.Frames(1);
			Assert.Contains("clicked 1", logs);
			// The first click calls OnIntoGame, which removes the update view within the same
			// frame.
			Assert.Null(GameObject.Find("UI Root/UIUpdateView(Clone)"));

			// -20 is the rate 1/0.05 with the negative sign of the second, reversed PingPong pass.
			// 'bar awake' shows that Awake fired with current set once Bar was moved under the
			// panel.
			Assert.True(Harness.RunUntil(() => logs.Contains("label done Hello") && logs.Contains("tween done\ttrue\t-20") && logs.Contains("bar awake\ttrue")));
			// The Bar's Label now has the panel's layer, 5.
			Assert.Equal(5, GameObject.Find("New Game Object/Bar/Label").layer);
			// 0.400 equals the mean of the last five of the six values, 0.2 to 0.6.
			Assert.Contains("ping:0.400", Engine.GuiLabels);
			Player.Command("click New Game Object/New Game Object");
			Harness.Frames(1);
			// The second click destroys the label. Its listener first reports going inactive, with
			// current set, and then reports the destroy.
			Assert.Equal(new[] { "clicked 2", "label active\tfalse\ttrue", "label destroyed" }, logs.Skip(logs.IndexOf("clicked 2")).Take(3));
		}

		/// <summary>NxTweener's delay, PingPong passes with loopGap, current, ReStart and time scale; TweenLabelShow's typing.</summary>
		[Fact]
		public void TweensKeepTheirTiming()
		{
			Harness.NewRun();
			Harness.Frames(1);
			var tw = new GameObject("Tween").AddComponent<NxTweener>();
			tw.style = NxTweener.Style.PingPong;
			tw.delay = 0.1f;
			tw.duration = 0.1f;
			tw.loop = 3;
			tw.loopGap = 0.05f;
			var scaled = new GameObject("Scaled").AddComponent<NxTweener>();
			scaled.duration = 0.1f;
			scaled.ignoreTimeScale = false;
			// With a time scale of 0 the scaled tween cannot advance, yet tw and the typing effect
			// still finish, so those two run on real time.
			Time.timeScale = 0f;
			var label = new GameObject("Label").AddComponent<UILabel>();
			TweenLabelShow show = TweenLabelShow.Begin(label, 0.1f, "abcdef");
			// Typing waits a 0.1 s delay and then adds one character every 0.02 s.
			show.fltGap = 0.02f;

			float start = RealTime.time, finishedAt = -1, typedAt = -1;
			int finishes = 0, oneShots = 0;
			NxTweener during = null;
			EventDelegate.Add(tw.onFinished, () => { finishes++; finishedAt = RealTime.time; during = NxTweener.current; });
			// SetEventDelegate adds a one-shot delegate. It runs on the first finish only, which
			// the oneShots count checks after ReStart.
			CSToLuaInterManager.SetEventDelegate(tw.onFinished, () => oneShots++);
			EventDelegate.Add(show.onFinished, () => typedAt = RealTime.time);
			var signs = new List<int>();
			var texts = new List<string>();
			// Each frame records tw's direction and the label text, but only when they change.
			Assert.True(Harness.RunUntil(() =>
			{
				int sign = Math.Sign(tw.amountPerDelta);
				if (signs.Count == 0 || signs.Last() != sign) signs.Add(sign);
				if (texts.Count == 0 || texts.Last() != label.text) texts.Add(label.text);
				return finishes == 1 && typedAt >= 0;
			}));
			// The lower bound is the 0.1 s delay, plus three 0.1 s passes, plus two 0.05 s gaps,
			// which makes 0.5 s; 0.001 is subtracted for rounding. The 5 s upper limit only
			// catches a stall.
			Assert.InRange(finishedAt - start, 0.1f + 3 * 0.1f + 2 * 0.05f - 0.001f, 5f);
			// The three PingPong passes run forward, back, forward.
			Assert.Equal(new[] { 1, -1, 1 }, signs);
			Assert.Same(tw, during);
			// current is set only while onFinished is running.
			Assert.Null(NxTweener.current);
			Assert.False(tw.enabled);
			// Typing six characters takes at least 0.1 + 6 × 0.02 = 0.22 s.
			Assert.InRange(typedAt - start, 0.1f + 6 * 0.02f - 0.001f, 5f);
			Assert.Equal("abcdef", texts.Last());
			// Every recorded text extends the one before it, so the label only ever grows at its
			// end.
			Assert.True(texts.Zip(texts.Skip(1), (a, b) => b.Length > a.Length && b.StartsWith(a)).All(x => x));
			Assert.False(show.enabled);

			// A scaled tween stands still while time does; ReStart plays again, the one-shot delegate is gone.
			Assert.True(scaled.enabled);
			Time.timeScale = 1f;
			tw.ReStart();
			// ReStart plays tw a second time. The scaled tween finishes once time runs again.
			Assert.True(Harness.RunUntil(() => finishes == 2 && !scaled.enabled));
			Assert.Equal(1, oneShots);
		}

		/// <summary>NxNewBieEventListener: only the enabled key counts clicks; the intLoop-th click calls back once and puts the object back.</summary>
		[Fact]
		public void NewBieListenerCountsClicksToItsLoop()
		{
			Harness.NewRun();
			GameObject panel = new GameObject("Panel"), mask = new GameObject("Mask"), target = new GameObject("Target");
			target.transform.parent = panel.transform;
			var clicks = new List<object>();
			var enables = new List<object>();
			// The listener is registered under key 7 and step 1 and needs 3 clicks to complete.
			// Both callbacks receive the listener itself.
			NxNewBieEventListener listener = NxNewBieEventListener.RegisterNewBie(target, 7, 1, 3, clicks.Add, enables.Add);
			try
			{
				// A registered listener stays disabled until its key is enabled.
				Assert.False(listener.enabled);
				// This click comes before the key is enabled and must not count toward the three.
				Player.Command("click Panel/Target");
				// Moving Target under Mask lets the test check later that completion restores the
				// original parent.
				CSToLuaInterManager.SetGameObjectParent(target, mask);
				NxNewBieEventListener.EnableNewBie(7, true);
				Assert.Equal(new object[] { listener }, enables);
				Assert.Same(listener, NxNewBieEventListener.GetActiveListener(7, 1));
				// A second listener on the same key and step, destroyed, leaves the first registered and active.
				GameObject other = new GameObject("Other");
				other.transform.parent = panel.transform;
				NxNewBieEventListener.RegisterNewBie(other, 7, 1, 1, null, null);
				GameObject.Destroy(other);
				Harness.Frames(1);
				Assert.Same(listener, NxNewBieEventListener.GetActiveListener(7, 1));
				Player.Command("click Mask/Target");
				Player.Command("click Mask/Target");
				Assert.Empty(clicks);
				// On the enabled key, the third click reaches intLoop, calls back once and moves
				// Target back under Panel.
				Player.Command("click Mask/Target");
				Assert.Equal(new object[] { listener }, clicks);
				Assert.Same(panel.transform, target.transform.parent);
				Player.Command("click Panel/Target");
				Assert.Single(clicks);

				NxNewBieEventListener.EnableNewBie(7, false);
				// Disabling the key resets intCurrentNewbie to 0 and leaves no active listener for
				// the key.
				Assert.Equal(0, NxNewBieEventListener.intCurrentNewbie);
				Assert.Null(NxNewBieEventListener.GetActiveListener(7, 1));
			}
			finally
			{
				NxNewBieEventListener.UnRegisterNewBie(target, 7, 1);
			}
			Harness.Frames(1);
			// UnRegisterNewBie removes the component, and it is gone by the next frame.
			Assert.Null(target.GetComponent<NxNewBieEventListener>());
		}

		/// <summary>SceneScrollScript driven by touches through LayerManager's UI camera: drag, bounds, onMoved, spring, momentum.</summary>
		[Fact]
		public void SceneScrollDragsWithinBoundsSpringsAndCoasts()
		{
			Harness.NewRun();
			Harness.Frames(1);
			GameObject map = NGUITools.AddChild(LayerManager.Instance.UIRoot2D), layer = NGUITools.AddChild(map);
			var scroll = map.AddComponent<SceneScrollScript>();
			scroll.dragTrans = new[] { layer.transform };
			scroll.dragObjSpeeds = new[] { 1f };
			var moved = new List<int>();
			scroll.onMoved = moved.Add;
			// Content 1750 wide gives the dragged layer x bounds of ±500, as the assertions below
			// show.
			scroll.ResetSize(1750, 1334);
			float adjust = LayerManager.Instance.UIRoot2D.GetComponent<UIRoot>().pixelSizeAdjustment;

			Drag(100, 150, 170, 200);
			// 30 × pixelSizeAdjustment matches the final 170-to-200 step of this drag.
			Assert.Equal(30 * adjust, layer.transform.localPosition.x, 3);
			Drag(2000);
			// A drag far past the edge stops at the right bound of 500, and onMoved reports
			// PosRight.
			Assert.Equal(500f, layer.transform.localPosition.x);
			Assert.Equal(SceneScrollScript.PosRight, moved.Last());
			// A release on its own, with no move, leaves the layer where it is.
			Drag(-1);
			Harness.Frames(5);
			Assert.Equal(500f, layer.transform.localPosition.x);

			Drag(100, -1);
			// ScrollPoistion to an x far to the left springs through NxSceneSpringPosition to the
			// clamp of -500, with y and z ending at 0.
			scroll.ScrollPoistion(new Vector3(-9999, 50, 5));
			NxSceneSpringPosition spring = map.GetComponent<NxSceneSpringPosition>();
			Assert.True(Harness.RunUntil(() => !spring.enabled));
			Assert.Equal(new Vector3(-500, 0, 0), layer.transform.localPosition);
			Assert.Equal(SceneScrollScript.PosLeft, moved.Last());

			// A quick drag coasts on after the release and stops at the far bound.
			Drag(100, 150, 170, 230, -1);
			float released = layer.transform.localPosition.x;
			Assert.True(Harness.RunUntil(() => layer.transform.localPosition.x == 500f));
			// The layer was still left of centre at release and coasted across the middle to the
			// right bound.
			Assert.True(released < 0 && moved.Contains(SceneScrollScript.PosMidle));

			LayerManager.Instance.enableEvent = false;
			Drag(300, 250, 230, 100, -1);
			// With enableEvent off, the drag is ignored.
			Assert.Equal(500f, layer.transform.localPosition.x);

			// A Left pivot puts zero at the left bound; content that fits the visible area stays put.
			LayerManager.Instance.enableEvent = true;
			scroll.pivot = SceneScrollScript.Pivot.Left;
			scroll.ResetSize(1750, 1334);
			scroll.SetPosition(new Vector3(9999, 0, 0));
			// With the Left pivot the range runs from 0 to 1000, so an overshoot lands on 1000.
			Assert.Equal(1000f, layer.transform.localPosition.x);
			scroll.ResetSize(500, 1334);
			Drag(100, 150, 170, 230, -1);
			Harness.Frames(5);
			// At a width of 500 the content fits, so the drag is undone and x stays at 0.
			Assert.Equal(0f, layer.transform.localPosition.x);
		}

		/// <summary>NxSortBehavior follows its widget's draw call, NxRendererQueue sets its renderer's own materials, NxParticleClip clips to the panel; LayerManager's roots.</summary>
		[Fact]
		public void RenderQueuesAndParticleClipFollowThePanels()
		{
			StartWithMain("function MainStart() print('built') end");
			GameObject root = LayerManager.Instance.UIRoot2D;
			GameObject panelGo = NGUITools.AddChild(root);
			panelGo.AddComponent<UIPanel>();
			UITexture first = Widget(panelGo, 0), second = Widget(panelGo, 1);
			GameObject holder = NGUITools.AddChild(second.gameObject), fx = NGUITools.AddChild(holder);
			Material shared = Renderer(NGUITools.AddChild(fx), new Material((Shader)null));
			NxSortBehavior.Get(fx, holder);
			Harness.Frames(2);
			// second has the higher depth, so its draw call comes after first's.
			Assert.True(second.drawCall.renderQueue > first.drawCall.renderQueue);
			// The effect's material sits one queue above the draw call of the widget that holder
			// belongs to.
			Assert.Equal(second.drawCall.renderQueue + 1, shared.renderQueue);
			second.depth = -1;
			Harness.Frames(2);
			// Lowering second's depth moves its draw call before first's, and the effect's queue
			// follows it.
			Assert.True(second.drawCall.renderQueue < first.drawCall.renderQueue);
			Assert.Equal(second.drawCall.renderQueue + 1, shared.renderQueue);

			Material own = new Material((Shader)null);
			GameObject queued = new GameObject("Queued");
			Renderer(queued, own);
			queued.AddComponent<NxRendererQueue>().renderQueue = 3100;
			Harness.Frames(1);
			Assert.Equal(3100, queued.GetComponent<Renderer>().sharedMaterial.renderQueue);
			// NxRendererQueue writes 3100 to the renderer's own material. The material assigned
			// earlier keeps 2000.
			Assert.Equal(2000, own.renderQueue);

			GameObject clipGo = NGUITools.AddChild(root);
			clipGo.transform.localPosition = new Vector3(667, 0, 0);
			var clip = clipGo.AddComponent<UIPanel>();
			clip.clipping = UIDrawCall.Clipping.SoftClip;
			clip.baseClipRegion = new Vector4(0, 0, 200, 100);
			Texture tex = new Texture2D(4, 4);
			Material mat = new Material((Shader)null) { mainTexture = tex, renderQueue = 3005 };
			GameObject particle = NGUITools.AddChild(clipGo);
			Renderer(particle, mat);
			particle.AddComponent<ParticleSystem>();
			NxParticleClip.Set(clipGo);
			Harness.Frames(2);
			// With s = 2/1334, the panel's x of 667 gives 667 × s = 1, and the 200 × 100 region
			// spans ±100 s by ±50 s around that point.
			float s = 2f / 1334;
			Assert.Equal("nx_clip", mat.shader.name);
			Assert.Equal(3005, mat.renderQueue);
			// Only the shader is replaced; the queue of 3005 and the texture stay.
			Assert.Same(tex, mat.mainTexture);
			AssertNear(new Vector4(1 - 100 * s, -50 * s, 1 + 100 * s, 50 * s), mat.GetVector("_Area"));
			clip.clipOffset = new Vector2(100, 0);
			Harness.Frames(1);
			// A clipOffset of 100 moves the area right by 100 s, so it now runs from 1 to 1 + 200
			// s.
			AssertNear(new Vector4(1, -50 * s, 1 + 200 * s, 50 * s), mat.GetVector("_Area"));

			// The other roots: the main camera for sound, a cut camera that follows it.
			Assert.Same(Camera.main.gameObject, LayerManager.Instance.SoundRoot);
			Camera.main.transform.position = new Vector3(1, 2, 3);
			// cutCamera takes on the main camera's position.
			Assert.Equal(new Vector3(1, 2, 3), LayerManager.Instance.cutCamera.transform.position);
		}

		/// <summary>CSToLuaInterManager.RevertPosition shows the content from its pivot: here its left edge, centred.</summary>
		[Fact]
		public void RevertPositionShowsTheContentFromItsPivot()
		{
			Harness.NewRun();
			GameObject view = new GameObject("View");
			var panel = view.AddComponent<UIPanel>();
			panel.clipping = UIDrawCall.Clipping.SoftClip;
			panel.baseClipRegion = new Vector4(0, 0, 200, 100);
			var scroll = view.AddComponent<UIScrollView>();
			scroll.contentPivot = UIWidget.Pivot.Left;
			UITexture content = Widget(view, 0);
			content.width = 600;
			content.height = 300;
			// The view is dragged to the far corner first, so RevertPosition has to actually move
			// it.
			scroll.SetDragAmount(1, 1, false);
			CSToLuaInterManager.RevertPosition(scroll);
			// The 600-wide content spans -300 to 300. Showing its left edge in the 200-wide clip
			// puts the clip centre at -300 + 100 = -200, and the transform is offset by +200 to
			// match.
			Assert.Equal(new Vector2(-200, 0), panel.clipOffset);
			Assert.Equal(new Vector3(200, 0, 0), view.transform.localPosition);
		}

		/// <summary>SynchroEffect, ScrollingScript and NxEffectReset over the frame loop.</summary>
		[Fact]
		public void SceneEffectsRunEachFrame()
		{
			Harness.NewRun();
			GameObject camera = new GameObject("Main Camera") { tag = "MainCamera" };
			camera.AddComponent<Camera>();
			var background = new GameObject("Background").AddComponent<ScrollingScript>();
			background.isLinkedToCamera = true;
			var sprite = new GameObject("Sprite").AddComponent<UISprite>();
			string[] names = { "a", "b", "c", "d" };
			sprite.gameObject.AddComponent<SynchroEffect>().SetSprite(names);
			GameObject effect = new GameObject("Effect"), spin = NGUITools.AddChild(effect);
			spin.AddComponent<NcRotation>();
			effect.AddComponent<NxEffectReset>();
			Harness.Frames(5);
			// The background and the linked camera both move left by 2 units per second of
			// Time.time.
			Assert.Equal(-2 * Time.time, background.transform.position.x, 3);
			Assert.Equal(-2 * Time.time, camera.transform.position.x, 3);
			// The sprite changes name ten times a second and cycles through all four names.
			Assert.Equal(names[(int)(RealTime.time * 10 % 4)], sprite.spriteName);

			// Enabling the effect again puts its rotation back a moment later.
			spin.transform.localRotation = Quaternion.Euler(new Vector3(0, 90, 0));
			effect.SetActive(false);
			effect.SetActive(true);
			// Right after re-enabling, the rotation is still 90°. NxEffectReset restores the
			// identity rotation on a later frame.
			Assert.NotEqual(1f, spin.transform.localRotation.w);
			Assert.True(Harness.RunUntil(() => spin.transform.localRotation.w == 1f, 2));
		}

		/// <summary>
		/// This is the same PC start as SdkTests.Start, except that the handler is kept in keep for
		/// Dispose. It returns once MainStart prints 'built'.
		/// </summary>
		List<string> StartWithMain(string main)
		{
			Harness.NewRun();
			PlayerPrefs.SetString("strIp", "127.0.0.1");
			PlayerPrefs.SetInt("intPhpPort", Harness.FreePort());
			Harness.Script("Main", main);
			var logs = new List<string>();
			keep = (text, trace, type) => logs.Add(text);
			Application.logMessageReceived += keep;
			Player.BuildScene();
			Assert.True(Harness.RunUntil(() => logs.Contains("built")));
			return logs;
		}

		/// <summary>One touch (finger 0), a frame at each x: the first begins it, the others move it, -1 ends it; between calls it rests.</summary>
		static void Drag(params float[] xs)
		{
			for (int i = 0; i < xs.Length; i++)
			{
				// A negative x ends the touch. The first entry begins it and the remaining entries
				// move it.
				TouchPhase phase = xs[i] < 0 ? TouchPhase.Ended : i == 0 ? TouchPhase.Began : TouchPhase.Moved;
				// On the end frame the finger stays at the last real x, which touchX carries over
				// even between calls.
				touchX = xs[i] < 0 ? touchX : xs[i];
				Engine.SetTouches(new Touch { fingerId = 0, position = new Vector2(touchX, 300), phase = phase });
				Harness.Frames(1);
			}
			// After an end no touch remains. Otherwise a stationary touch keeps the finger down
			// until the next call.
			if (xs[xs.Length - 1] < 0) Engine.SetTouches();
			else Engine.SetTouches(new Touch { fingerId = 0, position = new Vector2(touchX, 300), phase = TouchPhase.Stationary });
		}

		static float touchX;

		static UITexture Widget(GameObject panel, int depth)
		{
			var w = NGUITools.AddChild(panel).AddComponent<UITexture>();
			w.depth = depth;
			w.mainTexture = new Texture2D(2, 2);
			return w;
		}

		static Material Renderer(GameObject go, Material material)
		{
			go.AddComponent<MeshRenderer>().sharedMaterial = material;
			return material;
		}

		static void AssertNear(Vector4 expected, Vector4 actual)
		{
			// Unity's Vector4 == allows tiny float differences, so this comparison is approximate
			// and fails with a readable message.
			Assert.True(expected == actual, "expected " + expected + " got " + actual);
		}
	}
}
