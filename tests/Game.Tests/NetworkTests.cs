using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using Dalmedex.NX;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class NetworkTests
	{
		/// <summary>A script connects the program's own GameNetWork (GameNetWork.Instance) to the stand-in game server,
		/// sends two commands and reads the echoes, delivered by ApplicationStart's frame loop; the program's quit ends the
		/// connection through GameNetWork.Clear.</summary>
		[Fact]
		public void ScriptTalksToGameServerThroughTheFrameLoop()
		{
			int port = Harness.FreePort();
			Process server = Harness.StartServer("GameServer", port.ToString());
			Harness.NewRun();
			Harness.Script("Main", "function MainStart()\n local net = Dalmedex.NX.GameNetWork.Instance\n" +
				" net.onSocketMessage = function(cmd, buffer)\n" +
				"  if cmd == 101 then\n   print('status 101 ' .. buffer:ReadString() .. ' ' .. buffer:ReadString())\n" +
				"   net:SendMessage(1)\n   net:SendMessage(2, string.pack('>s2i4i8s2', 'hello', -7, 1234567890123, string.rep('x', 80)))\n" +
				"  elseif cmd == 1 then print('echo 1')\n" +
				"  else print('echo ' .. cmd .. ' ' .. buffer:ReadString() .. ' ' .. buffer:ReadInt() .. ' ' .. buffer:ReadLong() .. ' ' .. #buffer:ReadByteArr()) end\n" +
				" end\n net:ConnectGame('127.0.0.1', " + port + ")\nend\n");
			var logs = new List<string>();
			Application.LogCallback keep = (text, trace, type) => logs.Add(text);
			Application.logMessageReceived += keep;
			try
			{
				Player.BuildScene();
				Assert.True(Harness.RunUntil(() => logs.Contains("echo 2 hello -7 1234567890123 80")));
				Assert.Equal(new[] { "status 101 game Sus", "echo 1", "echo 2 hello -7 1234567890123 80" }, logs.Where(l => l.StartsWith("status") || l.StartsWith("echo")));

				Thread receive = ReceiveThread(Singleton<GameNetWork>.Instance);
				Assert.True(receive.IsAlive);
				Engine.Quit();
				Assert.True(receive.Join(2000));
			}
			finally
			{
				Application.logMessageReceived -= keep;
				Engine.Quit();
				server.Kill();
				server.WaitForExit();
			}
		}

		/// <summary>102 for a refused connect, a send while not connected and the server closing or resetting; 103 on Disconnect and before a reconnect; 104 after 3 seconds of frames.</summary>
		[Fact]
		public void StatusMessagesFollowTheConnection()
		{
			var listener = new TcpListener(IPAddress.Loopback, 0);
			listener.Start();
			int port = ((IPEndPoint)listener.LocalEndpoint).Port;
			var full = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
			var filler = new TcpClient();
			var net = new GameNetWork();
			var got = new List<string>();
			net.onSocketMessage = (cmd, buffer) => got.Add(cmd + " " + buffer.ReadString() + " " + buffer.ReadString());
			try
			{
				net.ConnectGame("127.0.0.1", Harness.FreePort());
				Pump(net, () => got.Count == 1);
				Assert.StartsWith("102 game System.Net.Sockets.SocketException", got[0]);
				net.SendMessage(5);
				Pump(net, () => got.Count == 2);
				Assert.Equal("102 game error", got[1]);

				got.Clear();
				net.ConnectGame("127.0.0.1", port);
				Socket peer = listener.AcceptSocket();
				Pump(net, () => got.Count == 2);
				Assert.Equal(new[] { "103 game ", "101 game Sus" }, got);
				Assert.True(net.bConnected);
				Thread receive = ReceiveThread(net);
				peer.Close();
				Pump(net, () => got.Count == 3);
				Assert.Equal("102 game receive error!", got[2]);
				Assert.False(net.bConnected);
				Assert.True(receive.Join(2000));
				// A reset while the receive thread waits is reported the same way.
				got.Clear();
				net.ConnectGame("127.0.0.1", port);
				peer = listener.AcceptSocket();
				Pump(net, () => got.Count == 2);
				peer.LingerState = new LingerOption(true, 0);
				peer.Close();
				Pump(net, () => got.Count == 3);
				Assert.Equal(new[] { "103 game ", "101 game Sus", "102 game receive error!" }, got);

				got.Clear();
				net.ConnectGame("127.0.0.1", port);
				peer = listener.AcceptSocket();
				Pump(net, () => got.Count == 2);
				receive = ReceiveThread(net);
				net.Disconnect();
				Pump(net, () => got.Count == 3);
				Assert.Equal(new[] { "103 game ", "101 game Sus", "103 game " }, got);
				Assert.True(receive.Join(2000));
				peer.Close();

				// A listener whose queue is full leaves the connect pending.
				full.Bind(new IPEndPoint(IPAddress.Loopback, 0));
				full.Listen(0);
				filler.Connect((IPEndPoint)full.LocalEndPoint);
				got.Clear();
				net.ConnectGame("127.0.0.1", ((IPEndPoint)full.LocalEndPoint).Port);
				net.Update(0, 2f);
				net.Update(0, 1f);
				Assert.Equal(new[] { "103 game " }, got);
				net.Update(0, 0f);
				// Closing the pending socket may also end its connect callback with a 102.
				Assert.Contains("104 game Timeout", got);
			}
			finally
			{
				net.Disconnect();
				filler.Close();
				full.Close();
				listener.Stop();
			}
		}

		/// <summary>Frames split over reads or packed into one are each delivered once; zip=1 bodies are inflated, zip=0 bodies passed as they are.</summary>
		[Fact]
		public void SplitAndPackedFramesAreDeliveredOnceAndZippedBodiesInflated()
		{
			var listener = new TcpListener(IPAddress.Loopback, 0);
			listener.Start();
			var net = new GameNetWork();
			var got = new List<string>();
			net.onSocketMessage = (cmd, buffer) =>
			{
				switch (cmd)
				{
					case 10: got.Add("10 " + buffer.ReadString() + " " + buffer.ReadInt()); break;
					case 11: got.Add("11 " + buffer.ReadString().Length + " " + buffer.ReadLong()); break;
					case 12: got.Add("12 " + string.Join(",", buffer.ReadByteArr().Distinct()) + " " + buffer.ReadBoolean()); break;
					default: got.Add(cmd.ToString()); break;
				}
			};
			try
			{
				net.ConnectGame("127.0.0.1", ((IPEndPoint)listener.LocalEndpoint).Port);
				Socket peer = listener.AcceptSocket();
				Pump(net, () => got.Count == 1);
				var writer = new ByteWriter();
				writer.WriteString("first");
				writer.WriteInt(-1);
				byte[] first = Frame(10, writer.ToArray(), false);
				writer.WriteString(new string('z', 3000));
				writer.WriteLong(-5);
				byte[] zipped = Frame(11, Harness.Zlib(writer.ToArray()), true);
				writer.WriteByteArr(Enumerable.Repeat((byte)7, 80).ToArray());
				writer.WriteBoolean(true);
				byte[] plain = Frame(12, writer.ToArray(), false);
				byte[] stream = first.Concat(zipped).Concat(plain).Concat(Frame(13, new byte[0], false)).ToArray();

				// A part of a header, then the rest of frame 10 with all of 11 and half of 12, then the rest.
				int[] cuts = { 0, 3, first.Length + zipped.Length + plain.Length / 2, stream.Length };
				int[] counts = { 1, 3, 5 };
				var seen = new List<int>();
				for (int i = 1; i < cuts.Length; i++)
				{
					peer.Send(stream, cuts[i - 1], cuts[i] - cuts[i - 1], SocketFlags.None);
					Pump(net, () => got.Count >= counts[i - 1]);
					// A little longer, so a frame delivered twice would show.
					Pump(net, () => false, 0.2);
					seen.Add(got.Count);
				}
				Assert.Equal(counts, seen);
				Assert.Equal(new[] { "101", "10 first -1", "11 3000 -5", "12 7 True", "13" }, got);
				// The client disconnects first: the peer closing at the same time would race it.
				net.Disconnect();
				peer.Close();
			}
			finally
			{
				net.Disconnect();
				listener.Stop();
			}
		}

		/// <summary>ByteBufferHelper writes public fields in order and reads them back into the game's classes by name.</summary>
		[Fact]
		public void ByteBufferHelperRoundTripsProtocolClasses()
		{
			var writer = new ByteWriter();
			ByteBufferHelper.ObjToBuffer(writer, new Resource.UpdateFileInfo("lua/Main", null, -3000000000L, 2));
			// The game's assembly has no protocol class with arrays; SynchroEffect's string[] takes that path (a null element is read back empty).
			ByteBufferHelper.ObjToBuffer(writer, new SynchroEffect { spriteName = new[] { "a", "", null, "图标" }, v = 7 });
			var reader = new ByteReader(writer.ToArray());

			var file = (Resource.UpdateFileInfo)ByteBufferHelper.BufferToObj(reader, "Resource.UpdateFileInfo");
			var effect = (SynchroEffect)ByteBufferHelper.BufferToObj(reader, "SynchroEffect");
			Assert.Equal(new object[] { "lua/Main", "", -3000000000L, 2 }, new object[] { file.name, file.md5, file.size, file.location });
			Assert.Equal(new[] { "a", "", "", "图标" }, effect.spriteName);
			Assert.Equal(7, effect.v);
			Assert.True(reader.isReadEnd);
			Assert.Null(ByteBufferHelper.BufferToObj(reader, "NoSuchProto"));
		}

		static void Pump(GameNetWork net, Func<bool> done, double seconds = 10)
		{
			Stopwatch watch = Stopwatch.StartNew();
			while (!done() && watch.Elapsed.TotalSeconds < seconds)
			{
				net.Update(0, 0.01f);
				Thread.Sleep(5);
			}
		}

		static Thread ReceiveThread(GameNetWork net)
		{
			const BindingFlags flags = BindingFlags.NonPublic | BindingFlags.Instance;
			object stream = typeof(TcpSocketClient).GetField("m_receiveStream", flags).GetValue(net.gameSocket);
			return (Thread)typeof(SocketReceiveStream).GetField("m_receiveThread", flags).GetValue(stream);
		}

		/// <summary>A frame in the client's receive format: [int length incl. 7-byte header][ushort cmd][byte zip][body].</summary>
		static byte[] Frame(ushort cmd, byte[] body, bool zip)
		{
			int total = body.Length + 7;
			return new[] { (byte)(total >> 24), (byte)(total >> 16), (byte)(total >> 8), (byte)total, (byte)(cmd >> 8), (byte)cmd, (byte)(zip ? 1 : 0) }.Concat(body).ToArray();
		}

	}
}
