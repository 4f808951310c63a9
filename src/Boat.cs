/*
 * A boat or rover follows an ordered chain of waypoints tagged "boatpoint", shared by all boats.
 * Each frame it turns gradually toward the next point and moves at a fixed pace. When it comes
 * within 5 units in x and z, it advances to the following point. After reaching the last point it
 * respawns at the first. It carries at most one pickup and has a small random chance each frame to
 * gain one. A tap pays out the pickup like the plane does but with larger values, or plays a ship
 * or rover sound when it carries none.
 */
using System.Linq;
using UnityEngine;

public class Boat : MonoBehaviour {
	/// <summary>
	/// A static array shared by every boat and sorted by sibling index, so the order in the scene
	/// hierarchy defines the route.
	/// </summary>
	public static GameObject[] turnPoints;
	public int lastTurnPoint;
	GameObject coin;
	static Object coinFab;
	static Object buxFab;
	float speed = 1f;
	float curSpeed = 1f;

	/// <summary>
	/// The per-frame spawn chance is 1 in 3600. At 60 fps that averages about one pickup a minute.
	/// </summary>
	int baseCoinChance = 3600;
	public BoxCollider box;

	public bool HasCoin(){
		return coin != null;
	}
	Vector3 dist;
	
	public static void CheckPoints(){
		// The search runs only while the array is null or empty, so it is retried on each call
		// until points exist.
		if (turnPoints == null || turnPoints.Length == 0) {
			turnPoints = GameObject.FindGameObjectsWithTag("boatpoint");
			turnPoints = turnPoints.OrderBy(item => item.transform.GetSiblingIndex()).ToArray();
		}
	}

	void Awake(){
		CheckPoints();
		box = gameObject.GetComponentInChildren<BoxCollider>();
		// The collider is tripled on every axis for easier tapping. Its child is then turned to
		// face backward along z.
		box.size = new Vector3(box.size.x * 3, box.size.y * 3, box.size.z * 3);
		gameObject.transform.localScale = new Vector3(1.5f, 1.5f, 1.5f);
		Quaternion ninetyX;
		ninetyX = new Quaternion();
		ninetyX.SetLookRotation(Vector3.back, Vector3.up);
		box.gameObject.transform.localRotation = ninetyX;
	}

	public void SetSpeed(float s){
		speed = s;
		// The current speed is reset to the target, so Update's ramp starts already at full speed.
		curSpeed = speed;
	}

	public void Respawn(GameObject usePoint = null) {
		CheckPoints();
		// Without usePoint the boat always starts at turnPoints[0] facing turnPoints[1]. The
		// random rInd is used only when usePoint is given but not found in the array.
		int rInd = RXRandom.Range(0, turnPoints.Length - 2);
		int next_rInd = rInd + 1;
		if (usePoint != null) {
			// The search scans every point, so the last match wins.
			for (int i = 0; i < turnPoints.Length; i++) {
				if (turnPoints[i] == usePoint) {
					rInd = i;
					next_rInd = i + 1;
				}
			}
		}
		GameObject tpoint = (usePoint != null) ? turnPoints[rInd] : turnPoints[0];
		GameObject next = (usePoint != null) ? turnPoints[next_rInd] : turnPoints[1];
		Vector3 v = tpoint.transform.position;
		// The next target is always lastTurnPoint + 1.
		lastTurnPoint = (usePoint != null) ? rInd : 0;
		gameObject.transform.position = new Vector3(v.x, v.y, v.z);
		gameObject.transform.rotation = Quaternion.identity;
		gameObject.transform.LookAt(next.transform);
		SpawnCoin();
	}

	void Update(){
		// in the unity editor, coin toggles visiblity on bokeh tap
		if (Application.isEditor && coin != null) {
			coin.SetActive(!City.instance.IsBokeh());
		}

		float dt = Time.deltaTime;
		if (dt > .06666667f) {
			dt = .06666667f;
		}

		bool pauseForRotation = false;
		Vector3 relativePos = turnPoints[(lastTurnPoint + 1) % turnPoints.Length].transform.position - gameObject.transform.position;

		// Turning is limited to 0.1 radians per second. A 90 degree turn of about 1.57 radians
		// therefore takes roughly 16 seconds.
		float step = 0.1f * Time.deltaTime;
		Vector3 newDir = Vector3.RotateTowards(gameObject.transform.forward, relativePos, step, 0);
		gameObject.transform.rotation = Quaternion.LookRotation(newDir);

		if (!pauseForRotation) {
			// The current speed rises by 1 per second until it reaches the target.
			if (curSpeed < speed) {
				curSpeed += Time.deltaTime;
				if (curSpeed > speed) {
					curSpeed = speed;
				}
			}

		}

		// Movement ignores speed and is 0.25 times 30, or 7.5 units per second of clamped time.
		gameObject.transform.Translate(0, 0, .25f*dt*30);
		if (coin != null) {
			coin.transform.Rotate(Vector3.up, dt*120f);
		}

		dist = gameObject.transform.position - turnPoints[lastTurnPoint + 1].transform.position;
		// Arrival checks only x and z within 5 units and ignores height. Reaching the final point
		// sends the boat back to the start.
		if (Mathf.Abs(dist.x) <= 5 && Mathf.Abs(dist.z) <= 5) {
			if (lastTurnPoint + 1 == turnPoints.Length - 1) {
				Respawn(null);
			} else {
				lastTurnPoint++;
			}
		}
		if (RXRandom.Int() % baseCoinChance == 0) {
			SpawnCoin();
		}
	}

	public void SpawnCoin() {
		if (coin != null) {
			return;
		}
		if (coinFab == null) {
			coinFab = Resources.Load("Prefabs/coin");
		}
		if (buxFab == null) {
			buxFab = Resources.Load("Prefabs/bux");
		}
		bool isBuxes = (RXRandom.Int() % 13 == 0);
		coin = GameObject.Instantiate(isBuxes ? buxFab : coinFab) as GameObject;
		coin.transform.SetParent(gameObject.transform, false);
		// The pickup sits at a quarter of the tripled collider height.
		coin.transform.localPosition = new Vector3(0, box.size.y/4f, 0);

		Transform[] allChildren = coin.GetComponentsInChildren<Transform>(true);
		foreach (Transform child in allChildren) {
			child.gameObject.layer = LayerMask.NameToLayer("MoneyShot");
		}

		// Large odds are 1 in (10 minus EpicLBC). With EpicLBC 4 that is 1 in 6.
		if (RXRandom.Int() % (10 - (int)UpgradeDefs.GetVar(UpgradeVar.EpicLBC)) == 0) {
			coin.transform.localScale = Vector3.one*2;
		}

		// Active transforms are counted, including the boat itself and the new pickup's. More than
		// 4 deactivates the whole boat.
		Transform[] transforms = gameObject.GetComponentsInChildren<Transform>();
		if (transforms.Length > 4) {
			gameObject.SetActive(false);
		}
	}

	public void HandleTouch() {
        Debug.Log(name + ": HandleTouch!");
		if (coin != null) {
			bool isBuxes = coin.name.Contains("bux");
			string soundName = isBuxes ? "Bux" : "CoinSmall";
			// A coin is worth 15 times earnRate times (1 + BoatGiftMult), and bux is a flat 10. A
			// large pickup multiplies this by 10, so a large bux gives 100.
			double coinVal = 15 * Player.earnRate * (1 + UpgradeDefs.GetVar(UpgradeVar.BoatGiftMult));
			if (isBuxes) {
				coinVal = 10;
			}
			if (coin.transform.localScale.x > 1) {
				soundName = isBuxes ? "bux" : "CoinLarge";
				coinVal *= 10;
				if (isBuxes) {
					City.CheckReviewRequest();
				}
			}
			Hud.FloatText("<sprite=" + (isBuxes ? 2 : 1) + ">" + Hud.PreSufStr(coinVal) + Hud.NumSuffix(coinVal), gameObject.transform.position);
			GameObject.Destroy(coin);
			coin = null;
			if (isBuxes) {
				Player.bux += coinVal;
				Player.pig += coinVal;
			} else {
                Player.pig += 10;
				Player.coins += coinVal;
				City.totalEarn += coinVal;
			}
			if (MissionDefs.CurMissionType() == MissionType.BoatBonusesCollected) {
				MissionDefs.AddProgress(1);
			}
			NBSocial.IncrementEvent(NBSocial.Evt_BoatBonusesCollected);
			NBSoundManager.PlaySound(soundName);
		} else if (City.WorldNum() == 0) {
			NBSoundManager.PlaySound("ship");
		} else if (City.WorldNum() > 0) {
			NBSoundManager.PlaySound("rover");
		}
	}
}
