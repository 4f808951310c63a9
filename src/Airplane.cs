/*
 * A plane crosses the world in a straight line and carries at most one pickup, either a coin or
 * bux. Respawn places it beyond the edge of the square bounded by worldSize, pointed back across
 * the map, and gives it a fresh pickup. Update moves it each frame and calls Respawn again once it
 * leaves that square. HandleTouch turns the pickup into currency, sound, mission progress and a
 * social event, then removes it. Within this class only Respawn brings a new pickup.
 */
using UnityEngine;

public class Airplane : MonoBehaviour {
	GameObject coin;
	static Object coinFab;
    static Object buxFab;
	float speed = 1f;
	
	int baseCoinChance = 900;
	/// <summary>
	/// Half-width of the square play area, and also the distance Respawn pushes the plane out along
	/// its heading.
	/// </summary>
	float worldSize = 2*800f;
	public BoxCollider box;

	public bool HasCoin(){
		return coin != null;
	}
	
	void Awake(){
		// The collider is tripled on every axis to make the plane easier to tap. SpawnCoin then
		// uses the tripled height to place the pickup on top.
		box = gameObject.GetComponentInChildren<BoxCollider>();
		box.size = new Vector3(box.size.x * 3, box.size.y * 3, box.size.z * 3);
		gameObject.transform.localScale = new Vector3(1.5f, 1.5f, 1.5f);
	}

	public void SetSpeed(float s){
		speed = s;
	}

	public void Respawn() {
		// The start point is random in x and z, at height 200 in world 0 and 250 in other worlds.
		// The 225 assigned below is overwritten at once by num times 45 degrees.
		gameObject.transform.position = new Vector3(RXRandom.Range(-320, 320), (int)((City.WorldNum()==0) ? 200 : 250), RXRandom.Range(-320, 320));
		gameObject.transform.rotation = Quaternion.identity;
		float fRot = 225;
		int num = RXRandom.Range(0, 8);
		fRot = num * 45;
		gameObject.transform.Rotate(Vector3.up, fRot);	
		// The plane moves forward by worldSize along its new heading, and Update moves it along
		// negative z. For example, at num 2 it turns 90 degrees, is pushed 1600 units out, then
		// flies back over the centre.
		gameObject.transform.Translate(0, 0, worldSize);
		SpawnCoin();
	}

	void Update(){
		// in the unity editor, coin toggles visiblity on bokeh tap
		if (Application.isEditor && coin != null) {
			coin.SetActive(!City.instance.IsBokeh());
		}

		float dt = Time.deltaTime;
		// Frame time is capped at 1/15 second, so a stall cannot throw the plane far in one step.
		if (dt > .06666667f) {
			dt = .06666667f;
		}
		// The plane moves speed times 30 units per second. At speed 1 and 60 fps that is 0.5 units
		// per frame.
		gameObject.transform.Translate(0, 0, -speed*dt*30);
		if (coin != null) {
			coin.transform.Rotate(Vector3.up, dt*120f);
		}
		if (gameObject.transform.position.x < -worldSize || gameObject.transform.position.x > worldSize || gameObject.transform.position.z < -worldSize || gameObject.transform.position.z > worldSize) {
			Respawn();
		}
	}

	public void SpawnCoin() {
		// A plane never holds more than one pickup, so repeated calls do nothing.
		if (coin != null) {
			return;
		}
		// Both prefabs are loaded once and kept in static fields shared by all planes.
		if (coinFab == null) {
			coinFab = Resources.Load("Prefabs/coin");
		}
		if (buxFab == null) {
			buxFab = Resources.Load("Prefabs/bux");
		}
		
		// The pickup is bux when RXRandom.Int() is a multiple of 13, otherwise a coin.
		bool isBuxes = (RXRandom.Int() % 13 == 0);
		coin = GameObject.Instantiate(isBuxes ? buxFab : coinFab) as GameObject;
		coin.transform.SetParent(gameObject.transform, false);
		coin.transform.localPosition = new Vector3(0f, box.size.y, 0);

		Transform[] allChildren = coin.GetComponentsInChildren<Transform>(true);
		foreach (Transform child in allChildren) {
			child.gameObject.layer = LayerMask.NameToLayer("MoneyShot");
		}

		// The pickup is large when the random value divides by 10 minus EpicLPC. With EpicLPC 3
		// that is 1 in 7. HandleTouch recognises the doubled scale as a large pickup.
		if (RXRandom.Int() % (10 - (int)UpgradeDefs.GetVar(UpgradeVar.EpicLPC)) == 0) {
			coin.transform.localScale = Vector3.one*2;
		}
	}

	public void HandleTouch() {
        Debug.Log(name + ": HandleTouch!");
		if (coin != null) {
			// The pickup's kind is read back from its instantiated name.
			bool isBuxes = coin.name.Contains("bux");
			string soundName = isBuxes ? "Bux" : "CoinSmall";
			// A coin is worth 5 times earnRate times (1 + PlaneGiftMult), and bux is a flat 5. A
			// large pickup multiplies this by 10, so a large bux gives 50.
			double coinVal = 5 * Player.earnRate * (1 + UpgradeDefs.GetVar(UpgradeVar.PlaneGiftMult));
			if (isBuxes) {
				coinVal = 5;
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
			// Clearing the field makes HasCoin false and lets SpawnCoin create a new pickup.
			coin = null;
			if (isBuxes) {
				Player.bux += coinVal;
				Player.pig += coinVal;
			} else {
                Player.pig += 5;
				Player.coins += coinVal;
				City.totalEarn += coinVal;
			}
			NBSoundManager.PlaySound(soundName);
			if (MissionDefs.CurMissionType() == MissionType.PlaneBonusesCollected) {
				MissionDefs.AddProgress(1);
			}
			NBSocial.IncrementEvent(NBSocial.Evt_PlaneBonusesCollected);
		}
	}
}
