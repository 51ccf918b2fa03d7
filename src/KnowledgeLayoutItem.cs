/*
 * A button in the knowledge list. Setup shows a KnowledgeSO's category name and keeps its item.
 * Pressing and releasing the button set and clear a press flag on the shared
 * DictionaryOnePageController. While that flag is set, a coroutine puts the button back in its
 * normal visual state each time the pointer moves off it.
 */
using UnityEngine;
using TMPro;

namespace wcbm
{
    public class KnowledgeLayoutItem : MonoBehaviour
    {
        [SerializeField]
        private DictionaryOnePageController knowledgeController;
        [SerializeField]
        private CustomButton buttonComponent;
        [SerializeField]
        private GameObject selectableObj;
        [SerializeField]
        private TextMeshProUGUI buttonTitle;

        public KnowledgeItem item;

        public GameObject GetSelectableObj() { return this.selectableObj; }
        public void PointerDown()
        {
            this.knowledgeController.isMouseDown = true;
            // The coroutine ends on its own once PointerUp clears the shared flag.
            StartCoroutine(this.WhileMouseDown());
        }

        public void PointerUp()
        {
            this.knowledgeController.isMouseDown = false;
        }

        public void Setup(KnowledgeSO knowledge)
        {
            // This replaces the serialized controller with the first DictionaryOnePageController
            // found in the scene.
            this.knowledgeController = FindObjectOfType<DictionaryOnePageController>();
            this.buttonTitle.text = knowledge.categoryName;
            this.item = knowledge.item;
        }

        System.Collections.IEnumerator WhileMouseDown()
        {
            while (this.knowledgeController.isMouseDown)
            {
                // Waits until the pointer leaves the button or the press ends. The check after the
                // wait tells the two cases apart, so the state is only reset while the press is
                // still held.
                yield return new WaitUntil(() => !this.buttonComponent.IsPointerOnButton() || !this.knowledgeController.isMouseDown);
                if (this.knowledgeController.isMouseDown)
                    this.buttonComponent.TransitionToNormalState();

                yield return new WaitUntil(() => this.buttonComponent.IsPointerOnButton() || !this.knowledgeController.isMouseDown);
            }
        }
    }
}
