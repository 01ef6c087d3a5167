/*
 * Moves a platform along a looping path of offsets and carries the player standing on it.
 * Optionally it also sinks while the player is on it and climbs back to its start once they leave.
 * Player presence comes from 2D trigger events on objects tagged "Player".
 */
using UnityEngine;

public class DobozPlatform : MonoBehaviour {

    public bool pull = false;
    public bool move = true;

    public float pullSpeed = 1.0f;
    public float moveSpeed = 1.0f;
    /// <summary>
    /// These are offsets from the start position; Start turns them into world points by adding
    /// originalPos.
    /// </summary>
    public Vector3[] positions;

    bool playerHere = false;

    Vector3 originalPos;
    int moveIndex = 0;

	// Use this for initialization
	void Start () {
        originalPos = gameObject.transform.position;
        for (int x = 0; x < positions.Length; x++) {
            positions[x] += originalPos;
        }
	}

	// Update is called once per frame
	void Update () {
		if (pull) {
            if (playerHere) {
                // While the player stands on it, the platform sinks at pullSpeed units per second.
                gameObject.transform.Translate(new Vector3(0, -pullSpeed * Time.deltaTime, 0));
            }
            else if (gameObject.transform.position != originalPos) {
                gameObject.transform.Translate(GetVector(originalPos, pullSpeed) * Time.deltaTime);

                // On the way back up it snaps to the start once it passes above it, so it cannot
                // overshoot.
                if (gameObject.transform.position.y > originalPos.y) {
                    gameObject.transform.position = originalPos;
                }
            }
        }
        if (move) {
            Vector3 vector = GetVector(positions[moveIndex], moveSpeed) * Time.deltaTime;
            gameObject.transform.Translate(vector);

            // A waypoint counts as reached within 0.1 units, and the index then wraps to 0 after
            // the last waypoint.
            if (Vector3.Distance(gameObject.transform.position, positions[moveIndex]) < 0.1f) {
                moveIndex++;
                if (moveIndex >= positions.Length)
                    moveIndex = 0;
            }

            if (playerHere) {
                // The player is shifted by the same per-frame vector as the platform, so they ride
                // along with it.
                Player.instance.transform.position = Player.instance.transform.position + vector;
            }
        }
	}

    /// <summary>
    /// Returns an XY vector of length size pointing toward target, with z set to 0. For example,
    /// target 3 right and 4 up with size 1 gives (0.6, 0.8, 0).
    /// </summary>
    Vector3 GetVector(Vector3 target, float size) {
        float xDist = target.x - gameObject.transform.position.x;
        float yDist = target.y - gameObject.transform.position.y;
        float length = Mathf.Sqrt(xDist * xDist + yDist * yDist);

        float mul = size / length;

        return new Vector3(xDist * mul, yDist * mul, 0);
    }


    void OnTriggerEnter2D(Collider2D collider) {
        if (collider.tag == "Player") {
            playerHere = true;
        }
    }

    void OnTriggerExit2D(Collider2D collider) {
        if (collider.tag == "Player") {
            playerHere = false;
        }
    }
}
