/*
 * Runs one full PC start from an empty run and waits for Main.lua's MainStart. It checks the
 * first-launch log, the registered proxies, the ping component and the update view's final label.
 * It then quits and starts the same install again. Engine.Quit must come before Restart, because
 * the quit triggers Lua's quit and destroy hooks and removes the Lua proxy.
 */
using System.Collections.Generic;
using Dalmedex.NX;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class StartTests
	{
		/// <summary>The PC start through ApplicationStart, the update view, the modules and Main.lua, then quit.</summary>
		[Fact]
		public void PcStartRunsMainLuaAndQuitTearsDown()
		{
			Harness.NewRun();
			Harness.Script("Main", "function MainStart() print('main started') end\n" +
				"function MainOnApplicationQuit() print('main quit') end\nfunction MainOnDetroy() print('main destroyed') end\n");
			var logs = new List<string>();
			Application.LogCallback keep = (text, trace, type) => logs.Add(text);
			Application.logMessageReceived += keep;
			try
			{
				Player.BuildScene();
				string tips = null;
				// The update view is gone before the wait ends, so its label is read on every
				// frame while the view exists.
				Assert.True(Harness.RunUntil(() =>
				{
					GameObject label = GameObject.Find("UI Root/UIUpdateView(Clone)/Bar/Label");
					if (label != null) tips = label.GetComponent<UILabel>().text;
					return logs.Contains("main started");
				}));
				// This line is logged only on the first launch of an install.
				Assert.Single(logs, "------first enter game-----");
				Assert.Contains("----StartGame----", logs);
				foreach (string name in new[] { "KeyWord", "Lua", "SDK", "ClientError", "Loading", "Record" })
				{
					Assert.NotNull(AppFacde.Instance.RetrieveProxy(name));
				}
				Assert.NotNull(GameObject.Find("Gesture").GetComponent<NetWorkPing>());
				Assert.True(Harness.RunUntil(() => GameObject.Find("UI Root/UIUpdateView(Clone)") == null));
				// This is the last label text seen before the update view closed.
				Assert.Equal("资源加载完成", tips);

				Engine.Quit();
				Assert.Contains("main quit", logs);
				Assert.Contains("main destroyed", logs);
				// After the quit, the Lua proxy is no longer registered.
				Assert.Null(AppFacde.Instance.RetrieveProxy("Lua"));

				// A second start of the same install keeps the first-launch flag.
				logs.Clear();
				Harness.Restart();
				Player.BuildScene();
				Harness.Frames(2);
				Assert.DoesNotContain("------first enter game-----", logs);
			}
			finally
			{
				Application.logMessageReceived -= keep;
				Engine.Quit();
			}
		}
	}
}
