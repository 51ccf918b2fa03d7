// Stand-in for NoxLibrary.LogManager (NoxLibrary): the library's logging front, written to the engine log.
using System;

namespace NoxLibrary
{
    public static class LogManager
    {
        public static void LogException(Exception exception)
        {
            UnityEngine.Debug.LogException(exception);
        }
    }
}
