/*
 * Drives one projectile. It travels along its local forward axis at speedH, spends half a second
 * easing its height to the player's HitZone child, and is deactivated after five seconds or on
 * touching the Player layer, taking one life from the player.
 */
using UnityEngine;
using matnesis.TeaTime;

public class FloweyBullets: MonoBehaviour {
	public Transform player;
	public float speedH = 4.0f;
	public float speedV = 10.0f;
	
	Vector3 offset;
	Vector3 currDirection;
	
	// Use this for initialization
	void Start () {
		this.tt("DestroyBullets").Add(5.0f, () => { this.gameObject.SetActive(false); });

		player = GameObject.FindGameObjectWithTag("Player").transform.FindChild("HitZone");
		offset = player.position - transform.position;
		currDirection = player.position;
		
		// For 0.5 s, t.t runs from 0 to 1 and pulls the bullet's y toward the HitZone's current y
		// while x and z keep their values.
		this.tt("SlowBulletFollow").Loop(0.5f, t => {
			Vector3 direction = transform.position;
			direction.y = player.position.y;
			transform.position = Vector3.Lerp(transform.position, direction, t.t);
		}).Immutable();
	}

	void Update () {
		transform.Translate(Vector3.forward * speedH * Time.deltaTime);
	}

	void OnCollisionEnter(Collision other) {
        if(other.gameObject.layer == LayerMask.NameToLayer(Layers.Player)) {
			this.gameObject.SetActive(false);
            // The HitZone is a child of the player, so its parents are searched to reach the
            // PlayerActor.
            player.GetComponentInParent<PlayerActor>().TakePlayerLife();
        }
    }
}
