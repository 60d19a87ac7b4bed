/*
 * Drives the game's Lua bridge end to end through Harness. Each test starts a fresh run, registers
 * a Main script, builds the scene with Player.BuildScene and pumps frames until the script's
 * global state appears. Most tests use StartLua, whose Main defines a Run(code, ...) helper; they
 * push Lua chunks through the static Run wrapper, which calls LuaManager.LazyCall and returns the
 * chunk's results converted to C#. Lua numbers read back as plain objects arrive as doubles, so
 * the expected values are 5.0, 3.0 and so on. Every test ends in a finally that calls Engine.Quit.
 */
using System.Linq;
using Dalmedex.NX;
using LuaInterface;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class LuaTests
	{
		/// <summary>Main.lua calls the wraps registered by LuaBinder, passes a Lua function as a
		/// delegate, and LuaManager calls back into Lua.</summary>
		[Fact]
		public void MainLuaCallsWrapsAndLuaManagerCallsBack()
		{
			// Main is registered before Player.BuildScene, because the run that the scene starts
			// loads it and calls MainStart.
			Harness.NewRun();
			// MainStart records every result in the global table T so the C# side can read them
			// later. The one-argument pcall of LongAdd captures the wrap's overload error instead
			// of stopping MainStart. GetUIGameObject's callback runs only once the prefab has
			// loaded, which is why the wait below checks T.go.
			Harness.Script("Main", @"
local NX = Dalmedex.NX
local M = NX.CSToLuaInterManager
T = {}
function MainStart()
  T.md5 = M.GetMD5('abc')
  T.masked = NX.KeyWordTools.Instance:Replace('a😀b')
  T.style = tostring(NX.NxTweener.Style.PingPong)
  T.record = NX.RecordInterface.Instance:SDKCallWithReturn('getInfo')
  T.inserted = require('Inserted')
  T.ok, T.err = pcall(M.LongAdd, 1)
  NX.UIModelManager.Instance:GetUIGameObject('uipb/update/uiupdateview', function(go, parms)
    local tweener = M.AddComponent(go, 'NxTweener')
    tweener.duration = 2.5
    T.duration, T.label, T.go = tweener.duration, M.GetChildComponent(go, 'Bar/Label', 'UILabel'), go
  end)
end
function Update(deltaTime) T.frames = (T.frames or 0) + 1 end
function Sum(a, b) return a + b, a * b end
function Echo(value) T.echo = value end
function MainOnApplicationPause(paused) T.paused = paused end
");
			// Inserted is registered before the scene is built so that require('Inserted') in
			// MainStart finds it and receives the string the chunk returns.
			LuaLoader.InsertLuaScript("Inserted", System.Text.Encoding.UTF8.GetBytes("return 'inserted'"));
			try
			{
				Player.BuildScene();
				LuaTable t = null;
				// The condition both waits and captures: t is assigned inside the lambda. The wait
				// ends only once T.go is set, after the asynchronous UI callback, so every T field
				// read below is already filled.
				Assert.True(Harness.RunUntil(() => LuaManager.Instance != null && (t = LuaManager.Instance.GetTable("T")) != null && t["go"] != null));
				Assert.Equal("900150983cd24fb0d6963f7d28e17f72", t["md5"]);
				Assert.Equal("ab", t["masked"]);
				Assert.Equal("PingPong", t["style"]);
				Assert.Equal("0", t["record"]);
				Assert.Equal("inserted", t["inserted"]);
				Assert.Equal(false, t["ok"]);
				// pcall returns false plus the wrap's message, because LongAdd with one argument
				// matches none of its overloads.
				Assert.Equal("no overload for method takes '1' arguments", t["err"]);
				GameObject go = (GameObject)t["go"];
				Assert.Equal(2.5f, go.GetComponent<NxTweener>().duration);
				// The float 2.5 set from Lua is read back as a Lua number, so C# sees the double
				// 2.5 rather than 2.5f.
				Assert.Equal(2.5, t["duration"]);
				Assert.Same(go.transform.Find("Bar/Label").GetComponent<UILabel>(), t["label"]);
				// Two frames let the frame loop call the script's Update at least once, so frames
				// counts up from nil through the 'or 0' default.
				Harness.Frames(2);
				Assert.True(t.GetInt("frames") > 0);

				// LazyCall returns every result of Sum: for 2 and 3, the sum 5 and the product 6,
				// both as doubles.
				Assert.Equal(new object[] { 5.0, 6.0 }, LuaManager.Instance.LazyCall("Sum", 2, 3));
				LuaManager.Instance.CallFunction("Echo", "hi");
				Assert.Equal("hi", t["echo"]);
				// The assertion shows the pause reaching MainOnApplicationPause, which stores the
				// flag in T.paused.
				Engine.Pause(true);
				Assert.Equal(true, t["paused"]);
			}
			finally
			{
				Engine.Quit();
			}
		}

		/// <summary>Values crossing between C# and Lua: objects, Unity __eq, int64, whole numbers, byte[],
		/// enums, numbers read back as double, LuaTableExpandTools' getters.</summary>
		[Fact]
		public void ValuesConvertAsInTolua()
		{
			StartLua();
			// The Lua code below overwrites this static field; the saved array lets the finally
			// restore it for later tests.
			byte[] emptyBytes = GameNetWork.emptyBytes;
			try
			{
				var parent = new GameObject("Parent");
				var child = new GameObject("Child");
				child.transform.parent = parent.transform;
				// The chunk's varargs are the extra arguments given to Run, so ... is the parent
				// GameObject, and GetChild must return the very same Child instance.
				Assert.Same(child, Run("return Dalmedex.NX.CSToLuaInterManager.GetChild(..., 'Child')", parent)[0]);
				Assert.Equal(true, Run("return rawequal(..., Dalmedex.NX.KeyWordTools.Instance)", KeyWordTools.Instance)[0]);

				NxTweener a = parent.AddComponent<NxTweener>(), b = child.AddComponent<NxTweener>();
				// A and B are kept as Lua globals so that the next chunk can compare them after
				// their GameObjects are destroyed.
				Assert.Equal(false, Run("A, B = ... return A == B", a, b)[0]);
				Object.Destroy(parent);
				Harness.Frames(1);
				// Once parent and its child are destroyed, == reports the two tweeners equal while
				// rawequal still tells them apart. Lua equality therefore follows Unity's == for
				// destroyed objects rather than identity.
				Assert.Equal(new object[] { true, false }, Run("return A == B, rawequal(A, B)"));

				// The expected values pin down the 64-bit wraps. The max-integer sum stays exact.
				// LongEquip tells apart 9007199254740993 and 9007199254740992, which share one
				// double. The string '-9223372036854775807' minus 1 reaches long.MinValue. A whole
				// result prints without a decimal point ('4'), while 7/2 prints '3.5'.
				Assert.Equal(new object[] { true, false, long.MinValue, 4.0, "4", "3.5", "4" }, Run(@"local M = Dalmedex.NX.CSToLuaInterManager
					return M.LongAdd(math.maxinteger - 1, 1) == math.maxinteger, M.LongEquip(9007199254740993, 9007199254740992),
						M.LongSub('-9223372036854775807', 1), M.LongMul(1.5, 3), tostring(M.LongDiv(8, 2)), tostring(M.LongDiv(7, 2)),
						tostring(Dalmedex.NX.IconModelPool.CLOTH)"));

				// A Lua string assigned to a byte[] field becomes its raw bytes, including the
				// embedded zero and 255, so the length is 3.
				Assert.Equal(3.0, Run("Dalmedex.NX.GameNetWork.emptyBytes = 'a\\0\\255' return #Dalmedex.NX.GameNetWork.emptyBytes")[0]);
				Assert.Equal(new byte[] { 97, 0, 255 }, GameNetWork.emptyBytes);

				// Enum values reach C# as the enum itself; IntToEnum(2) yields the same value as
				// PingPong, and tostring gives the member name.
				Assert.Equal(new object[] { NxTweener.Style.PingPong, true, "Loop" }, Run(@"local S = Dalmedex.NX.NxTweener.Style
					return S.PingPong, S.IntToEnum(2) == S.PingPong, tostring(S.Loop)"));

				Run("T = { f = 2.9, sub = { 3 } }");
				LuaTable t = LuaManager.Instance.GetTable("T");
				// GetInt turns 2.9 into 2, GetFloat keeps 2.9, and GetString falls back to the
				// given default for a missing key.
				Assert.Equal(2, t.GetInt("f"));
				Assert.Equal(2.9f, t.GetFloat("f"));
				Assert.Equal("none", t.GetString("missing", "none"));
				Assert.Equal(3.0, t.GetTable("sub").GetValue<double>(1));
				// GetOrNewTable creates the missing field as a table inside T itself, so Lua then
				// sees T.added.x.
				t.GetOrNewTable("added").Set("x", 5);
				Assert.Equal(5.0, Run("return T.added.x")[0]);
			}
			finally
			{
				GameNetWork.emptyBytes = emptyBytes;
				Engine.Quit();
			}
		}

		/// <summary>A Lua function (with or without a self table) passed to the wraps becomes a delegate;
		/// calling it from C# runs it with converted arguments.</summary>
		[Fact]
		public void LuaFunctionsBecomeDelegates()
		{
			StartLua();
			try
			{
				// rec stores n = select('#', ...) with each call's arguments, so trailing nils
				// still count. Without n, the nil in (9, null) would be lost to the # operator.
				Run("calls = {} owner = { name = 'owner' } function rec(...) calls[#calls + 1] = { n = select('#', ...), ... } end");
				var go = new GameObject("Go");
				var button = go.AddComponent<UIButton>();
				var listener = go.AddComponent<NxActiveEventListener>();
				var net = new GameNetWork();
				// A Lua function becomes a delegate in three ways: through a wrap helper, through
				// the delegate type's constructor with a self table (owner then arrives as the
				// first argument), and by direct assignment to a delegate field.
				Run(@"local button, listener, net = ...
					Dalmedex.NX.CSToLuaInterManager.AddButtonClick(button, rec)
					listener.onDestroy = Dalmedex.NX.NxActiveEventListener.VoidDelegate(rec, owner)
					net.onSocketMessage = rec", button, listener, net);
				EventDelegate.Execute(button.onClick);
				listener.onDestroy();
				net.onSocketMessage(9, null);

				LuaTable calls = LuaManager.Instance.GetTable("calls");
				object[][] expected =
				{
					new object[0], new object[] { "owner" }, new object[] { 9.0, null },
				};
				for (int i = 0; i < expected.Length; i++)
				{
					LuaTable call = calls.GetTable(i + 1);
					// A self table is reduced to its name field so the expected array can hold a
					// plain string; the number 9 comes back as a double.
					object[] got = Enumerable.Range(1, call.GetInt("n")).Select(n => call[n] is LuaTable self ? self["name"] : call[n]).ToArray();
					Assert.Equal(expected[i], got);
				}
			}
			finally
			{
				Engine.Quit();
			}
		}

		/// <summary>Wrong calls raise Lua errors with the wrap's message that pcall catches; an error in Lua called from C# is a LuaException and the state goes on.</summary>
		[Fact]
		public void WrongCallsRaiseCatchableLuaErrors()
		{
			StartLua();
			try
			{
				// message returns pcall's error, or false when the call succeeds. The cases cover
				// too few arguments, a wrong argument type, no matching overload, a missing static
				// member, a missing instance member, a wrong type on a property set and an unknown
				// component name.
				object[] errors = Run(@"local NX, go = Dalmedex.NX, ...
					local M = NX.CSToLuaInterManager
					local function message(...) local ok, e = pcall(...) return not ok and e end
					return message(M.GetMD5), message(M.LongAdd, 1, {}), message(M.AddButtonClick, 1, 2),
						message(function() return NX.NxTweener.loop end), message(function() return NX.KeyWordTools.Instance.nothing end),
						message(function() NX.LuaToCsInterface.Instance.isBackToLogin = 1 end), message(M.GetComponent, go, 'Nope')", new GameObject("Go"));
				Assert.Equal("no overload for method takes '0' arguments", errors[0]);
				Assert.Equal("bad argument #2 (number expected, got table)", errors[1]);
				Assert.Equal("invalid arguments to method: Dalmedex.NX.CSToLuaInterManager.AddButtonClick", errors[2]);
				// Errors raised inside the chunk's closures carry the chunk name and line, so only
				// the ends are compared; 5 and 6 are the chunk lines where those closures sit.
				Assert.EndsWith(":5: attempt to index loop on a nil value", (string)errors[3]);
				Assert.EndsWith(":5: field or property nothing does not exist", (string)errors[4]);
				Assert.EndsWith(":6: bad argument #2 (boolean expected, got number)", (string)errors[5]);
				Assert.Contains("key", (string)errors[6]);

				// An error that escapes Lua surfaces in C# as LuaException, and the next call
				// still runs on the same state.
				LuaException e = Assert.Throws<LuaException>(() => Run("local t = {} t = t.x.y"));
				Assert.Contains("attempt to index a nil value", e.Message);
				Assert.Equal(new object[] { 3.0 }, Run("return 1 + 2"));
			}
			finally
			{
				Engine.Quit();
			}
		}

		/// <summary>The PC start with a Main.lua whose Run(code, ...) runs a chunk; waits until MainStart ran.</summary>
		static void StartLua()
		{
			Harness.NewRun();
			// Run compiles its first argument with load and passes the rest as the chunk's
			// varargs; MainStart sets the global started, which the wait below looks for.
			Harness.Script("Main", "function Run(code, ...) return load(code)(...) end\nfunction MainStart() started = {} end\n");
			Player.BuildScene();
			Assert.True(Harness.RunUntil(() => LuaManager.Instance != null && LuaManager.Instance.GetTable("started") != null));
		}

		/// <summary>
		/// Puts the code in front of the arguments so that Lua's Run receives (code, ...) and
		/// returns the chunk's results.
		/// </summary>
		static object[] Run(string code, params object[] args)
		{
			return LuaManager.Instance.LazyCall("Run", new object[] { code }.Concat(args).ToArray());
		}
	}
}
