using UnityEngine;

/// <summary>
/// The map's particles.
/// </summary>
public class ParticleManager : MonoBehaviour
{
}
