/*
 * Popup asking whether to pay for a boxer's seven-day skill training. Enter tries to pay and
 * Escape declines. Once the popup closes, onResult receives whether the cost was paid, while
 * declining calls only onDecline.
 */
using System;
using System.Text;
using TMPro;
using UnityEngine.InputSystem;
using Key = UnityEngine.InputSystem.Key;

namespace wcbm
{
	public class SkillTrainingPrompt : Popup
	{
		Boxer _boxer;
		Action<bool> _onResult;
		Action _onDeclined;
		int _cost;
		bool _paid;

		public void ShowMessage(Boxer boxer, int cost, Action<bool> onResult = null, Action onDecline = null)
		{
			gameObject.SetActive(true);
			App.GameManager.CurrentSceneController.BlockInput = true;
			mCanDestroy = false;

			_boxer = boxer;
			_onResult = onResult;
			_onDeclined = onDecline;
			_cost = cost;

			// Placeholders are replaced after localization; with a cost of 250 the text "${_cost}"
			// ends as "$250".
			StringBuilder message = boxer.GetSurName().Equals("") ? new StringBuilder(LocalizationManager.RealtimeTextLocalization("Send {boxer.GetName()} to a skill training session?\\n\\n")) : new StringBuilder(LocalizationManager.RealtimeTextLocalization("Send {boxer.GetSurName()}, {boxer.GetName()} to a skill training session?\\n\\n"));
			message.Replace("{boxer.GetSurName()}", boxer.GetSurName())
				.Replace("{boxer.GetName()}", boxer.GetName())
				.Replace("\\n\\n", "\n\n")
				.Append(LocalizationManager.RealtimeTextLocalization("This costs ${_cost} and requires 7 days of training."))
				.Replace("{_cost}", $"{_cost}");

			body.text = message.ToString();
		}

		protected override void InputHandler(Key key)
		{
			switch (key)
			{
				case Key.Enter:
					OnSelectConfirm();
					break;

				case Key.Escape:
					OnSelectDecline();
					break;
			}
		}

		void OnSelectConfirm()
		{
			// Cash equal to the cost is enough, and paying also consumes the boxer's
			// skill-training discount through DailyEventManager.
			if (GameData.GetCash() >= _cost)
			{
				App.GameManager.DebitMoney(_cost);
				_paid = true;
				DailyEventManager.SkillTrainingDiscount.Consume(_boxer);
				ClosePopup(OnClosed);
				return;
			}

			// Unsubscribing stops this popup from reacting to keys meant for the alert; the
			// alert's callback then closes it, reporting false.
			App.InputManager.OnInput -= InputHandler;
			_paid = false;
			App.AlertManager.ShowAlert("Cash", "Not enough money...", "Continue", () =>
			{
				ClosePopup(OnClosed);
			}, null, false, true);
		}

		void OnSelectDecline()
		{
			ClosePopup(_onDeclined);
		}

		void OnClosed()
		{
			_onResult?.Invoke(_paid);
		}
	}
}
