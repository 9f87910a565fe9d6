using System;
using System.Text.RegularExpressions;

namespace Vulcan
{
    /// <summary>
    /// Wraps all the macro compilation exceptions and allow throwing catchable exceptions with the proper error num
    /// </summary>
    public class MacroCompilerException: ApplicationException
    {
        String _input;
        Int32 _errnum;

        public MacroCompilerException(String message, String input) : base(message)
        {
            _input = input;
            // trata do numero do erro
            _errnum = 0;
            Regex rex = new Regex(@"(?:VN(\d{4}):)");
            Match m = rex.Match(message);
            if (m != null && m.Success)
                Int32.TryParse((String)m.Groups[1].Value, out _errnum);
        }

        private String Input
        {
            get { return _input; }
        }

        override public String ToString()
        {
            return base.ToString() + Environment.NewLine + Environment.NewLine + "Input: \"" + _input + "\"" + Environment.NewLine;
        }

        public Int32 ErrorNumber
        {
            get { return _errnum; }
        }
    }
}
