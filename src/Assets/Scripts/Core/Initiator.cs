/*
 * Applies the saved screen resolution when settings load, then replaces the running scene with the
 * System scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

namespace wcbm
{
	public class Initiator : MonoBehaviour
	{
		void Start()
		{
			OnReady();
		}

		void OnReady()
		{
			if (DataManager.TryLoadSettings(out SettingsData settingsData))
			{
				Screen.SetResolution(settingsData.screenWidth, settingsData.screenHeight, settingsData.fullScreenMode);
			}

			SceneManager.LoadScene(SceneName.System.ToString());
		}
	}
}
