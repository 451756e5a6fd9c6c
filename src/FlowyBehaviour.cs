/*
 * Turret enemy. A repeating recharge queue waits until no burst is running, fires a burst only if
 * the player is within 17 units, and then waits inBetweenDelay seconds before checking again.
 */
using UnityEngine;
using matnesis.TeaTime;

public class FlowyBehaviour : MonoBehaviour {
	public GameObject bullet;
	public Transform shootPlace;
	public Transform player;
	public int maxBulletCap;
	public int inBetweenDelay;
	
	Animator anim;
	TeaTime shoot;
	TeaTime recharge;
	bool rechargeAgain = true;

	void Start () {
		anim = GetComponent<Animator>();

		player = GameObject.FindGameObjectWithTag("Player").transform;
		recharge = this.tt();

		recharge.Wait(() => { return rechargeAgain; }).Add(() => {
			if(Vector3.Distance(transform.position, player.position) < 17f) {
				Shoot();
			}
		})
		.Add(inBetweenDelay).Repeat().Immutable();
	}

	void Shoot() {
		// This clears the recharge Wait condition, so no new burst starts until the final step of
		// this queue sets it back to true. With three bullets that final step comes after 0.9 s.
		rechargeAgain = false;
		anim.SetBool("Shooting", true);
		shoot = this.tt();
		// The burst size is drawn once: 1 to maxBulletCap - 1 bullets, since Random.Range with ints
		// excludes the upper bound.
		int burst = Random.Range(1, maxBulletCap);
		for (int i = 0; i < burst; i++) {
			shoot.Add(0.3f, () => {
				GameObject.Instantiate(bullet, shootPlace.position, shootPlace.rotation);
			});
		}
		
		shoot.Add(() => {
			rechargeAgain = true;
			anim.SetBool("Shooting", false);
		});
	}
}
