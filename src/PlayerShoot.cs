/*
 * Fires player bullets up to GameManager.bulletCap. A TeaTime queue that starts on button release
 * refills the whole magazine after rechargeDelay seconds, unless another shot stops it first.
 */
using UnityEngine;
using matnesis.TeaTime;

public class PlayerShoot : MonoBehaviour {
	public GameObject bullet;
	public Transform shotgunHole;
	public float rechargeDelay = 2.5f;
	public int spentBullets;
	
	TeaTime recharge;

	// Use this for initialization
	void Start () {
		recharge = this.tt().Add(rechargeDelay, () => {
			spentBullets = 0;
			GameManager.UI.ChangeBullets();
		}).Immutable();
	}
	
	// Update is called once per frame
	void Update () {
		if (Input.GetButtonDown(Buttons.Shoot) && spentBullets < GameManager.bulletCap) {
			// A shot restarts the wait. With 2.5 s, the refill only comes 2.5 s after the last
			// release that is not followed by another shot.
			recharge.Stop();
			GameObject.Instantiate(bullet, shotgunHole.position, bullet.transform.rotation);
			spentBullets += 1;
			GameManager.UI.ChangeBullets();
		}
		
		if(Input.GetButtonUp(Buttons.Shoot)) {
			recharge.Play().Forward();
		}
	}
}
