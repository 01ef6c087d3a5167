/*
 * Exposes TurnBack, which calls SetNikiFlyHead(false) on the Player singleton.
 */
using UnityEngine;

public class NikiFlyHead : MonoBehaviour
{

    public void TurnBack() {
        Player.instance.SetNikiFlyHead(false);
    }
}
