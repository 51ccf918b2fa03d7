// Stand-in for UnityEngine.ScriptableObject: a data asset; Awake and OnEnable run when it is created.
using System;

namespace UnityEngine
{
    public class ScriptableObject : Object
    {
    }
}
