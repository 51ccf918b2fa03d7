// Stand-in for UnityEngine.TextAsset: the text of a file under Resources.
using System.Text;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        public TextAsset() : this("")
        {
        }

        public TextAsset(string text)
        {
            this.text = text;
        }

        public string text { get; }
        public override string ToString() => text;
    }
}
