using System.Text;
using UnityEngine;

namespace Hexagon
{
    /// <summary>
    /// Shows a string in the TextMesh on the same object, broken into lines at spaces, since a
    /// TextMesh cannot wrap by itself.
    /// </summary>
    public class WordWrap : MonoBehaviour
    {
        /// <summary>
        /// The most characters on one line; a longer word gets a line of its own.
        /// </summary>
        public int lineLength = 28;

        private string _text = string.Empty;

        public string Text
        {
            get { return _text; }
            set { SetText(value); }
        }

        public void SetText(string text)
        {
            _text = text ?? string.Empty;
            GetComponent<TextMesh>().text = Wrap(_text, lineLength);
        }

        private static string Wrap(string text, int length)
        {
            StringBuilder result = new StringBuilder();
            foreach (string paragraph in text.Split('\n'))
            {
                if (result.Length > 0) result.Append('\n');
                int lineStart = result.Length;
                foreach (string word in paragraph.Split(' '))
                {
                    if (result.Length > lineStart && result.Length - lineStart + 1 + word.Length > length)
                    {
                        result.Append('\n');
                        lineStart = result.Length;
                    }
                    else if (result.Length > lineStart)
                    {
                        result.Append(' ');
                    }
                    result.Append(word);
                }
            }
            return result.ToString();
        }
    }
}
