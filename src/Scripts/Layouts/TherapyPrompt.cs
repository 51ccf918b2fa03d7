using System;
using System.Text;
using UnityEngine.InputSystem;

namespace wcbm
{
    public class TherapyPrompt : Popup
    {
        private Action<bool> _onResult;
        private Action _onConfirm;
        private Action _onDeclined;
        private int _cost;
        private bool _paid;

        public void ShowMessage(string fullName, LoungeTherapySO therapySO, Action<bool> onResult = null, Action onConfirm = null,Action onDecline = null)
        {
            gameObject.SetActive(true);
            App.GameManager.CurrentSceneController.BlockInput = true;
            mCanDestroy = false;
            _cost = therapySO.GetCost();
            _onConfirm = onConfirm;
            _onResult = onResult;
            _onDeclined = onDecline;

            //We use a StringBuilder so it can optimize the string concatenation, as it is made over a common string
            var builder = new StringBuilder(LocalizationManager.RealtimeTextLocalization("Make {fullName} undergo {therapySO.therapyName}?\\n\\nThis costs ${_cost}\\n\\nBoxers can only be treated once per day."));
            builder = builder.Replace("\\n\\n", "\n\n").Replace("\\n\\n", "\n\n");
            builder.Replace("{fullName}", fullName).Replace("{therapySO.therapyName}", LocalizationManager.RealtimeTextLocalization(therapySO.therapyName)).Replace("{_cost}", _cost.ToString());

            body.text = builder.ToString();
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

        private void OnSelectConfirm()
        {
        	_onConfirm?.Invoke();
            UnityEngine.Debug.Log("On select confirm");

            if (GameData.GetCash() >= _cost)
            {
                App.GameManager.DebitMoney(_cost);
                _paid = true;
                App.AudioManager.PlaySfx("UI-enter confirm");
                ClosePopup(OnClosed);
                return;
            }
            
            App.InputManager.OnInput -= InputHandler;
            _paid = false;
            App.AlertManager.ShowAlert("Cash", "Not enough money...", "Continue", () => { ClosePopup(OnClosed); }, null, false, true);
        }

        private void OnSelectDecline()
        {
            ClosePopup(_onDeclined);
        }

        private void OnClosed()
        {
            _onResult?.Invoke(_paid);
        }
    }
}
