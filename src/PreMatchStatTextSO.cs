/*
 * Data asset holding a list of multi-line pre-match analysis texts, empty by default.
 */
using System.Collections.Generic;
using UnityEngine;

namespace wcbm {
[CreateAssetMenu(fileName = "PreMatchStatText", menuName = "ScriptableObjects/PreMatch Stat Text")]
public class PreMatchStatTextSO : ScriptableObject {
    [TextArea] public List<string> stringAnalysis = new List<string>();
}
}
