// Stand-in for DG.Tweening.Core.DOTweenComponent (DOTween): the hidden runner whose Update steps every tween.
using UnityEngine;

namespace DG.Tweening.Core
{
    public class DOTweenComponent : MonoBehaviour
    {
        private void Update()
        {
            DOTween.Update(Time.deltaTime);
        }
    }
}
