/*
 * Keeps the GameObject this is attached to alive across scene loads, marking it once in Awake.
 */
using UnityEngine;

public class DontDestroyOnLoad : MonoBehaviour
{
	
    void Awake()
    {
        DontDestroyOnLoad(gameObject);
    }
}
