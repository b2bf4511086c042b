/*
 * Lets the defender steer the simple boss and fire strong bombs. Move and bomb orders are armed by
 * buttons and then aimed with a mouse click, or are sent directly from keys. Each order becomes a
 * BossAbilityCommand timed two defenderDelays ahead. SpecialAbilitySAController.UseBossAbility
 * calls MoveBoss, ShootStrongBomb or SpawnStrongBomb here, and each forwards to the
 * SimpleBossController. Arming a move disarms a shot, and arming a shot disarms a move, so one
 * click never does both.
 */
using UnityEngine;
using UnityEngine.UI;

public class SimpleBossSAController : MonoBehaviour {
	
	public GameController gameController;
	
	public SimpleBossController _bossController;
	
	public SpecialAbilitySAController saController;

	public const int saCode_Move = 0;
	public const int saCode_StrongBomb = 1;
	public const int saCode_DeathRay = 2;
	public const int saCode_SpawnStrongBomb = 3;

	public SimpleBossController bossController {
		get {
			if(gameObject.activeSelf && _bossController != null) {
				return _bossController;
			} else {
				return GameObject.FindGameObjectWithTag("Boss").GetComponent<SimpleBossController>();
			}
		}
	}

	
	public bool ObjectExists() {
		return GameObject.FindGameObjectWithTag("Boss") != null;
	}

	private bool moveOnNextClick = false;

	/// <summary>
	/// Bounds for move targets. maxx and minx clamp world x; maxy and miny clamp world z.
	/// </summary>
	public float maxx, minx, maxy, miny;

	public bool shootWhenReady = false;
	/// <summary>
	/// Armed by ShootStrongBombOnNextClick. It is cleared only when a click actually sends a bomb
	/// order.
	/// </summary>
	public bool shootOnNextClick = false;

	public RectTransform shootCooldown;

	void Start() {
		gameController = GameObject.FindGameObjectWithTag("GameController").GetComponent<GameController>();
	}

	void OnEnable() {
		_bossController = GameObject.FindGameObjectWithTag("Boss").GetComponent<SimpleBossController>();
	}
	
	/// <summary>
	/// Returns early once the boss is destroyed, so neither the move check nor the cooldown bar
	/// reads the missing controller.
	/// </summary>
	void Update() {
		if(_bossController == null) {
			saController.HideLast();
			return;
		}
		CheckMove();
		CheckShootStrongBomb();
	}

	public void MoveOnNextClick() {
		moveOnNextClick = true;
		shootOnNextClick = false;
	}

	public void CheckMove() {
		// A right click always issues a move, with no arming needed. A left click moves only while
		// a move is armed.
		if((Input.GetMouseButtonDown(0) && moveOnNextClick) || Input.GetMouseButtonDown(1)) {
			if(IssueMoveOrder()) {
				moveOnNextClick = false;
			}
		}
	}

	public void KeyMoveOrder() {
		IssueMoveOrder();
	}

	public bool IssueMoveOrder() {
		// No orders are sent while the boss is temporarily invulnerable. Returning false keeps the
		// click order armed.
		if(bossController.vulnerableElement.temporaryInvulnerability) return false;

		RaycastHit hit;
		Ray ray = UnityEngine.Camera.main.ScreenPointToRay(Input.mousePosition);
		if (Physics.Raycast(ray, out hit, 2048f)) {
			Vector3 to = new Vector3(Mathf.Clamp(hit.point.x, minx, maxx), bossController.gameObject.transform.position.y, Mathf.Clamp(hit.point.z, miny, maxy));

			BossAbilityCommand eventMessage = new BossAbilityCommand();
			eventMessage.effectiveTime = gameController.clock.GetNow().AddSeconds(gameController.networkController.defenderDelay*2);
			eventMessage.bossType = GameController.BossType.SimpleBoss;
			eventMessage.position = to;
			eventMessage.saCode = saCode_Move;
			gameController.eventCore.SendEventToOthers(eventMessage);
			return true;
		}
		return false;
	}
	
	public void MoveBoss(Vector3 point, float delta) {
		bossController.MoveTo(point, delta);
	}

	public void ShootStrongBombOnNextClick() {
		moveOnNextClick = false;
		shootOnNextClick = true;
	}

	public void CheckShootStrongBomb() {
		// The bar's width is its height times the fraction of the cooldown left. For example,
		// height 20 with 3 of 6 seconds remaining gives width 10, and width 0 when the cooldown is
		// over.
		shootCooldown.sizeDelta = new Vector3(shootCooldown.sizeDelta.y*(bossController.strongbombRemainingCD/bossController.strongBombAbilityCooldown), shootCooldown.sizeDelta.y);
		if(Input.GetMouseButtonDown(0) && shootOnNextClick) {
			if(IssueShootStrongBombOrder()) {
				shootOnNextClick = false;
			}
		}
	}
	
	public void KeyShootStrongBomb() {
		IssueShootStrongBombOrder();
	}
	
	public bool IssueShootStrongBombOrder() {
		if(bossController.vulnerableElement.temporaryInvulnerability) return false;

		RaycastHit hit;
		Ray ray = UnityEngine.Camera.main.ScreenPointToRay(Input.mousePosition);
		if (Physics.Raycast(ray, out hit, 2048f)) {
			// Unlike moves, the bomb target is not clamped to the bounds. Only its height is set
			// to the boss's height.
			Vector3 to = new Vector3(hit.point.x, bossController.gameObject.transform.position.y, hit.point.z);

			// The bomb's name comes from the game controller's defenderIntSeq. It travels in the
			// message's name field, and UseBossAbility passes it back in as the seed.
			string seed = "SB-" + gameController.defenderIntSeq.ToString();
			
			BossAbilityCommand eventMessage = new BossAbilityCommand();
			eventMessage.effectiveTime = gameController.clock.GetNow().AddSeconds(gameController.networkController.defenderDelay*2);
			eventMessage.bossType = GameController.BossType.SimpleBoss;
			eventMessage.position = to;
			eventMessage.saCode = saCode_StrongBomb;
			eventMessage.name = seed;
			gameController.eventCore.SendEventToOthers(eventMessage);
			
			return true;
		}
		return false;
	}
	
	public void ShootStrongBomb(string seed, Vector3 to, float delta) {
		bossController.ShootStrongBomb(seed, to, delta);
	}
	
	/// <summary>
	/// This is reached only through UseBossAbility for saCode_SpawnStrongBomb. Nothing in this
	/// class sends that code.
	/// </summary>
	public void SpawnStrongBomb(string seed, Vector3 from, Vector3 to, float delta) {
		bossController.SpawnStrongBomb(seed, from, to, delta);
	}
}
