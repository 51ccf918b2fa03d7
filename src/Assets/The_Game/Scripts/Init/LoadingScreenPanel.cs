/*
 * Gives a UI hook that calls GameManager.GoToTitleNow and hides this panel; the GameManager is
 * found once in Awake.
 */
using UnityEngine;

namespace wcbm
{
    public class LoadingScreenPanel : MonoBehaviour
    {
        GameManager gameManager;

        void Awake()
        {
            gameManager = FindObjectOfType<GameManager>();
        }

        public void GoToTitleNow()
        {
            gameManager.GoToTitleNow();
            gameObject.SetActive(false);
        }
    }
}
