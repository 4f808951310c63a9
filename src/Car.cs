/*
 * Drives a car along a network of turn points and lets the player tap it for a coin or bux reward.
 * Each car casts a ray along its backward axis, which is its direction of travel, to find the
 * nearest CarPoint; a static cache shared by all cars stores the answer for each last point and
 * heading. On reaching that point the car snaps to it, turns to the point's direction and searches
 * again. A coin can appear at start or on any frame and enlarges the collider so taps hit the car;
 * HandleTouch pays the reward and shrinks the collider again.
 */
using UnityEngine;
using System.Collections.Generic;

public class Car : MonoBehaviour
{
	/// <summary>
	/// Shared by all cars; CheckPoints fills it once and resets the route cache at the same time.
	/// </summary>
	public static GameObject[] turnPoints;
	public GameObject lastTurnPoint;
	public GameObject nextTurnPoint;
	GameObject coin;
	static Object coinFab;
	static Object buxFab;
	public BoxCollider box;
	Vector3 normBoxSize;
	Vector3 coinBoxSize;
	float baseSpeed = 0.4f;
	public float speed = 0.4f;
	int baseCoinChance = 900;
	/// <summary>
	/// Maps the last point's name plus the heading to the next point, so each junction and
	/// direction is raycast once for all cars.
	/// </summary>
	public static Dictionary<string, GameObject> nextPointCache;

	public bool HasCoin()
	{
		return coin != null;
	}

	public static void CheckPoints()
	{
		if (turnPoints == null || turnPoints.Length == 0)
		{
			turnPoints = GameObject.FindGameObjectsWithTag("carpoint");
			nextPointCache = new Dictionary<string, GameObject>();
		}
	}

	void Start()
	{
		CheckPoints();

		box = gameObject.GetComponentInChildren<BoxCollider>();
		box.isTrigger = false;
		// The coin box is three times a box that is twice as wide and six times as tall as the
		// original, so a 1×1×1 box becomes 6×18×6. Without a coin, the box is collapsed to zero
		// size.
		normBoxSize = new Vector3(box.size.x * 2, box.size.y * 6, box.size.z * 2);
		coinBoxSize = normBoxSize * 3;
		normBoxSize = new Vector3(0, 0, 0);
		box.size = normBoxSize;

		// A coin appears at start when the random value is a multiple of 9.
		if (RXRandom.Int() % 9 == 0)
		{
			SpawnCoin();
		}
	}

	public void CastNextTurnPoint()
	{
		CheckPoints();
		string lastTurnPointName = lastTurnPoint.name.Replace("carpoint", "");
		// Each forward component is truncated toward zero, so only axis-aligned headings give
		// nonzero digits: last point "carpoint12" with heading (0,0,-1) gives the key "1200-1".
		string curFwdDirName = ((int)gameObject.transform.forward.x).ToString() + ((int)gameObject.transform.forward.y).ToString() + ((int)gameObject.transform.forward.z).ToString();
		string curLocKey = lastTurnPointName + curFwdDirName;
		if (nextPointCache.ContainsKey(curLocKey))
		{
			nextTurnPoint = nextPointCache[curLocKey];
			return;
		}
		// Cars move along their local -z axis (see the Translate in Update), so the search ray
		// points backward and reaches up to 1500 units.
		Ray ray = new Ray(gameObject.transform.position, -gameObject.transform.forward);
		RaycastHit[] hits = Physics.RaycastAll(ray, 1500);
		float closestDist = float.MaxValue;
		for (int i = 0; i < hits.Length; i++)
		{
			RaycastHit hit = hits[i];
			if (hit.collider.gameObject != lastTurnPoint && hit.collider.gameObject.GetComponent<CarPoint>() != null && hit.distance < closestDist)
			{
				nextTurnPoint = hit.collider.gameObject;
				closestDist = hit.distance;
			}
		}
		// A miss is cached as null as well, so a car with that key gets null and does not move.
		nextPointCache[curLocKey] = nextTurnPoint;
	}

	void Update()
	{
		if (nextTurnPoint == null)
		{
			CastNextTurnPoint();
		}
		if (Application.isEditor && coin != null)
		{
			coin.SetActive(!City.instance.IsBokeh());
		}

		float dt = Time.deltaTime;
		// Clamping dt to 1/15 s caps each step at 0.4 × 1/15 × 30 = 0.8 units, which is under the
		// 1-unit snap window, so a slow frame cannot carry the car past a point.
		if (dt > 1.0f / 15)
		{ // skip frames
			dt = 1.0f / 15;
		}

		if (nextTurnPoint != null)
		{
			GameObject tp = nextTurnPoint;
			Vector3 diff = gameObject.transform.position - tp.transform.position;
			// Snaps when within 0.5 units on x and z; y is ignored, so points on pitched segments
			// still match.
			if (Mathf.Abs(diff.x) <= 0.5f && Mathf.Abs(diff.z) <= 0.5f && tp != lastTurnPoint)
			{
				gameObject.transform.position = tp.transform.position;
				lastTurnPoint = tp;
				nextTurnPoint = null;
				CarPoint cpoint = tp.GetComponent<CarPoint>();
				Quaternion turn = new Quaternion();
				// Travel is along -forward, so each look rotation faces away from the direction of
				// travel: West looks along +x and the car drives toward -x.
				switch (cpoint.GetTurn())
				{
					case CarPoint.Direction.West:
						turn.SetLookRotation(Vector3.right, Vector3.up);
						break;
					case CarPoint.Direction.South:
						turn.SetLookRotation(Vector3.forward, Vector3.up);
						break;
					case CarPoint.Direction.East:
						turn.SetLookRotation(Vector3.left, Vector3.up);
						break;
					case CarPoint.Direction.North:
						turn.SetLookRotation(Vector3.back, Vector3.up);
						break;
				}
				gameObject.transform.rotation = turn;
				if (cpoint.pitch != 0)
				{
					gameObject.transform.Rotate(Vector3.right, cpoint.pitch);
				}
			}
		}

		if (speed < baseSpeed)
		{
			speed += 0.5f * dt;
		}
		if (speed > baseSpeed)
		{
			speed = baseSpeed;
		}
		if (nextTurnPoint != null)
		{
			gameObject.transform.Translate(0, 0, -speed * dt * 30);
		}

		if (coin != null)
		{
			coin.transform.Rotate(Vector3.up, dt * 120);
		}

		// The divisor is 900 times a factor that cycles from 1 to 8 with city level, minus 60 for
		// each unit of EpicCarCoinRate. At level 3 with no upgrade the value must be a multiple of
		// 2700; at level 9 the factor wraps back and the divisor is 900.
		if (RXRandom.Int() % (((Player.cityLvl - 1) % 8 + 1) * baseCoinChance - (int)(UpgradeDefs.GetVar(UpgradeVar.EpicCarCoinRate) * 60)) == 0)
		{
			SpawnCoin();
		}
	}

	public void SpawnCoin()
	{
		// A car holds one coin at most; further spawns are ignored until it is collected.
		if (coin != null)
		{
			return;
		}

		if (coinFab == null)
		{
			coinFab = Resources.Load("Prefabs/coin");
		}
		if (buxFab == null)
		{
			buxFab = Resources.Load("Prefabs/bux");
		}

		// Bux replaces the coin when the random value plus one is a multiple of 13.
		bool isBux = (RXRandom.Int() + 1) % 13 == 0;
		coin = Instantiate(isBux ? buxFab : coinFab) as GameObject;
		coin.transform.SetParent(gameObject.transform, false);
		coin.transform.localPosition = new Vector3(0, 6, 0); // point above ground, hovering
		box.size = coinBoxSize;
		
		foreach (Transform t in coin.GetComponentsInChildren<Transform>(true))
		{
			t.gameObject.layer = LayerMask.NameToLayer("MoneyShot");
		}

		// EpicLCC shrinks the divisor, so a value of 2 makes it 8. Large coins get double scale,
		// which HandleTouch detects through localScale.x > 1.
		if (RXRandom.Int() % (10 - (int)UpgradeDefs.GetVar(UpgradeVar.EpicLCC)) == 0)
		{ // LCC
			coin.transform.localScale = Vector3.one * 2f;
		}
	}
		
	public void HandleTouch()
	{
		Debug.Log(gameObject.name + ": HandleTouch!");
		if (coin != null) {
			// An instantiated object carries its prefab's name, such as "bux(Clone)", so the name
			// tells which reward was spawned.
			bool isBux = coin.name.Contains ("bux");
			string collectSound = isBux ? "Bux" : "CoinSmall";
			// Coins pay half the earn rate, scaled by the upgrade: an earn rate of 100 with
			// CarGiftMult 0.5 gives 75, or 750 when large. Bux pay 1, or 10 when large.
			double base_coins = 0.5 * Player.earnRate * (1 + UpgradeDefs.GetVar(UpgradeVar.CarGiftMult));
			double num = isBux ? 1 : base_coins;
			if (coin.transform.localScale.x > 1) {
				collectSound = isBux ? "bux" : "CoinLarge"; // LCC sound
				num *= 10;
				if (isBux) {
					City.CheckReviewRequest (); // request a review after collecting a large amount of Bux
				}
			}
			string preText = "<sprite=" + (isBux ? "2" : "1") + ">";
			Hud.FloatText (preText + Hud.PreSufStr (num) + Hud.NumSuffix (num, false), gameObject.transform.position);
			Destroy (coin);
			coin = null;
			box.size = normBoxSize;
			// Bux add their full amount to pig, while a coin adds 1.
			if (isBux) {
				Player.bux += num;
				Player.pig += num;
			} else {
				Player.pig++;
				Player.coins += num;
				City.totalEarn += num;
			}
			NBSoundManager.PlaySound (collectSound);
			if (MissionDefs.CurMissionType() == MissionType.CarBonusesCollected)
			{
				MissionDefs.AddProgress(1);
			}
			NBSocial.IncrementEvent(NBSocial.Evt_CarBonusesCollected, 1);
		} else {
			NBSoundManager.PlaySound ("Horn");
		}
	}

	void OnDrawGizmos()
	{ // cars
		Gizmos.color = Color.yellow;
		// Draws the backward ray that CastNextTurnPoint searches along, 1024 units long.
		Gizmos.DrawRay(gameObject.transform.position, -gameObject.transform.forward * 1024);
	}
}
