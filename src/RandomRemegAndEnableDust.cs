/*
 * At random moments, shakes the camera and resets each listed object. Its rigidbody is put to
 * sleep and woken, it moves back near the position recorded at Start within a random offset, and
 * it is activated.
 */
using UnityEngine;

public class RandomRemegAndEnableDust : MonoBehaviour {
    public GameObject[] enables;
    private Vector3[] origPos;
    public float chanceToShake = 0.1f;
    public Vector2 randomPos = Vector2.zero;

    void Start() {
        origPos = new Vector3[enables.Length];
        for(int i = 0;i < enables.Length;i++){
            origPos[i] = enables[i].transform.position;
        }
    }

    void Update() {
        // Multiplying by deltaTime makes chanceToShake a rate per second: 0.1 gives on average one
        // shake every ten seconds, whatever the frame rate.
        if (Random.value < chanceToShake * Time.deltaTime) {
            CamControll.instance.CameraShake();
            for (int i = 0; i < enables.Length; i++) {
                enables[i].GetComponent<Rigidbody2D>().Sleep();
                enables[i].GetComponent<Rigidbody2D>().WakeUp();
                enables[i].transform.position = origPos[i] + 
                    new Vector3(Random.value * randomPos.x - randomPos.x * 0.5f, 
                                Random.value * randomPos.y - randomPos.y * 0.5f, 0);
                enables[i].SetActive(true);
            }
        }
    }
}
