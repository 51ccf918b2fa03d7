/*
 * A single bracket slot that shows a contender's name and plays its win, knockout or idle Animator
 * state by name. The Animator is looked up in Awake, so the GameObject needs an Animator and must
 * have awoken before any animate call.
 */
using TMPro;
using UnityEngine;

namespace wcbm {
    public class KnockoutItem : MonoBehaviour
    {
        [SerializeField] private TMP_Text contenderName;
        
        private string _winAnimation = "Winning";
        private string _knockOutAnimation = "KnockOut";
        private string _idleAnimation = "Idle";
        private Animator _animator;

        private void Awake()
        {
            _animator = GetComponent<Animator>();
        }

        public void SetContenderName(string name)
        {
            contenderName.text = name;
        }

        public void AnimateWin()
        {
            _animator.Play(_winAnimation);
        }

        public void AnimateKnockOut()
        {
            _animator.Play(_knockOutAnimation);
        }


        public void ResetState()
        {
            _animator.Play(_idleAnimation);
        }
    }
}
