using UnityEngine;
using matnesis.TeaTime;

/// <summary>
/// Camera that keeps beside the player along x, holding its own height and depth, and pans back
/// to it when the player is sent back to the start.
/// </summary>
public class SideScroll : MonoBehaviour {
	public Transform player;
	public float transitionTime = 0.5f;

	bool transition;

	void Start() {
		player = GameObject.FindGameObjectWithTag(Tags.Player).transform;
	}

	void LateUpdate() {
		if (transition) { return; }
		Vector3 pos = transform.position;
		pos.x = player.position.x;
		transform.position = pos;
	}

	//Method to move the camera to the player over transitionTime instead of jumping there
	public void StartTransitionToPlayer() {
		transition = true;
		this.tt("Transition").Loop(transitionTime, t => {
			Vector3 pos = transform.position;
			pos.x = Mathf.Lerp(pos.x, player.position.x, t.t);
			transform.position = pos;
		})
		.Add(() => { transition = false; });
	}
}
