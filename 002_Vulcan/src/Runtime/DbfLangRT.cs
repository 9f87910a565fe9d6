/*
 * Supplies runtime pieces for codeblocks and numbers. MacroCompilerWrapper finds the macro
 * compiler assembly by reflection, creates one compiler instance, and forwards Compile calls to
 * it. RuntimeCodeblock exposes a compiled delegate as an ICodeblock together with its declared
 * parameter count. DBFloat holds a double together with its display length and decimals.
 */
using System;
using Vulcan.Runtime;

namespace Vulcan.Runtime {

	public delegate object RuntimeCodeblockDelegate(params object[] args);

	#region MacroCompilerWrapper

	public class MacroCompilerWrapper : IMacroCompiler, IDisposable {
		object oMc = null;
		System.Reflection.MethodInfo mi;
		Exception loadError = null;
		/// <summary>
		/// First looks for an already loaded assembly with the simple name VulcanMacroCompiler.
		/// Otherwise it derives a full name from this assembly's full name, so version, culture and
		/// key token carry over. A load failure is kept in loadError rather than thrown, and mi
		/// then stays null.
		/// </summary>
		internal MacroCompilerWrapper()
		{
			System.Type type;
			System.Reflection.Assembly assembly = null;
			System.Reflection.Assembly[] loadedAssemblies = AppDomain.CurrentDomain.GetAssemblies();
			foreach (System.Reflection.Assembly a in loadedAssemblies)
			{
				if (a.GetName().Name == "VulcanMacroCompiler")
				{
					assembly = a;
					break;
				}
			}

			if (assembly == null)
			{
				string assemblyFullName = typeof(MacroCompilerWrapper).Assembly.FullName;
				assemblyFullName = assemblyFullName.Replace("VulcanRT", "VulcanMacroCompiler");
				try
				{
					assembly = System.Reflection.Assembly.Load(assemblyFullName);
				}
				catch (Exception e) { this.loadError = e; /* Missing VulcanMacroCompiler Assembly is reported by Compile */ }
			}

			if (assembly != null)
			{
				type = assembly.GetType("Vulcan.MacroCompiler");
				// Creates the compiler through its public constructor. The Compile MethodInfo is
				// cached so each call only needs Invoke.
				oMc = type.InvokeMember(null, System.Reflection.BindingFlags.CreateInstance | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.DeclaredOnly, null, null, null);
				this.mi = oMc.GetType().GetMethod("Compile");
			}
		}

		/// <summary>
		/// Throws InvalidOperationException, with any load error as the inner exception, when no
		/// compiler was found. isCodeblock is judged on a copy with tabs and spaces removed, so " {
		/// |x| x }" becomes "{|x|x}" and counts as a codeblock.
		/// </summary>
		public ICodeblock Compile(string macro, bool voCompatibleSyntax, System.Reflection.Module module, ref bool isCodeblock)
		{
			if (this.mi == null)
				throw new InvalidOperationException("VulcanMacroCompiler assembly is not available.", this.loadError);
			ICodeblock code = (ICodeblock)this.mi.Invoke(this.oMc, new object[] { macro, voCompatibleSyntax, module });
			macro = macro.Replace("\t", string.Empty);
			macro = macro.Replace(" ", string.Empty);			 
			isCodeblock = macro.StartsWith("{|");
			return code;
		}

		#region IDisposable Members

		/// <summary>
		/// Explicit implementation, so callers must cast to IDisposable. Disposes the compiler
		/// instance only if it implements IDisposable.
		/// </summary>
		void IDisposable.Dispose()
		{
			IDisposable oMcDispose = this.oMc as IDisposable;
			if (oMcDispose != null)
				oMcDispose.Dispose();
		}
		#endregion
	}
	#endregion
	#region RuntimeCodeblock

	/// <summary>
	/// Create a Vulcan.NET codeblock from a compiler delegate code block
	/// </summary>
	public class RuntimeCodeblock : ICodeblock {
		RuntimeCodeblockDelegate del;
		int paramCount;
		public RuntimeCodeblock(RuntimeCodeblockDelegate d, int parameterCount) {
			this.del = d;
			this.paramCount = parameterCount;
		}

		/// <summary>
		/// The args array is handed to the delegate as its params array.
		/// </summary>
		public object EvalBlock(params object[] args) {
			return this.del.Invoke(args);
		}

		/// <summary>
		/// Returns the count given at construction, not the number of arguments passed to
		/// EvalBlock.
		/// </summary>
		public int PCount() {
			return this.paramCount;
		}


		/// <summary>
		/// With two parameters this gives "{|2| ... }".
		/// </summary>
		public override string ToString() {
			return "{|" + paramCount.ToString() + "| ... }";
		}
	}
	#endregion

	#region DBFloat

	/// <summary>
	/// Vulcan.Runtime.IFloat を実装しています
	/// </summary>
	public class DBFloat : IFloat	{
		/// <summary>
		/// The setters below store values as given, without checking length or decimals against the
		/// value.
		/// </summary>
		private double	_value;
		private int 	_length;
		private int 	_decimals;
		
		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="val">数値</param>
		/// <param name="len">全長</param>
		/// <param name="dec">小数点以下の長さ</param>
		public DBFloat(double val, int len, int dec) {
			_value = val;
			_length = len;
			_decimals = dec;
		}
		
		#region IFloat メンバ

		/// <summary>
		/// 数値
		/// </summary>
		public virtual double Value {
			get { return this._value; }
			set { this._value = value; }
		} //Value
		
		/// <summary>
		/// 数値の長さ
		/// </summary>
		/// <remarks>小数点以下の長さも含む（＝Length）</remarks>
		public virtual int Digits {
			get { return this._length; }
			set { this._length = value; }
		} //Digits
		
		/// <summary>
		/// 小数点以下の長さ
		/// </summary>
		public virtual int Decimals {
			get { return this._decimals; }
			set { this._decimals = value; }
		} //Decimals
		
		#endregion
	}
	#endregion
}
