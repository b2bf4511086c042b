using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The object tagged "World": scrolls the level towards the ship at speed, lays terrain chunks ahead
/// and brings in the chosen bosses one after another. Distances are world units.
/// </summary>
public class WorldMover : MonoBehaviour {

	public enum State {
		Travelling,
		BossSpawned,	// the boss is on its way in; the world keeps moving until the fight
		BossFighting	// the world stands still until the boss dies
	}

	public State state;
	public float speed;
	public float distanceTraveled;
	public float distanceToBoss;
	// How far ahead of the fight the boss appears.
	public float bossSpawnDistance = 10.0f;

	public List<BasicBossData> bossesLeftToSpawn = new List<BasicBossData>();
	public List<BasicBossData> bossesKilled = new List<BasicBossData>();

	public TerrainChunkList terrain;
	public float chunkLength = 20.0f;
	public int chunksAhead = 3;

	private List<BasicBossData> chosenBosses = new List<BasicBossData>();
	private bool bossRequested;
	private bool bossFocused;
	private Queue<GameObject> chunks = new Queue<GameObject>();
	private float nextChunkAt;
	private GameController gameController;

	private GameController Controller {
		get {
			if (gameController == null) {
				gameController = GameObject.FindGameObjectWithTag("GameController").GetComponent<GameController>();
			}
			return gameController;
		}
	}

	/// <summary>
	/// 0 when the next boss has just been chosen, 1 when it is reached; 0 with no boss left.
	/// </summary>
	public float progressToBoss {
		get {
			if (bossesLeftToSpawn.Count == 0 || bossesLeftToSpawn[0].distance <= 0) {
				return 0;
			}
			return Mathf.Clamp01(1 - distanceToBoss / bossesLeftToSpawn[0].distance);
		}
	}

	void Update () {
		if (!Controller.gameRunning) {
			// A stop ends GameController's approach coroutine, so the approach starts again on resume.
			bossFocused = false;
			return;
		}

		if (state == State.BossFighting) {
			return;
		}

		// The world stands still while the clock is before the round's start (the defender's clock starts
		// defenderDelay early), so both sides' worlds stand at the same place at the same clock time.
		float step = Controller.clock.GetNow().CompareTo(new Timestamp()) < 0 ? 0 : speed * Time.deltaTime;
		transform.position -= Vector3.forward * step;
		distanceTraveled += step;
		distanceToBoss = Mathf.Max(0, distanceToBoss - step);
		LayTerrain();

		if (state == State.Travelling) {
			// The side handling collisions spawns the boss and tells the other side, whose
			// GameController.SpawnBoss (from the event) switches this mover to BossSpawned.
			if (bossesLeftToSpawn.Count > 0 && !bossRequested && distanceToBoss <= bossSpawnDistance && Controller.handleCollisions) {
				bossRequested = true;
				SpawnNextBoss();
			}
		} else if (!bossFocused) {
			bossFocused = true;
			Controller.FocusBoss(speed > 0 ? distanceToBoss / speed : 0);
		}
	}

	private void SpawnNextBoss() {
		GameController.BossType bossType = bossesLeftToSpawn[0].bossType;
		SpawnBoss evt = new SpawnBoss();
		evt.effectiveTime = Controller.clock.GetNow();
		evt.bossType = bossType;
		evt.worldRelativePosition = Controller.SpawnBoss(bossType);
		Controller.eventCore.SendEventToOthers(evt);
	}

	private void LayTerrain() {
		if (terrain == null) {
			return;
		}
		while (nextChunkAt < distanceTraveled + chunksAhead * chunkLength) {
			GameObject chunk = Instantiate(terrain.GetNextChunk(), transform);
			chunk.transform.localPosition = new Vector3(0, 0, nextChunkAt);
			chunks.Enqueue(chunk);
			nextChunkAt += chunkLength;
		}
		// A chunk goes once it is a full length behind the ship.
		while (chunks.Count > 0 && chunks.Peek().transform.localPosition.z + 2 * chunkLength < distanceTraveled) {
			Destroy(chunks.Dequeue());
		}
	}

	/// <summary>
	/// Takes the bosses by BossType value, in order, from GameController.spawnableBosses.
	/// </summary>
	public void SelectBosses(BossesList list) {
		chosenBosses.Clear();
		foreach (int bossType in list.bosses) {
			foreach (BasicBossData boss in Controller.spawnableBosses) {
				if ((int)boss.bossType == bossType) {
					chosenBosses.Add(boss);
					break;
				}
			}
		}
		RestartBosses();
	}

	/// <summary>
	/// Every spawnable boss once, in random order (single player has no defender plan).
	/// </summary>
	public BossesList GenerateRandomBossList() {
		List<BasicBossData> pool = new List<BasicBossData>(Controller.spawnableBosses);
		BossesList list = new BossesList();
		list.bosses = new int[pool.Count];
		for (int i = 0; i < list.bosses.Length; i++) {
			int pick = Mathf.RoundToInt(Random.value * (pool.Count - 1));
			list.bosses[i] = (int)pool[pick].bossType;
			pool.RemoveAt(pick);
		}
		return list;
	}

	/// <summary>
	/// Called by GameController.BossDestroyed before it checks whether any boss is left.
	/// </summary>
	public void BossDestroyed() {
		if (bossesLeftToSpawn.Count > 0) {
			bossesKilled.Add(bossesLeftToSpawn[0]);
			bossesLeftToSpawn.RemoveAt(0);
		}
		state = State.Travelling;
		bossRequested = false;
		bossFocused = false;
		distanceToBoss = bossesLeftToSpawn.Count > 0 ? bossesLeftToSpawn[0].distance : 0;
	}

	/// <summary>
	/// Back to the start of the level for a new round: the world, its terrain and whatever was left
	/// in it (bosses, turrets) go, and the chosen bosses come again.
	/// </summary>
	public void Reset() {
		transform.position += Vector3.forward * distanceTraveled;
		distanceTraveled = 0;
		foreach (VulnerableObject leftover in GetComponentsInChildren<VulnerableObject>()) {
			Destroy(leftover.gameObject);
		}
		while (chunks.Count > 0) {
			Destroy(chunks.Dequeue());
		}
		nextChunkAt = 0;
		if (terrain != null) {
			terrain.Restart();
		}
		RestartBosses();
	}

	private void RestartBosses() {
		bossesLeftToSpawn = new List<BasicBossData>(chosenBosses);
		bossesKilled = new List<BasicBossData>();
		state = State.Travelling;
		bossRequested = false;
		bossFocused = false;
		distanceToBoss = bossesLeftToSpawn.Count > 0 ? bossesLeftToSpawn[0].distance : 0;
	}
}
