/*
 * Holds the data shapes of a command-line switch parser: the parsed result of one switch, the form
 * a switch is declared with, and a set of allowed trailing characters.
 */
namespace SevenZip.CommandLineParser
{
    public class SwitchResult
    {
        public bool ThereIs;
        public bool WithMinus;
        /// <summary>
        /// Starts as an empty list rather than null, so callers can add to it without a null check.
        /// </summary>
        public System.Collections.ArrayList PostStrings = new System.Collections.ArrayList();
        public int PostCharIndex;
        public SwitchResult()
        {
            ThereIs = false;
        }
    }

    public class CommandForm
    {
        public string IDString = "";
        public bool PostStringMode = false;
        public CommandForm(string idString, bool postStringMode)
        {
            IDString = idString;
            PostStringMode = postStringMode;
        }
    }

    class CommandSubCharsSet
    {
        public string Chars = "";
        public bool EmptyAllowed = false;
    }
}
