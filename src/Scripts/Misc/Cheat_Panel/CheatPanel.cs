/*
 * MonoBehaviour component with no fields or behavior of its own.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.InputSystem;

namespace wcbm
{
    public class CheatPanel : MonoBehaviour
    {
    }
}
