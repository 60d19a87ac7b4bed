// The model, icon and UI pools and LayerManager on the bundles of Bundles (ResourceTests.cs),
// after the PC start, through the frame loop.
using System;
using System.Collections.Generic;
using Dalmedex.NX;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class PoolTests
	{
		/// <summary>GetModel with and without intMaxPool, Release and reuse, SeedModel, Destroy, a
		/// missing prefab, DestroyAll keeping the live-across paths.</summary>
		[Fact]
		public void GameModelPoolLoadsReusesAndDestroys()
		{
			// Bundles.Start builds the test content and starts a run with an idle Main; the
			// returned teardown runs in the finally.
			Action stop = Bundles.Start(new List<string>(), ResourceTests.Idle);
			try
			{
				GameModelPool pool = GameModelPool.Instance;
				// Emptying the pool first makes the reference counts below start from a known
				// state.
				pool.DestroyAll();
				var items = new List<GameModelItem>();
				// Bundles holds a prefab only for fire, so the smoke callback receives null. The
				// two fire models share one bundle loader, which is counted twice.
				pool.GetModel("fire", GameModelPool.Effect, items.Add);
				pool.GetModel("fire", GameModelPool.Effect, items.Add);
				pool.GetModel("smoke", GameModelPool.Effect, items.Add);
				Assert.True(Harness.RunUntil(() => items.Count == 3));
				GameModelItem a = items.Find(i => i != null), b = items.FindLast(i => i != null);
				Assert.Single(items.FindAll(i => (object)i == null));
				Assert.Same(LayerManager.Instance.ModelRoot.transform, a.transform.parent);
				Assert.NotNull(a.GetComponent<NxEffectReset>());
				Assert.Equal(2, Bundles.Loaders()["prefabs/effect/fire"].intRefCount);

				// With intMaxPool at 2 and both fire models in use, GetModel refuses. After a's
				// Release, the same request succeeds and hands back a itself, active again.
				Assert.False(pool.GetModel("fire", GameModelPool.Effect, items.Add, 2));
				a.Release();
				Assert.True(a.freeInPool && !a.gameObject.activeSelf);
				Assert.True(pool.GetModel("fire", GameModelPool.Effect, items.Add, 2));
				Assert.Same(a, items[3]);
				Assert.True(a.gameObject.activeSelf && !a.freeInPool);

				bool seeded = false;
				// Under Other, the name effect/fire reaches the same prefabs/effect/fire bundle.
				// smoke has no prefab, so its seed reports false.
				pool.SeedModel("effect/fire", GameModelPool.Other, ok => seeded = ok);
				Assert.True(Harness.RunUntil(() => seeded));
				Assert.True(pool.HaveSeed("effect/fire", GameModelPool.Other));
				bool? seededSmoke = null;
				pool.SeedModel("smoke", GameModelPool.Effect, ok => seededSmoke = ok);
				Assert.True(Harness.RunUntil(() => seededSmoke == false));
				pool.GetModel("effect/fire", GameModelPool.Other, items.Add);
				GameModelItem seed = items[4];
				// The seeded model adds a third reference to the fire bundle; destroying b drops
				// the count back to 2.
				Assert.Equal(3, Bundles.Loaders()["prefabs/effect/fire"].intRefCount);

				b.Destroy();
				Harness.Frames(1);
				Assert.True(b == null);
				Assert.Equal(2, Bundles.Loaders()["prefabs/effect/fire"].intRefCount);

				// With key 7 listing the fire prefab path, DestroyAll(7) keeps only what that
				// entry covers. The Other seed survives, while a and the Effect seed for fire are
				// gone.
				pool.dicLiveAcross[7] = new List<string> { "Prefabs/effect/fire" };
				pool.DestroyAll(7);
				Harness.Frames(1);
				Assert.True(a == null && seed != null);
				Assert.True(pool.HaveSeed("effect/fire", GameModelPool.Other));
				Assert.False(pool.HaveSeed("fire", GameModelPool.Effect));
			}
			finally
			{
				stop();
			}
		}

		/// <summary>GetIconTexture with NxAutoTexture: one load for the same path, a new path releasing
		/// the old, a superseded load dropped, an empty path and a destroyed widget releasing.</summary>
		[Fact]
		public void IconTexturesFollowTheirWidget()
		{
			Action stop = Bundles.Start(new List<string>(), ResourceTests.Idle);
			try
			{
				IconModelPool icons = IconModelPool.Instance;
				var loaders = Bundles.Loaders();
				// Every request below targets this one widget, so each new request affects the
				// load or texture of the previous one.
				UITexture tex = new GameObject("Icon").AddComponent<UITexture>();
				var shown = new List<string>();
				string sword = IconModelPool.GetIconPath(IconModelPool.GOODS, "sword");
				// Two requests for the same path before it loads yield one callback. A third
				// request after the load is answered at once, and the bundle still holds one
				// reference.
				icons.GetIconTexture(sword, tex, t => shown.Add(t.name), true);
				icons.GetIconTexture(sword, tex, t => shown.Add(t.name));
				Assert.True(Harness.RunUntil(() => shown.Count == 1));
				// The widget takes the texture's width: Bundles writes sword as 64 by 32.
				Assert.Equal(64, tex.width);
				icons.GetIconTexture(sword, tex, t => shown.Add(t.name));
				Assert.Equal(new[] { "sword", "sword" }, shown);
				Assert.Equal(1, loaders["icon/goods/sword"].intRefCount);

				// shield comes from icon/goods/all through mergeconfig. Switching paths releases
				// sword at once, before shield has loaded.
				icons.GetIconTexture("Icon/Goods/shield", tex, t => shown.Add(t.name));
				Assert.False(loaders.ContainsKey("icon/goods/sword"));
				Assert.True(Harness.RunUntil(() => shown.Count == 3));
				// sword is requested and at once superseded by Atlas/Base, so only base is shown.
				// The two extra frames show that no late sword callback arrives and that neither
				// icon bundle stays loaded.
				icons.GetIconTexture(sword, tex, t => shown.Add(t.name));
				icons.GetIconTexture("Atlas/Base", tex, t => shown.Add(t.name));
				Assert.True(Harness.RunUntil(() => shown.Count == 4));
				Harness.Frames(2);
				Assert.Equal(new[] { "sword", "sword", "shield", "base" }, shown);
				Assert.False(loaders.ContainsKey("icon/goods/sword") || loaders.ContainsKey("icon/goods/all"));

				// An empty path clears the texture and releases the previous bundle.
				icons.GetIconTexture("", tex);
				Assert.Null(tex.mainTexture);
				Assert.False(loaders.ContainsKey("atlas/base"));
				icons.GetIconTexture(sword, tex);
				Assert.True(Harness.RunUntil(() => tex.mainTexture != null));
				// Destroying the widget's GameObject releases its icon bundle one frame later.
				UnityEngine.Object.Destroy(tex.gameObject);
				Harness.Frames(1);
				Assert.False(loaders.ContainsKey("icon/goods/sword"));
			}
			finally
			{
				stop();
			}
		}

		/// <summary>UIModelManager's AddChild, GetAssetObject, GetUIGameObject into a parent and a missing
		/// prefab; LayerManager's roots; ShaderManager.GetShader from shader/shaderobj.</summary>
		[Fact]
		public void UiModelsLayerRootsAndShaders()
		{
			var logs = new List<string>();
			Action stop = Bundles.Start(logs, ResourceTests.Idle);
			try
			{
				LayerManager layers = LayerManager.Instance;
				GameObject root = layers.UIRoot2D;
				// The UI camera hangs under UIRoot2D, and uiPool and ModelRoot are inactive, so
				// anything parented to them is hidden.
				Assert.Same(root.transform, layers.UICamera.transform.parent);
				Assert.False(layers.uiPool.activeSelf || layers.ModelRoot.activeSelf);

				UIModelManager ui = UIModelManager.Instance;
				var got = new List<GameObject>();
				// Two of the four requests name a path with no bundle. Both still call back with
				// null, so the wait counts to four, and the log names the missing path.
				ui.GetAssetObject("UIPb/Test/UITestView", (obj, parms) => got.Add((GameObject)obj));
				ui.GetUIGameObject("UIPb/Test/UITestView", (obj, parms) => got.Add(obj), layers.uiPool, true, "p");
				ui.GetAssetObject("UIPb/Test/Missing", (obj, parms) => got.Add((GameObject)obj));
				ui.GetUIGameObject("UIPb/Test/Missing", (obj, parms) => got.Add(obj));
				Assert.True(Harness.RunUntil(() => got.Count == 4));
				GameObject asset = got.Find(g => g && g.name == "UITestView"), view = got.Find(g => g && g != asset);
				Assert.Contains("obj is null ,path=UIPb/Test/Missing", logs);
				Assert.Same(layers.uiPool.transform, view.transform.parent);
				Assert.False(view.activeSelf);
				GameObject copy = ui.AddChild(root, asset);
				Assert.Same(root.transform, copy.transform.parent);
				// DestroyUIGameObject and DestroyAll remove the copy and the view after a frame.
				// After two UnLoad calls, one for each earlier request of UITestView, the asset
				// itself is gone.
				ui.DestroyUIGameObject("UIPb/Test/UITestView", copy);
				ui.DestroyAll();
				Harness.Frames(1);
				Assert.True(copy == null && view == null);
				ui.UnLoad("UIPb/Test/UITestView");
				ui.UnLoad("UIPb/Test/UITestView");
				Assert.True(asset == null);

				// GetShader finds nx_ui_gray through ShaderConfig.UIGrayPath and returns null for
				// an unknown name.
				Shader gray = ShaderManager.Instance.GetShader(ShaderConfig.UIGrayPath);
				Assert.Equal("nx_ui_gray", gray.name);
				Assert.Null(ShaderManager.Instance.GetShader("nx_none"));
			}
			finally
			{
				stop();
			}
		}
	}
}
