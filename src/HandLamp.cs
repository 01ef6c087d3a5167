/*
 * Shows a hand lamp while player control is on and turns the player's oil lamp off while it is
 * shown, remembering to turn the oil lamp back on when hidden. While lit and not attacking, it
 * aims a spotlight 15 units ahead of the player. It raycasts toward that point and sends
 * "Megvilagitva" with the weapon to every hit collider tagged "enemy".
 */
using UnityEngine;

public class HandLamp : MonoBehaviour {

    public Animator myAnimator;
    bool on = false;

    public Light spotlight;

    public Weapon weapon;

    /// <summary>
    /// This records that the oil lamp was switched off by this script, so hiding the lamp switches
    /// it back on.
    /// </summary>
    bool oilLampOn = false;

    void Update() {

        bool shown = Input.GetMouseButton(1);

        shown = true;

        if (shown && TheGame.playerControll && !myAnimator.GetBool("on")) {
            myAnimator.SetBool("on", true);
            on = true;

            if (Player.instance.lightOn) {
                oilLampOn = true;
                Player.instance.SwitchLight();
            }
        }
        else if (!shown && TheGame.playerControll && myAnimator.GetBool("on")) {
            myAnimator.SetBool("on", false);
            on = false;

            if (oilLampOn) {
                Player.instance.SwitchLight();
            }
        }



        // This check runs every frame, so if the oil lamp gets lit while the hand lamp is shown it
        // is switched off again.
        if (shown && TheGame.playerControll && Player.instance.lightOn) {
            oilLampOn = true;
            Player.instance.SwitchLight();
        }



        if (on && !weapon.attack) {
            Vector3 target;

            if (Player.instance.isLookLeft()) {
                target = Player.instance.transform.position - new Vector3(15, 0, 0);
            } else {
                target = Player.instance.transform.position + new Vector3(15, 0, 0);
            }

            // Joystick up raises the aim by 10 units and joystick down lowers it by 5.
            if (MobilControll.joystick != null) {
                if (MobilControll.joystick.isUp()) {
                    target.y += 10;
                } else if (MobilControll.joystick.isDown()) {
                    target.y -= 5;
                }
            }

            target.z = 0;

            spotlight.gameObject.transform.LookAt(target);

            Vector2 origin = new Vector2(gameObject.transform.position.x, gameObject.transform.position.y);
            Vector2 dir = new Vector2(target.x, target.y) - origin;
            dir.Normalize();

            float dist = Vector2.Distance(origin, new Vector2(target.x, target.y));
            // The ray reaches one unit past the target.
            dist += 1;

            Color c = Color.green;

            RaycastHit2D[] hits = Physics2D.RaycastAll(origin, dir, dist, LayerMask.GetMask("Default"));
            for (int i = 0; i < hits.Length; i++) {
                if (hits[i].collider.tag == "enemy") {
                    hits[i].collider.gameObject.SendMessage("Megvilagitva", weapon, SendMessageOptions.DontRequireReceiver);
                }
            }
            // The debug line turns red when anything at all is hit, not only enemies.
            if (hits.Length > 0) {
                c = Color.red;
            }

            Debug.DrawLine(new Vector3(origin.x, origin.y, 0),
                new Vector3(dir.x, dir.y, 0) * dist + new Vector3(origin.x, origin.y, 0),
                c);

            // The horizontal aim gives dist 16, so the intensity is 1 + 16/1.5 ≈ 11.67.
            float intensity = 1 + dist / 1.5f;
            spotlight.intensity = intensity;
        }
    }
}
