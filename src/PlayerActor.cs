using UnityEngine;
using matnesis.TeaTime;
using UnityEngine.SceneManagement;

/// <summary>
/// Player controller: jumping with a limited count, facing flips, trampoline bounce, damage
/// with blink immunity, and level end or game over sequences.
/// </summary>
//The script requires that the object has this components:
[RequireComponent(typeof(PlayerMovement))]
[RequireComponent(typeof(Rigidbody))]
public class PlayerActor : MonoBehaviour {
	public Transform groundChecker;
	public LayerMask whatIsGround;
	public float jumpForce = 350;
	public float jumpForceFall = 100;
	public int maxJumpCap = 1;
	public float resetJumpTimer = 0.1f;
	public float groundDetectionRadius = 0.2f;
	
	public bool facingRight = true;
	
	PlayerMovement move;
	Rigidbody rBody;

	Vector3 originalPosition;
	public int jumpsWasted = 0;
	bool jumping;
	TeaTime resetJumps;
	
	Animator anim;
	bool noDamage;

	void Start() {
		//if there's no assigned ground checker, we find the GroundChecker in the FindChild
		if (groundChecker == null) { groundChecker = transform.FindChild("GroundChecker"); }
		move = GetComponent<PlayerMovement>();
		rBody = GetComponent<Rigidbody>();
		anim = GetComponent<Animator>();

		// Every resetJumpTimer seconds refills jumps once grounded, and pauses itself when nothing
		// is spent; FixedUpdate restarts it after each jump.
		resetJumps = this.tt().Add(resetJumpTimer, () => {
			if(IsGrounded()) {
				jumpsWasted = 0;
			}
		})
		.Add(t => {
			if(jumpsWasted == 0) {
				t.self.Stop();
			}
		}).Repeat().Immutable();

		originalPosition = transform.position;
	}

	void Update() {
		// Read in Update because GetButtonDown is only true for one frame and FixedUpdate may not
		// run in that frame; the press is kept until the next FixedUpdate takes it.
		jumping |= Input.GetButtonDown(Buttons.Jump);

		if (IsGrounded()) {
			anim.SetFloat("Move", Mathf.Abs(move.horizontalValue));
		}
		else {
			// In the air the walk blend is held at full so the run pose plays while jumping.
			anim.SetFloat("Move", 1.0f);
		}

		anim.SetBool("Grounded", IsGrounded());

		//Modify the speed of the animation in the air
		if (anim.GetCurrentAnimatorStateInfo(0).IsName("Walk") && !IsGrounded()) {
			anim.speed = 3f;
		}
		else {
			anim.speed = 1f;
		}
	}
	
	void FixedUpdate () {
		//Flips the character when we go in the opposite way
		if (facingRight && move.horizontalValue < 0) { Flip(); }
		else if (!facingRight && move.horizontalValue > 0) { Flip(); }
		
		// jumpsWasted caps jumps at maxJumpCap until the reset loop sees the player grounded
		// again.
		if (jumping && jumpsWasted < maxJumpCap) {
			rBody.AddForce(Vector3.up * jumpForce);
			jumpsWasted++;
			resetJumps.Play().Forward();
		}
		jumping = false;
		// Horizontal velocity is set directly from input each step, so horizontal forces from
		// collisions do not carry over.
		rBody.velocity = new Vector3(move.horizontalValue, rBody.velocity.y, rBody.velocity.z);
	}
	
	//Method to check if we are touching the ground
	bool IsGrounded() {
		Collider[] col = Physics.OverlapSphere(groundChecker.position, groundDetectionRadius, whatIsGround);
		if (col.Length > 0) {
			return true;
		}
		return false;
	}

	//Method to activate the trampoline effect
	void OnCollisionEnter(Collision other) {
		if (other.gameObject.tag == Tags.Impulse) {
			Debug.Log(other.gameObject.name);
			// Squashes and stretches the trampoline's y scale in four stages, ending at 0.1, its
			// resting scale set by the level generator.
			this.tt(Tags.Impulse).Loop(0.2f, t => {
				Vector3 scale = other.transform.localScale;
				scale.y = Mathf.Lerp(scale.y, 1.2f, t.t);
				other.transform.localScale = scale;
			}).Loop(0.5f, t => {
				Vector3 scale = other.transform.localScale;
				scale.y = Mathf.Lerp(scale.y, 0.1f, t.t);
				other.transform.localScale = scale;
			}).Loop(0.2f, t => {
				Vector3 scale = other.transform.localScale;
				scale.y = Mathf.Lerp(scale.y, 0.3f, t.t);
				other.transform.localScale = scale;
			}).Loop(0.2f, t => {
				Vector3 scale = other.transform.localScale;
				scale.y = Mathf.Lerp(scale.y, 0.1f, t.t);
				other.transform.localScale = scale;
			});

			rBody.AddForce(Vector3.up * 10);
		}
	}

	//Method to handle what happens when the character fall to the water, or when it arrives to the end trigger
	void OnTriggerEnter(Collider other) {
		if (other.gameObject.layer == LayerMask.NameToLayer(Layers.Water)) {
			TakePlayerLife();
			// Falling in water costs a life and returns the player to where it stood at Start,
			// then the camera pans back to it.
			transform.position = originalPosition;
			Camera.main.GetComponent<SideScroll>().StartTransitionToPlayer();
		}
		else if(other.gameObject.tag == Tags.Final) {
			// Level end: shake after one second, drop the World under physics, freeze the player
			// three seconds later, and raise the difficulty and reload scene 0 after three more.
			this.tt().Add(1.0f,() => {
				Camera.main.GetComponent<CameraShake>().Shake();
				GameObject.Find("World").GetComponent<Rigidbody>().isKinematic = false;
			})
			.Add(3.0f, () => { rBody.isKinematic = true; })
			.Add(3.0f, () => {
				GameManager.NextLevelDificult();
				SceneManager.LoadScene(0);
			});
		}
	}
	
	//Method to flip the character on every direction change
	void Flip() {
		Vector3 scale = transform.localScale;
		// Flips on z because tiles and the player are rotated 90 degrees about y, making local z
		// the run direction.
		scale.z *= -1;
		transform.localScale = scale;
		facingRight = !facingRight;
	}

	//Method to take life when we got hitten by something
	public void TakePlayerLife() {
		if(noDamage) return;

		SkinnedMeshRenderer render = GetComponentInChildren<SkinnedMeshRenderer>();
		MeshRenderer gunrender = GetComponentInChildren<MeshRenderer>();
		//We set an immunity time where we flick between two render effects
		this.tt("Inmune").Add(() => {
			noDamage = true;
			render.enabled = false;
			gunrender.enabled = false;
		})
		.Add(0.2f, () => {
			render.enabled = true;
			gunrender.enabled = true;
		})
		.Add(0.2f, () => {
			render.enabled = false;
			gunrender.enabled = false;
		})
		.Add(0.2f, () => {
			gunrender.enabled = true;
			render.enabled = true;
		})
		.Add(0.2f, () => {
			render.enabled = false;
			gunrender.enabled = false;
		})
		.Add(0.2f, () => {
			render.enabled = true;
			gunrender.enabled = true;
			noDamage = false;
		});
		//Decrease the life number
		GameManager.playerLifes -= 1;
		//Change the appearance of the hearts in the UI
		GameManager.UI.ChangeHearts();

		//Check if the player has lost all the lifes, we restart the main menú
		if (GameManager.playerLifes <= 0) {
			GameManager.StartOver();

			this.tt().Add(1.0f, () => {
				Camera.main.GetComponent<CameraShake>().Shake();
				GameObject.Find("World").GetComponent<Rigidbody>().isKinematic = false;
			})
			.Add(3.0f, () => { rBody.isKinematic = true; })
			.Add(3.0f, () => { SceneManager.LoadScene(0); });
		}
	}
}
