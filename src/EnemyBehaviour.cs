/*
 * Moves and damages one enemy. A repeating TeaTime check sets playerDetected once the player is
 * within detectionDistance. After that, FixedUpdate steers the enemy's horizontal velocity toward
 * the player. A hit from the player or a bullet spends lifeAttempts, blinking the enemy as immune
 * between hits and paying money on the last hit.
 */
using UnityEngine;
using matnesis.TeaTime;

public class EnemyBehaviour : MonoBehaviour {
	public float moveSpeed;
	public int lifeAttempts = 1;
	public bool playerDetected;
	public float detectionRate = 0.3f;
	public float detectionDistance = 4.0f;

	TeaTime detectPlayer;
	Transform player;
	Rigidbody rBody;
	Vector3 currDistance;
	bool noDamage;

	void Start() {
		player = GameObject.FindGameObjectWithTag("Player").transform;

		detectPlayer = this.tt();

		// Enemies with zero speed never start the check and stay still. Once the player is
		// detected the check stops, so playerDetected stays true and the chase never ends.
		if(moveSpeed > 0) {
			detectPlayer.Add(() => {
				playerDetected = Vector3.Distance(player.position, transform.position) < detectionDistance;
				if(playerDetected) { detectPlayer.Stop(); }
			})
			.Add(detectionRate).Repeat().Immutable();
		}

		rBody = GetComponent<Rigidbody>();
	}

	void FixedUpdate () {
		if(moveSpeed > 0) {
			if(playerDetected) {
				Vector3 dist = player.position - transform.position;
				// With moveSpeed 2 and a 0.02 s step, currDistance moves 4% of the way toward the
				// unit direction each step. Only its x sets velocity, so falling and depth are
				// left to physics.
				currDistance = Vector3.Lerp(currDistance, dist.normalized, moveSpeed * Time.deltaTime);
				rBody.velocity = new Vector3(currDistance.x * moveSpeed, rBody.velocity.y, rBody.velocity.z);
			}
		}
	}

	void OnCollisionEnter(Collision col) {
		if(col.gameObject.tag == Tags.Player || col.gameObject.layer == LayerMask.NameToLayer(Layers.Bullet)) {
			if(noDamage) return;

			lifeAttempts -= 1;
			if(lifeAttempts <= 0) {
				this.gameObject.SetActive(false);
				// A name containing "flower" passes 0, which WonMoney turns into 1 to 4 coins; any
				// other enemy gives 1 to 7.
				GameManager.WonMoney(gameObject.name.Contains("flower") ? 0 : 1, transform.position);
			}
			else {
				SkinnedMeshRenderer render = GetComponentInChildren<SkinnedMeshRenderer>();

				// The five 0.2 s steps give one second of blinking, and noDamage ignores further
				// hits until the last step clears it.
				this.tt("Inmune").Add( ()=>{ 
					noDamage = true;
					render.enabled = false;
				})
				.Add(0.2f,() => { 
					render.enabled = true;
				})
				.Add(0.2f, () => {
					render.enabled = false;			
				})
				.Add(0.2f, () => {
					render.enabled = true;			
				})
				.Add(0.2f, () => {
					render.enabled = false;
				})
				.Add(0.2f, () => {
					render.enabled = true;
					noDamage = false;
				});
			}
		}
	}
}
