using UnityEngine;

/// <summary>
/// Base of the scene managers. Instance is the live instance in the scene, or null when there is
/// none; a subclass that overrides Awake without calling base is still found.
/// </summary>
public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
    static T m_instance;

    public static T Instance
    {
        get
        {
            if (m_instance == null)
            {
                m_instance = FindObjectOfType<T>();
            }
            return m_instance;
        }
    }

    public virtual void Awake()
    {
        m_instance = this as T;
    }
}
