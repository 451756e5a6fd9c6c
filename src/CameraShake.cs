using UnityEngine;
using matnesis.TeaTime;

/// <summary>
/// Makes the camera tremble for a moment and settles it back where it was.
/// </summary>
public class CameraShake : MonoBehaviour {
	public float duration = 0.5f;
	public float magnitude = 0.3f;

	//Method to shake the camera around the position it had when the shake began
	public void Shake() {
		Vector3 original = transform.localPosition;
		this.tt("Shake").Loop(duration, t => {
			transform.localPosition = original + new Vector3(Random.Range(-magnitude, magnitude), Random.Range(-magnitude, magnitude), 0);
		})
		.Add(() => { transform.localPosition = original; });
	}
}
