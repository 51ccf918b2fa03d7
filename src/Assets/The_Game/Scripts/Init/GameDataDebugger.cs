/*
 * Loads or creates career-mode game data when this object wakes, then activates a set of objects.
 */
using System;
using UnityEngine;

namespace wcbm
{
    public class GameDataDebugger : MonoBehaviour
    {
        [SerializeField] private GameObject[] activateObjects;
        
        private async void Awake()
        {
            try
            {
                // Awake is async void, so it returns at this await. Start may run and activate the
                // objects before loading finishes. Any load failure falls back to a new career
                // game.
                await DataManager.LoadAllAsync(GameMode.CareerMode);
            }
            catch (Exception)
            {
                DataManager.NewGame(GameMode.CareerMode);
            }
            
            if (GameData.Current != null) Debug.Log("Initialization of data is complete.");
        }

        private void Start()
        {
            foreach (var obj in activateObjects)
            {
                obj.SetActive(true);
            }
        }
    }
}
