/*
 * Wraps late-bound objects, usually COM objects, so members can be reached by name at run time. An
 * OleAutoObject holds the underlying object and the Type used for reflection. NoIVarGet, NoIvarPut
 * and NoMethod send a name and its arguments to the static helpers __OleIvarGet, __OleIVarPut and
 * OleSend. Those helpers unwrap OleAutoObject arguments and act through reflection. OleWrapObject
 * converts results back: a DateTime becomes a __VODate or an OleDateTime, and a COM object becomes
 * a new OleAutoObject. NamedArg lets OleSend bind values by parameter name. Codeblock and
 * _Codeblock wrap evaluable blocks, and OleDateTime exposes date and time parts of a stored
 * DateTime.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using Vulcan.Internal;
using Vulcan.Runtime;

namespace Vulcan
{
	/// <exclude/>
	[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
	[DebuggerDisplay("Type= {__ComObject}, File={cFileName}", Type = "OleAutoObjectFromFile")]
	public class OleAutoObjectFromFile : OleAutoObject
	{

		/// <summary>
		/// The moniker name that the object was bound from.
		/// </summary>
		protected string _cFileName;

		/// <summary>
		/// BindToMoniker returns object, so the object-taking base constructor runs. An exception
		/// from binding reaches the caller.
		/// </summary>
		public OleAutoObjectFromFile(string cFileName) : base(Marshal.BindToMoniker(cFileName))
		{
			_cFileName = cFileName;
		}

		public string cFileName
		{
			get { return _cFileName; }
		}


	}


	/// <exclude/>
	[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
	[DebuggerDisplay("Type= {__ComObject}", Type = "OleAutoObject")]
	public class OleAutoObject
	{

		protected object oComObject;
		protected bool isOk;
		/// <summary>
		/// -1 means the count has not been computed yet; dwFuncs and dwVars fill these in on first
		/// read.
		/// </summary>
		protected int _liFuncs;
		protected int _liVars;

		/// <summary>
		/// The type used for member lookup. It can be the type a caller supplied instead of the
		/// object's own runtime type.
		/// </summary>
		protected System.Type oType;
		protected bool lDateTimeAsDate;

		/// <summary>
		/// Every constructor calls this first. The date setting is captured once per object, so a
		/// later change of that setting does not affect objects that already exist.
		/// </summary>
		private void __Init()
		{
			_liFuncs = _liVars = -1;
			isOk = false;
			oComObject = null;
			oType = null;

			lDateTimeAsDate = VulcanRTFuncs.Functions.OleDateTimeAsDate(new __Usual[0]);
		}

		public OleAutoObject(string cProgId)
		{
			this.__Init();
			oComObject = OleCreateObject(cProgId);
			// OleCreateObject returns null instead of throwing, so a failed creation shows up as
			// fInit being false.
			isOk = oComObject != null;

			if (isOk)
			{
				oType = oComObject.GetType();
			}
		}

		public OleAutoObject(string cProgId, bool fRotCheck)
		{
			this.__Init();

			// With fRotCheck, an already running instance is tried first, and a new one is created
			// only when none is found.
			if (fRotCheck)
			{
				oComObject = OleGetObject(cProgId);
			}

			if (oComObject == null)
			{
				oComObject = OleCreateObject(cProgId);
			}

			isOk = oComObject != null;

			if (isOk)
			{
				oType = oComObject.GetType();
			}
		}

		public OleAutoObject(object oObject)
		{
			this.__Init();

			// Passing an OleAutoObject stores its inner object, so wrappers are never nested.
			oComObject = OleUnWrapObject(oObject);
			isOk = oComObject != null;

			if (isOk)
			{
				oType = oComObject.GetType();
			}
		}


		public OleAutoObject(object oObject, System.Type _type)
		{
			this.__Init();

			// Unwrapping here depends on the supplied type and not on the object's own type. oType
			// is set even when the result is null.
			oComObject = OleUnWrapObject(oObject, _type);
			oType = _type;
			isOk = oComObject != null;
		}

		/// <summary>
		/// Sets a field or property by name. A public instance field, matched case-insensitively,
		/// wins. Otherwise InvokeMember sets a field or property with the index values first and
		/// the new value last. For two dims, args is [d0, d1, value].
		/// </summary>
		public static void __OleIVarPut(object oComObject, System.Type oType, string cName, __Usual uValue, __Usual[] dims)
		{
			System.Type t;
			FieldInfo info;
			bool lDims = false;
			string cError = "";

			cError = "VULCAN.OLEAUTOOBJECT:__OLEIVARPUT";
			if (oComObject == null)
			{
				throw Error.NullArgumentError(cError, "oComObject", 1u);
			}

			oComObject = OleUnWrapObject(oComObject, oType);
			// The value is unwrapped too, so the callee gets the raw COM object and not its
			// wrapper.
			uValue = __Usual.op_Implicit(OleUnWrapObject(__Usual.ToObject(uValue)));
			t = oType;
			lDims = dims != null;
			info = t.GetField(cName, BindingFlags.IgnoreCase | BindingFlags.Instance | BindingFlags.Public);
			if (info != null)
			{
				info.SetValue(oComObject, __Usual.ToObject(uValue));

			}
			else
			{

				BindingFlags bflags = BindingFlags.IgnoreCase | BindingFlags.FlattenHierarchy | BindingFlags.SetField | BindingFlags.SetProperty;
				object[] args;
				if (lDims)
				{
					args = new object[dims.Length + 1];
					for (int j = 1; j <= dims.Length; j++)
					{
						args[j - 1] = OleUnWrapObject(__Usual.ToObject(dims[j - 1]));
					}
				}
				else
				{
					args = new object[1];
				}
				args[args.Length - 1] = __Usual.ToObject(uValue);

				try
				{
					oType.InvokeMember(cName, bflags, null, oComObject, args);
				}
				catch (Exception e)
				{
					throw e;
				}
			}
		}



		public object __ComObject
		{
			get { return oComObject; }
		}


		public bool fInit
		{
			get { return isOk; }
		}


		[ClipperCallingConvention(new string[] { "cName" })]
		public __Usual NoIVarGet(params __Usual[] uArgs)
		{
			__Usual cName = default(__Usual);
			if (uArgs != null && uArgs.Length > 0)
			{
				cName = uArgs[0];
			}
			// The raw value is wrapped using this object's date setting.
			return OleWrapObject(__OleIvarGet(oComObject, oType, (string)cName, null), this.lDateTimeAsDate);
		}

		public int dwFuncs
		{
			set
			{
				_liFuncs = value;
			}

			// The count of public methods on the object's runtime type is computed once and
			// cached. Setting a negative value forces a recount on the next read, and an object
			// that failed to initialise reports 0.
			get
			{
				if (isOk)
				{
					if (_liFuncs < 0)
					{
						Type type = oComObject.GetType();
						_liFuncs = type.GetMethods().Length;
					}
					return _liFuncs;
				}
				else
				{
					return 0;
				}
			}
		}


		[ClipperCallingConvention(new string[] { "cName", "uValue" })]
		public void NoIvarPut(params __Usual[] uArgs)
		{
			__Usual cName = default(__Usual);
			__Usual uValue = default(__Usual);
			if (uArgs != null && uArgs.Length > 0)
			{
				cName = uArgs[0];
				if (uArgs.Length > 1)
				{
					// A missing second argument leaves the value as a default __Usual.
					uValue = uArgs[1];
				}
			}
			__OleIVarPut(oComObject, oType, (string)cName, uValue, null);
		}



		public static object OleIvarGet(object oObject, string strName)
		{
			return __OleIvarGet(oObject, oObject.GetType(), strName, null);
		}


		public static object OleIvarGet(object oObject, string symName, __Usual[] dims)
		{
			return __OleIvarGet(oObject, oObject.GetType(), symName, dims);
		}


		public static object OleIvarGet(object oObject, string symName, __Usual index)
		{
			// A single index becomes a one-element dims array.
			return __OleIvarGet(oObject, oObject.GetType(), symName, new __Usual[] { index });
		}


		[ClipperCallingConvention(new string[] { })]
		public __Usual NoMethod(params __Usual[] uArgs)
		{
			string cError = "";
			__Usual[] args;
			int i;
			int nPCount = uArgs != null ? uArgs.Length : 0;

			if (nPCount >= 1)
			{
				// The first argument is the method name, and the rest move down by one. ["Open",
				// "a.txt", 1] calls Open with ["a.txt", 1].
				cError = (string)VulcanRTFuncs.Functions.__GetFParam__(1u, uArgs);
				args = new __Usual[nPCount - 1];
				for (i = 2; i <= nPCount; i++)
				{
					args[i - 1 - 1] = VulcanRTFuncs.Functions.__GetFParam__((uint)i, uArgs);
				}


			}
			else
			{
				throw Error.VOError(57u, "OleAutoObject:NoMethod", "Send", 0u, (__Array)null);
			}


			return OleWrapObject(OleSend(oComObject, oType, cError, args), this.lDateTimeAsDate);
		}

		public __Usual NoIVarGetCollection(string cName, __Usual[] dims)
		{
			// Looks up the member on the object's own runtime type, which may differ from oType.
			return OleWrapObject(OleIvarGet(oComObject, cName, dims), this.lDateTimeAsDate);
		}



		public void NoIVarPutCollection(string cName, __Usual uValue, __Usual[] dims)
		{
			OleIVarPut(oComObject, cName, uValue, dims);
		}



		/// <summary>
		/// Calls a method by name. A case-insensitive lookup runs first, then a case-sensitive
		/// public lookup. When neither finds a method, InvokeMember dispatches late-bound. When a
		/// method is found, arguments are laid out to match its parameters, the call is made, out
		/// values are copied back, and on failure InvokeMember is tried once more. An overload
		/// clash raises VOError 56.
		/// </summary>
		public static unsafe object OleSend(object oComObject, System.Type oType, string cName, __Usual[] args)
		{
			MethodInfo mi;
			object obj = null;
			ParameterInfo[] pi;
			int i;
			int j;
			bool lOk;
			System.Type t;
			string cError = "";

			cError = "VULCAN.OLEAUTOOBJECT:OLESEND";
			if (oComObject == null)
			{
				throw Error.NullArgumentError("VULCAN.OLEAUTOOBJECT:OLESEND", "oComObject", 1u);
			}

			t = oType;
			oComObject = OleUnWrapObject(oComObject, t);

			BindingFlags bflags = BindingFlags.IgnoreCase | BindingFlags.Instance | BindingFlags.Public | BindingFlags.FlattenHierarchy | BindingFlags.InvokeMethod;

			try
			{
				mi = t.GetMethod(cName, bflags);
				if (mi == null)
				{
					mi = t.GetMethod(cName);
				}
				if (mi == null)
				{
					try
					{
						object[] args2;
						args2 = new object[args.Length];
						for (i = 1; i <= args.Length; i++)
						{
							args2[i - 1] = OleUnWrapObject(__Usual.ToObject(args[i - 1]));
						}
						obj = t.InvokeMember(cName, bflags, null, oComObject, args2);
					}
					catch (ArgumentException)
					{
						throw Error.VOError(1u, cError, "args", 4u, new __Array(args));
					}
					catch (TargetException)
					{
						throw Error.VOError(1u, cError, "args", 4u, new __Array(args));
					}
					catch (MissingMethodException)
					{
						throw Error.VOError(13u, cError, "cName", 2u, new __Array(new __Usual[] { (__Usual)cName }));
					}
					catch (Exception)
					{
						throw;
					}
				}
				else
				{

					pi = mi.GetParameters();
					// A method marked with the Clipper convention that takes one parameter
					// receives the whole __Usual array as that single argument.
					if (pi.Length == 1 && mi.IsDefined(typeof(ClipperCallingConventionAttribute), false))
					{
						object[] args2;
						args2 = new object[1];
						args2[0] = args;
						obj = mi.Invoke(oComObject, args2);
					}
					else if (pi.Length == 0)
					{
						// A method with no parameters is called without the supplied arguments.
						obj = mi.Invoke(oComObject, null);

					}
					else
					{
						// Make a copy of the supplied arguments so we can overwite the values with not supplied parameters
						object[] argsCopy = new object[pi.Length];
						int supplied = 0;		// Actual number of usable arguments
						// make sure that there are never more values supplied that the method can handle
						int argCount = 0;
						if (args != null)
						{
							argCount = args.Length;
							// Extra arguments beyond the parameter count are dropped.
							argCount = Math.Min(argCount, pi.Length);
						}
						supplied = argCount;

						for (i = 1; i <= argCount; i++)
						{
							// first process pointers
							object cur = OleUnWrapObject(__Usual.ToObject(args[i - 1]));
							Type curType = cur != null ? cur.GetType() : null;
							// A pointer argument stands in for a by-reference value: the __Usual
							// it points to is dereferenced and its value is passed.
							if (VulcanRTFuncs.Functions.IsPtr(__Usual.op_Implicit(cur)))
							{
								__Usual curValue = __Usual.op_Implicit(cur);
								__Usual* p;
								p = (__Usual*)(IntPtr)curValue;
								argsCopy[i - 1] = __Usual.ToObject(*p);
							}
							else if (typeof(NamedArg).IsAssignableFrom(curType))
							{
								// The first named argument marks where positional arguments end.
								// Default filling starts after the last positional one.
								supplied = Math.Min(i - 1, supplied);
								NamedArg nArg;
								string name = "";
								nArg = (NamedArg)cur;
								name = nArg.ArgName;
								// Find a matching parameter, based on name
								bool found = false;
								for (j = 1; j <= pi.Length; j++)
								{
									ParameterInfo param;
									param = pi[j - 1];
									// Names match case-insensitively. An unmatched name raises
									// VOError 1 with the argument's position.
									if (string.Compare(param.Name, name, StringComparison.OrdinalIgnoreCase) == 0)
									{
										argsCopy[j - 1] = __Usual.ToObject(nArg.Value);
										found = true;
										break;
									}
								}
								if (!found)
								{
									throw Error.VOError(1u, cError, name, (uint)i, new __Array(new __Usual[] { __Usual.op_Implicit(nArg) }));
								}
							}
							else
							{
								argsCopy[i - 1] = cur;
							}
						}
						// Fill in values for all the parameters that remain
						for (i = supplied + 1; i <= pi.Length; i++)
						{
							if (argsCopy[i - 1] == null)
							{
								ParameterInfo param = pi[i - 1];
								argsCopy[i - 1] = param.DefaultValue;
							}
						}

						try
						{
							obj = mi.Invoke(oComObject, argsCopy);
							// Now after the call push back the values.
							// This corresponds to VO's behaviour that an out parameter copies it's value back to the arguments
							for (i = 1; i <= argCount; i++)
							{
								ParameterInfo param;
								param = pi[i - 1];
								// This is somewhat limited. A method may have the OUT attribute defined in metadata.
								// So its possible that the OUT flag is not set.
								if ((param.Attributes & ParameterAttributes.Out) != 0)
								{
									if (VulcanRTFuncs.Functions.IsPtr(args[i - 1]))
									{
										__Usual* p;
										p = (__Usual*)(IntPtr)args[i - 1];
										*p = __Usual.op_Implicit(argsCopy[i - 1]);
									}
								}
							}
							lOk = true;

						// The invoke can fail if the argument types did not match (but the count matches)
						// Passing a DateTime for a Date argument. Or passing a String rather than a
						// DWORD.
						}
						catch (TargetInvocationException)
						{
							// The called method itself threw, so its exception reaches the caller
							// unchanged.
							throw;
						}
						catch (Exception)
						{
							// Any other failure, such as an argument type mismatch, falls through
							// to a retry through InvokeMember, whose binder can convert values.
							lOk = false;
						}

						if (!lOk)
						{
							// To make sure you can send both a boxed value and not boxed values,
							// we have to try the InvokeMember again if the Invoke() method goes wrong
							try
							{
								obj = t.InvokeMember(cName, bflags, null, oComObject, argsCopy);
								lOk = true;
							}
							catch (ArgumentException)
							{
								throw Error.VOError(1u, cError, cError, 1u, new __Array(args));
							}
							catch (TargetException)
							{
								throw Error.VOError(1u, cError, cError, 1u, new __Array(args));
							}
							catch (MissingMethodException)
							{
								throw Error.VOError(13u, cError, "cName", 2u, new __Array(new __Usual[] { (__Usual)cName }));
							}
							catch (Exception)
							{
								lOk = false;
							}
						}

						if (!lOk)
						{
							throw Error.VOError(1u, cError, cError, 1u, new __Array(args));
						}
					}
				}
			}
			catch (AmbiguousMatchException)
			{
				throw Error.VOError(56u, cError, "cName", 2u, new __Array(new __Usual[] { (__Usual)cName }));
			}


			return obj;
		}

		public int dwVars
		{
			get
			{
				if (isOk)
				{
					if (_liVars < 0)
					{
						// The count of public properties is cached the same way as dwFuncs, but
						// this property has no setter.
						Type type = oComObject.GetType();
						_liVars = type.GetProperties().Length;
					}
					return _liVars;
				}
				else
				{
					return 0;
				}
			}
		}


		/// <summary>
		/// Returns null when the ProgID is unknown or when creation throws. Every exception is
		/// swallowed.
		/// </summary>
		public static object OleCreateObject(string cProgId)
		{
			object oCO = null;
			System.Type oType;
			try
			{
				oType = System.Type.GetTypeFromProgID(cProgId, false);
				if (oType != null)
				{
					oCO = Activator.CreateInstance(oType);
				}
			}
			catch
			{
			}
			return oCO;
		}


		/// <summary>
		/// Looks for an instance that is already running. Returns null on any failure.
		/// </summary>
		public static object OleGetObject(string cProgId)
		{
			object oCO = null;
			try
			{
				oCO = Marshal.GetActiveObject(cProgId);

			}
			catch (Exception)
			{
			}

			return oCO;
		}


		/// <summary>
		/// Null gives a default __Usual. A DateTime becomes a __VODate when lDateTimeAsDate is set,
		/// and otherwise an OleDateTime holding the full value. A COM object is wrapped in a new
		/// OleAutoObject, and anything else is stored as it is.
		/// </summary>
		public static __Usual OleWrapObject(object oObject, bool lDateTimeAsDate)
		{
			__Usual ret = default(__Usual);
			System.Type type;
			TypeCode typeCode;

			if (oObject != null)
			{
				type = oObject.GetType();
				typeCode = System.Type.GetTypeCode(type);
				switch (typeCode)
				{
					case TypeCode.DateTime:
						if (lDateTimeAsDate)
						{
							System.DateTime dt = (System.DateTime)oObject;
							ret = (__Usual)new __VODate(dt);
						}
						else
						{
							OleDateTime date = new OleDateTime();
							date.DateTime = (System.DateTime)oObject;
							ret = __Usual.op_Implicit(date);
						}
						break;

					default:
						if (type.IsCOMObject)
						{
							ret = __Usual.op_Implicit(new OleAutoObject(oObject, type));
						}
						else
						{
							ret = __Usual.op_Implicit(oObject);
						}
						break;
				}
			}
			return ret;
		}



		public static object OleUnWrapObject(object oObject)
		{
			return OleUnWrapObject(oObject, oObject != null ? oObject.GetType() : null);
		}


		/// <summary>
		/// Unwraps only when t is OleAutoObject or a subclass. If t says so but the object is not
		/// one, the cast throws InvalidCastException.
		/// </summary>
		public static object OleUnWrapObject(object oObject, System.Type t)
		{
			if (oObject != null)
			{
				if (typeof(OleAutoObject).IsAssignableFrom(t))
				{
					OleAutoObject o = (OleAutoObject)oObject;
					oObject = o.__ComObject;
				}
			}
			return oObject;
		}


		public static void OleIVarPut(object oObject, string symName, __Usual uValue)
		{
			// The object's own runtime type drives the lookup.
			__OleIVarPut(oObject, oObject.GetType(), symName, uValue, null);
		}


		public static void OleIVarPut(object oObject, string symName, __Usual uValue, __Usual[] dims)
		{
			__OleIVarPut(oObject, oObject.GetType(), symName, uValue, dims);
		}


		public static void OleIVarPut(object oObject, string symName, __Usual uValue, __Usual index)
		{
			__OleIVarPut(oObject, oObject.GetType(), symName, uValue, new __Usual[] { index });
		}


		/// <summary>
		/// Reads a public field first. Otherwise it calls InvokeMember for a field or property,
		/// passing the unwrapped dims as index arguments when given.
		/// </summary>
		public static object __OleIvarGet(object oComObject, System.Type oType, string cName, __Usual[] dims)
		{

			object obj;
			FieldInfo info;
			System.Type t;
			bool lDims;
			string cError = "";

			cError = "VULCAN.OLEAUTOOBJECT:__OLEIVARGET";
			if (oComObject == null)
			{
				throw Error.NullArgumentError(cError, "oComObject", 1u);
			}

			lDims = dims != null;
			t = oType;
			oComObject = OleUnWrapObject(oComObject, t);
			BindingFlags bflags = BindingFlags.IgnoreCase | BindingFlags.Instance | BindingFlags.Public | BindingFlags.FlattenHierarchy | BindingFlags.GetField | BindingFlags.GetProperty;
			info = t.GetField(cName, bflags);
			if (info != null)
			{
				if (!info.IsPublic)
				{
					throw Error.VOError(16u, cError, "cName", 2u, new __Array(new __Usual[] { (__Usual)cName }));
				}
				else
				{
					obj = info.GetValue(oComObject);
				}

			}
			else if (lDims)
			{
				object[] args;
				args = new object[dims.Length];
				for (int i = 1; i <= dims.Length; i++)
				{
					args[i - 1] = OleUnWrapObject(__Usual.ToObject(dims[i - 1]));
				}
				obj = oType.InvokeMember(cName, bflags, null, oComObject, args);
			}
			else
			{
				obj = oType.InvokeMember(cName, bflags, null, oComObject, null);
			}
			return obj;
		}

	}


	/// <exclude/>
	[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
	public class NamedArg
	{
		public string ArgName;
		public __Usual Value;

		/// <summary>
		/// A value tagged with a parameter name. OleSend places it at the parameter with that name
		/// instead of at its position.
		/// </summary>
		public NamedArg(string symArgName, __Usual uValue)
		{
			this.ArgName = "";
			this.ArgName = symArgName;
			this.Value = uValue;
		}

		public override string ToString()
		{
			string res = "";
			try
			{
				// Built by __Usual concatenation. Returns an empty string if that throws.
				res = (string)((__Usual)("NamedArg{ " + ArgName + ": ") + Value + (__Usual)" }");
			}
			catch
			{
			}
			return res;
		}

	}


	/// <exclude/>
	[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
	[DebuggerDisplay("{ToString(),nq}", Type = "CODEBLOCK")]
	public abstract class Codeblock : ICodeblock
	{
		/// <summary>
		/// The declared parameter count, fixed at construction.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly int paramCount;

		public abstract __Usual Eval(params __Usual[] args);

		[DebuggerStepThrough]
		protected Codeblock(int pCount)
		{
			paramCount = pCount;
		}

		public override string ToString()
		{
			// For two parameters this gives "{|2| ... }".
			return "{|" + paramCount.ToString() + "| ... }";
		}


		[DebuggerStepThrough]
		protected static __Usual _BlockArg(__Usual[] args, int index)
		{
			// Indexes past the supplied arguments give NIL, so a block can be called with fewer
			// arguments than it declares.
			return index >= args.Length ? __Usual._NIL : args[index];
		}


		/// <summary>
		/// Converts plain objects to __Usual, runs Eval, and converts the result back.
		/// </summary>
		public virtual object EvalBlock(params object[] args)
		{
			__Usual[] argNew;
			int i, cntArgs;

			cntArgs = args.Length;
			argNew = new __Usual[cntArgs];
			for (i = 1; i <= cntArgs; i++)
			{
				argNew[i - 1] = __Usual.op_Implicit(args[i - 1]);
			}
			return __Usual.ToObject(this.Eval(argNew));
		}


		public virtual int PCount()
		{
			return paramCount;
		}


		internal int NParamCount
		{
			get { return paramCount; }
		}

	}


	/// <exclude/>
	[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
	[DebuggerDisplay("{cMacro}", Type = "_CODEBLOCK")]
	public class _Codeblock : Codeblock
	{
		protected ICodeblock iInnerBlock;

		protected string cMacro;

		/// <summary>
		/// The base count comes from the inner block at construction time. PCount still asks the
		/// inner block on each call.
		/// </summary>
		public _Codeblock(ICodeblock iBlock, string cMacro) : base(iBlock.PCount())
		{
			this.iInnerBlock = iBlock;
			this.cMacro = cMacro;
		}


		public override string ToString()
		{
			// Shows the macro text instead of the parameter count.
			return cMacro;
		}


		/// <summary>
		/// The reverse of EvalBlock: usuals become objects for the inner block, and its object
		/// result becomes a __Usual.
		/// </summary>
		public override __Usual Eval(params __Usual[] args)
		{
			object[] obj;
			int i, cnt;

			cnt = args.Length;

			obj = new object[cnt];
			for (i = 1; i <= cnt; i++)
			{
				obj[i - 1] = __Usual.ToObject(args[i - 1]);
			}
			return __Usual.op_Implicit(iInnerBlock.EvalBlock(obj));
		}


		public override int PCount()
		{
			return iInnerBlock.PCount();
		}

	}


	/// <exclude/>
	[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
	public class OleDateTime
	{

		protected System.DateTime storedDateTime;


		public double AsReal8()
		{
			return storedDateTime.ToOADate();
		}


		public string AsString()
		{
			return storedDateTime.ToString();
		}


		public __VODate DateVal
		{
			get { return (__VODate)storedDateTime; }
			set
			{
				System.DateTime date = value.ToDateTime();
				// Replaces only the date part and keeps the stored time of day.
				storedDateTime = new System.DateTime(date.Year, date.Month, date.Day, storedDateTime.Hour, storedDateTime.Minute, storedDateTime.Second, storedDateTime.Millisecond);
			}
		}


		public string TimeString
		{
			get { return storedDateTime.TimeOfDay.ToString(); }
			set
			{
				TimeSpan val;

				val = TimeSpan.Parse(value);
				// Keeps the date. Any day component of the parsed span is ignored.
				storedDateTime = new System.DateTime(storedDateTime.Year, storedDateTime.Month, storedDateTime.Day, val.Hours, val.Minutes, val.Seconds, val.Milliseconds);
			}
		}


		public System.DateTime DateTime
		{
			get { return storedDateTime; }
			set { storedDateTime = value; }
		}


		[ClipperCallingConvention(new string[] { "uDate" })]
		public OleDateTime(params __Usual[] uArgs)
		{
			__Usual uDate = default(__Usual);
			if (uArgs != null && uArgs.Length > 0)
			{
				uDate = uArgs[0];
			}

			// A number is read as an OLE Automation date, a date as is, and a string by
			// DateTime.Parse. Any other argument, or none, leaves the default DateTime.
			if (VulcanRTFuncs.Functions.IsNumeric(uDate))
			{
				storedDateTime = System.DateTime.FromOADate((double)uDate);

			}
			else if (VulcanRTFuncs.Functions.IsDate(uDate))
			{
				storedDateTime = ((__VODate)uDate).ToDateTime();

			}
			else if (VulcanRTFuncs.Functions.IsString(uDate))
			{
				storedDateTime = System.DateTime.Parse((string)uDate);
			}
		}


		public __VOFloat TimeVal
		{

			get
			{
				// The time of day as a fraction of a day, so 18:00 gives 0.75.
				return (__VOFloat)storedDateTime.TimeOfDay.TotalDays;

			}


			set
			{
				TimeSpan ts;
				ts = TimeSpan.FromDays((double)value);
				// Only the time within a day is used and the date is kept, so 1.25 sets 06:00.
				storedDateTime = new System.DateTime(storedDateTime.Year, storedDateTime.Month, storedDateTime.Day, ts.Hours, ts.Minutes, ts.Seconds, ts.Milliseconds);
			}
		}


		public virtual string ToString(IFormatProvider provider)
		{
			return storedDateTime.ToString(provider);
		}


		public virtual string ToString(string s, IFormatProvider fp)
		{
			return storedDateTime.ToString(s, fp);
		}


		public override string ToString()
		{
			return storedDateTime.ToString();
		}


	}
}
