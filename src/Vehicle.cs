/*
 * A vehicle entity with a VehicleSkin child that carries its model and physics. Create adds it to
 * the world's vehicle list when addToList is set and calls Recover; Kill removes it from that
 * list. Crash hands the skin and its small bodies to physics with a push. Recover puts a crashed
 * skin back in a kinematic, parked pose. LateUpdate ties the engine sound to speed and state, and
 * with autodestruct set it kills the vehicle once it drops behind the camera.
 */
using UnityEngine;
using System.Collections.Generic;

public enum CarDirection {
    Left = 0,
    Right = 1,
    None = 2
}

public class Vehicle : GameEntity
{

    public enum State
    {
        Driving,
        Parking,
        Parked,
        Crashed
    }

    public VehicleSkin skin;

    [Header("Skins")]
    public bool chooseSkinRandomly = true;

    [Header("Physics")]
    public State state;

    [Header("Sounds")]
    public AudioSource engineAudioSource;

    /// <summary>
    /// The cap the engine volume fades up to while driving.
    /// </summary>
    public const float engineVolumeMax = 0.15f;

    internal float speed;
    internal float baseSpeed;
    internal bool canPark;

    public bool autodestruct = true;

    public override void Create()
    {
        base.Create();

        if (addToList)
        {
            The.world.vehicles.Add(this);
        }

        // Recover acts only on crashed vehicles, so a vehicle created again after a crash starts
        // with a parked, kinematic skin.
        Recover();
    }

    public override void Kill()
    {
        base.Kill();

        The.world.vehicles.Remove(this);
    }

    public virtual void Start()
    {

    }

    public virtual void GenerateSkin(VehicleSkin specificSkin = null)
    {
        // The old skin is destroyed first, so a vehicle holds at most one skin from this method.
        if (skin)
        {
            Destroy(skin.gameObject);
        }

        VehicleSkin skinToGenerate = specificSkin;
        if (!specificSkin)
        {
            // With no skin given, one is picked at random with equal odds from gameLogic.cars.
            int randomCarIndex = Random.Range(0, The.gameLogic.cars.Length);
            skinToGenerate = The.gameLogic.cars[randomCarIndex];
        }

        skin = Instantiate(skinToGenerate, transform.position, transform.rotation);
        skin.transform.SetParent(transform);
        skin.owner = this;
        skin.gameObject.name = "Skin";

        // Every vehicle except the player takes the skin prefab's name, which then shows in the
        // hierarchy.
        if (!(this is Player))
        {
            gameObject.name = skinToGenerate.gameObject.name;
        }
    }

    public virtual void LateUpdate()
    {
        if (engineAudioSource)
        {
            // The source follows the global Audio.enabled flag on every frame.
            engineAudioSource.enabled = Audio.enabled;
            if (Audio.enabled)
            {
                // Pitch rises 0.05 per unit of speed above Var.defaultCarSpeed; for example, a
                // default of 10 and a speed of 14 give a pitch of 1.2.
                engineAudioSource.pitch = 1 + (speed - Var.defaultCarSpeed) * 0.05f;

                if (state == State.Driving && Time.timeScale > 0)
                {
                    if (engineAudioSource.volume < engineVolumeMax)
                    {
                        // Fades in at one volume unit per real second, so reaching 0.15 takes
                        // about 0.15 s.
                        engineAudioSource.volume += Time.unscaledDeltaTime;
                    }
                    else
                    {
                        engineAudioSource.volume = engineVolumeMax;
                    }
                }
                else
                {
                    if (engineAudioSource.volume > 0)
                    {
                        // Fades out four times slower than the fade-in and lowers the pitch along
                        // with it; the source is disabled once it is silent.
                        engineAudioSource.volume -= Time.unscaledDeltaTime * 0.25f;
                        engineAudioSource.pitch -= Time.unscaledDeltaTime * 0.25f;

                        if (engineAudioSource.volume <= 0)
                        {
                            engineAudioSource.enabled = false;
                        }
                    }
                }
            }
        }

        if (autodestruct)
        {
            // Vehicles are killed as soon as they are behind the camera's z, with no margin.
            if (transform.position.z < The.camera.transform.position.z)
            {
                Kill();
            }
        }
    }

    public virtual void Crash(Vector3 push)
    {
        // Crash runs once; the vehicle must Recover before it can crash again.
        if (state == State.Crashed) return;

        state = State.Crashed;

        if (skin != null)
        {
            skin.boxCollider.enabled = false;

            // The push's x and z are swapped for torque: a push of (0,0,5) gives (100,0,0),
            // tipping the car about x.
            Vector3 rotationPush = new Vector3(push.z, 0, push.x) * 20;

            skin.body.isKinematic = false;
            skin.body.interpolation = RigidbodyInterpolation.Interpolate;
            skin.body.ResetCenterOfMass();
            skin.body.ResetInertiaTensor();
            skin.body.velocity = push;
            skin.body.AddTorque(rotationPush, ForceMode.VelocityChange);

            foreach (Rigidbody smallBody in skin.smallBodies)
            {
                // Small bodies move from the skin to the vehicle, so they fly free of the skin's
                // body.
                smallBody.transform.parent = this.transform;
                smallBody.isKinematic = false;
                smallBody.velocity = push;
                smallBody.AddTorque(rotationPush, ForceMode.VelocityChange);
            }
        }
    }

    public virtual void Recover()
    {
        if (state != State.Crashed) return;

        // A recovered vehicle is set to Parked, not Driving.
        state = State.Parked;

        if (skin != null)
        {
            skin.boxCollider.enabled = true;
            skin.body.isKinematic = true;
            skin.body.interpolation = RigidbodyInterpolation.None;
            skin.body.ResetCenterOfMass();
            skin.body.ResetInertiaTensor();
            skin.body.velocity = Vector3.zero;
            skin.body.angularVelocity = Vector3.zero;
            // The skin snaps back to the vehicle's origin with no rotation.
            skin.transform.localPosition = Vector3.zero;
            skin.transform.localRotation = Quaternion.identity;
        }
    }

    internal void SetBaseSpeed(float newSpeed)
    {
        speed = newSpeed;
        baseSpeed = newSpeed;
    }
}
