/*
 * Collects the errors the Python engine reports while compiling a script; a script with errors
 * is not executed.
 */
using System.Collections.Generic;
using Microsoft.Scripting;
using Microsoft.Scripting.Hosting;

namespace ValleVan.Tools
{
	public class PythonScriptErrorListener : ErrorListener
	{
		public List<string> Errors { get; } = new List<string>();

		public bool HasErrors { get { return Errors.Count > 0; } }

		public override void ErrorReported(ScriptSource source, string message, SourceSpan span, int errorCode, Severity severity)
		{
			string error = severity + " line " + span.Start.Line + ", column " + span.Start.Column + ": " + message;
			Debug.Write("python " + error);
			if (severity == Severity.Error || severity == Severity.FatalError)
				Errors.Add(error);
		}
	}
}
