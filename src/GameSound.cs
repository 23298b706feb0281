using UnityEngine;

/// <summary>
/// A sound source; one made by Audio.PlayClip destroys itself when its clip ends.
/// </summary>
public class GameSound : MonoBehaviour
{
    public AudioSource source;

    internal bool oneShot;

    public float volume
    {
        get { return source.volume; }
        set { source.volume = value; }
    }

    void Awake()
    {
        if (!source)
        {
            source = GetComponent<AudioSource>();
        }
    }

    void Update()
    {
        if (oneShot && !source.isPlaying)
        {
            Destroy(gameObject);
        }
    }
}
