/*
 * Keeps a single event-system object alive across scene loads by destroying any later copy.
 */
using UnityEngine;

public class EventSystemBehaviour : MonoBehaviour
{
    public static Transform eventSystemModule;

    void Awake()
    {
        DontDestroyOnLoad(transform);
        if (eventSystemModule == null)
        {
            eventSystemModule = transform;
        }
        else
        {
            Destroy(gameObject);
        }
    }
}
