using System.Collections.Generic;
using UnityEngine;

namespace wcbm {
/// <summary>
/// Pre-match analysis lines for one band of stat difference (really low .. really high); one is picked at random.
/// </summary>
[CreateAssetMenu(fileName = "PreMatchStatText", menuName = "ScriptableObjects/PreMatch Stat Text")]
public class PreMatchStatTextSO : ScriptableObject {
    [TextArea] public List<string> stringAnalysis = new List<string>();
}
}
