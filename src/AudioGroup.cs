using UnityEngine;

/// <summary>
/// Interchangeable clips for one sound; each play picks one at random.
/// </summary>
[CreateAssetMenu(menuName = "Parking Game/Audio group")]
public class AudioGroup : ScriptableObject
{
    public AudioClip[] clips;

    public AudioClip GetClip()
    {
        return clips[Random.Range(0, clips.Length)];
    }
}
