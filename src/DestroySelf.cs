/*
 * Removes the GameObject this component sits on when SelfDestroy is called.
 */
using UnityEngine;

public class DestroySelf : MonoBehaviour
{
    public void SelfDestroy() {
        Destroy(this.gameObject);
    }
}
