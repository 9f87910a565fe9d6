/*
 * Provides the runtime's late-bound services: it loads library assemblies, dispatches a named
 * send, resolves class names to types and reads or writes instance variables by name, with small
 * numeric and string helpers alongside. Several methods build a shared static cache once, under a
 * Monitor on a flag object whose State goes from 0 to 2 while building and ends at 1; finding
 * State 2 throws StaticLocalInitException. Member access tries a field first and then a property
 * found by walking up the base types. If nothing matches, the object's NoMethod, NoIVarGet or
 * NoIVarPut handler is called through SendHelper. If the handler also fails, a VOError is raised.
 * LateBoundIVarGet can keep emitted getter delegates in a Hashtable of Hashtables keyed by Type
 * and member name.
 */
using System;
using System.Collections;
using System.Reflection;
using System.Reflection.Emit;
using System.Threading;
using Vulcan;
using Vulcan.Internal;
using VO=Vulcan;

namespace VulcanRTFuncs
{
	public sealed partial class Functions
	{
		/// <summary>
		/// Loads the assembly from the path and rejects it with ArgumentException unless it carries
		/// VulcanCompilerVersionAttribute. It then invokes RunInitProcs, a global method of its
		/// first module, with no arguments, so the library is initialized before the caller gets
		/// it.
		/// </summary>
		public static Assembly VulcanLoadLibrary(string libPath)
		{
			Assembly assembly;
			assembly = Assembly.LoadFrom(libPath);
			if (assembly.GetCustomAttributes(typeof(VulcanCompilerVersionAttribute), false).Length == 0)
			{
				throw new ArgumentException(SR.GetString("NotAVulcanLib", new object[] { libPath }));
			}
			assembly.GetModules()[0].GetMethod("RunInitProcs").Invoke(null, null);
			return assembly;
		}
		
		public static __Usual __InternalSend(__Usual oObject, string cName, params __Usual[] args)
		{
			__Usual uReturn = default(__Usual);
			// When the named method can't be called, the name is uppercased and put in front of
			// the arguments for NoMethod. For example, Send(o, "foo", 1, 2) becomes
			// NoMethod("FOO", 1, 2). Only if NoMethod also fails is error 13 raised.
			if ((!Functions.SendHelper(__Usual.ToObject(oObject), cName, args, ref uReturn)))
			{
				__Usual[] aNoMethodArgs;
				aNoMethodArgs = new __Usual[(args.Length + 1)];
				cName = cName.ToUpperInvariant();
				// The uppercased name is stored in runtime state before NoMethod runs, so the
				// handler can read which method was missing.
				Vulcan.Runtime.State.NoMethod = cName;
				aNoMethodArgs[0] = ((__Usual)cName);
				Array.Copy(args, 0, aNoMethodArgs, 1, args.Length);
				if ((!Functions.SendHelper(__Usual.ToObject(oObject), "NoMethod", aNoMethodArgs, ref uReturn)))
				{
					throw Vulcan.Error.VOError(13U, "Send", "cName", 2U, new __Array(
						new __Usual[] {
							(__Usual)cName
						}));
				}
			}
			return uReturn;
		}

		public static __VOFloat FClone(__VOFloat f)
		{
			return f;
		}

		/// <summary>
		/// Resolves a class name to a Type, ignoring case, and returns null for an empty name or a
		/// name that isn't found. A name that isn't found is not cached, so a later lookup scans
		/// all assemblies again.
		/// </summary>
		internal static Type __FindClass(string cName)
		{
			Monitor.Enter(PictureInitFlag);
			try
			{
				// State 0 means the cache has never been built, and State 2 means a build is in
				// progress.
				if (PictureInitFlag.State == 0)
				{
					PictureInitFlag.State = 2;
					_StaticLocal_VulcanRTFuncs_Functions___FindClass_321_17_TypeCache = new Hashtable();
				}
				else if (PictureInitFlag.State == 2)
				{
					throw new StaticLocalInitException();
				}
			}
			finally
			{
				PictureInitFlag.State = 1;
				Monitor.Exit(PictureInitFlag);
			}

			Type result;
			Type type = null;
			string cFullName = "";
			if (string.IsNullOrEmpty(cName))
			{
				result = null;
			}
			else
			{
				cName = cName.ToUpperInvariant();
				if (_StaticLocal_VulcanRTFuncs_Functions___FindClass_321_17_TypeCache.ContainsKey(cName))
				{
					result = (Type)_StaticLocal_VulcanRTFuncs_Functions___FindClass_321_17_TypeCache[cName];
				}
				else
				{
					Assembly[] assemblies = AppDomain.CurrentDomain.GetAssemblies();
					// The loop uses a 1-based counter, so the array index is nAssembly - 1. Only
					// assemblies marked with VulcanClassLibraryAttribute are searched.
					for (int nAssembly = 1; nAssembly <= assemblies.Length; nAssembly++)
					{
						Assembly assembly = assemblies[nAssembly - 1];
						if (assembly.IsDefined(typeof(VulcanClassLibraryAttribute), false))
						{
							type = assembly.GetType(cName, false, true);
							if (type != null)
							{
								break;
							}
							// If the plain name fails, it is tried inside the assembly's implicit
							// namespace. For example, namespace Lib and name CUSTOMER give
							// Lib.CUSTOMER, again looked up ignoring case.
							if (assembly.IsDefined(typeof(VulcanImplicitNamespaceAttribute), false))
							{
								VulcanImplicitNamespaceAttribute implicitNamespace;
								implicitNamespace = (VulcanImplicitNamespaceAttribute)assembly.GetCustomAttributes(typeof(VulcanImplicitNamespaceAttribute), false)[0];
								cFullName = implicitNamespace.Namespace + "." + cName;
								type = assembly.GetType(cFullName, false, true);
								if (type != null)
								{
									break;
								}
							}
						}
					}
					if (type != null)
					{
						lock (_StaticLocal_VulcanRTFuncs_Functions___FindClass_321_17_TypeCache.SyncRoot)
						{
							// The type is cached under both its uppercased short name and its
							// uppercased full name, so a later call with either form hits the
							// cache. The second entry is skipped when both names are equal, as for
							// a type with no namespace.
							_StaticLocal_VulcanRTFuncs_Functions___FindClass_321_17_TypeCache[type.Name.ToUpperInvariant()] = type;
							if (string.Compare(type.Name, type.FullName, StringComparison.OrdinalIgnoreCase) != 0)
							{
								_StaticLocal_VulcanRTFuncs_Functions___FindClass_321_17_TypeCache[type.FullName.ToUpperInvariant()] = type;
							}
						}
					}
					result = type;
				}
			}
			return result;
		}

		/// <summary>
		/// Walks from the object's runtime type up through its base types. At each level it looks
		/// only at the public instance properties declared there, ignoring case, and stops at the
		/// first one that is readable (lAccess true) or writable (lAccess false).
		/// </summary>
		internal static PropertyInfo FindProperty(object o, string cName, bool lAccess)
		{
			Type type;
			type = o.GetType();
			PropertyInfo pi;
			pi = null;
			while ((((type) != null)))
			{
				pi = type.GetProperty(cName, BindingFlags.DeclaredOnly | BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);
				if (((((pi) != null) && ((((lAccess) && (pi.CanRead))) || (((!lAccess) && (pi.CanWrite)))))))
				{
					break;
				}
				type = type.BaseType;
			}
			return pi;
		}
	
		/// <summary>
		/// Public fields are always accessible. Any other field is accessible only for self access,
		/// and only if it is protected or protected internal and marked with IsVOInstanceAttribute.
		/// Private and internal fields are always rejected.
		/// </summary>
		internal static bool IsFieldAccessible(FieldInfo fi, bool isSelf)
		{
			bool lFamily;
			bool lResult;
			if ((fi.IsPublic))
			{
				lResult = true;
			}
			else
			{
				if ((isSelf))
				{
					lFamily = fi.IsFamily;
					if ((!lFamily))
					{
						lFamily = fi.IsFamilyOrAssembly;
					}
				}
				else
				{
					lFamily = false;
				}
				if (lFamily)
				{
					lResult = fi.IsDefined(typeof(IsVOInstanceAttribute), false);
				}
				else
				{
					lResult = false;
				}
			}
			return lResult;
		}

		internal static __Usual LateBoundIVarGet(object oObject, string cName, bool isSelf)
		{
			Monitor.Enter(SecondaryCacheInitFlag);
			try
			{
				if (SecondaryCacheInitFlag.State == 0)
				{
					SecondaryCacheInitFlag.State = 2;
					TypeCache = new Hashtable(100);
				}
				else if (SecondaryCacheInitFlag.State == 2)
				{
					throw new StaticLocalInitException();
				}
			}
			finally
			{
				SecondaryCacheInitFlag.State = 1;
				Monitor.Exit(SecondaryCacheInitFlag);
			}

			Hashtable htSelfIVarGetInfo = null;
			__Usual uReturn = default(__Usual);
			PropertyInfo pi = null;
			Type type;
			FieldInfo fi;
			MethodInfo mi = null;
			ConstructorInfo ci;
			DynamicMethod dm;
			ILGenerator ilg;
			bool lUseCache;
			__IVarGetInfo ivgi;
			type = oObject.GetType();
			// The cache is keyed only by type and name, while self access also binds non-public
			// members, so self lookups bypass the cache.
			lUseCache = Functions.CacheInstanceVars && (!isSelf);
			if (lUseCache)
			{
				// The inner Hashtable is keyed by cName exactly as given, so "Name" and "NAME" get
				// separate entries even though both resolve to the same member.
				if (TypeCache.ContainsKey(type))
				{
					htSelfIVarGetInfo = ((Hashtable)TypeCache[type]);
					if (htSelfIVarGetInfo.ContainsKey(cName))
					{
						ivgi = ((__IVarGetInfo)htSelfIVarGetInfo[cName]);
						if ((ivgi.oDelegate) != null)
						{
							return ivgi.oDelegate(oObject, ivgi.oRetType);
						}

						if ((Functions.SendHelper(oObject, "NoIVarGet", new __Usual[] { ((__Symbol)cName.ToUpperInvariant()) }, ref uReturn)))
						{
							return uReturn;
						}

						throw Vulcan.Error.VOError(16U, (!isSelf) ? "IVarGet" : "IVarGetSelf", "cName", 2U, new __Array(new __Usual[] { (__Usual)cName }));
					}
				}
				else
				{
					// Another thread may add the same type first. The duplicate-key exception is
					// then swallowed, and this call goes on filling its own table, which never
					// enters the cache.
					htSelfIVarGetInfo = new Hashtable(10);
					try
					{
						TypeCache.Add(type, htSelfIVarGetInfo);
					}
					catch
					{
					}
				}
			}

			// The field lookup ignores case and includes non-public fields only for self access.
			fi = type.GetField(cName, BindingFlags.IgnoreCase | BindingFlags.Public | BindingFlags.Instance | ((isSelf) ? BindingFlags.NonPublic : BindingFlags.Default));
			if ((fi) != null)
			{
				if ((!Functions.IsFieldAccessible(fi, isSelf)))
				{
					throw Vulcan.Error.VOError(16U, (!isSelf) ? "IVarGet" : "IVarGetSelf", "cName", 2U, new __Array(new __Usual[] { (__Usual)cName }));
				}

				// Fields of pointer type skip the emitted delegate and are read through
				// reflection.
				if ((((lUseCache) && (!fi.FieldType.IsPointer))))
				{
					ivgi = new __IVarGetInfo();
					ivgi.oRetType = fi.FieldType;
					ci = typeof(__Usual).GetConstructor(new Type[]
					{
						typeof(object),
						typeof(Type)
					});
					// The dynamic method is attached to the target type's module when that type is
					// not public, so the emitted code can reach it. Otherwise it is attached to
					// the module of __Usual.
					dm = new DynamicMethod("__LateBoundIVarGet_" + type.Name + ":" + cName, typeof(__Usual), new Type[]
					{
						typeof(object),
						typeof(Type)
					}, (type.IsNotPublic) ? type.Module : typeof(__Usual).Module);
					ilg = dm.GetILGenerator();
					// The emitted code loads the object, reads the field and returns it directly
					// if it is already a __Usual. Otherwise it boxes a value type and builds new
					// __Usual(value, type), taking the type from the stored oRetType passed as the
					// second argument.
					ilg.Emit(OpCodes.Ldarg_0);
					ilg.Emit(OpCodes.Ldfld, fi);
					if ((fi.FieldType != typeof(__Usual)))
					{
						if ((fi.FieldType.IsPointer))
						{
							ivgi.oRetType = typeof(void*);
						}
						else if ((fi.FieldType.IsValueType))
						{
							ilg.Emit(OpCodes.Box, fi.FieldType);
						}

						ilg.Emit(OpCodes.Ldarg_1);
						ilg.Emit(OpCodes.Newobj, ci);
					}

					ilg.Emit(OpCodes.Ret);
					ivgi.oDelegate = (__IVarGetDelegate)dm.CreateDelegate(typeof(__IVarGetDelegate));
					try
					{
						// A concurrent insert of the same name is swallowed, and the freshly built
						// delegate still serves this call.
						htSelfIVarGetInfo.Add(cName, ivgi);
					}
					catch
					{
					}

					uReturn = ivgi.oDelegate(oObject, ivgi.oRetType);
				}
				else
				{
					uReturn = new __Usual(fi.GetValue(oObject), fi.FieldType);
				}
			}
			else
			{
				while ((((type) != null)))
				{
					// Only parameterless properties qualify, so indexers are skipped. Properties
					// that can't be read send the search on to the base type.
					pi = type.GetProperty(cName, BindingFlags.IgnoreCase | BindingFlags.DeclaredOnly | BindingFlags.Public | BindingFlags.Instance | ((isSelf) ? BindingFlags.NonPublic : BindingFlags.Default), null, null, System.Type.EmptyTypes, null);
					if (((pi == null) || (!pi.CanRead)))
					{
						type = type.BaseType;
						pi = null;
					}
					else
					{
						break;
					}
				}
				if ((pi) != null)
				{
					mi = pi.GetGetMethod(true);
				}
				if (((pi == null) || (!pi.CanRead)))
				{
					if ((!Functions.SendHelper(oObject, "NoIVarGet", new __Usual[] { ((__Symbol)cName.ToUpperInvariant()) }, ref uReturn)))
					{
						throw Vulcan.Error.VOError(16U, (!isSelf) ? "IVarGet" : "IVarGetSelf", "cName", 2U, new __Array(new __Usual[] { (__Usual)cName }));
					}
				}
				else
				{
					// A property counts as public if any of its accessors is public, so the getter
					// itself is checked; a non-public getter is rejected unless the access is
					// self.
					if (!mi.IsPublic && (!isSelf))
					{
						throw Vulcan.Error.VOError(16U, (!isSelf) ? "IVarGet" : "IVarGetSelf", "cName", 2U, new __Array(new __Usual[] { (__Usual)cName }));
					}
					if ((((lUseCache) && (!mi.ReturnType.IsPointer))))
					{
						ivgi = new __IVarGetInfo();
						ivgi.oRetType = mi.ReturnType;
						ci = typeof(__Usual).GetConstructor(new Type[]
						{
							typeof(object),
							typeof(Type)
						});
						// Here type is the level where the property was found, not necessarily the
						// object's runtime type.
						dm = new DynamicMethod("__LateBoundAccess_" + type.Name + ":" + cName, typeof(__Usual), new Type[]
						{
							typeof(object),
							typeof(Type)
						}, (type.IsNotPublic) ? type.Module : typeof(__Usual).Module);
						ilg = dm.GetILGenerator();
						ilg.Emit(OpCodes.Ldarg_0);
						ilg.Emit(OpCodes.Call, mi);
						if ((mi.ReturnType != typeof(__Usual)))
						{
							if ((mi.ReturnType.IsValueType))
							{
								ilg.Emit(OpCodes.Box, mi.ReturnType);
							}
							ilg.Emit(OpCodes.Ldarg_1);
							ilg.Emit(OpCodes.Newobj, ci);
						}

						ilg.Emit(OpCodes.Ret);
						ivgi.oDelegate = (__IVarGetDelegate)dm.CreateDelegate(typeof(__IVarGetDelegate));
						try
						{
							htSelfIVarGetInfo.Add(cName, ivgi);
						}
						catch
						{
						}

						uReturn = ivgi.oDelegate(oObject, ivgi.oRetType);
					}
					else
					{
						uReturn = new __Usual(pi.GetValue(oObject, null), pi.PropertyType);
					}
				}
			}
			return uReturn;
		}
	
		/// <summary>
		/// Truncates toward zero: 3.7 goes through Floor to give 3, -3.7 goes through Ceil to give
		/// -3, and 0.0 gives 0. Integers come back unchanged, and any non-numeric argument raises
		/// an argument error.
		/// </summary>
		public static __Usual Integer(__Usual nValue)
		{
			__Usual uResult;
			double nRet;
			if ((nValue.IsInteger))
			{
				uResult = nValue;
			}
			else
			{
				if ((nValue.IsFloat))
				{
					nRet = ((double)nValue);
					if ((nRet) > (0.0))
					{
						uResult = Functions.Floor(nValue);
					}
					else
					{
						if ((nRet) < (0.0))
						{
							uResult = Functions.Ceil(nValue);
						}
						else
						{
							uResult = 0;
						}
					}
				}
				else
				{
					throw Vulcan.Error.ArgumentError("VULCANRTFUNCS.FUNCTIONS:INTEGER", "nValue", 1U, SR.GetString("ArgNotNumeric"), new __Array(
						new __Usual[] {
							nValue
						}));
				}
			}
			return uResult;
		}

		/// <summary>
		/// Assigns by name with the same field-then-property search and access rules as
		/// LateBoundIVarGet, but without any cache. It returns the value that was passed in, even
		/// when NoIVarPut handled the call.
		/// </summary>
		internal static __Usual LateBoundIVarPut(object oObject, string cName, __Usual uValue, bool isSelf)
		{
			__Usual uReturn = default(__Usual);
			Type type;
			FieldInfo fi;
			PropertyInfo pi = null;
			object vValue;
			type = oObject.GetType();
			fi = type.GetField(cName, BindingFlags.IgnoreCase | BindingFlags.Public | BindingFlags.Instance | ((isSelf) ? BindingFlags.NonPublic : BindingFlags.Default));
			if ((fi) != null)
			{
				if ((!Functions.IsFieldAccessible(fi, isSelf)))
				{
					throw Vulcan.Error.VOError(16U, (!isSelf) ? "IVarPut" : "IVarPutSelf", "cName", 2U, new __Array(new __Usual[] { (__Usual)cName }));
				}

				if ((fi.FieldType == typeof(__Usual)))
				{
					fi.SetValue(oObject, uValue);
				}
				else
				{
					vValue = __Usual.ToObject(uValue);
					// Null can't be stored in a member whose type is not a class, such as a value
					// type or an interface, so it fails with a conversion error.
					if ((vValue == null) && (!fi.FieldType.IsClass))
					{
						throw VO.Error.LateBoundConversionError((!isSelf) ? "IVarPut" : "IVarPutSelf", new InvalidCastException(), typeof(object), fi.FieldType);
					}
				
					// A conversion is attempted only when the value's runtime type can't be
					// assigned as it is. A __VOFloat target is converted through the __Usual cast,
					// and any other target through Convert.ChangeType, so an int 5 put into a
					// double field becomes 5.0. Only InvalidCastException is caught here; any
					// other conversion exception propagates.
					if ((vValue != null) && (!fi.FieldType.IsAssignableFrom(vValue.GetType())))
					{
						try
						{
							if (fi.FieldType == typeof(VO.__VOFloat))
							{
								vValue = (VO.__VOFloat)uValue;
							}
							else
							{
								vValue = Convert.ChangeType(vValue, fi.FieldType);
							}
						}
						catch (InvalidCastException e)
						{
							// an enum or pointer takes its underlying value as it is
							if (!fi.FieldType.IsEnum && !fi.FieldType.IsPointer)
								throw VO.Error.LateBoundConversionError((!isSelf) ? "IVarPut" : "IVarPutSelf", e, vValue.GetType(), fi.FieldType);
						}
					}
					fi.SetValue(oObject, vValue);
				}
			}
			else
			{
				while ((((type) != null)))
				{
					pi = type.GetProperty(cName, BindingFlags.IgnoreCase | BindingFlags.DeclaredOnly | BindingFlags.Public | BindingFlags.Instance | ((isSelf) ? BindingFlags.NonPublic : BindingFlags.Default), null, null, System.Type.EmptyTypes, null);
					if (((pi == null) || (!pi.CanWrite)))
					{
						type = type.BaseType;
						pi = null;
					}
					else
					{
						break;
					}
				}
				if (((pi == null) || (!pi.CanWrite)))
				{
					if ((!Functions.SendHelper(oObject, "NoIVarPut", new __Usual[]
					{
						(__Symbol)cName.ToUpperInvariant(), 
						uValue
					}, ref uReturn)))
					{
						throw Vulcan.Error.VOError(16U, (!isSelf) ? "IVarPut" : "IVarPutSelf", "cName", 2U, new __Array(new __Usual[]
						{
							(__Usual)cName
						}));
					}
				}
				else
				{
					// Non-self access needs a public setter, even when the property itself was
					// found as public.
					if (!pi.GetSetMethod(true).IsPublic && (!isSelf))
					{
						throw Vulcan.Error.VOError(16U, (!isSelf) ? "IVarPut" : "IVarPutSelf", "cName", 2U, new __Array(new __Usual[]
						{
							(__Usual)cName
						}));
					}
					if ((pi.PropertyType == typeof(__Usual)))
					{
						pi.SetValue(oObject, uValue, null);
					}
					else
					{
						vValue = __Usual.ToObject(uValue);
						if ((vValue == null) && (!pi.PropertyType.IsClass))
						{
							throw VO.Error.LateBoundConversionError((!isSelf) ? "IVarPut" : "IVarPutSelf", new InvalidCastException(), typeof(object), pi.PropertyType);
						}
						if ((vValue != null) && (!pi.PropertyType.IsAssignableFrom(vValue.GetType())))
						{
							try
							{
								if (pi.PropertyType == typeof(VO.__VOFloat))
								{
									vValue = (VO.__VOFloat)uValue;
								}
								else
								{
									vValue = Convert.ChangeType(vValue, pi.PropertyType);
								}
							}
							catch (InvalidCastException e)
							{
								// an enum or pointer takes its underlying value as it is
								if (!pi.PropertyType.IsEnum && !pi.PropertyType.IsPointer)
									throw VO.Error.LateBoundConversionError((!isSelf) ? "IVarPut" : "IVarPutSelf", e, vValue.GetType(), pi.PropertyType);
							}
						}
						pi.SetValue(oObject, vValue, null);
					}
				}
			}

			return uValue;
		}

		public static string Multi2Wide(string cStr)
		{
			return cStr;
		}

		/// <summary>
		/// The three arguments are taken by position, and any that are missing stay NIL.
		/// </summary>
		[ClipperCallingConventionAttribute(new string[]
		{
			"nOrdinal",
			"cNew",
			"lSetDefault"
		})] 
		public static __Usual SetLiteral(params __Usual[] a)
		{
			__Usual uResult;
			__Usual nOrdinal = default(__Usual);
			__Usual cNew = default(__Usual);
			__Usual lSetDefault = default(__Usual);
			if ((((a) != null) && ((a.Length) > (0))))
			{
				nOrdinal = a[0];
				if ((a.Length) > (1))
				{
					cNew = a[1];
					if ((a.Length) > (2))
					{
						lSetDefault = a[2];
					}
				}
			}
			string cRet = "";
			int nIndex;

			// Two separate one-time initializations run here. The first creates an empty literal
			// array, and the second clears the flag that tells whether the literal table has been
			// filled.
			Monitor.Enter(LiteralArrayInitFlag);
			try
			{
				if (LiteralArrayInitFlag.State == 0)
				{
					LiteralArrayInitFlag.State = 2;
					_StaticLocal_VulcanRTFuncs_Functions_SetLiteral_1109_9_aLiteral = new __Array(new __Usual[0]);
				}
				else if (LiteralArrayInitFlag.State == 2)
				{
					throw new StaticLocalInitException();
				}
			}
			finally
			{
				LiteralArrayInitFlag.State = 1;
				Monitor.Exit(LiteralArrayInitFlag);
			}

			Monitor.Enter(CultureInitFlag);
			try
			{
				if (CultureInitFlag.State == 0)
				{
					CultureInitFlag.State = 2;
					_StaticLocal_VulcanRTFuncs_Functions_SetLiteral_1111_9_lInit = false;
				}
				else if (CultureInitFlag.State == 2)
				{
					throw new StaticLocalInitException();
				}
			}
			finally
			{
				CultureInitFlag.State = 1;
				Monitor.Exit(CultureInitFlag);
			}

			// The table is filled with ten slots; the first eight hold the short and long
			// true/false and yes/no strings taken from the string resources, and slots 8 and 9 are
			// not set here.
			if (!_StaticLocal_VulcanRTFuncs_Functions_SetLiteral_1111_9_lInit)
			{
				__Array aLiteral;
				aLiteral = ArrayNew(new __Usual[] { 10 });
				_StaticLocal_VulcanRTFuncs_Functions_SetLiteral_1109_9_aLiteral = aLiteral;
				aLiteral.__SetElement(_GetStringDXAX(VOStringResources.RT_MSG_SHORT_TRUE), 0);
				aLiteral.__SetElement(_GetStringDXAX(VOStringResources.RT_MSG_SHORT_FALSE), 1);
				aLiteral.__SetElement(_GetStringDXAX(VOStringResources.RT_MSG_LONG_TRUE), 2);
				aLiteral.__SetElement(_GetStringDXAX(VOStringResources.RT_MSG_LONG_FALSE), 3);
				aLiteral.__SetElement(_GetStringDXAX(VOStringResources.RT_MSG_SHORT_YES), 4);
				aLiteral.__SetElement(_GetStringDXAX(VOStringResources.RT_MSG_SHORT_NO), 5);
				aLiteral.__SetElement(_GetStringDXAX(VOStringResources.RT_MSG_LONG_YES), 6);
				aLiteral.__SetElement(_GetStringDXAX(VOStringResources.RT_MSG_LONG_NO), 7);
				_StaticLocal_VulcanRTFuncs_Functions_SetLiteral_1111_9_lInit = true;
			}

			if (!Functions.IsNumeric(nOrdinal))
			{
				uResult = "";
			}
			else
			{
				if (!Functions.IsLogic(lSetDefault))
				{
					lSetDefault = false;
				}
				// The ordinal is taken relative to RT_MSG_LITERAL, and only offsets 1 to 10 are
				// valid. For example, RT_MSG_LITERAL + 3 reads slot 2, the long true string. Any
				// other offset returns "".
				nIndex = (int)(nOrdinal - (int)VOStringResources.RT_MSG_LITERAL);
				if ((nIndex) >= (1) && (nIndex) <= (10))
				{
					cRet = ((string)_StaticLocal_VulcanRTFuncs_Functions_SetLiteral_1109_9_aLiteral.__GetElement(nIndex - 1));
					// The previous string is always returned. A non-NIL cNew replaces the slot,
					// while a NIL cNew changes the slot only when lSetDefault is true, and then it
					// stores that NIL.
					if (IsNil(cNew))
					{
						if ((bool)lSetDefault)
						{
							_StaticLocal_VulcanRTFuncs_Functions_SetLiteral_1109_9_aLiteral.__SetElement(cNew, nIndex - 1);
						}
					}
					else
					{
						_StaticLocal_VulcanRTFuncs_Functions_SetLiteral_1109_9_aLiteral.__SetElement(cNew, nIndex - 1);
					}
				}
				else
				{
					cRet = "";
				}
				uResult = cRet;
			}
			return uResult;
		}
	}
}
