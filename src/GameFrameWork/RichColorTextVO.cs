/*
 * Holds a text piece, its color string and a new-line flag.
 */
namespace GameFrameWork
{
    public class RichColorTextVO
    {
        public bool isNewLine;
        public string content = string.Empty;
        public string color = string.Empty;
    }
}
