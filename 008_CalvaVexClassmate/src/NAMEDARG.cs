/*
 * Pairs a parameter name with a value so that OleSend places the value into the method parameter
 * whose name matches, ignoring case, instead of placing it by position.
 */
using System.Runtime.InteropServices;
using Vulcan;

namespace CalvaVex.Classmate
{
    //================================================================
    /// <summary>
    /// The NamedArg class.
    /// </summary>
    //================================================================
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    public class NamedArg
    {
        public string ArgName;
        public __Usual Value;

        public NamedArg(string symArgName, __Usual uValue)
        {
            ArgName = "";
            ArgName = symArgName;
            Value = uValue;
        }

        public override string ToString()
        {
            string sResult = "";
            // Any failure while building the text leaves the result as an empty string instead of
            // throwing.
            try
            {
                sResult = (string)("NamedArg{ " + ArgName + ": " + Value + " }");
            }
            catch
            {
            }
            return sResult;
        }
    }
}
