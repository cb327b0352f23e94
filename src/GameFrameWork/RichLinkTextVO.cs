/*
 * Holds a text piece with its link id, color, source string and new-line flag.
 */
namespace GameFrameWork
{
    public class RichLinkTextVO
    {
        public bool isNewLine;
        public string linkId = string.Empty;
        public string content = string.Empty;
        public string color = string.Empty;
        public string source = string.Empty;
    }
}
