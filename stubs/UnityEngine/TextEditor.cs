// Stand-in for UnityEngine.TextEditor: a text with a selection; Copy puts the selection on GUIUtility.systemCopyBuffer.
namespace UnityEngine
{
    public class TextEditor
    {
        private int selectStart;
        private int selectEnd;

        public string text { get; set; } = string.Empty;

        public void SelectAll()
        {
            selectStart = 0;
            selectEnd = text.Length;
        }

        public void Copy()
        {
            if (selectEnd > selectStart)
            {
                GUIUtility.systemCopyBuffer = text.Substring(selectStart, selectEnd - selectStart);
            }
        }
    }
}
