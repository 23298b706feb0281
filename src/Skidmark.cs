using UnityEngine;

/// <summary>
/// The trail a skidding wheel leaves; it grows while following.
/// </summary>
public class Skidmark : MonoBehaviour
{
    public bool following;
}
