// Stand-in for Unity: matchmaking, kept as one small JSON file per match in $GAME_MATCH_DIR so players on one machine meet.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text.Json;
using System.Threading;
using UnityEngine.Networking.Types;

namespace UnityEngine.Networking.Match
{
	/// <summary>
	/// Replaces Unity's online matchmaking service with one JSON record per match in a shared
	/// folder. Each public call runs on a coroutine that waits for a later frame, does its file
	/// work, and then reports through its callback; an exception's message becomes the failure
	/// text. CreateMatch writes a record in which node 1 is the host. ListMatches deletes records
	/// whose host process has exited. JoinMatch, DropConnection and DestroyMatch rewrite one record
	/// under an exclusive lock.
	/// </summary>
	public class MatchInfo
	{
		public string address = "127.0.0.1";
		public int port;
		public NetworkID networkId = NetworkID.Invalid;
		public NodeID nodeId;
		public NetworkAccessToken accessToken;
		public bool usingRelayServer;
	}

	public class MatchInfoSnapshot
	{
		public string name;
		public NetworkID networkId;
		public NodeID hostNodeId;
		public bool isPrivate;
		public int currentSize;
		public int maxSize;
	}

	/// <summary>What a match file holds. The host's process id lets a match whose host is gone be forgotten, as Unity's server does.</summary>
	class MatchRecord
	{
		public string name;
		public string password;
		public uint size;
		public bool advertise;
		public int port;
		public int hostProcess;
		public long created;
		public List<ushort> members = new List<ushort>();
	}

	/// <summary>Each call answers through its callback on a later frame than the call's.</summary>
	public class NetworkMatch : MonoBehaviour
	{
		public delegate void BasicResponseDelegate(bool success, string extendedInfo);
		public delegate void DataResponseDelegate<T>(bool success, string extendedInfo, T responseData);

		static readonly JsonSerializerOptions json = new JsonSerializerOptions { IncludeFields = true };

		static string Folder()
		{
			string dir = Environment.GetEnvironmentVariable("GAME_MATCH_DIR");
			if (string.IsNullOrEmpty(dir))
				dir = Path.Combine(Path.GetTempPath(), "game-matches");
			Directory.CreateDirectory(dir);
			return dir;
		}

		static string FileOf(NetworkID netId) { return Path.Combine(Folder(), (ulong)netId + ".json"); }

		public Coroutine CreateMatch(string matchName, uint matchSize, bool matchAdvertise, string matchPassword, string publicClientAddress, string privateClientAddress, int eloScoreForMatch, int requestDomain, DataResponseDelegate<MatchInfo> callback)
		{
			return StartCoroutine(Answer(() => {
				// A free port is found by binding port 0 on loopback and releasing it at once, so
				// nothing holds that port until the host starts serving on it.
				TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
				probe.Start();
				int port = ((IPEndPoint)probe.LocalEndpoint).Port;
				probe.Stop();
				MatchRecord match = new MatchRecord {
					name = matchName ?? "", password = matchPassword ?? "", size = matchSize, advertise = matchAdvertise, port = port,
					hostProcess = Environment.ProcessId, created = DateTime.UtcNow.Ticks
				};
				match.members.Add(1);
				NetworkID netId = (NetworkID)(ulong)System.Random.Shared.NextInt64(1, long.MaxValue);
				using (FileStream file = new FileStream(FileOf(netId), FileMode.CreateNew, FileAccess.Write))
					JsonSerializer.Serialize(file, match, json);
				return Info(netId, match, 1);
			}, callback));
		}

		public Coroutine ListMatches(int startPageNumber, int resultPageSize, string matchNameFilter, bool filterOutPrivateMatchesFromResults, int eloScoreTarget, int requestDomain, DataResponseDelegate<List<MatchInfoSnapshot>> callback)
		{
			return StartCoroutine(Answer(() => {
				List<(long created, MatchInfoSnapshot snapshot)> found = new List<(long, MatchInfoSnapshot)>();
				foreach (string path in Directory.GetFiles(Folder(), "*.json")) {
					MatchRecord match;
					ulong id;
					try {
						match = JsonSerializer.Deserialize<MatchRecord>(File.ReadAllText(path), json);
					} catch (Exception) {
						continue; // being written, or gone
					}
					if (!ulong.TryParse(Path.GetFileNameWithoutExtension(path), out id) || match == null)
						continue;
					if (!HostAlive(match)) {
						File.Delete(path);
						continue;
					}
					if (!match.advertise || !match.name.Contains(matchNameFilter ?? ""))
						continue;
					if (filterOutPrivateMatchesFromResults && match.password != "")
						continue;
					found.Add((match.created, new MatchInfoSnapshot {
						name = match.name, networkId = (NetworkID)id, hostNodeId = (NodeID)match.members.FirstOrDefault(), isPrivate = match.password != "",
						currentSize = match.members.Count, maxSize = (int)match.size
					}));
				}
				// oldest first
				return found.OrderBy(m => m.created).Select(m => m.snapshot).Skip(startPageNumber * resultPageSize).Take(resultPageSize).ToList();
			}, callback));
		}

		public Coroutine JoinMatch(NetworkID netId, string matchPassword, string publicClientAddress, string privateClientAddress, int eloScoreForClient, int requestDomain, DataResponseDelegate<MatchInfo> callback)
		{
			return StartCoroutine(Answer(() => {
				MatchInfo info = null;
				Change(netId, match => {
					if (match.password != (matchPassword ?? ""))
						throw new InvalidOperationException("Wrong password");
					if (match.members.Count >= match.size)
						throw new InvalidOperationException("Match is full");
					// Node ids count up from the highest one present: members [1, 3] give node 4,
					// so a dropped id is not reused while a higher id remains.
					ushort node = (ushort)(match.members.Max() + 1);
					match.members.Add(node);
					info = Info(netId, match, node);
				});
				return info;
			}, callback));
		}

		public Coroutine DestroyMatch(NetworkID netId, int requestDomain, BasicResponseDelegate callback)
		{
			return StartCoroutine(Answer(() => Change(netId, match => match.members.Clear()), callback));
		}

		/// <summary>Removes a member; when it is the host, the match goes.</summary>
		public Coroutine DropConnection(NetworkID netId, NodeID dropNodeId, int requestDomain, BasicResponseDelegate callback)
		{
			return StartCoroutine(Answer(() => Change(netId, match => {
				if (match.members.FirstOrDefault() == (ushort)dropNodeId)
					match.members.Clear();
				else if (!match.members.Remove((ushort)dropNodeId))
					throw new InvalidOperationException("No such node in the match");
			}), callback));
		}

		static MatchInfo Info(NetworkID netId, MatchRecord match, ushort node)
		{
			byte[] token = new byte[64];
			System.Random.Shared.NextBytes(token);
			return new MatchInfo { port = match.port, networkId = netId, nodeId = (NodeID)node, accessToken = new NetworkAccessToken(token) };
		}

		/// <summary>A host that stops serving leaves the matchmaker, which forgets its matches (NetworkServer.Shutdown tells it).</summary>
		internal static void HostStopped(int port)
		{
			foreach (string path in Directory.GetFiles(Folder(), "*.json")) {
				try {
					MatchRecord match = JsonSerializer.Deserialize<MatchRecord>(File.ReadAllText(path), json);
					if (match != null && match.hostProcess == Environment.ProcessId && match.port == port)
						File.Delete(path);
				} catch (Exception) {
					// being written, or gone
				}
			}
		}

		static bool HostAlive(MatchRecord match)
		{
			try {
				using (System.Diagnostics.Process p = System.Diagnostics.Process.GetProcessById(match.hostProcess))
					return !p.HasExited;
			} catch (ArgumentException) {
				return false; // no such process
			} catch (Exception) {
				return true;
			}
		}

		/// <summary>Reads, changes and rewrites a match file under an exclusive lock; a match left with no members is deleted.</summary>
		static void Change(NetworkID netId, Action<MatchRecord> change)
		{
			string path = FileOf(netId);
			for (int attempt = 0; ; attempt++) {
				FileStream file;
				try {
					file = new FileStream(path, FileMode.Open, FileAccess.ReadWrite, FileShare.None);
				} catch (FileNotFoundException) {
					throw new InvalidOperationException("Match not found");
				} catch (IOException) when (attempt < 100) {
					Thread.Sleep(10); // another player holds it
					continue;
				}
				bool dead, gone;
				using (file) {
					MatchRecord match = JsonSerializer.Deserialize<MatchRecord>(file, json);
					dead = gone = !HostAlive(match);
					if (!dead) {
						change(match);
						gone = match.members.Count == 0;
					}
					if (!gone) {
						file.SetLength(0);
						file.Position = 0;
						JsonSerializer.Serialize(file, match, json);
					}
				}
				if (gone)
					File.Delete(path);
				if (dead)
					throw new InvalidOperationException("Match not found");
				return;
			}
		}

		// Waits out the calling frame (a yield null started in Update would resume in that same frame).
		static IEnumerator NextFrame()
		{
			int frame = Time.frameCount;
			do
				yield return null;
			while (Time.frameCount == frame);
		}

		IEnumerator Answer<T>(Func<T> work, DataResponseDelegate<T> callback) where T : class
		{
			yield return NextFrame();
			T data = null;
			string error = null;
			try {
				data = work();
			} catch (Exception e) {
				error = e.Message;
			}
			if (callback != null)
				callback(error == null, error ?? "", data);
		}

		IEnumerator Answer(Action work, BasicResponseDelegate callback)
		{
			yield return NextFrame();
			string error = null;
			try {
				work();
			} catch (Exception e) {
				error = e.Message;
			}
			if (callback != null)
				callback(error == null, error ?? "");
		}
	}
}
