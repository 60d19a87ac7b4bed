// From Lua: asset bundles (stand-in format: zip archives) made at run time in a
// copy of Assets, as a new user's content would be; ResourceManager's rules; the banned-word filter.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Reflection;
using System.Text;
using Dalmedex.NX;
using Resource;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>Test content: bundles written into a copy of Assets.</summary>
	public static class Bundles
	{
		/// <summary>dir/data: the repo's Assets plus a UI prefab with dependencies, icons (one through
		/// mergeconfig), config/proxy (banned words, module config), sounds and an effect prefab.</summary>
		public static string Data(string dir)
		{
			string data = Path.Combine(dir, "data"), assets = Path.Combine(Harness.Repo, "Assets");
			foreach (string file in Directory.GetFiles(assets, "*", SearchOption.AllDirectories))
				File.Copy(file, Directory.CreateDirectory(Path.GetDirectoryName(data + file.Substring(assets.Length))).FullName + "/" + Path.GetFileName(file));
			Write(data, "Android", "AssetBundleManifest", Text("mergeconfig:\nshader/shaderobj:\nuipb/update/uiupdateview:\n" +
				"uipb/test/uitestview: atlas/common\natlas/common: atlas/base\natlas/base:\n"));
			Write(data, "uipb/test/uitestview", "uitestview.prefab", Text("UITestView\nIcon UITexture\nTitle UILabel\n"));
			Write(data, "atlas/common", "common.png", Png(8, 8));
			Write(data, "atlas/base", "base.png", Png(4, 4));
			Write(data, "icon/goods/sword", "sword.png", Png(64, 32));
			Write(data, "icon/goods/all", "axe.png", Png(16, 16), "shield.png", Png(48, 48));
			var merge = new MergeResConfigB();
			merge.dicMerge["Icon/Goods/shield"] = new MergeBundleConfigBVo { strBundle = "icon/goods/all", strAssetName = "shield" };
			Write(data, "mergeconfig", "mergeconfig.bytes", Proto(merge));
			var words = new KeyWordTreeB();
			foreach (string word in new[] { "坏人", "bad", "badman" }) words.Insert(word, words);
			var modules = new DynLoadConfigData();
			modules.dicResModules["fuben"] = new List<UpdateFileInfo> { new UpdateFileInfo("fuben/map1", "0", 10) };
			Write(data, "config/proxy", "data_chat_key_word.bytes", Proto(words), "dynmoduleres.bytes", Proto(modules));
			Write(data, "sound/effect/hit", "hit.wav", Wav(0.6));
			Write(data, "sound/bgm/town", "town.wav", Wav(0.5));
			Write(data, "sound/bgm/battle", "battle.wav", Wav(0.5));
			Write(data, "prefabs/effect/fire", "fire.prefab", Text("fire\nfire/Glow\n"));
			return data;
		}

		/// <summary>StreamingAssets/Android/BUNDLE from pairs of entry name and bytes.</summary>
		public static void Write(string data, string bundle, params object[] entries)
		{
			string path = Path.Combine(data, "StreamingAssets", "Android", bundle);
			Directory.CreateDirectory(Path.GetDirectoryName(path));
			File.Delete(path);
			using (var zip = new ZipArchive(File.Create(path), ZipArchiveMode.Create))
				for (int i = 0; i < entries.Length; i += 2)
					using (Stream s = zip.CreateEntry((string)entries[i]).Open()) s.Write((byte[])entries[i + 1], 0, ((byte[])entries[i + 1]).Length);
		}

		public static byte[] Text(string text) => Encoding.UTF8.GetBytes(text);

		public static byte[] Proto(object value)
		{
			var stream = new MemoryStream();
			ProtoBuf.Serializer.NonGeneric.Serialize(stream, value);
			return stream.ToArray();
		}

		/// <summary>A PNG signature and IHDR header of that size.</summary>
		public static byte[] Png(int w, int h) => new byte[] { 0x89, 80, 78, 71, 13, 10, 26, 10, 0, 0, 0, 13, 73, 72, 68, 82, 0, 0, (byte)(w >> 8), (byte)w, 0, 0, (byte)(h >> 8), (byte)h, 8, 6, 0, 0, 0 };

		/// <summary>A mono 16-bit 8000 Hz RIFF/WAVE file of that length.</summary>
		public static byte[] Wav(double seconds)
		{
			int size = (int)(seconds * 8000) * 2;
			var w = new BinaryWriter(new MemoryStream());
			w.Write(Text("RIFF")); w.Write(36 + size); w.Write(Text("WAVEfmt ")); w.Write(16); w.Write((short)1); w.Write((short)1);
			w.Write(8000); w.Write(16000); w.Write((short)2); w.Write((short)16); w.Write(Text("data")); w.Write(size); w.Write(new byte[size]);
			return ((MemoryStream)w.BaseStream).ToArray();
		}

		/// <summary>ResourceManager's private map of loaders, read for the counts.</summary>
		public static Dictionary<string, AssetBundleLoader> Loaders() =>
			(Dictionary<string, AssetBundleLoader>)typeof(ResourceManager).GetField("m_dicLoader", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(ResourceManager.Instance);

		/// <summary>A fresh run on this content with the PC start up to MainStart, its log kept in logs;
		/// returns the teardown.</summary>
		public static Action Start(List<string> logs, string mainLua)
		{
			string dir = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
			Harness.NewRun(Data(dir));
			KeyWordProxy.isLoadKeyWord = false;
			KeyWordTools.Instance.keyTreeB = null;
			Harness.Script("Main", mainLua);
			Application.LogCallback keep = (text, trace, type) => logs.Add(text);
			Application.logMessageReceived += keep;
			Player.BuildScene();
			Assert.True(Harness.RunUntil(() => logs.Contains("main started")));
			return () => { Application.logMessageReceived -= keep; Engine.Quit(); Directory.Delete(dir, true); };
		}
	}

	public class ResourceTests
	{
		/// <summary>From Lua: a UI prefab (UIModelManager) and an icon in its UITexture
		/// (IconModelPool) from bundles, a chat line filtered; the counts fall to zero after the unloads.</summary>
		[Fact]
		public void MainLuaLoadsUiAndIconAndFiltersChat()
		{
			var logs = new List<string>();
			Action stop = Bundles.Start(logs, @"
local UI, Icons = Dalmedex.NX.UIModelManager.Instance, Dalmedex.NX.IconModelPool.Instance
local view, tex, t = nil, nil, 0
function MainStart()
  print('main started')
  UI:GetUIGameObject('UIPb/Test/UITestView', function(go)
    view = go
    print('ui: ' .. tostring(go))
    tex = Dalmedex.NX.CSToLuaInterManager.GetChildComponent(go, 'Icon', 'UITexture')
    Icons:GetIconTexture(Dalmedex.NX.IconModelPool.GetIconPath(1, 'sword'), tex, function(texture) print('icon: ' .. tostring(texture)) end)
  end)
end
function Update(dt)
  t = t + dt
  if t > 1 and view then
    print('chat: ' .. Dalmedex.NX.KeyWordTools.Instance:Replace('你是坏…人吗😀 说b.a.d'))
    Icons:GetIconTexture('', tex)
    UI:DestroyUIGameObject(view)
    UI:UnLoad('UIPb/Test/UITestView')
    view = nil
    print('unloaded')
  end
end
");
			try
			{
				Assert.True(Harness.RunUntil(() => logs.Contains("unloaded")));
				Assert.Contains("ui: UITestView(Clone) (UnityEngine.GameObject)", logs);
				Assert.Contains("icon: sword (UnityEngine.Texture2D)", logs);
				Assert.Contains("chat: 你是*吗 说*", logs);
				Assert.Equal(new[] { "shader/shaderobj" }, Bundles.Loaders().Keys.Where(b => b != "uipb/update/uiupdateview"));
				Assert.Equal(1, Bundles.Loaders()["shader/shaderobj"].intRefCount);
			}
			finally
			{
				stop();
			}
		}

		internal const string Idle = "function MainStart() print('main started') end";

		/// <summary>Reference counts, dependencies counted and released with their bundle, mergeconfig,
		/// a missing bundle, Cache, bForce and UnloadUnusedAssets; a bundle asked for with one that depends on it.</summary>
		[Fact]
		public void CountsDependenciesCacheAndForce()
		{
			var got = new List<UnityEngine.Object>();
			Action stop = Bundles.Start(new List<string>(), Idle);
			try
			{
				ResourceManager rm = ResourceManager.Instance;
				ResourceCallback keep = (obj, parms) => got.Add(obj);
				rm.Load("Atlas/Common", keep);
				rm.Load("Icon/Goods/shield", keep);
				rm.Load("No/Such", keep);
				Assert.True(Harness.RunUntil(() => got.Count == 3));
				rm.Load("UIPb/Test/UITestView", keep);
				Assert.True(Harness.RunUntil(() => got.Count == 4));
				rm.Load("UIPb/Test/UITestView", keep);
				var loaders = Bundles.Loaders();
				Texture atlas = (Texture)got.Find(o => o && o.name == "common"), shield = (Texture)got.Find(o => o && o.name == "shield");
				Assert.Equal(new[] { null, "UITestView", "UITestView", "common", "shield" }, got.Select(o => o?.name).OrderBy(n => n, StringComparer.Ordinal));
				Assert.Same(got[3], got[4]);
				Assert.Equal(new[] { 2, 2, 2, 1 }, new[] { "uipb/test/uitestview", "atlas/common", "atlas/base", "icon/goods/all" }.Select(b => loaders[b].intRefCount));

				Assert.False(rm.Unload("UIPb/Test/UITestView"));
				Assert.True(rm.Unload("UIPb/Test/UITestView"));
				Assert.True(got[3] == null && atlas != null);
				Assert.Equal(1, loaders["atlas/base"].intRefCount);
				Assert.True(rm.Unload("Atlas/Common"));
				Assert.True(atlas == null);
				Assert.False(loaders.ContainsKey("atlas/common") || loaders.ContainsKey("atlas/base") || rm.Unload("Atlas/Common"));

				rm.Cache("Icon/Goods/shield");
				Assert.False(rm.Unload("Icon/Goods/shield"));
				rm.Load("Icon/Goods/shield", keep);
				Assert.Same(shield, got.Last());
				Assert.True(rm.Unload("Icon/Goods/shield"));

				rm.Load("Icon/Goods/sword", keep, null, false);
				Assert.True(Harness.RunUntil(() => got.Count == 7));
				Assert.False(rm.Unload("Icon/Goods/sword"));
				Assert.True(rm.Unload("Icon/Goods/sword", true, true));

				rm.Load("Icon/Goods/sword", keep);
				Assert.True(Harness.RunUntil(() => got.Count == 8));
				rm.UnloadUnusedAssets();
				Assert.False(loaders.ContainsKey("icon/goods/sword"));
				Assert.NotNull(ShaderManager.Instance.GetShader("nx_ui_gray"));
				ResourceManager.isForceUnLoad = true;
				rm.UnloadUnusedAssets();
				Assert.Null(ShaderManager.Instance.GetShader("nx_ui_gray"));
				Assert.False(ResourceManager.isForceUnLoad);

				// A bundle asked for in the frame that a bundle depending on it is asked for gets its callback too.
				rm.Load("Atlas/Common", keep);
				rm.Load("UIPb/Test/UITestView", keep);
				Assert.True(Harness.RunUntil(() => got.Count == 10, 5));
			}
			finally
			{
				stop();
			}
		}

		/// <summary>At most intLoaderLimit+1 loads at once, the rest queued (once each) and started as
		/// loads finish; UnloadUnusedAssets drops the queue and its callbacks, frees the slots and lets a stopped load start again.</summary>
		[Fact]
		public void LoaderLimitQueuesTheRest()
		{
			var got = new List<string>();
			Action stop = Bundles.Start(new List<string>(), Idle);
			try
			{
				ResourceManager rm = ResourceManager.Instance;
				ResourceManager.intLoaderLimit = 1;
				foreach (string path in new[] { "Icon/Goods/sword", "Atlas/Base", "Sound/Bgm/town", "Sound/Bgm/battle", "Sound/Bgm/town" })
					rm.Load(path, (obj, parms) => got.Add(obj.name));
				Assert.True(Harness.RunUntil(() => got.Count > 0));
				Assert.Equal(new[] { "sword", "base" }, got);
				Assert.True(Harness.RunUntil(() => got.Count == 5));
				Assert.Equal(new[] { "sword", "base", "town", "town", "battle" }, got);

				ResourceManager.intLoaderLimit = 0;
				rm.Load("Sound/Effect/hit", (obj, parms) => got.Add(obj.name));
				rm.Load("Atlas/Common", (obj, parms) => got.Add(obj.name));
				rm.UnloadUnusedAssets();
				Harness.Frames(5);
				Assert.Equal(5, got.Count);
				rm.Load("Atlas/Common", (obj, parms) => got.Add(obj.name));
				Assert.True(Harness.RunUntil(() => got.Count == 6));

				// A load that UnloadUnusedAssets stops midway starts again on the next request.
				rm.Load("Icon/Goods/sword", (obj, parms) => got.Add(obj.name), null, false);
				Assert.True(Harness.RunUntil(() => Bundles.Loaders()["icon/goods/sword"].loadState == AssetBundleLoader.LoadState.Loading));
				rm.UnloadUnusedAssets();
				rm.Load("Icon/Goods/sword", (obj, parms) => got.Add(obj.name));
				Assert.True(Harness.RunUntil(() => got.Count == 7, 5));
			}
			finally
			{
				ResourceManager.intLoaderLimit = 4;
				stop();
			}
		}

		/// <summary>KeyWordTools on the tree from config/proxy: Query only at the start, the longest
		/// word, symbols inside a word, emoji removed first; dynmoduleres gives DownModules its keys.</summary>
		[Fact]
		public void KeyWordRulesAndModuleConfig()
		{
			Action stop = Bundles.Start(new List<string>(), Idle);
			try
			{
				KeyWordTools words = KeyWordTools.Instance;
				// Both assets of config/proxy are read on the proto worker, one after the other.
				Assert.True(Harness.RunUntil(() => words.keyTreeB != null && 
					((Dictionary<string, List<UpdateFileInfo>>)typeof(ResourceManager).GetField("m_dynLoadData", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(ResourceManager.Instance)).ContainsKey("fuben")));
				// The worker stops once the queue is empty; a later request starts a new one.
				System.Threading.Thread.Sleep(200);
				object again = null;
				UnSerialProto.Instance.UnSerialize(Bundles.Proto(words.keyTreeB), typeof(KeyWordTreeB), obj => again = obj);
				Assert.True(Harness.RunUntil(() => again != null, 5));
				Assert.True(words.Query("bad guy"));
				Assert.False(words.Query("a bad guy"));
				Assert.Equal("x*x", words.Replace("xbadmanx"));
				Assert.Equal("*m", words.Replace("badm"));
				Assert.Equal("好*好", words.Replace("好b a-d好"));
				Assert.Equal("ok, *, ok", words.Replace("ok, bad, ok"));
				Assert.Equal("*人", words.Replace("坏😀人人"));
				Assert.Equal("a🚀", words.FilterEmoji("a😀🚀"));
				var answers = new List<int>();
				ResourceManager.Instance.DownModules("fuben", answers.Add);
				Assert.Equal(new[] { 1 }, answers);
			}
			finally
			{
				stop();
			}
		}
	}
}
