// Stand-in for NoxLibrary.Log (NoxLibrary): trace logging of method calls and raw data; the game never turns the trace on, so nothing is written.
namespace NoxLibrary
{
    public static class Log
    {
        public static void MethodOneLine(string className, string methodName, params (string name, object value)[] arguments)
        {
        }

        public static void RawData(string data)
        {
        }
    }
}
