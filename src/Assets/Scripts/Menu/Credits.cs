/*
 * Closes the credits panel on Escape or a button call by playing CanvasOutro and waiting for it to
 * end. It then hides the panel and hands input back to the input manager and options menu.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.InputSystem;

namespace wcbm
{
	public class Credits : MonoBehaviour
	{
		[SerializeField] private GameObject creditsButton;

		private Animator anim;

		private void Awake() => anim = GetComponent<Animator>();

		private void OnEnable()
		{
			if (App.InputManager != null)
				App.InputManager.OnInput += InputHandler;
		}

		private void OnDisable()
		{
			if (App.InputManager != null)
				App.InputManager.OnInput -= InputHandler;
		}

		private void InputHandler(Key key)
		{
			if (key == Key.Escape)
				StartCoroutine(CloseRoutine());
		}

		public void CloseCredits() => StartCoroutine(CloseRoutine());

		IEnumerator CloseRoutine()
		{
			anim.Play("CanvasOutro");
			// normalizedTime reaches 1 once the current layer-0 state has played through.
			yield return new WaitUntil(() => anim.GetCurrentAnimatorStateInfo(0).normalizedTime >= 1);
			gameObject.SetActive(false);
			App.InputManager.StoreSelection(creditsButton);
			App.InputManager.BlockInputManagerUpdate = false;
			FindObjectOfType<OptionsController>().blockOptionControls = false;
		}
	}
}
