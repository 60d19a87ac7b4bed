/*
 * Keeps the object it is attached to alive across scene loads, starting from Awake.
 */
using UnityEngine;

public class LiveAcrossLevels : MonoBehaviour
{
   
   void Awake()
   {
      DontDestroyOnLoad(gameObject);
   }
}
