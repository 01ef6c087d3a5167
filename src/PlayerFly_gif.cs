using UnityEngine;
using UnityEngine.UI;

public class PlayerFly_gif : MonoBehaviour{

    public GameObject target;
    public float flySpeed = 4;
    public Vector3 way = Vector3.up;
    public float bumpForce = 10;
    public float furdul = 2;
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
        DefineWay();
        
        gameObject.GetComponent<Rigidbody2D>().AddForce(way * Time.deltaTime * flySpeed, ForceMode2D.Force);

	}
    private void DefineWay()
    {
        Vector3 ujIrany = target.gameObject.transform.position - gameObject.transform.position;
        ujIrany.Normalize();
        // Lerp runs from the old direction toward the new one, so way turns toward the target at
        // a rate of furdul per second and a bounce off the target fades out over a few frames.
        way = Vector3.Lerp(way, ujIrany, furdul * Time.deltaTime);

        
    }
    private void OnCollisionEnter2D(Collision2D collision)
    {
        if(collision.collider.name == target.name)
        {
            // Reversing way and then shifting y by a random amount in [-0.25, 0.25) bounces the
            // flyer back off the target at a slightly varied angle each time.
            way *= -1;
            way.y += (Random.value * 0.5f) - 0.25f;
            way.Normalize();
        }
    }
}
