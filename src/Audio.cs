using UnityEngine;

/// <summary>
/// Plays one-shot sounds. With the sound setting off nothing plays, and the listener is muted.
/// </summary>
public static class Audio
{
    static bool soundOn = true;

    public static bool enabled
    {
        get { return soundOn; }
        set
        {
            soundOn = value;
            AudioListener.volume = value ? 1 : 0;
        }
    }

    /// <summary>
    /// A new sound object that goes once its clip has played; none while sound is off.
    /// </summary>
    public static GameSound PlayClip(AudioClip clip, float volume = 1)
    {
        if (!enabled || !clip)
        {
            return null;
        }

        GameObject go = new GameObject("Sound " + clip.name);
        GameSound sound = go.AddComponent<GameSound>();
        sound.oneShot = true;
        sound.source = go.AddComponent<AudioSource>();
        sound.source.clip = clip;
        sound.volume = volume;
        sound.source.Play();
        return sound;
    }

    public static GameSound PlayClip(AudioGroup group, float volume = 1)
    {
        return PlayClip(group.GetClip(), volume);
    }

    public static GameSound PlayClipAt(AudioClip clip, Vector3 position)
    {
        GameSound sound = PlayClip(clip);
        if (sound)
        {
            sound.transform.position = position;
        }
        return sound;
    }
}
