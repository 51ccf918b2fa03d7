// Stand-in for NoxLibrary.Log (NoxLibrary): trace logging of method calls and raw data, written to the engine log only when Verbose is on.
using System.Linq;

namespace NoxLibrary
{
    public static class Log
    {
        public static bool Verbose { get; set; }

        // One line: Class.Method(name: value, ...).
        public static void MethodOneLine(string className, string methodName, params (string name, object value)[] arguments)
        {
            if (Verbose)
            {
                UnityEngine.Debug.Log($"{className}.{methodName}({string.Join(", ", arguments.Select(a => $"{a.name}: {a.value}"))})");
            }
        }

        public static void RawData(string data)
        {
            if (Verbose)
            {
                UnityEngine.Debug.Log(data);
            }
        }
    }
}
