// Stand-in for Unity: UNet connections over TCP on 127.0.0.1 (frame: int32 length, int16 msgType, payload), handled on the frame loop.
using System;
using System.Buffers.Binary;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using UnityEngine.Networking.Match;
using UnityEngine.Networking.Types;

namespace UnityEngine.Networking
{
	/// <summary>Everything the sockets receive waits here; Engine.BeforeUpdate hands it to the handlers.</summary>
	static class NetLoop
	{
		internal static readonly byte[] Empty = new byte[0];
		static readonly ConcurrentQueue<Action> queue = new ConcurrentQueue<Action>();

		/// <summary>Called where networking starts; subscribing again is needed after Engine.Reset.</summary>
		internal static void Hook()
		{
			Engine.BeforeUpdate -= Pump;
			Engine.BeforeUpdate += Pump;
		}

		internal static void Post(Action action) { queue.Enqueue(action); }

		// What is posted while pumping waits for the next frame.
		static void Pump()
		{
			Action action;
			for (int n = queue.Count; n > 0 && queue.TryDequeue(out action); n--) {
				try {
					action();
				} catch (Exception e) {
					Debug.LogException(e);
				}
			}
		}

		internal static void Invoke(Dictionary<short, NetworkMessageDelegate> handlers, short msgType, NetworkConnection conn, byte[] payload)
		{
			NetworkMessageDelegate handler;
			if (handlers.TryGetValue(msgType, out handler))
				handler(new NetworkMessage { msgType = msgType, conn = conn, reader = new NetworkReader(payload) });
			else if (msgType > MsgType.Highest)
				Debug.LogError("Unknown message ID " + msgType + " connId:" + (conn == null ? -1 : conn.connectionId));
		}
	}

	/// <summary>One end of a link: a TCP socket, or (peer set) the in-process link of the host's own client.</summary>
	public class NetworkConnection
	{
		public int connectionId;
		readonly Dictionary<short, NetworkMessageDelegate> handlers;
		readonly TcpClient tcp;
		internal NetworkConnection peer;
		internal Action lost;
		volatile bool closed;

		internal NetworkConnection(int connectionId, Dictionary<short, NetworkMessageDelegate> handlers, TcpClient tcp)
		{
			this.connectionId = connectionId;
			this.handlers = handlers;
			this.tcp = tcp;
		}

		internal bool isOpen { get { return !closed; } }

		public bool Send(short msgType, MessageBase msg)
		{
			if (closed)
				return false;
			NetworkWriter writer = new NetworkWriter();
			msg.Serialize(writer);
			byte[] payload = writer.ToArray();
			if (peer != null) {
				peer.Receive(msgType, payload);
				return true;
			}
			byte[] frame = new byte[6 + payload.Length];
			BinaryPrimitives.WriteInt32LittleEndian(frame, 2 + payload.Length);
			BinaryPrimitives.WriteInt16LittleEndian(frame.AsSpan(4), msgType);
			payload.CopyTo(frame, 6);
			try {
				tcp.GetStream().Write(frame, 0, frame.Length);
				return true;
			} catch (Exception) {
				return false; // the reading thread reports the loss
			}
		}

		internal void Receive(short msgType, byte[] payload)
		{
			NetLoop.Post(() => { if (!closed) Invoke(msgType, payload); });
		}

		internal void Invoke(short msgType, byte[] payload) { NetLoop.Invoke(handlers, msgType, this, payload); }

		internal void StartReading() { new Thread(ReadLoop) { IsBackground = true }.Start(); }

		void ReadLoop()
		{
			try {
				NetworkStream stream = tcp.GetStream();
				byte[] head = new byte[4];
				while (true) {
					stream.ReadExactly(head);
					int length = BinaryPrimitives.ReadInt32LittleEndian(head);
					if (length < 2)
						break;
					byte[] body = new byte[length];
					stream.ReadExactly(body);
					Receive(BinaryPrimitives.ReadInt16LittleEndian(body), body[2..]);
				}
			} catch (Exception) {
			}
			NetLoop.Post(PeerLost);
		}

		/// <summary>The other end went away: Disconnect for this end's handlers.</summary>
		internal void PeerLost()
		{
			if (closed)
				return;
			Close();
			if (lost != null)
				lost();
			Invoke(MsgType.Disconnect, NetLoop.Empty);
		}

		/// <summary>Closed from this end: no Disconnect here; the other end gets one.</summary>
		internal void Close()
		{
			if (closed)
				return;
			closed = true;
			if (tcp != null)
				tcp.Close();
			if (peer != null)
				NetLoop.Post(peer.PeerLost);
		}
	}

	public class NetworkServer
	{
		static TcpListener listener;
		static readonly List<NetworkConnection> connections = new List<NetworkConnection>();
		internal static Dictionary<short, NetworkMessageDelegate> handlers = new Dictionary<short, NetworkMessageDelegate>();
		static int lastConnectionId;

		public static bool active { get; private set; }

		/// <summary>Listens on 127.0.0.1 at the match's port; listenPort would be the local port behind Unity's relay.</summary>
		public static bool Listen(MatchInfo matchInfo, int listenPort)
		{
			Stop();
			NetLoop.Hook();
			TcpListener l = new TcpListener(IPAddress.Loopback, matchInfo.port);
			try {
				l.Start();
			} catch (SocketException e) {
				Debug.LogError("NetworkServer cannot listen on port " + matchInfo.port + ": " + e.Message);
				return false;
			}
			listener = l;
			active = true;
			new Thread(() => Accept(l)) { IsBackground = true }.Start();
			return true;
		}

		static void Accept(TcpListener l)
		{
			while (true) {
				TcpClient tcp;
				try {
					tcp = l.AcceptTcpClient();
				} catch (Exception) {
					return; // stopped
				}
				tcp.NoDelay = true;
				NetLoop.Post(() => {
					if (listener != l) {
						tcp.Close();
						return;
					}
					NetworkConnection conn = Add(new NetworkConnection(++lastConnectionId, handlers, tcp));
					conn.StartReading();
					conn.Invoke(MsgType.Connect, NetLoop.Empty);
				});
			}
		}

		internal static NetworkConnection Add(NetworkConnection conn)
		{
			connections.Add(conn);
			conn.lost = () => connections.Remove(conn);
			return conn;
		}

		public static void RegisterHandler(short msgType, NetworkMessageDelegate handler) { handlers[msgType] = handler; }

		public static bool SendToAll(short msgType, MessageBase msg)
		{
			bool ok = true;
			foreach (NetworkConnection conn in connections.ToArray())
				ok &= conn.Send(msgType, msg);
			return ok;
		}

		/// <summary>Stops listening and closes every connection (their other ends get Disconnect); handlers are forgotten.</summary>
		public static void Shutdown()
		{
			Stop();
			handlers = new Dictionary<short, NetworkMessageDelegate>();
		}

		static void Stop()
		{
			if (listener != null) {
				NetworkMatch.HostStopped(((IPEndPoint)listener.LocalEndpoint).Port);
				listener.Stop();
			}
			listener = null;
			foreach (NetworkConnection conn in connections.ToArray())
				conn.Close();
			connections.Clear();
			active = false;
		}
	}

	public class NetworkClient
	{
		internal readonly Dictionary<short, NetworkMessageDelegate> handlers = new Dictionary<short, NetworkMessageDelegate>();
		TcpClient connecting;

		public NetworkConnection connection { get; internal set; }
		public bool isConnected { get { return connection != null && connection.isOpen; } }

		public void RegisterHandler(short msgType, NetworkMessageDelegate handler) { handlers[msgType] = handler; }

		/// <summary>Connects to 127.0.0.1 at the match's port; Connect, or Error (errorCode 6, timeout) when that fails, arrives on a later frame.</summary>
		public void Connect(MatchInfo matchInfo)
		{
			Disconnect();
			NetLoop.Hook();
			TcpClient tcp = new TcpClient { NoDelay = true };
			connecting = tcp;
			string address = matchInfo.address;
			int port = matchInfo.port;
			new Thread(() => {
				try {
					tcp.Connect(address, port);
				} catch (Exception) {
					tcp.Close();
					NetLoop.Post(() => {
						if (connecting != tcp)
							return;
						connecting = null;
						NetworkWriter writer = new NetworkWriter();
						new NetworkSystem.ErrorMessage { errorCode = 6 }.Serialize(writer);
						NetLoop.Invoke(handlers, MsgType.Error, null, writer.ToArray());
					});
					return;
				}
				NetLoop.Post(() => {
					if (connecting != tcp) {
						tcp.Close();
						return;
					}
					connecting = null;
					NetworkConnection conn = connection = new NetworkConnection(1, handlers, tcp);
					conn.StartReading();
					conn.Invoke(MsgType.Connect, NetLoop.Empty);
				});
			}) { IsBackground = true }.Start();
		}

		public bool Send(short msgType, MessageBase msg) { return connection != null && connection.Send(msgType, msg); }

		/// <summary>Closes the link; the server gets Disconnect, this client's handlers do not (as in Unity).</summary>
		public void Disconnect()
		{
			connecting = null;
			if (connection != null)
				connection.Close();
			connection = null;
		}

		public void Shutdown() { Disconnect(); }
	}

	public class ClientScene
	{
		/// <summary>The host's own client, linked to the server in process; both sides get Connect on the next frame.</summary>
		public static NetworkClient ConnectLocalServer()
		{
			NetLoop.Hook();
			NetworkClient client = new NetworkClient();
			NetworkConnection toServer = new NetworkConnection(0, client.handlers, null);
			NetworkConnection toClient = NetworkServer.Add(new NetworkConnection(0, NetworkServer.handlers, null));
			toServer.peer = toClient;
			toClient.peer = toServer;
			client.connection = toServer;
			toClient.Receive(MsgType.Connect, NetLoop.Empty);
			toServer.Receive(MsgType.Connect, NetLoop.Empty);
			return client;
		}
	}

	public class Utility
	{
		/// <summary>The token is for Unity's relay, which this stand-in does without.</summary>
		public static void SetAccessTokenForNetwork(NetworkID netId, NetworkAccessToken accessToken) { }
	}
}
