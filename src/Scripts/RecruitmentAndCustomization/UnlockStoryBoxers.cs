/*
 * Each frame, checks for a backslash press on an attached keyboard; on that press it sets eight
 * unlock flags in PlayerPrefs to 1 and destroys its own GameObject, so it acts only once.
 */
using UnityEngine;
using UnityEngine.InputSystem;
namespace wcbm
{
    public class UnlockStoryBoxers : MonoBehaviour
    {
        void Update()
        {
            if (Keyboard.current != null && Keyboard.current.backslashKey.wasPressedThisFrame)
            {
                PlayerPrefs.SetInt("UNLOCK_SUGARRAY", 1);
                PlayerPrefs.SetInt("UNLOCK_AXEL", 1);
                PlayerPrefs.SetInt("UNLOCK_JACQUI", 1);
                PlayerPrefs.SetInt("UNLOCK_SID", 1);
                PlayerPrefs.SetInt("UNLOCK_DICK", 1);
                PlayerPrefs.SetInt("UNLOCK_ROCKY", 1);
                PlayerPrefs.SetInt("UNLOCK_TEDDY", 1);
                PlayerPrefs.SetInt("UNLOCK_SUE", 1);
                Destroy(gameObject);
            }
        }
    }
}
