/*
 * Calls Boost(true) on the serialized PlayerMovement whenever this object collides with something
 * tagged Track.
 */
using UnityEngine;

//To be attached to the Hoverpad
public class WallBoost : MonoBehaviour
{
    [SerializeField]
    private string tagName = "Track";
    [SerializeField]
    private PlayerMovement movement;

    private void OnCollisionEnter(Collision collision)
    {
        if (collision.gameObject.tag == tagName)
        {
            movement.Boost(true);
        }
    }
}
