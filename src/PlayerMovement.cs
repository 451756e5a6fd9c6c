using UnityEngine;

/// <summary>
/// Converts input axes into speeds each frame for PlayerActor to apply.
/// </summary>
public class PlayerMovement : MonoBehaviour {
    public float movementSpeed = 3;
    public bool smoothMove;
    public bool forward;
    public float horizontalValue;
    public float verticalValue;

    void Start() {
    }

    void Update() {
        horizontalValue = GetHorizontalMove() * movementSpeed;
        verticalValue = Input.GetAxis(Buttons.MoveV) * movementSpeed;

        if (smoothMove) {
            // With smoothMove the value becomes per-frame distance rather than a speed, which is
            // much smaller because PlayerActor still uses it as velocity.
            horizontalValue *= Time.deltaTime;
            verticalValue *= Time.deltaTime;
        }
    }

    //Method to get the horizontal values, and this check if the player can only move foward or in both parameters can go forward and backward
    float GetHorizontalMove() {
        float input = Input.GetAxis(Buttons.MoveH); 

        // Forward-only mode drops any leftward input, so the player cannot walk back.
        if (forward) {
            if (input > 0) {
                return input;
            }
            return 0;
        }
        return input;
    }
}
