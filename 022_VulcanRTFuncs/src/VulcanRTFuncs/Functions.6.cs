using System;
using System.Collections;
using System.Collections.Generic;
using Vulcan;
using Vulcan.Internal;
using System.Reflection;
using System.Reflection.Emit;

namespace VulcanRTFuncs {
public sealed partial class Functions {
    internal static bool SendHelper(object oObject, String cName, __Usual[] args, ref __Usual retval) {
        bool fSend;
        List<IntPtr> pool = new System.Collections.Generic.List<System.IntPtr>();
        try {
            System.Threading.Monitor.Enter(Functions.ConversionInitFlag);
            try {
                if (ConversionInitFlag.State == 0) {
                    ConversionInitFlag.State = 2;
                    Functions.MethodCache = new Hashtable();
                }
                else if (ConversionInitFlag.State == 2) {
                    throw new Vulcan.Internal.StaticLocalInitException();
                }
            }
            finally {
                StaticLocalInitFlag initFlag = Functions.ConversionInitFlag;
                initFlag.State = 1;
                System.Threading.Monitor.Exit(Functions.ConversionInitFlag);
            }
            if (oObject == null)
                throw Error.NullArgumentError("VULCANRTFUNCS.FUNCTIONS:$LATEBINDING$__SENDHELPER", nameof(oObject), 1u);

            MethodInfo oMethodInfo = null;
            ParameterInfo[] oParams = null;
            Type oType, oCachedType;
            object[] oArgs = null;
            __SendMethodInfo oSavedMethodInfo = null;
            Hashtable oMethodTable;
            bool fClipper = false;
            Int32 nParamCount, nArgCount, i, j;

            oType = oObject.GetType();

            fSend = Functions.CacheInstanceVars;

            try 
			{
                oCachedType = oType;

                //
                // Check if we have already resolved a similar late-bound method cell.
                // Save all cells for use later
                //
                oMethodTable = (Hashtable)Functions.MethodCache[oCachedType];
                if (oMethodTable != null && oMethodTable.ContainsKey(cName))
                {
                    oSavedMethodInfo = (__SendMethodInfo)oMethodTable[cName];
                    oMethodInfo = oSavedMethodInfo.oMethodInfo;
                    fClipper = oSavedMethodInfo.lClipper;
                }
                //
                // If not preresolved, resolve call. 
                // Determine Calling Convention and could it be optimization
                //
                if (oMethodInfo == null)  
                {
					oMethodInfo = oType.GetMethod(cName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.IgnoreCase);
                        //
                        // The result of the GetMethod could be ambiguous. This situation is controlled by 
                        // registering an AmbiguousMatchException.
                        //
                    if (oMethodInfo != null)
                    {
                        oParams = oMethodInfo.GetParameters();
                        fClipper = (oParams.Length == 1 && 
                                            (oMethodInfo.IsDefined(typeof(ClipperCallingConventionAttribute), false) ||
                                                (oParams[0].ParameterType == typeof(__Usual[]) && oParams[0].GetCustomAttributes(typeof(ParamArrayAttribute), false).Length > 0 && oMethodInfo.Name == "Eval")));

                        //
                        // save method info for consequent reuse
                        //
                        if (oMethodTable == null)
                        {
                            oMethodTable = new Hashtable();
                            try 
							{
								lock (Functions.MethodCache.SyncRoot) Functions.MethodCache.Add(oCachedType, oMethodTable);
                            } catch {}
                        }

                        oSavedMethodInfo = new __SendMethodInfo(oMethodInfo, fClipper);
                        if (fSend) // prepare 2 late-bound call with a delegate
                        {
							if ((fClipper && oMethodInfo.ReturnType.IsPointer == false)
							    || (oMethodInfo.GetParameters().Length == 0 && oMethodInfo.ReturnType == typeof(__Usual))) 
							{
								Type oUType = typeof(__Usual);
                            
								Type[] oCtorArgTypes = new Type[2] { typeof(Object), typeof(Type) };
								ConstructorInfo oUCtor = oUType.GetConstructor(oCtorArgTypes);

								DynamicMethod oDynMethod;
	                            if (fClipper)  // dynamic method with paramarray has to has two args: self and parameter
	                            {
	                                Type[] oMethodArgTypes = new Type[3] { typeof(Object), typeof(__Usual[]), typeof(Type) };
	                                oDynMethod = new DynamicMethod(String.Concat("__LateBoundCall_", oType.Name, ":", cName, "()"), oUType, oMethodArgTypes, 
                                                                (oType.IsNotPublic ? oType.Module : typeof(__Usual).Module));
	                            } 
	                            else  
	                            {
                                Type[] oMethodArgTypes = new Type[1] { typeof(Object) };
                                oDynMethod = new DynamicMethod(String.Concat("__LateBoundCall_", oType.Name, ":", cName, "()"), oUType, oMethodArgTypes, 
                                                                (oType.IsNotPublic ? oType.Module : typeof(__Usual).Module));
	                            }

                            ILGenerator l = oDynMethod.GetILGenerator();
                            l.Emit(OpCodes.Ldarg_0);
	                            if (fClipper) l.Emit(OpCodes.Ldarg_1); // ldarg 1 now holds Usual[]
                            l.Emit(OpCodes.Call, oMethodInfo);

                            if (oMethodInfo.ReturnType == typeof(void)) 
							{
								l.Emit(OpCodes.Ldsfld, typeof(__Usual).GetField("_NIL"));
	                            } 
								else if (oMethodInfo.ReturnType != typeof(__Usual)) 
								{
									if (oMethodInfo.ReturnType.IsValueType)
									{
										l.Emit(OpCodes.Box, oMethodInfo.ReturnType);
									}
									l.Emit(OpCodes.Ldarg_2);
									l.Emit(OpCodes.Newobj, oUCtor);
								}
								l.Emit(OpCodes.Ret);

								if (fClipper)
									oSavedMethodInfo.oDelegate = oDynMethod.CreateDelegate(typeof(__SendClipConvDelegate));
								else
									oSavedMethodInfo.oDelegate = oDynMethod.CreateDelegate(typeof(__SendAsUsualDelegate));
							}
						}
                        try {
							lock (Functions.MethodCache.SyncRoot) oMethodTable.Add(cName, oSavedMethodInfo);
						} catch {}
                    }
                }
                else if (oSavedMethodInfo.oDelegate == null || !fSend) // do we need parameter count?
                    oParams = oMethodInfo.GetParameters();
            } 
			catch (AmbiguousMatchException)
			{
				throw Error.VOError(56u, "Send", nameof(cName), 2u, new __Array(new __Usual[]{ cName }));
			}
            // here we have actual method info
            if (oMethodInfo != null) 
			{
				if (oSavedMethodInfo.oDelegate != null && fSend) // late bound call using a delegate
				{
					if (fClipper) 
						retval = ((__SendClipConvDelegate)oSavedMethodInfo.oDelegate)(oObject, args, oMethodInfo.ReturnType);
					else 
						retval = ((__SendAsUsualDelegate)oSavedMethodInfo.oDelegate)(oObject);
					return true;
				}

				nParamCount = oParams.Length;
				nArgCount = args.Length;
				i = 1;  // Param number
				j = 1;  // Arg number

				if (fClipper)  // Pass array
				{
					oArgs = new object[1] { args };
				} 
				else if (nParamCount > 0) {
					oArgs = new object[nParamCount];

					while ( i <= nParamCount ) {
						ParameterInfo oParameter = oParams[ i - 1];
						if ( i<= nArgCount ) {
							// we have an argument for this parameter. 
							if ( oParameter.ParameterType == typeof( __Usual ) ) {            // we dont convert.  
								oArgs[ i-1 ] = args[ j - 1 ];
								j++;
							} else if ( oParameter.ParameterType.IsAssignableFrom( args[j-1].SystemType ) || args[j-1] == __Usual.op_Implicit(null) ) {    // no conversion necessary. (also for NIL) 
								oArgs[ i-1 ] = __Usual.ToObject( args[ j - 1 ] );
								j++;
							} else {   // other conversions are possible. Call Convert.ChangeType
								object[] oCustAttrs = oParameter.GetCustomAttributes( typeof( ParamArrayAttribute) , false );
								if ( oCustAttrs.Length > 0 ) // this parameter is a ParamArray, so it must be an Array.
								{	
									// the type of the array
									Type oEType = oParameter.ParameterType.GetElementType();
									// an array of that type and per definition of the paramarray, it's argcount - j + 1 elements long 
									Array oArr = Array.CreateInstance(oEType , nArgCount - j  + 1);
									while ( j <= nArgCount) {
										if ( oEType.IsAssignableFrom( args[j-1].SystemType ) ) {
											oArr.SetValue( __Usual.ToObject( args[j-1] ), j - i );
										} else  { 
											try {
												if (oEType == typeof(__VOFloat))
													oArr.SetValue( (__VOFloat) args[j-1], j - i );
												else
													oArr.SetValue( Convert.ChangeType( args[j-1], oEType ), j - i );
											} catch (InvalidCastException) {
												oArr.SetValue( __Usual.ToObject( args[j-1] ), j - i );
											}
										}
										j++;
									}
									oArgs[ i-1 ] = oArr;  // put the whole array in the ParamArray argument

								} else { 
									try {
										if (oParameter.ParameterType == typeof(__VOFloat))
											oArgs[i-1] = (__VOFloat) args[ j - 1 ];
										else
											oArgs[i-1] = Convert.ChangeType( args[j-1] , oParameter.ParameterType );
									} catch (InvalidCastException) {
										oArgs[i-1] = __Usual.ToObject(args[j-1]);
									}
									j++;
								}
							} 
						} else { // no argument, but we have a parameter here. Lets try the defaults
							if ( oParameter.DefaultValue != System.DBNull.Value ) {
								oArgs[ i - 1 ] = oParameter.DefaultValue;
							} else {
								object[] oCustAttrs = oParameter.GetCustomAttributes( typeof( DefaultParameterValueAttribute) , false );
								if ( oCustAttrs.Length > 0 ) {
									DefaultParameterValueAttribute oCustAttr = (DefaultParameterValueAttribute)oCustAttrs[0];
									switch( oCustAttr.Flag ) 
									{
										case 0:
											oArgs[i - 1] = oCustAttr.Value;
											break;
										case 1:
										   oArgs[i - 1] = __Usual._NIL;
										   break;
										case 2:
										   oArgs[i - 1] = (__VODate)new DateTime((long)oCustAttr.Value);
										   break;
										case 3:
										   oArgs[i - 1] = String2Symbol((string)(oCustAttr.Value));
										   break;
										case 4:
										   oArgs[i - 1] = new __Psz(CompilerServices.String2Psz( (string)oCustAttr.Value ,pool));
										   break;
									}
								} else {
									oCustAttrs = oParameter.GetCustomAttributes( typeof( ParamArrayAttribute) , false );
									if ( oCustAttrs.Length > 0 ) {
										// we treat this param as ParamArray
										oArgs[i - 1] = Array.CreateInstance(oParameter.ParameterType.GetElementType() , 0); // empty array ..

									} else if ( oParameter.ParameterType == typeof( __Usual ) ) {
										oArgs[ i - 1 ] = __Usual._NIL;
									} else {
										// pass on the error
										throw Error.VOError(57u, "Send", oParameter.Name, (uint)i, new __Array(new __Usual[0]));
									}
								}
							}
						}
						i++;
					}
				}  // if (oParams.Length > 0) ...
				retval = new __Usual(oMethodInfo.Invoke(oObject,oArgs), oMethodInfo.ReturnType);
				return true;
			} 
			return false;

        }
        finally 
		{
            CompilerServices.String2PszRelease(pool);
        }
    }
    /// <summary>
    /// Toggle late-bound call optimization.
    /// </summary>
    /// <param name="lEnable">Turns optimization on/off.</param>
    public static void EnableLBOptimizations(bool lEnable){
        CacheInstanceVars = lEnable;
        return ;
    }
    /// <summary>
    /// Returns a pseudorandom number.
    /// </summary>
    /// <returns>Pseudorandom number.</returns>
    public static double Rand() {
        if (Functions.RandomSource == null)
            Functions.RandomSource = new Random(100001);
        return Functions.RandomSource.NextDouble();
    }
    /// <summary>
    /// Returns a pseudorandom number.
    /// </summary>
    /// <param name="nSeed">Pseudorandom sequence starting point.</param>
    /// <returns>Pseudorandom number.</returns>
    public static double Rand(int nSeed) {
        Functions.RandomSource = new Random( nSeed>0?nSeed:(int)DateTime.Now.Ticks);
        return Functions.RandomSource.NextDouble();
    }
    /// <summary>
    /// Returns a pseudorandom number.
    /// </summary>
    /// <param name="nSeed">Pseudorandom sequence starting point.</param>
    /// <returns>Pseudorandom number.</returns>
    public static double Rand(__Usual nSeed) {
        if (nSeed.IsNumeric)
            return Rand((int)nSeed);
        else 
            return Rand();
    }

    public static __Usual Eval(Codeblock cbCodeBlock, params __Usual[] args) {
        if (cbCodeBlock == null) {
            throw Error.NullArgumentError("VULCANRTFUNCS.FUNCTIONS:EVAL", "uCodeBlock", 1U);
        }
        if (typeof(Codeblock).IsInstanceOfType(cbCodeBlock))
            return cbCodeBlock.Eval(args);
        else {
            Int32 nParams = args.Length;
            Object[] oDArgs = new Object[nParams];
            for (Int32 i = 1; i <= nParams; i++)
                oDArgs[i - 1] = __Usual.ToObject(args[i - 1]);
            return __Usual.op_Implicit(cbCodeBlock.EvalBlock(oDArgs));
        }
    }
    /// <summary>
    /// Executes a code block.
    /// </summary>
    /// <param name="uCodeBlock">A __Usual value that represents a block of code.</param>
    /// <param name="args">Zero or more __Usual values.</param>
    /// <returns>The result of the code block.</returns>
    public static __Usual Eval(__Usual uCodeBlock, params __Usual[] args) {

        if (uCodeBlock == __Usual.op_Implicit(null)) {
            throw Error.NullArgumentError("VULCANRTFUNCS.FUNCTIONS:EVAL", nameof(uCodeBlock), 1U);
        }
        if (! uCodeBlock.IsCodeBlock)                           
        {
            return Eval(__Usual.ToObject(uCodeBlock), args);
        }
        return Eval((Codeblock)uCodeBlock, args);
    }
    /// <summary>
    /// Executes a code block.
    /// </summary>
    /// <param name="obj">A object value that represents a block of code.</param>
    /// <param name="args">Zero or more __Usual values.</param>
    /// <returns>The result of the code block.</returns>
    public static __Usual Eval(object obj, params __Usual[] args) 
    {
        if (obj == null) {
            throw Error.NullArgumentError("VULCANRTFUNCS.FUNCTIONS:EVAL", nameof(obj), 1U);
        }
        if (typeof(Codeblock).IsInstanceOfType(obj)) {
            return Eval((Codeblock)obj,args);
        } 
        MethodInfo methInf = (MethodInfo)obj.GetType().GetMethod("Eval",
                                BindingFlags.Instance | BindingFlags.Public | BindingFlags.IgnoreCase,
                                (Binder)null,
                                new Type[]{typeof( __Usual[] )},
                                (ParameterModifier[])null);
        if (methInf != null) {
            return (__Usual) methInf.Invoke(methInf.IsStatic ? (Object)null : obj, new Object[]{args});
        }  else {
            throw Error.ArgumentError("VULCANRTFUNCS.FUNCTIONS:EVAL",nameof(obj), 1U, SR.GetString("ArgNotCodeBlock"), new __Array(new __Usual[]{ __Usual.op_Implicit(obj) }));
        }
    }



    //
    // DBU functions
    //
    /// <summary>
    /// Find a string in another string without case sensitivity.
    /// </summary>
    /// <param name="cSearch">The string to be found.</param>
    /// <param name="cTarget">The string to be searched in.</param>
    /// <returns>The position of the found string.</returns>
    public static uint MBAtC(string cSearch, string cTarget) {
        return AtC(cSearch, cTarget);
    }

    /// <summary>
    /// Appends records from a SDF file to the current work area.
    /// </summary>
    /// <param name="a">The array with parameters to be passed to the method.</param>
    /// <returns>True after successfull execution.</returns>
    [ClipperCallingConvention(new string[] { "cFile", "acFields", "cbForCondition", "cbWhileCondition", "nNext", "nRecord",  "lRest" })]
    public static bool DBAppSDF(params __Usual[] a) {
        __Usual cFile = (a != null && a.Length > 0) ? a[0] : __Usual._NIL;
        __Usual acFields = (a != null && a.Length > 1) ? a[1] : __Usual._NIL;
        __Usual cbForCondition = (a != null && a.Length > 2) ? a[2] : __Usual._NIL;
        __Usual cbWhileCondition = (a != null && a.Length > 3) ? a[3] : __Usual._NIL;
        __Usual nNext = (a != null && a.Length > 4) ? a[4] : __Usual._NIL;
        __Usual nRecord = (a != null && a.Length > 5) ? a[5] : __Usual._NIL;
        __Usual lRest = (a != null && a.Length > 6) ? a[6] : __Usual._NIL;
        bool result = false;
        
        __Usual oErrorBlock;

        bool fANSI = SetAnsi();
        oErrorBlock = (__Usual)__ErrorBlockNoWarning(new Codeblocks.ErrorCodeblock());
        try
        {
            CompilerServices.EnterBeginSequence();

            try
            {
				uint oWorkArea, oPos, oNewWorkArea;
				__Array acDBStru;
				oWorkArea = VODBGetSelect();
				acDBStru = __DBFLEDIT(DBStruct(), (__Array)acFields, null);
                if (Empty((__Usual)acDBStru))
                {
                    System.Exception BeginSequenceException;
                    object tmpRes = __Usual.ToObject(BuildArgumentError(5u, 2u));
                    if (!(tmpRes is System.Exception)) tmpRes = new VulcanWrappedException(tmpRes);
                    BeginSequenceException = (System.Exception)tmpRes;
                    throw BeginSequenceException;
                }	
				if (Empty(cFile))
				{
					System.Exception BeginSequenceException;
					object tmpRes = __Usual.ToObject(BuildArgumentError(7u, 1u));
					if (!(tmpRes is System.Exception)) tmpRes = new VulcanWrappedException(tmpRes);
					BeginSequenceException = (System.Exception)tmpRes;
					throw BeginSequenceException;
				}	
				oPos = At(".", (string)cFile);
				if (Empty((__Usual)oPos))
					cFile += ".TXT";
                bool fUseTh =(bool) DBInfo(new __Usual[]{ 25 });
				DBCreate(cFile, acDBStru, "SDF", true, __UniqueAlias((string)cFile), __Usual._NIL, true);
				oNewWorkArea = VODBGetSelect();
				if (!fANSI && fUseTh)
					SetAnsi(true);
				try
				{
					result = DBTrans(oWorkArea, acDBStru, cbForCondition, cbWhileCondition, nNext, nRecord, lRest);
				}
				finally
				{
					VODBSetSelect((int) oNewWorkArea);
					DBCloseArea();
					VODBSetSelect((int) oWorkArea);
				}
            }
            finally
            {
                CompilerServices.ExitBeginSequence();
            }
        }
        catch (System.Exception __CatchException) // begin catch
        {
            object oError = __CatchException is System.Runtime.CompilerServices.RuntimeWrappedException ? ((System.Runtime.CompilerServices.RuntimeWrappedException)__CatchException).WrappedException : (object)__CatchException;
            if (oError is VulcanWrappedException)
                oError = ((VulcanWrappedException)oError).value;
            else if (!(oError is Vulcan.Error) && oError is System.Exception)
                oError = Vulcan.Error._WrapRawException((System.Exception)oError);
            __Usual uError = new __Usual(oError);
            ((Vulcan.Error)__Usual.ToObject(uError)).FuncSym = new __Symbol("DBAPPSDF");
            Eval(oErrorBlock, uError);
        } /* end catch */

        __ErrorBlockNoWarning((Codeblock)oErrorBlock);
        SetAnsi(fANSI);        
        return result;
    }
    /// <summary>
    /// Returns current error status from database operations or sets current error status 
    /// if parameter is passed. 
    /// </summary>
    /// <param name="n">Error code </param>
    /// <returns> Error code before function call </returns>
    public static uint FError(uint n) {
        uint result = LastErrorCode;
        LastErrorCode = n;
        NetErr(n == 32 || n == 33);
        return result;
    }
    /// <summary>
    /// Returns current error status from database operations.
    /// </summary>
    public static uint FError() {
        return LastErrorCode;
    }
    /// <summary>
    /// Internal helper method for evaluating codeblocks against arrays items.
    /// </summary>
    /// <param name="nStart">The start element in the array.</param>
    /// <param name="nCount">The number of elements to evaluate, starting from nStart.</param>
    internal static void _xEvalCheckArgs(int elementCount, __Usual nStart, __Usual nCount, ref int start, ref int count) {
        if (nStart == __Usual._NIL || nCount == __Usual._NIL) {
            if (nStart == __Usual._NIL && nCount == __Usual._NIL) {
                start = 1;
                count = elementCount;
            } else if (nStart == __Usual._NIL) {
                count = (int)nCount;
                start = (count >= 0) ? 1 : elementCount;
            } else {
                start = (int)nStart;
                count = elementCount;
            }
        } else {
            if (!nStart.IsNumeric) {
                throw Error.ArgumentError("VULCANRTFUNCS.FUNCTIONS:_XEVALCHECKARGS", nameof(nStart), 3U, SR.GetString("ArgNotNumeric"), new __Array(new __Usual[]{ nStart }));
            }
            if (!nCount.IsNumeric) {
                throw Error.ArgumentError("VULCANRTFUNCS.FUNCTIONS:_XEVALCHECKARGS", nameof(nCount), 4U, SR.GetString("ArgNotNumeric"), new __Array(new __Usual[]{ nCount }));
            }
            start = (int)nStart;
            count = (int)nCount;
        }
    }
    /// <summary>
    /// Internal helper method for evaluating codeblocks against arrays items.
    /// </summary>
    /// <param name="nStart">The start element in the array.</param>
    /// <param name="nCount">The number of elements to evaluate, starting from nStart.</param>
    internal static __Array _AEvalHelper(__Array aArray, Codeblock cbBlock, int nStart, int nCount, bool bUpdateArray, bool bPassIndex) {
        int length;
        int i;
        __Usual oRet;

        length = aArray.Length;
        if (nStart == 0) {
            throw Error.ArgumentError("VULCANRTFUNCS.FUNCTIONS:_AEVALHELPER", nameof(nStart), 3U, SR.GetString("ArgCannotBeZero"), new __Array(new __Usual[]{ nStart }));
        }
        if (nCount != 0) {
            if (nStart < 0) {
                nStart = (length + 1) + nStart;
            }
            if (nCount > 0) {
                int end = Math.Min(nStart + (nCount - 1), length);
                for (i = nStart; i <= end; i++) {
                    if (bPassIndex) {
                        oRet = Eval(cbBlock, new __Usual[] { aArray.__GetElement(i-1), i });
                    } else {
                        oRet = Eval(cbBlock, new __Usual[] { aArray.__GetElement(i-1) });
                    }
                    if (bUpdateArray) {
                        aArray.__SetElement(oRet, i-1);
                    }
                }
            } else {
                int end = Math.Max((int)1, (nStart + nCount) + 1);
                for (i = nStart; i >= end; i--) {
                    if (bPassIndex) {
                        oRet = Eval(cbBlock, new __Usual[] { aArray.__GetElement(i-1), i });
                    } else {
                        oRet = Eval(cbBlock, new __Usual[] { aArray.__GetElement(i-1) });
                    }
                    if (bUpdateArray) {
                        aArray.__SetElement(oRet, i-1);
                    }
                }
            }
        }
        return aArray;
    }
    /// <summary>
    /// Evaluates a code block against all elements in an array.
    /// </summary>
    /// <param name="aArray">An array.</param>
    /// <param name="cbBlock">The code block to evaluate.</param>
    /// <returns>aArray</returns>
    public static __Array AEval(__Array aArray, Codeblock cbBlock) {
        if (aArray == null) {
            return aArray;
        }
        if (cbBlock == null) {
            throw Error.NullArgumentError("VULCANRTFUNCS.FUNCTIONS:AEVAL", nameof(cbBlock), 2U);
        }
        return _AEvalHelper(aArray, cbBlock, 1, aArray.Length, false, false);
    }

    /// <summary>
    /// Evaluates a code block against all elements in an array.
    /// </summary>
    /// <param name="aArray">An array.</param>
    /// <param name="cbBlock">The code block to evaluate.</param>
    /// <param name="nStart">The element starting pointer.</param>
    /// <returns>aArray</returns>
    public static __Array AEval(__Array aArray, Codeblock cbBlock, int nStart) {
        if (aArray == null) {
            return aArray;
        }
        if (cbBlock == null) {
            throw Error.NullArgumentError("VULCANRTFUNCS.FUNCTIONS:AEVAL", nameof(cbBlock), 2U);
        }
        return _AEvalHelper(aArray, cbBlock, nStart, aArray.Length, false, false);
    }
    /// <summary>
    /// Evaluates a code block against certain elements in an array.
    /// </summary>
    /// <param name="aArray">An array.</param>
    /// <param name="cbBlock">The code block to evaluate.</param>
    /// <param name="nStart">The element starting pointer.</param>
    /// <param name="nCount">The number of elements to evaluate.</param>
    /// <returns>aArray</returns>
    public static __Array AEval(__Array aArray, Codeblock cbBlock, __Usual nStart, __Usual nCount) {
        int start = 0, count = 0;
        
        if (aArray == null) {
            return aArray;
        }
        if (cbBlock == null) {
            throw Error.NullArgumentError("VULCANRTFUNCS.FUNCTIONS:AEVAL", nameof(cbBlock), 2U);
        }
        _xEvalCheckArgs(aArray.Length, nStart, nCount, ref start, ref count);
        return _AEvalHelper(aArray, cbBlock, start, count, false, false);
    }
    /// <summary>
    /// Evaluates a code block against certain elements in an array.
    /// </summary>
    /// <param name="aArray">An array.</param>
    /// <param name="cbBlock">The code block to evaluate.</param>
    /// <param name="nStart">The element starting pointer.</param>
    /// <param name="nCount">The number of elements to evaluate.</param>
    /// <returns>aArray</returns>
    public static __Array AEval(__Array aArray, Codeblock cbBlock, int nStart, int nCount) {
        if (aArray == null) {
            return aArray;
        }
        if (cbBlock == null) {
            throw Error.NullArgumentError("VULCANRTFUNCS.FUNCTIONS:AEVAL", nameof(cbBlock), 2U);
        }
        return _AEvalHelper(aArray, cbBlock, nStart, nCount, false, false);
    }
    /// <summary>
    /// Returns the error message text for a given error value.
    /// </summary>
    /// <param name="uiMsg">Value of an error object's GenCode property to evaluate.</param>
    /// <returns>The error message text for a given error value.</returns>
    public static string ErrString(uint uiMsg) {
        string cString;

        cString = "";
        if ((int)uiMsg > 59) {
            cString = "RT_MSG_ERR_UNKNOWN";
        } else {
            cString = "RT_MSG_ERR_" + uiMsg.ToString();
        }
        return SR.GetString(cString);
    }
    /// <summary>
    /// Get the default extension for array files.
    /// </summary>
    /// <returns>
    /// The extension.</returns>
    public static string GetAMExt() {
        return Vulcan.Runtime.State.AMExt;
    }
    /// <summary>
    /// Evaluates a code block against all elements in an array.
    /// </summary>
    /// <param name="aArray">A __Array.</param>
    /// <param name="cbBlock">The code block to evaluate.</param>
    /// <returns>aArray</returns>
    public static __Array AEvalA(__Array aArray, Codeblock cbBlock) {
        if (aArray == null) {
            return aArray;
        }
        if (cbBlock == null) {
            throw Error.NullArgumentError("VULCANRTFUNCS.FUNCTIONS:AEVALA", nameof(cbBlock), 2U);
        }
        return _AEvalHelper(aArray, cbBlock, 1, aArray.Length, true, false);
    }
    /// <summary>
    /// Evaluates a code block against all elements in an array.
    /// </summary>
    /// <param name="aArray">A __Array.</param>
    /// <param name="cbBlock">The code block to evaluate.</param>
    /// <param name="nStart">The element starting pointer.</param>
    /// <returns>aArray</returns>
    public static __Array AEvalA(__Array aArray, Codeblock cbBlock, int nStart) {
        if (aArray == null) {
            return aArray;
        }
        if (cbBlock == null) {
            throw Error.NullArgumentError("VULCANRTFUNCS.FUNCTIONS:AEVALA", nameof(cbBlock), 2U);
        }
        return _AEvalHelper(aArray, cbBlock, nStart, aArray.Length, true, false);
    }
    /// <summary>
    /// Evaluates a code block against certain elements in an array.
    /// </summary>
    /// <param name="aArray">A __Array.</param>
    /// <param name="cbBlock">The code block to evaluate.</param>
    /// <param name="nStart">The element starting pointer.</param>
    /// <param name="nCount">The number of elements to evaluate.</param>
    /// <returns>aArray</returns>
    public static __Array AEvalA(__Array aArray, Codeblock cbBlock, __Usual nStart, __Usual nCount) {
        int start = 0, count = 0;
        
        if (aArray == null) {
            return aArray;
        }
        if (cbBlock == null) {
            throw Error.NullArgumentError("VULCANRTFUNCS.FUNCTIONS:AEVALA", nameof(cbBlock), 2U);
        }
        _xEvalCheckArgs(aArray.Length, nStart, nCount, ref start, ref count);
        return _AEvalHelper(aArray, cbBlock, start, count, true, false);
    }
    /// <summary>
    /// Evaluates a code block against certain elements in an array.
    /// </summary>
    /// <param name="aArray">A __Array.</param>
    /// <param name="cbBlock">The code block to evaluate.</param>
    /// <param name="nStart">The element starting pointer.</param>
    /// <param name="nCount">The number of elements to evaluate.</param>
    /// <returns>aArray</returns>
    public static __Array AEvalA(__Array aArray, Codeblock cbBlock, int nStart, int nCount) {
        if (aArray == null) {
            return aArray;
        }
        if (cbBlock == null) {
            throw Error.NullArgumentError("VULCANRTFUNCS.FUNCTIONS:AEVALA", nameof(cbBlock), 2U);
        }
        return _AEvalHelper(aArray, cbBlock, nStart, nCount, true, false);
    }
    /// <summary>
    /// Evaluates a code block against all elements in an array.
    /// </summary>
    /// <param name="aArray">An array.</param>
    /// <param name="cbBlock">The code block to evaluate.</param>
    /// <returns>aArray</returns>
    public static __Array AEvalOld(__Array aArray, Codeblock cbBlock) {
        if (aArray == null) {
            return aArray;
        }
        if (cbBlock == null) {
            throw Error.NullArgumentError("VULCANRTFUNCS.FUNCTIONS:AEVALOLD", nameof(cbBlock), 2U);
        }
        return _AEvalHelper(aArray, cbBlock, 1, aArray.Length, false, true);
    }
    /// <summary>
    /// Evaluates a code block against all elements in an array.
    /// </summary>
    /// <param name="aArray">An array.</param>
    /// <param name="cbBlock">The code block to evaluate.</param>
    /// <param name="nStart">The element starting pointer.</param>
    /// <returns>aArray</returns>
    public static __Array AEvalOld(__Array aArray, Codeblock cbBlock, int nStart) {
        if (aArray == null) {
            return aArray;
        }
        if (cbBlock == null) {
            throw Error.NullArgumentError("VULCANRTFUNCS.FUNCTIONS:AEVALOLD", nameof(cbBlock), 2U);
        }
        return _AEvalHelper(aArray, cbBlock, nStart, aArray.Length, false, true);
    }
    /// <summary>
    /// Evaluates a code block against certain elements in an array.
    /// </summary>
    /// <param name="aArray">An array.</param>
    /// <param name="cbBlock">The code block to evaluate.</param>
    /// <param name="nStart">The element starting pointer.</param>
    /// <param name="nCount">The number of elements to evaluate.</param>
    /// <returns>aArray</returns>
    public static __Array AEvalOld(__Array aArray, Codeblock cbBlock, __Usual nStart, __Usual nCount) {
        int start = 0, count = 0;
        
        if (aArray == null) {
            return aArray;
        }
        if (cbBlock == null) {
            throw Error.NullArgumentError("VULCANRTFUNCS.FUNCTIONS:AEVALOLD", nameof(cbBlock), 2U);
        }
        _xEvalCheckArgs(aArray.Length, nStart, nCount, ref start, ref count);
        return _AEvalHelper(aArray, cbBlock, start, count, false, true);
    }
    /// <summary>
    /// Evaluates a code block against certain elements in an array.
    /// </summary>
    /// <param name="aArray">An array.</param>
    /// <param name="cbBlock">The code block to evaluate.</param>
    /// <param name="nStart">The element starting pointer.</param>
    /// <param name="nCount">The number of elements to evaluate.</param>
    /// <returns>aArray</returns>
    public static __Array AEvalOld(__Array aArray, Codeblock cbBlock, int nStart, int nCount) {
        if (aArray == null) {
            return aArray;
        }
        if (cbBlock == null) {
            throw Error.NullArgumentError("VULCANRTFUNCS.FUNCTIONS:AEVALOLD", nameof(cbBlock), 2U);
        }
        return _AEvalHelper(aArray, cbBlock, nStart, nCount, false, true);
    }
}
}
