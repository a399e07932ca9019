using UnityEngine;

/// <summary>
/// this script is attached to the particle system, to turn it around when it collides with a rigid body.
/// </summary>
public class ParticleKiller : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {

    }

    //this function is call be the particle system automatically
    private void OnParticleCollision(GameObject other)
    {
        var otherRigidBody = other.GetComponent<Rigidbody>();
        //if we crashed into a rigid body:
        if (otherRigidBody)
        {
            transform.forward = -transform.forward;
        }
    }
}
