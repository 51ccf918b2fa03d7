/*
 * Shows a received trinket. Setup fills in the name, rarity, description, one or two stat bonuses,
 * the rarity stars and the icon, and stores a close callback. While the panel is active, Enter,
 * ignored during pause, plays the outro animation, then after half a second hides the panel and
 * calls the callback. Enabling the panel plays a pickup sound and subscribes to input, and
 * disabling it unsubscribes.
 */
using System;
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UI;

namespace wcbm
{
    public class TrinketReceivedUI : MonoBehaviour
    {
        [SerializeField] protected TextMeshProUGUI tmpro_Name;
        [SerializeField] protected TextMeshProUGUI tmpro_Rarity;
        [SerializeField] protected TextMeshProUGUI tmpro_Description;
        [SerializeField] protected TextMeshProUGUI tmpro_StatAName;
        [SerializeField] protected TextMeshProUGUI tmpro_StatAValue;
        [SerializeField] protected TextMeshProUGUI tmpro_StatBName;
        [SerializeField] protected TextMeshProUGUI tmpro_StatBValue;
        [SerializeField] protected GameObject[] stars;
        [SerializeField] protected Image img_Icon;

        private Action onCloseCallback;
        
        Animator anim;

        private void Awake() {
            anim = GetComponent<Animator>();
        }

        private void OnEnable()
        {
            App.AudioManager.PlaySfx("got a trinket");

            if (App.InputManager != null)
            {
                App.InputManager.OnInput += InputHandler;
            }
        }

        private void OnDisable()
        {
            if (App.InputManager != null)
            {
                App.InputManager.OnInput -= InputHandler;
            }
        }

        private void InputHandler(Key obj)
        {
            if (PauseGame.IsGamePaused()) {
                return;
            }
            
            if (obj == Key.Enter) {
                OnSelectAccept();
            }
        }

        public void Setup(Trinket trinket, Action closeCallback)
        {
            onCloseCallback = closeCallback;

            // If no text entry exists for the trinket, every field keeps whatever it showed
            // before.
            if (TrinketTextSO.TryGetText(trinket, out string trinketName, out string trinketDescription, out Sprite trinketIcon, out _)) {
                tmpro_Name.text = trinketName;
                tmpro_Rarity.text = LocalizationManager.RealtimeTextLocalization(trinket.Rarity.ToString());
                tmpro_Description.text = trinketDescription;

                tmpro_StatAName.text = LocalizationManager.RealtimeTextLocalization(trinket.MainAttribute.ToString());
                // Attribute values are fractions shown as percentages with two decimals, so 0.05
                // becomes 5.00%.
                tmpro_StatAValue.text = (trinket.MainAttributeValue * 100).ToString("F2") + "%";

                if (trinket.SecondaryAttribute != BoxerAttributes.None) {
                    tmpro_StatBName.text = LocalizationManager.RealtimeTextLocalization(trinket.SecondaryAttribute.ToString());
                    tmpro_StatBValue.text = (trinket.SecondaryAttributeValue * 100).ToString("F2") + "%";
                }
                else {
                    tmpro_StatBName.text = tmpro_StatBValue.text = "";
                }

                for (var i = 0; i < stars.Length; i++)
                    stars[i].SetActive(i <= (int) trinket.Rarity);

                img_Icon.sprite = trinketIcon;
            }
        }

        public void OnSelectAccept() {

            anim.Play("OutroAnim");

            StartCoroutine(WaitDisable());           
        }

        IEnumerator WaitDisable() {

            // WaitForSeconds uses scaled time, so this delay stalls while the game is paused.
            yield return new WaitForSeconds(0.5f);

            // Hiding the panel before the callback runs OnDisable first, so this panel's input
            // handler is already removed when the callback runs.
            gameObject.SetActive(false);
            onCloseCallback?.Invoke();
        }
    }
}
