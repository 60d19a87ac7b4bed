/*
 * Drives the game's native-SDK bridge, the voice-record bridge and the back-to-login restart from
 * small Main.lua scripts, and reads the results from the Unity log. Start writes PlayerPrefs,
 * installs the script, subscribes Keep and builds the scene, then waits for MainStart's 'main
 * start' line. Each test must end with Stop, which unsubscribes Keep and resets the static SDK,
 * platform and login state that the next test would otherwise inherit. Assertions mostly read
 * logs.Last() straight after the call that prints, so they depend on the bridge answering in the
 * same call.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Dalmedex.NX;
using LitJson;
using Soldevio.SDK;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class SdkTests
	{
		/// <summary>
		/// Keep fills this from every Unity log message. xUnit builds a new SdkTests for each test,
		/// so every test begins with an empty list.
		/// </summary>
		readonly List<string> logs = new List<string>();

		/// <summary>The PC start (after Harness.NewRun) with Main.lua, its logs kept; error reports would go to a closed loopback port.</summary>
		void Start(string main)
		{
			PlayerPrefs.SetString("strIp", "127.0.0.1");
			PlayerPrefs.SetInt("intPhpPort", Harness.FreePort());
			Harness.Script("Main", main);
			Application.logMessageReceived += Keep;
			// Reset comes before BuildScene so that JhSDKInterface.Instance is chosen afresh for
			// the current Engine.Platform and not reused from an earlier test.
			JhSDKInterface.Reset();
			Player.BuildScene();
			// Start returns only after MainStart has printed, so the scene and Lua are running
			// when the test body begins.
			Assert.True(Harness.RunUntil(() => logs.Any(l => l.StartsWith("main start"))));
		}

		void Keep(string text, string trace, LogType type) => logs.Add(text);

		void Stop()
		{
			Application.logMessageReceived -= Keep;
			Engine.Quit();
			// A test switches the platform to Android. Putting it back and resetting the SDK
			// instance keeps later tests on the PC bridge.
			Engine.Platform = RuntimePlatform.LinuxPlayer;
			JhSDKInterface.Reset();
			// This flag is reset with the other statics so that a following start does not inherit
			// it.
			LuaToCsInterface.Instance.isBackToLogin = false;
		}

		/// <summary>
		/// Each SDKCallback handler prints its name, a space and its argument. An empty answer
		/// therefore logs as, for example, 'LogOut ' with a trailing space. MainStart logs whether
		/// the PC keyboard height is 1.
		/// </summary>
		const string SdkMain = "SDKCallback = {}\n" +
			"for _, n in ipairs({'LoginSus', 'LogOut', 'PayBack', 'ShowExitUI'}) do SDKCallback[n] = function(s) print(n .. ' ' .. s) end end\n" +
			"function MainStart() print('main start ' .. tostring(Dalmedex.NX.KeyWordTools.Instance:GetKeyBoardHeight() == 1)) end\n";

		/// <summary>The SDK bridge on the PC answers through JhSDKCallback to SDKCallback; Escape is exit; Android without SDK; the account kept for the next start.</summary>
		[Fact]
		public void SdkCallsReachSdkCallbackInLua()
		{
			try
			{
				Harness.NewRun();
				Start(SdkMain);
				Assert.Contains("main start true", logs);
				JhSDKInterface sdk = JhSDKInterface.Instance;
				// On the PC platform the factory returns SDKInterfacePc.
				Assert.IsType<SDKInterfacePc>(sdk);

				sdk.SDKCall("login");
				string login = logs.Last();
				Assert.StartsWith("LoginSus ", login);
				// Substring(9) drops the 9-character 'LoginSus ' prefix and leaves the JSON that
				// the bridge passed to Lua.
				JsonData data = JsonMapper.ToObject(login.Substring(9));
				string uid = (string)data["uid"];
				// The uid equals the stored LoginAccId. This is what lets the Android login and
				// the login after restart return the same value.
				Assert.Equal(PlayerPrefs.GetString("LoginAccId"), uid);
				Assert.False((bool)data["isUseSDK"]);

				sdk.SDKCall("logout");
				Assert.Equal("LogOut ", logs.Last());
				sdk.SDKCall("buy", "{\"id\":1}");
				// A purchase on the PC answers within the same call, through PayBack with
				// intResult 3.
				Assert.Equal("PayBack {\"intResult\" : 3}", logs.Last());
				sdk.SDKCall("copyTextToClipboard", "copied text");
				// A copy followed by a read returns the same text.
				Assert.Equal("copied text", sdk.SDKCallWithReturn("getTextFromClipboard"));
				Assert.Equal(SystemInfo.deviceUniqueIdentifier, sdk.SDKCallWithReturn("getUUID"));
				Assert.Equal("", (string)JsonMapper.ToObject(sdk.SDKCallWithReturn("getSdkInfo"))["channel_id"]);
				// A name the bridge does not know returns an empty string.
				Assert.Equal("", sdk.SDKCallWithReturn("unknown"));

				Engine.PressKey(KeyCode.Escape);
				// Two frames let the Escape key press reach the bridge and the exit callback run.
				Harness.Frames(2);
				Assert.Contains("ShowExitUI ", logs);

				// Android without the SDK fakes the same answers and hands the rest to the activity.
				Engine.Platform = RuntimePlatform.Android;
				// Without Reset, Instance would still be the PC bridge built above.
				JhSDKInterface.Reset();
				Assert.IsType<SDKIfAndroidWithoutSdk>(JhSDKInterface.Instance);
				JhSDKInterface.Instance.SDKCall("login");
				Assert.Equal(uid, (string)JsonMapper.ToObject(logs.Last().Substring(9))["uid"]);
				JhSDKInterface.Instance.SDKCall("copyTextToClipboard", "x");
				// The call the fake does not answer itself is passed to the activity.
				// Engine.AndroidCalls records it by object and method name.
				Assert.Equal("currentActivity.copyTextToClipboard", Engine.AndroidCalls.Last());
				Engine.AndroidAnswers["getKeyboardHeight"] = "{\"height\" : 187.5}";
				// The activity's raw height of 187.5 comes back as 0.75, so GetKeyBoardHeight does
				// not return the raw value.
				Assert.Equal(0.75f, KeyWordTools.Instance.GetKeyBoardHeight());

				// The next start logs in with the stored account.
				Engine.Platform = RuntimePlatform.LinuxPlayer;
				Engine.Quit();
				logs.Clear();
				// Restart begins a new run of the same install. The unchanged uid below shows that
				// LoginAccId survived it.
				Harness.Restart();
				JhSDKInterface.Reset();
				Player.BuildScene();
				Assert.True(Harness.RunUntil(() => logs.Contains("main start true")));
				JhSDKInterface.Instance.SDKCall("login");
				Assert.Equal(uid, (string)JsonMapper.ToObject(logs.Last().Substring(9))["uid"]);
			}
			finally
			{
				// This runs even when an assertion fails, so neither the statics nor the log
				// handler leak into the next test.
				Stop();
			}
		}

		/// <summary>Old clips cleared at start; a clip written and read back from Lua; a missing clip is an upload error; RecordInterface on the PC.</summary>
		[Fact]
		public void RecordsRoundTripThroughRecordCallback()
		{
			try
			{
				string dir = Harness.NewRun();
				// The old clip is placed before the start so the test can check whether the start
				// clears the record folder.
				Directory.CreateDirectory(Path.Combine(dir, "persistent", "record"));
				File.WriteAllText(Path.Combine(dir, "persistent", "record", "old.amr"), "old");
				Start("local NX = Dalmedex.NX\nRecordCallback = {}\n" +
					"function RecordCallback.OnConvertOver(name)\n" +
					"  print('converted ' .. name .. ' ' .. tostring(NX.RecordManager.Instance:ResIsExist(name)) .. tostring(NX.RecordManager.Instance:ResIsExist('old.amr')))\n" +
					"  NX.RecordManager.Instance:MyRecordToString(name)\n  NX.RecordManager.Instance:MyRecordToString('none.amr')\nend\n" +
					"function RecordCallback.OnResToStringOver(name, bytes) print('read ' .. name .. ' ' .. tostring(bytes == 'voice\\0clip')) end\n" +
					"function RecordCallback.ErrorEvent(e) print('error ' .. e) end\n" +
					"function MainStart()\n  local ri = NX.RecordInterface.Instance\n  ri:SDKCall('startRecord')\n  ri:SDKCall('stopRecord', 'x')\n" +
					"  print('main start ' .. ri:SDKCallWithReturn('getTime') .. ri:SDKCallWithReturn('getTime', 'x'))\n" +
					"  NX.RecordManager.Instance:StringToRecordFile('voice\\0clip', 'a.amr')\nend\n");
				// getTime prints 0 both with and without an argument, which gives '00' after 'main
				// start '.
				Assert.Contains("main start 00", logs);
				// 'truefalse' means the new a.amr exists and old.amr is gone.
				Assert.Contains("converted a.amr truefalse", logs);
				Assert.Equal(new byte[] { 118, 111, 105, 99, 101, 0, 99, 108, 105, 112 }, File.ReadAllBytes(RecordManager.Instance.RecordFilePath + "a.amr"));
				// The error for a missing clip joins 'upload', the clip's WWW path and its name
				// with '|'.
				string missing = "error upload|" + RecordManager.Instance.RecordWwwPath + "none.amr|none.amr";
				// Reading a clip back finishes on later frames, so both results are awaited
				// instead of being asserted at once.
				Assert.True(Harness.RunUntil(() => logs.Contains("read a.amr true") && logs.Contains(missing)));
			}
			finally
			{
				Stop();
			}
		}

		/// <summary>BackToLogin from Lua tears down the Lua state, updates again and starts Main.lua in a new state, twice.</summary>
		[Fact]
		public void BackToLoginRestartsLuaTwice()
		{
			try
			{
				Harness.NewRun();
				Start("function MainStart() print('main start ' .. tostring(mark)); mark = true; Dalmedex.NX.LuaToCsInterface.Instance:BackToLogin() end\n" +
					"function MainOnApplicationQuit() print('main quit') end\nfunction MainOnDetroy() print('main destroyed') end\n");
				// The first instance is kept so the test can check, after the restarts, that it
				// has been destroyed.
				LuaManager first = LuaManager.Instance;
				// Each MainStart calls BackToLogin, so three starts mean two complete restarts.
				Assert.True(Harness.RunUntil(() => logs.Count(l => l == "main start nil") >= 3));
				// mark is set before each BackToLogin. Because 'true' never appears, every start
				// runs in a fresh Lua state.
				Assert.DoesNotContain("main start true", logs);
				// Up to the third start: each round quits the old state, unloads, updates and starts again.
				int third = Enumerable.Range(0, logs.Count).Where(i => logs[i] == "main start nil").ElementAt(2);
				string[] round = { "main quit", "main destroyed", "unload", "OnUpdateFinish", "main start nil" };
				Assert.Equal(new[] { "main start nil" }.Concat(round).Concat(round),
					logs.Take(third + 1).Select(l => l.Contains(" UnloadUnusedAssets:") ? "unload" : l).Where(l => l == "unload" || round.Contains(l)));
				// The manager taken after the first start must now compare equal to null, which
				// means it went away with the old Lua state.
				Assert.True(first == null);
			}
			finally
			{
				Stop();
			}
		}
	}
}
