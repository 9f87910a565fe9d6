using System;
using System.Reflection;

namespace Vulcan.Runtime
{
    /// <summary>
    /// Representation of a Codeblock in the runtime
    /// </summary>
    public interface ICodeblock
    {
        /// <summary>
        /// Evaluate or execute the codeblock
        /// </summary>
        /// <param name="args">Arguments to pass to the codeblock</param>
        /// <returns>The value of the last expression in the sequence</returns>
        /// <remarks>
        /// This function will call the codeblock:Eval() method
        /// </remarks>
        object  EvalBlock   (params object[] args); 

        /// <summary>
        /// The number of formal parameters.
        /// </summary>
        /// <returns>The number of formal parameters.</returns>
        Int32   PCount      ();
    }

    /// <summary>
    /// Exposes a consistent way to call the macro compiler
    /// </summary>
    public interface IMacroCompiler
    {
        /// <summary>
        /// Create a codeblock object from a macro string
        /// </summary>
        /// <param name="isCodeblock">Indicates if the string is inside curly braced that make it into a codeblock</param>
        ICodeblock Compile(String macro, Boolean voCompatibleSyntax, System.Reflection.Module module,ref bool isCodeblock);


    }
}
