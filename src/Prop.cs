/*
 * Breakable scenery. A collision with a contact on a VehicleSkin calls Break. Break plays the
 * break sound and then takes one of two paths. If there is a broken effect, it spawns the effect,
 * flings the effect's rigidbodies away from the road and destroys the prop. With no effect, it
 * hands the prop's own body over to physics.
 */
using UnityEngine;

public class Prop : MonoBehaviour
{

    public AudioGroup breakSound;
    public GameEffect brokenEffect;
    public float breakRotationMult = 1;
    public float breakUpMultiplier = 1;

    internal Rigidbody body;

    bool broken;


    /// <summary>
    /// Starts the body asleep and kinematic, so vehicles can't shove the prop around before it
    /// breaks.
    /// </summary>
    void Awake()
    {
        if (!body)
        {
            body = GetComponent<Rigidbody>();
        }

        if (body)
        {
            body.Sleep();
            body.isKinematic = true;
        }
    }

    public void Break()
    {
        // The broken flag makes every collision after the first one do nothing.
        if (broken)
        {
            return;
        }

        broken = true;

        if (breakSound)
        {
            Audio.PlayClip(breakSound, 1);
        }

        if (brokenEffect)
        {
            GameEffect effect = Instantiate(brokenEffect, transform.position, transform.rotation);
            Rigidbody[] rigidbodies = effect.GetComponentsInChildren<Rigidbody>();
            foreach (Rigidbody rb in rigidbodies)
            {
                // Integer Random.Range excludes the top, so x is 3 to 5 away from the road, the
                // upward speed is 4 to 6 times breakUpMultiplier and z runs from -3 to 2.
                rb.velocity = new Vector3(Mathf.Sign(transform.position.x) * Random.Range(3, 6), Random.Range(4, 7) * breakUpMultiplier, Random.Range(-3, 3));
                // Raised before the spin is set so that spins of 5 to 9 (integer range) times
                // breakRotationMult aren't clamped by a lower limit.
                rb.maxAngularVelocity = 30;
                rb.angularVelocity = Random.insideUnitSphere.normalized * Random.Range(5, 10) * breakRotationMult;
            }

            // Reparenting to the prop's parent keeps the debris in the same hierarchy after the
            // prop itself is destroyed.
            effect.transform.SetParent(transform.parent);

            MeshRenderer[] meshRenders = effect.GetComponentsInChildren<MeshRenderer>();
            foreach (MeshRenderer mr in meshRenders)
            {
                mr.material = The.world.currentEnvironment.palette;
            }
            Destroy(gameObject);
        }
        else if (body)
        {
            // With no effect, the intact prop becomes a normal physics body and tumbles from the
            // impact.
            body.isKinematic = false;
        }
    }

    /// <summary>
    /// Editor Reset fills body ahead of time, so Awake only looks it up when the field was left
    /// empty.
    /// </summary>
    void Reset()
    {
        body = GetComponent<Rigidbody>();
    }

    void OnCollisionEnter(Collision collision)
    {
        // Only the first contact on a VehicleSkin counts; the loop stops there, so each collision
        // calls Break at most once.
        foreach (ContactPoint contact in collision.contacts)
        {
            VehicleSkin carSkin = contact.otherCollider.GetComponent<VehicleSkin>();
            if (carSkin)
            {
                Break();
                break;
            }
        }
    }
}
