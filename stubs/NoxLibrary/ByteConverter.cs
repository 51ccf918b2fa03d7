// Stand-in for NoxLibrary.ByteConverter (NoxLibrary): text to bytes and back, as UTF-8.
using System.Text;

namespace NoxLibrary
{
    public static class ByteConverter
    {
        public static byte[] GetBytes(string text)
        {
            return Encoding.UTF8.GetBytes(text);
        }

        public static string GetString(byte[] bytes)
        {
            return Encoding.UTF8.GetString(bytes);
        }
    }
}
