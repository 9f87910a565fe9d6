/*
 * Represents a runtime error as an Exception that also carries numeric codes, a subsystem, a
 * function symbol, argument details and retry/default/substitute flags. Static factories fill
 * these fields for common cases such as argument, bound, data type, conversion and database
 * command errors; many wrap a fresh .NET exception as InnerException and take Description from
 * ErrString or from resources. The numeric ArgType/ArgTypeReq fields and their Type counterparts
 * are kept in step by private mapping functions, so setting either side updates the other. Message
 * assembles a multi-line report from whichever fields are set, and ToString returns that same
 * report.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Text;
using Vulcan.Internal;
using Vulcan.Runtime;
namespace Vulcan
{
	[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
	public class Error : Exception
	{
		/// <summary>
		/// Text fields start as empty strings, so Message's IsNullOrEmpty checks skip them until a
		/// constructor or factory fills them.
		/// </summary>
		public string SubSystem = "";

		public string Operation = "";

		public string Description = "";

		public string FileName = "";

		public uint SubCode;

		public uint GenCode;

		public string SubCodeText = "";

		public uint OsCode;

		public uint Severity;

		public bool CanDefault;

		public bool CanRetry;

		public bool CanSubstitute;

		public string Arg = "";

		/// <summary>
		/// Optional argument values; when null or empty, Message prints no argument listing.
		/// Elements are read and written with zero-based indexes.
		/// </summary>
		public __Array Args;

		public uint Tries;

		public __Symbol FuncSym;

		public uint FileHandle;

		public uint ArgNum;

		/// <summary>
		/// Setting the numeric code also recomputes ArgTypeType through UsualTypeToType, so both
		/// views stay in step; for example, setting 7 makes ArgTypeType typeof(string).
		/// </summary>
		public uint ArgType
		{
			get
			{
				return this._ArgType;
			}
			set
			{
				this._ArgType = value;
				this._ArgTypeType = this.UsualTypeToType(value);
			}
		}

		/// <summary>
		/// Same pairing as ArgType, for the requested type.
		/// </summary>
		public uint ArgTypeReq
		{
			get
			{
				return this._ArgTypeReq;
			}
			set
			{
				this._ArgTypeReq = value;
				this._ArgTypeReqType = this.UsualTypeToType(value);
			}
		}

		public unsafe void* FuncPtr;

		public uint MaxSize;

		public uint SubstituteType;

		public uint Choice;

		public __Symbol CallFuncSym;

		public object MethodSelf;

		public __Usual Cargo;

		/// <summary>
		/// Backing fields shared by the numeric and Type properties; only the setters write them,
		/// and each setter writes both halves of its pair.
		/// </summary>
		private uint _ArgType;

		private uint _ArgTypeReq;

		private Type _ArgTypeType;

		private Type _ArgTypeReqType;

		/// <summary>
		/// Setting a Type stores it and derives the numeric code through TypeToUsualType; assigning
		/// null gives code 0, because Type.GetTypeCode(null) is TypeCode.Empty.
		/// </summary>
		public Type ArgTypeType
		{
			get
			{
				return this._ArgTypeType;
			}
			set
			{
				this._ArgTypeType = value;
				this._ArgType = this.TypeToUsualType(value);
			}
		}

		public Type ArgTypeReqType
		{
			get
			{
				return this._ArgTypeReqType;
			}
			set
			{
				this._ArgTypeReqType = value;
				this._ArgTypeReq = this.TypeToUsualType(value);
			}
		}

		/// <summary>
		/// Leaves every code at zero and every text empty; factories then set fields through object
		/// initializers.
		/// </summary>
		public Error()
		{
		}

		/// <summary>
		/// Copies an ErrorInfo field by field, turning null strings into empty ones; the inner
		/// exception goes to the base, so Message later appends its text.
		/// </summary>
		public unsafe Error(ErrorInfo pErrInfo) : base(null, pErrInfo.InnerExcept)
		{
			this.SubSystem = ((pErrInfo.SubSystem == null) ? "" : pErrInfo.SubSystem);
			this.SubCode = pErrInfo.SubCode;
			this.GenCode = pErrInfo.GenCode;
			this.OsCode = pErrInfo.OsCode;
			this.Severity = pErrInfo.Severity;
			this.CanDefault = pErrInfo.CanDefault;
			this.CanRetry = pErrInfo.CanRetry;
			this.CanSubstitute = pErrInfo.CanSubstitute;
			this.Operation = ((pErrInfo.Operation == null) ? "" : pErrInfo.Operation);
			this.Description = ((pErrInfo.Description == null) ? "" : pErrInfo.Description);
			// Falls back to the inner exception's message only when no description was supplied,
			// so the report still has a Description line.
			if (string.IsNullOrEmpty(this.Description) && pErrInfo.InnerExcept != null)
			{
				this.Description = pErrInfo.InnerExcept.Message;
			}
			this.FileName = ((pErrInfo.FileName == null) ? "" : pErrInfo.FileName);
			this.Tries = pErrInfo.Tries;
			// A null FuncSym becomes the symbol of an empty string.
			this.FuncSym = (__Symbol)((pErrInfo.FuncSym == null) ? "" : pErrInfo.FuncSym);
			this.FileHandle = pErrInfo.FileHandle;
			this.ArgNum = pErrInfo.ArgNum;
			this.FuncPtr = (void*)(IntPtr)pErrInfo.FuncPtr;
			this.SubCodeText = ((pErrInfo.SubCodeText == null) ? "" : pErrInfo.SubCodeText);
			this.Arg = ((pErrInfo.Arg == null) ? "" : pErrInfo.Arg);
			// Assigning through the properties rather than the backing fields also fills
			// ArgTypeType and ArgTypeReqType.
			this.ArgType = pErrInfo.ArgType;
			this.ArgTypeReq = pErrInfo.ArgTypeReq;
			this.MaxSize = pErrInfo.MaxSize;
			this.SubstituteType = pErrInfo.SubstituteType;
			this.Choice = pErrInfo.Choice;
			// Args is copied into a new runtime array of the same length; the loop counts from 1
			// to Length and writes slot i-1, so a 3-element source fills slots 0, 1 and 2.
			if (pErrInfo.Args != null)
			{
				this.Args = VulcanRTFuncs.Functions.ArrayNew(new __Usual[]
				{
					pErrInfo.Args.Length
				});
				for (int i = 1; i <= pErrInfo.Args.Length; i++)
				{
					this.Args.__SetElement(__Usual.op_Implicit(pErrInfo.Args[i - 1]), i - 1);
				}
			}
		}

		/// <summary>
		/// Wraps any .NET exception: its message goes to the base, its full ToString text (type,
		/// message and stack) becomes Description, and GenCode stays 0.
		/// </summary>
		public Error(Exception ex) : base(ex.Message, ex)
		{
			this.GenCode = 0u;
			this.SubSystem = "BASE";
			this.FuncSym = (__Symbol)VulcanRTFuncs.Functions.ProcName(1);
			this.Description = ex.ToString();
			this.Severity = 2u;
		}

		/// <summary>
		/// The constructors that take a generic code leave Description empty; Message still shows
		/// ErrString(GenCode) beside the code number. FuncSym is taken from ProcName(1).
		/// </summary>
		public Error(uint gcode)
		{
			this.GenCode = gcode;
			this.SubSystem = "BASE";
			this.FuncSym = (__Symbol)VulcanRTFuncs.Functions.ProcName(1);
			this.Severity = 2u;
		}

		public Error(uint gcode, string a)
		{
			this.GenCode = gcode;
			this.SubSystem = "BASE";
			this.FuncSym = (__Symbol)VulcanRTFuncs.Functions.ProcName(1);
			this.Arg = a;
			this.Severity = 2u;
		}

		public Error(uint gcode, string a, string d)
		{
			this.GenCode = gcode;
			this.SubSystem = "BASE";
			this.FuncSym = (__Symbol)VulcanRTFuncs.Functions.ProcName(1);
			this.Arg = a;
			this.Description = d;
			this.Severity = 2u;
		}

		/// <summary>
		/// Starts from Error(ex), so the raw exception stays as InnerException, then replaces the
		/// code 0 and the ex.ToString() description with code 59 and ErrString(59).
		/// </summary>
		public static Error _WrapRawException(Exception ex)
		{
			return new Error(ex)
			{
				GenCode = 59u,
				Description = VulcanRTFuncs.Functions.ErrString(59u),
				Severity = 2u
			};
		}

		/// <summary>
		/// Shorthand for the six-argument form with no inner exception.
		/// </summary>
		public static Error VOError(uint dwGenCode, string cFuncName, string cArgName, uint iArgNum, __Array aArgs)
		{
			return Error.VOError(dwGenCode, cFuncName, cArgName, iArgNum, aArgs, null);
		}

		/// <summary>
		/// When ex is given, the result comes from Error(ex) and keeps ex as InnerException, but
		/// the ex.ToString() description is then overwritten by ErrString(dwGenCode). When ex is
		/// null, no inner exception is attached.
		/// </summary>
		public static Error VOError(uint dwGenCode, string cFuncName, string cArgName, uint iArgNum, __Array aArgs, Exception ex)
		{
			Error error = (ex != null) ? new Error(ex) : new Error();
			error.Severity = 2u;
			error.GenCode = dwGenCode;
			error.SubSystem = "BASE";
			error.FuncSym = (__Symbol)cFuncName;
			error.Arg = cArgName;
			error.ArgNum = iArgNum;
			error.Description = VulcanRTFuncs.Functions.ErrString(dwGenCode);
			error.Args = aArgs;
			return error;
		}

		/// <summary>
		/// Database command errors use subsystem DBCMD and carry a SubCode, which Message prints
		/// with a resource text keyed by the SubCodes enum name; no inner exception is attached.
		/// </summary>
		public static Error VODBError(uint dwGenCode, uint dwSubCode, string cFuncName)
		{
			return new Error
			{
				Severity = 2u,
				GenCode = dwGenCode,
				SubCode = dwSubCode,
				SubSystem = "DBCMD",
				FuncSym = (__Symbol)cFuncName,
				Description = VulcanRTFuncs.Functions.ErrString(dwGenCode)
			};
		}

		/// <summary>
		/// This overload sets no FuncSym, so Message omits the Function line.
		/// </summary>
		public static Error VODBError(uint dwGenCode, uint dwSubCode, __Array aArgs)
		{
			return new Error
			{
				Severity = 2u,
				GenCode = dwGenCode,
				SubCode = dwSubCode,
				SubSystem = "DBCMD",
				Description = VulcanRTFuncs.Functions.ErrString(dwGenCode),
				Args = aArgs
			};
		}

		public static Error VODBError(uint dwGenCode, uint dwSubCode, string cFuncName, string cArgName, uint iArgNum, __Array aArgs)
		{
			return new Error
			{
				Severity = 2u,
				GenCode = dwGenCode,
				SubCode = dwSubCode,
				SubSystem = "DBCMD",
				FuncSym = (__Symbol)cFuncName,
				Arg = cArgName,
				ArgNum = iArgNum,
				Description = VulcanRTFuncs.Functions.ErrString(dwGenCode),
				Args = aArgs
			};
		}

		/// <summary>
		/// Takes its description from the DatatypeError resource rather than from ErrString(33);
		/// the empty ArgumentException becomes InnerException, and its text ends the report.
		/// </summary>
		public static Error DataTypeError(string cFuncName, string cArgName, uint iArgNum, __Array aArgs)
		{
			return new Error(new ArgumentException())
			{
				Severity = 2u,
				GenCode = 33u,
				SubSystem = "BASE",
				FuncSym = (__Symbol)cFuncName,
				Arg = cArgName,
				ArgNum = iArgNum,
				Description = SR.GetString("DatatypeError"),
				Args = aArgs
			};
		}

		/// <summary>
		/// Delegates with ErrString(1) as the description.
		/// </summary>
		public static Error ArgumentError(string cFuncName, string cArgName, uint iArgNum, __Array aArgs)
		{
			return Error.ArgumentError(cFuncName, cArgName, iArgNum, VulcanRTFuncs.Functions.ErrString(1u), aArgs);
		}

		public static Error ArgumentError(string cFuncName, string cArgName, uint iArgNum, string cDescription, __Array aArgs)
		{
			return new Error(new ArgumentException())
			{
				Severity = 2u,
				GenCode = 1u,
				SubSystem = "BASE",
				FuncSym = (__Symbol)cFuncName,
				Arg = cArgName,
				ArgNum = iArgNum,
				Description = cDescription,
				Args = aArgs
			};
		}

		/// <summary>
		/// Returns the full report from Message, so ErrorDialog(Exception) shows every populated
		/// field instead of the default exception text.
		/// </summary>
		public override string ToString()
		{
			return this.Message;
		}

		public static Error BoundError(string cFuncName, string cArgName, uint iArgNum, __Array aArgs)
		{
			return new Error(new ArgumentException())
			{
				Severity = 2u,
				GenCode = 2u,
				SubSystem = "BASE",
				FuncSym = (__Symbol)cFuncName,
				Arg = cArgName,
				ArgNum = iArgNum,
				Description = VulcanRTFuncs.Functions.ErrString(2u),
				Args = aArgs
			};
		}

		/// <summary>
		/// No Args are set, so the report has no argument listing.
		/// </summary>
		public static Error NullArgumentError(string cFuncName, string cArgName, uint iArgNum)
		{
			return new Error(new ArgumentNullException())
			{
				Severity = 2u,
				GenCode = 1u,
				SubSystem = "BASE",
				FuncSym = (__Symbol)cFuncName,
				Arg = cArgName,
				ArgNum = iArgNum,
				Description = SR.GetString("ArgIsNULL")
			};
		}

		/// <summary>
		/// Names the operand "operand" as argument 1 and puts its value in Args, so the report
		/// lists it with its type.
		/// </summary>
		public static Error UsualUnaryOpError(string cOpName, __Usual arg)
		{
			return new Error(new ArgumentException())
			{
				Severity = 2u,
				GenCode = 1u,
				SubSystem = "BASE",
				FuncSym = (__Symbol)cOpName,
				Arg = "operand",
				ArgNum = 1u,
				Description = SR.GetString("InvalidArgType"),
				Args = new __Array(new __Usual[]
				{
					arg
				})
			};
		}

		/// <summary>
		/// bLeftOperand selects the argument that is blamed: true gives "left operand" and ArgNum
		/// 1, false gives "right operand" and ArgNum 2; both values are listed either way.
		/// </summary>
		public static Error UsualBinaryOpError(string cOpName, bool bLeftOperand, string cDescription, __Usual arg1, __Usual arg2)
		{
			return new Error(new ArgumentException())
			{
				Severity = 2u,
				GenCode = 1u,
				SubSystem = "BASE",
				FuncSym = (__Symbol)cOpName,
				Arg = (bLeftOperand ? "left operand" : "right operand"),
				ArgNum = (bLeftOperand ? 1u : 2u),
				Description = cDescription,
				Args = new __Array(new __Usual[]
				{
					arg1,
					arg2
				})
			};
		}

		/// <summary>
		/// In the initializer, setting ArgTypeType and ArgTypeReqType also fills ArgType and
		/// ArgTypeReq through TypeToUsualType; for example, a string request yields ArgTypeReq 7.
		/// </summary>
		public static Error UsualConversionError(string cRequestedType, Type requestedType, __Usual arg)
		{
			return new Error(new InvalidCastException())
			{
				Severity = 2u,
				GenCode = 33u,
				SubSystem = "BASE",
				FuncSym = (__Symbol)("USUAL => " + cRequestedType),
				Arg = "USUAL",
				ArgNum = 1u,
				ArgTypeType = arg.SystemType,
				ArgTypeReqType = requestedType,
				Description = VulcanRTFuncs.Functions.ErrString(33u),
				Args = new __Array(new __Usual[]
				{
					arg
				})
			};
		}

		/// <summary>
		/// Unlike the other factories, this returns the error wrapped in a __Usual instead of an
		/// Error; the OverflowException becomes InnerException and GenCode is 4.
		/// </summary>
		public static __Usual UsualOverflowError(OverflowException ex, string crequestedType, Type requestedType, __Usual arg)
		{
			return __Usual.op_Implicit(new Error(ex)
			{
				Severity = 2u,
				GenCode = 4u,
				SubSystem = "BASE",
				FuncSym = (__Symbol)("USUAL => " + crequestedType),
				Arg = "USUAL",
				ArgNum = 1u,
				ArgTypeType = arg.SystemType,
				ArgTypeReqType = requestedType,
				Description = VulcanRTFuncs.Functions.ErrString(4u),
				Args = new __Array(new __Usual[]
				{
					arg
				})
			});
		}

		/// <summary>
		/// Keeps the caught cast exception as InnerException; because no Arg is set, the report
		/// shows both types but no argument line.
		/// </summary>
		public static Error LateBoundConversionError(string cFuncName, InvalidCastException ex, Type argType, Type requestedType)
		{
			return new Error(ex)
			{
				Severity = 2u,
				GenCode = 33u,
				SubSystem = "BASE",
				FuncSym = (__Symbol)cFuncName,
				Description = SR.GetString("DatatypeError"),
				ArgTypeType = argType,
				ArgTypeReqType = requestedType
			};
		}

		/// <summary>
		/// Throws this instance; the arguments are ignored and the declared __Usual return is never
		/// reached.
		/// </summary>
		[ClipperCallingConvention(new string[] { })]
		public virtual __Usual Throw(params __Usual[] a)
		{
			Error ex = this;
			throw ex;
		}

		/// <summary>
		/// Builds the report in a fixed order: header, code with its ErrString text, optional
		/// subcode, file name, subsystem, description, operation, function, argument, argument
		/// list, actual and requested types, call stack, and finally the inner exception. Each
		/// optional part is skipped when it is empty, zero or null.
		/// </summary>
		public override string Message
		{
			get
			{
				StringBuilder stringBuilder = new StringBuilder();
				stringBuilder.Append(Environment.NewLine);
				stringBuilder.Append(SR.GetString("RuntimeError"));
				stringBuilder.Append(Environment.NewLine);
				stringBuilder.Append(Environment.NewLine);
				stringBuilder.Append(SR.GetString("ErrorCode"));
				stringBuilder.Append(this.GenCode);
				string text = VulcanRTFuncs.Functions.ErrString(this.GenCode);
				if (!string.IsNullOrEmpty(text))
				{
					stringBuilder.AppendFormat(" [{0}]", text);
				}
				stringBuilder.Append(Environment.NewLine);
				// SubCode 0 means none. Any other value is converted to a SubCodes enum name, and
				// that name is used as the resource key for the bracketed text.
				if (this.SubCode != 0u)
				{
					stringBuilder.Append(SR.GetString("ErrorSubcode"));
					stringBuilder.Append(this.SubCode);
					text = SR.GetString(((SubCodes)Enum.ToObject(typeof(SubCodes), this.SubCode)).ToString());
					if (!string.IsNullOrEmpty(text))
					{
						stringBuilder.AppendFormat(" [{0}]", text);
					}
					stringBuilder.Append(Environment.NewLine);
				}
				if (!string.IsNullOrEmpty(this.FileName))
				{
					stringBuilder.AppendFormat("{0}\"{1}\"{2}", SR.GetString("Filename"), this.FileName, Environment.NewLine);
				}
				stringBuilder.Append(SR.GetString("Subsystem"));
				stringBuilder.Append(this.SubSystem);
				stringBuilder.Append(Environment.NewLine);
				if (!string.IsNullOrEmpty(this.Description))
				{
					stringBuilder.Append(SR.GetString("Description"));
					stringBuilder.Append(this.Description);
					stringBuilder.Append(Environment.NewLine);
				}
				if (!string.IsNullOrEmpty(this.Operation))
				{
					stringBuilder.Append(SR.GetString("Operation"));
					stringBuilder.Append(this.Operation);
					stringBuilder.Append(Environment.NewLine);
				}
				if (!this.FuncSym.IsEmpty)
				{
					stringBuilder.Append(SR.GetString("Function"));
					stringBuilder.Append(this.FuncSym.ToString());
					stringBuilder.Append(Environment.NewLine);
				}
				if (!string.IsNullOrEmpty(this.Arg))
				{
					stringBuilder.Append(SR.GetString("Argument"));
					// ArgNum 0 leaves out the number; with label L, ArgNum 2 and Arg "x", the line
					// reads "L 2: x".
					if (this.ArgNum != 0u)
					{
						stringBuilder.Append(" ");
						stringBuilder.Append(this.ArgNum);
					}
					stringBuilder.Append(": ");
					stringBuilder.Append(this.Arg);
					stringBuilder.Append(Environment.NewLine);
				}
				if (this.Args != null && this.Args.Count > 0)
				{
					stringBuilder.Append(SR.GetString("ArgumentsHeading"));
					stringBuilder.Append(Environment.NewLine);
					// Listing numbers start at 1 while elements are read at i-1; the ArgListing
					// format receives the number, the FormatDebugValue text, the type name and a
					// newline as {0} to {3}.
					for (int i = 1; i <= this.Args.Count; i++)
					{
						stringBuilder.AppendFormat(SR.GetString("ArgListing"), new object[]
						{
							i,
							__Usual.ToObject(VulcanRTFuncs.Functions.FormatDebugValue(__Usual.ToObject(this.Args.__GetElement(i - 1)))),
							this.Args.__GetElement(i - 1).TypeString,
							Environment.NewLine
						});
					}
				}
				if (this.ArgTypeType != null)
				{
					stringBuilder.Append(SR.GetString("ArgumentType"));
					stringBuilder.Append(this.ArgTypeType.FullName);
					stringBuilder.Append(Environment.NewLine);
				}
				if (this.ArgTypeReqType != null)
				{
					stringBuilder.Append(SR.GetString("RequestedType"));
					stringBuilder.Append(this.ArgTypeReqType.FullName);
					stringBuilder.Append(Environment.NewLine);
				}
				stringBuilder.Append(SR.GetString("CallStack"));
				// StackTrace is null until the exception has been thrown, so an error that is
				// built but not yet thrown prints the EmptyCallStack text.
				string stackTrace = this.StackTrace;
				stringBuilder.Append(Environment.NewLine);
				stringBuilder.Append(string.IsNullOrEmpty(stackTrace) ? SR.GetString("EmptyCallStack") : stackTrace);
				stringBuilder.Append(Environment.NewLine);
				// The inner exception's ToString is appended last; if it is itself an Error, that
				// text is its own full report.
				if (this.InnerException != null)
				{
					stringBuilder.Append(Environment.NewLine);
					stringBuilder.Append(this.InnerException.ToString());
				}
				return stringBuilder.ToString();
			}
		}

		/// <summary>
		/// Maps a .NET type to a numeric code: primitives by TypeCode, then runtime types by
		/// identity, pointers to 18, void to 0 and anything else to 6. Several types share a code:
		/// Byte and SByte both give 11, Char and UInt16 both give 13, and Decimal, DateTime, DBNull
		/// and unlisted classes all give 6.
		/// </summary>
		private unsafe uint TypeToUsualType(Type t)
		{
			switch (Type.GetTypeCode(t))
			{
			case TypeCode.Empty:
				return 0u;
			case TypeCode.Boolean:
				return 8u;
			case TypeCode.Char:
				return 13u;
			case TypeCode.SByte:
				return 11u;
			case TypeCode.Byte:
				return 11u;
			case TypeCode.Int16:
				return 12u;
			case TypeCode.UInt16:
				return 13u;
			case TypeCode.Int32:
				return 1u;
			case TypeCode.UInt32:
				return 14u;
			case TypeCode.Int64:
				return 22u;
			case TypeCode.UInt64:
				return 23u;
			case TypeCode.Single:
				return 15u;
			case TypeCode.Double:
				return 16u;
			case TypeCode.Decimal:
				return 6u;
			case TypeCode.DateTime:
				return 6u;
			case TypeCode.DBNull:
				return 6u;
			case TypeCode.String:
				return 7u;
			}
			// Comparisons are by exact type, so a subclass such as DefErrorBlock does not match
			// Codeblock and falls through to 6.
			if (t == typeof(__Array))
			{
				return 5u;
			}
			if (t == typeof(Codeblock))
			{
				return 9u;
			}
			if (t == typeof(__VODate))
			{
				return 2u;
			}
			if (t == typeof(__VOFloat))
			{
				return 3u;
			}
			if (t == typeof(__Psz))
			{
				return 17u;
			}
			if (t == typeof(void*) || t == typeof(IntPtr) || t.IsPointer)
			{
				return 18u;
			}
			if (t == typeof(__Symbol))
			{
				return 10u;
			}
			if (t == typeof(__Usual))
			{
				return 19u;
			}
			if (t == typeof(void))
			{
				return 0u;
			}
			return 6u;
		}

		/// <summary>
		/// Reverse mapping used by the numeric setters; it is not an exact inverse: 11 yields byte,
		/// 13 ushort, 6 object, 18 IntPtr, 0 null and any unlisted code object. For example,
		/// typeof(char) maps to 13, but 13 maps back to ushort.
		/// </summary>
		private Type UsualTypeToType(uint ut)
		{
			if (ut != 5u)
			{
				if (ut != 11u)
				{
					if (ut != 9u)
					{
						if (ut != 2u)
						{
							if (ut != 14u)
							{
								if (ut != 3u)
								{
									if (ut != 12u)
									{
										if (ut != 1u)
										{
											if (ut != 22u)
											{
												if (ut != 23u)
												{
													if (ut != 8u)
													{
														if (ut != 6u)
														{
															if (ut != 17u)
															{
																if (ut != 18u)
																{
																	if (ut != 15u)
																	{
																		if (ut != 16u)
																		{
																			if (ut != 7u)
																			{
																				if (ut != 10u)
																				{
																					if (ut != 19u)
																					{
																						if (ut != 13u)
																						{
																							if (ut != 0u)
																							{
																								return typeof(object);
																							}
																							return null;
																						}
																						else
																						{
																							return typeof(ushort);
																						}
																					}
																					else
																					{
																						return typeof(__Usual);
																					}
																				}
																				else
																				{
																					return typeof(__Symbol);
																				}
																			}
																			else
																			{
																				return typeof(string);
																			}
																		}
																		else
																		{
																			return typeof(double);
																		}
																	}
																	else
																	{
																		return typeof(float);
																	}
																}
																else
																{
																	return typeof(IntPtr);
																}
															}
															else
															{
																return typeof(__Psz);
															}
														}
														else
														{
															return typeof(object);
														}
													}
													else
													{
														return typeof(bool);
													}
												}
												else
												{
													return typeof(ulong);
												}
											}
											else
											{
												return typeof(long);
											}
										}
										else
										{
											return typeof(int);
										}
									}
									else
									{
										return typeof(short);
									}
								}
								else
								{
									return typeof(__VOFloat);
								}
							}
							else
							{
								return typeof(uint);
							}
						}
						else
						{
							return typeof(__VODate);
						}
					}
					else
					{
						return typeof(Codeblock);
					}
				}
				else
				{
					return typeof(byte);
				}
			}
			else
			{
				return typeof(__Array);
			}
		}
	}
}
