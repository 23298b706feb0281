using UnityEngine;

/// <summary>
/// A spawned effect made of particle systems, such as crash smoke or broken pieces.
/// </summary>
public class GameEffect : MonoBehaviour
{
    public ParticleSystem[] particleSystems;

    public void SetParticleColor(Color color)
    {
        foreach (ParticleSystem ps in particleSystems)
        {
            ParticleSystem.MainModule main = ps.main;
            main.startColor = color;
        }
    }
}
