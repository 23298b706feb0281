/*
 * Holds the shared sprites, textures, sounds and prefabs assigned in the scene. They are grouped
 * in four serializable nested classes, so the inspector shows each group as a foldout, and the
 * component publishes itself as The.resources on Awake.
 */
using UnityEngine;

/// <summary>
/// Shared sprites, textures, sounds and prefabs, set in the scene.
/// </summary>
public class GameResources : MonoBehaviour
{
    [System.Serializable]
    public class Sprites
    {
        public Sprite buttonGreen;
        public Sprite buttonLocked;
    }

    [System.Serializable]
    public class Textures
    {
        public Texture lockedVehicles;
    }

    [System.Serializable]
    public class Sounds
    {
        public AudioClip click;
        public AudioClip counterFill;
        public AudioClip getStar;
        public AudioClip parkPerfect;
        public AudioClip missParking;
        public AudioClip countdownTick;
        public AudioClip skid;
        public AudioClip getCarPrize;
        public AudioClip rankUp;
    }

    [System.Serializable]
    public class Prefabs
    {
        public ParkingSpot parkingSpot;
        public RoadsideVehicle roadsideVehicle;
        public Transform parkingTutorialArrow;
    }

    public Sprites sprites;
    public Textures textures;
    public Sounds sounds;
    public Prefabs prefabs;

    void Awake()
    {
        // Other code, such as GameUI.ClickFeedback and Player.BeginParking, reads its clips
        // through The.resources, so it relies on this Awake having run first.
        The.resources = this;
    }
}
