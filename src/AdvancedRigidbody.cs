/*
 * Plays an impact sound and spawns a particle effect when this rigidbody collides, using the first
 * feedback set whose speed band holds the collision's relative speed. Awake caches the Rigidbody,
 * Collider and VehicleSkin on the same object, then applies the angular velocity cap and the
 * optional starting sleep. OnCollisionEnter does nothing when no Rigidbody was found. At most one
 * set fires per collision, and it fires at the first contact point.
 */
using UnityEngine;

public class AdvancedRigidbody : MonoBehaviour
{
    [System.Serializable]
    public class CollisionFeedback
    {
        public string Name;

        [Header("Impact range")]
        public float minImpact;
        public float maxImpact = 5f;

        [Header("Audio")]
        public AudioClip[] sounds;
        [Range(0, 3)]
        public float randomPitch;
        public float volume = 1f;

        [Header("Effects")]
        public GameEffect[] effects;
    }

    public bool sleeping;

    public bool reactToPawnsLanding;
    public CollisionFeedback[] collisionSets;

    internal Rigidbody body;
    internal Collider coll;
    internal VehicleSkin skin;

    public float maxAngularVelocity = 60f;

    private void Awake()
    {
        body = GetComponent<Rigidbody>();
        coll = GetComponent<Collider>();
        skin = GetComponent<VehicleSkin>();

        if (body)
        {
            body.maxAngularVelocity = maxAngularVelocity;

            if (sleeping)
                body.Sleep();
        }
    }

    void OnCollisionEnter(Collision collision)
    {
        if (!body) return;

        bool feedbackGiven = false;

        foreach (ContactPoint contact in collision.contacts)
        {
            if (feedbackGiven) break;

            foreach (CollisionFeedback fb in collisionSets)
            {
                float impactStrength = collision.relativeVelocity.magnitude;

                // Both bounds are exclusive. With minImpact 0 and maxImpact 5, a speed of exactly
                // 5 misses this set and moves on to the next one in the array.
                if (impactStrength > fb.minImpact && impactStrength < fb.maxImpact)
                {
                    if (fb.sounds.Length > 0)
                        if (Audio.enabled)
                        {
                            GameSound sound = Audio.PlayClipAt(fb.sounds[Random.Range(0, fb.sounds.Length)], contact.point);
                            // Volume is the impact speed times the set's volume, so a 2 unit/s hit
                            // with volume 0.5 gives 1.
                            sound.volume = impactStrength * fb.volume;
                            // Pitch varies evenly around 1 by up to randomPitch either way, so
                            // randomPitch 0.5 gives a pitch between 0.5 and 1.5.
                            sound.source.pitch = 1f + (-1f + Random.value * 2f) * fb.randomPitch;
                            sound.source.minDistance = 4f;
                        }

                    if (fb.effects.Length > 0)
                    {
                        GameEffect effect = Instantiate(fb.effects[Random.Range(0, fb.effects.Length)], contact.point, Quaternion.identity);

                        if (skin) //Only used by cars right now
                        {
                            effect.SetParticleColor(skin.color);
                        }
                    }

                    // Breaking here stops the set loop, and the flag then ends the contact loop,
                    // so a collision gives at most one sound and one effect.
                    feedbackGiven = true;
                    break;
                }
            }
        }
    }
}
