#region DEFINES
using System;
using System.IO;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Vulcan;
using Vulcan.Runtime;
using Vulcan.Internal;
#endregion
namespace VulcanRTFuncs
{
	/// <summary>
	/// Provides globally available functions.
	/// </summary>
	public sealed partial class Functions {
		/// <summary>Compile a macro into a codeblock.</summary>
		/// <param name="macroExpression" >
		/// An Xbase++ expression enclosed in quotes; use    "&" to evaluate macros.
		/// </param>
		/// <param name="voCompatibleSyntax" >
		/// True to enable the VO behavior of the macro compiler,
		/// otherwise False.
		/// </param>
		public static Codeblock MCompile(string macroExpression, bool voCompatibleSyntax)  
		{
			Codeblock result;
			ICodeblock cb;
			Codeblock cbResult;
			Module callingModule = State.AppModule??typeof(Functions).Module;
			bool error = default(bool);
			if(State.MacroCompiler!=null)
			{
				try
				{
					cb = State.MacroCompiler.Compile( macroExpression,  voCompatibleSyntax,  callingModule,  ref error);
					cbResult = new _Codeblock(cb, macroExpression);
				}
				catch(Exception e)
				{
					throw Error.ArgumentError("VULCANRTFUNCS.FUNCTIONS:MCOMPILE", "macroExpression", 1u, e.Message, new __Array(new __Usual[] { macroExpression, voCompatibleSyntax })); 
				}
			}
			else
			{
				Vulcan.Error error1=new Vulcan.Error(32u, "Could not load the macro compiler");
				throw error1;
			}
			result = cbResult;
			return result;
		}
		/// <summary>Set various Xbase++ session wide settings.</summary>
		/// <param name="__args__">
		/// nSet: which setting to retrieve or set;
		/// uSetting: value to which the setting specified with nSet should be set
		/// </param>
		#region SET
		[ClipperCallingConvention(new string[] { "nSet", "uSetting" })]
		public static __Usual Set(params __Usual[] __args__) 
		{ 
			__Usual nSet = default(__Usual);
			__Usual uSetting = default(__Usual);
			if (__args__ != null && __args__.Length > 0)
			{
				nSet = __args__[0];
				if (__args__.Length > 1)
				{
					uSetting = __args__[1];
				}
			}

			__Usual result = default(__Usual);
			if (IsNumeric(nSet))
			{
				if (nSet > 100)
				{
					// non Standard Sets
					result = RDDInfo(nSet, uSetting);
				}
				else if (nSet == 1)
				{
					result = SetExact();
					if (__Usual.__InexactNotEquals(uSetting, __Usual._NIL))
						SetExact((bool)uSetting);
				}
				else if (nSet == 2)
				{
					result = SetFixed();
					if (__Usual.__InexactNotEquals(uSetting, __Usual._NIL))
						SetFixed((bool)uSetting);
				}
				else if (nSet == 3)
				{
					result = SetDecimal();
					if (__Usual.__InexactNotEquals(uSetting, __Usual._NIL))
						SetDecimal((uint)uSetting);
				}
				else if (nSet == 46)
				{
					result = LockTries();
					if (__Usual.__InexactNotEquals(uSetting, __Usual._NIL))
						LockTries((uint)uSetting);
				}
				else if (nSet == 4)
				{
					result = GetDateFormat();
					if (__Usual.__InexactNotEquals(uSetting, __Usual._NIL))
						SetDateFormat((string)uSetting);
				}
				else if (nSet == 5)
				{
					result = SetEpoch();
					if (__Usual.__InexactNotEquals(uSetting, __Usual._NIL))
						SetEpoch((uint)uSetting);
				}
				else if (nSet == 6)
				{
					result = GetCurPath();
					if (__Usual.__InexactNotEquals(uSetting, __Usual._NIL))
						SetPath((string)uSetting);
				}
				else if (nSet == 7)
				{
					result = GetDefault();
					if (__Usual.__InexactNotEquals(uSetting, __Usual._NIL))
						SetDefault((string)uSetting);
				}
				else if (nSet == 8)
				{
					result = SetExclusive();
					if (__Usual.__InexactNotEquals(uSetting, __Usual._NIL))
						SetExclusive((bool)uSetting);
				}
				else if (nSet == 9)
				{
					result = SetSoftSeek();
					if (__Usual.__InexactNotEquals(uSetting, __Usual._NIL))
						SetSoftSeek((bool)uSetting);
				}
				else if (nSet == 10)
				{
					result = SetUnique();
					if (__Usual.__InexactNotEquals(uSetting, __Usual._NIL))
						SetUnique((bool)uSetting);
				}
				else if (nSet == 11)
				{
					result = SetDeleted();
					if (__Usual.__InexactNotEquals(uSetting, __Usual._NIL))
						SetDeleted((bool)uSetting);
				}
				else if (nSet == 13)
				{
					result = false;
				}
				else if (nSet == 39)
				{
					result = SetDigit();
					if (__Usual.__InexactNotEquals(uSetting, __Usual._NIL))
						SetDigit((int)uSetting);
				}
				else if (nSet == 41)
				{
					result = SetHPLock();
					if (__Usual.__InexactNotEquals(uSetting, __Usual._NIL))
						SetHPLock((bool)uSetting);
				}
				else if (nSet == 44)
				{
					result = SetAnsi();
					if (__Usual.__InexactNotEquals(uSetting, __Usual._NIL))
						SetAnsi((bool)uSetting);
				}
			}

			return result;
		}
		#endregion
		internal static __Array CopyArray(__Array aSource, bool lShallow)
		{
			__Array aTarget = null;
			__Array result;
			int i, nLen;
			if (aSource != null)
			{
				nLen = aSource.Count;
				aTarget = __Array.__ArrayNew(nLen);
				for (i = 1; i <= nLen; i++)
				{
					__Usual element = aSource.__GetElement(i - 1);
					if (element.IsArray)
					{
						if (lShallow)
							aTarget.__SetElement(aSource.__GetElement(i - 1), i - 1);
						else
							aTarget.__SetElement(CopyArray((__Array)aSource.__GetElement(i - 1), false), i - 1);
					}
					else
					{
						aTarget.__SetElement(aSource.__GetElement(i - 1).Clone(), i - 1);
					}
				}
			}
			result = aTarget;
			return result;
		}
		/// <summary>Return the absolute value of a number</summary>
		/// <param name="n" >The number to be examined.</param>
		public static Int32 AbsLong(Int32 n)  
		{
			Int32 result = Math.Abs( n)	;return result;
		}
		/// <summary>Execute the result of a macro expression.</summary>
		/// <param name="macro" >
		/// Code block containing an expression returned by MCompile()
		/// (or, under certain circumstances, a literal value, see below).
		/// </param>
		public static __Usual MExec(Codeblock @macro) 
		{
			__Usual result;
			if (macro.PCount() == -1)
				result = __Usual.op_Implicit(macro.EvalBlock(new object[0]));
			else
				result = macro;
			return result;
		}
		public static unsafe void _NPut(__Psz p, uint dwOffset, byte b) {
			if (p != new __Psz((string)null)) {
				byte* pb = (byte*)p;
				pb[dwOffset] = b;
			}
		}
        /// <summary>Get the current date from the system clock.</summary>
        public static __VODate Today()  
        {
            __VODate result = (__VODate)DateTime.Today;
            return result;
        }
		/// <summary>Create a list of directory entries</summary>
		/// <param name="cFileSpec" >
		/// Filename or Directory specification; supports DOS wild cards. Use    "\" or an empty string to specify the current directory.
		/// </param>
		/// <param name="uAttributes" >
		/// Attribute filter. Has to be specified either as a 5-letter character string e. g. "HS" (Hidden &amp; System files) or as a number. The numeric value can be derived by adding these constants:      FA_READONLY= 1    FA_HIDDEN  = 2    FA_SYSTEM  = 4    FA_DIRECT  = 16    FA_VOLUME  = 8         The directories "." and ".." are listed whenever the attribute filter specifies directories. Volume Information and Volumes have to be specified explicitly.
		/// </param>
		public static __Array Directory(String cFileSpec, __Usual uAttributes)  
		{
			__Array result;
			if (IsNil(uAttributes))
				result = Directory(cFileSpec, 0u);
			else if (IsNumeric(uAttributes))
				result = Directory(cFileSpec, (uint)uAttributes);
			else if (IsString(uAttributes))
				result = Directory(cFileSpec, (string)uAttributes);
			else
				throw Error.ArgumentError("VULCANRTFUNCS.FUNCTIONS:DIRECTORY", "uAttributes", 2u, SR.GetString("InvalidArgValue"), new __Array(new __Usual[] { uAttributes })); 
			return result;
		}
		/// <summary>Create a list of directory entries</summary>
		/// <param name="cFileSpec" >
		/// Filename or Directory specification; supports DOS wild cards. Use    "\" for the root of the current drive; language  implementations can default to the current drive root.    Use an empty string to specify the current directory.
		/// </param>
		public static __Array Directory(String cFileSpec)  
		{
			__Array result = Directory(cFileSpec, 0u);
			return result;
		}
		/// <summary>Create a list of directory entries</summary>
		/// <param name="cFileSpec" >
		/// Filename or Directory specification; supports DOS wild cards. Use    "\" for the root of the current drive; language  implementations can default to the current drive root.    Use an empty string to specify the current directory.
		/// </param>
		/// <param name="cAttributes" >
		/// Attribute filter e. g. "HS" (Hidden &amp; System files)
		/// </param>
		public static __Array Directory(String cFileSpec, String cAttributes)  
		{
			__Array result = Directory(cFileSpec, GetFAttr(cAttributes));
			return result;
		}
		/// <summary>Create a list of directory entries</summary>
		/// <param name="cFileSpec" >
		/// Filename or Directory specification; supports DOS wild cards. Use    "\" for the root of the current drive; language  implementations can default to the current drive root.    Use an empty string to specify the current directory.
		/// </param>
		/// <param name="dwAttributes" >
		/// Attribute filter; values are specified with the F_*    defines in xppdefs.ch, F_NORMAL is the default value.
		/// </param>
		public static __Array Directory(String cFileSpec, uint dwAttributes)  
		{
			string[]    aFiles = null;
			__Array     aRet, result;
			FileInfo    fi;
			string      cPath = "", cTime = "";
			__VODate    dDate;
			int         i;
			string      cBuilder = "";
			bool        lWriteEntry;
			string      cFileName = "";
			
			// initialize the return variable
			
			aRet = new __Array(new __Usual[0]);
			
			/* Is this a query for the Volume Information? */
			if (dwAttributes == 8u)  // implies that the other attributes are ignored!
			{
				if (cFileSpec.Length > 1)
				{
					try
					{
						aRet = new __Array(new __Usual[] { new __Array(new __Usual[] { new DriveInfo(cFileSpec).VolumeLabel, 0, CToD(""), "00:00:00", "V" }) });
					}
					catch
					{
					}
				}
			}
			else
			{
				// split path from file specification
				
				if (cFileSpec.EndsWith("\\"))
				{
					cFileSpec += "*.*";
				}
				else if (cFileSpec.Length == 2 && cFileSpec[1] == ':' && char.IsLetter(cFileSpec, 0))
				{
					string cCurDir = Environment.CurrentDirectory;
					if (char.ToUpper(cFileSpec[0]) == char.ToUpper(cCurDir[0]))
						cFileSpec = cCurDir + "\\*.*";
					else
						cFileSpec += "\\*.*";
				}
				try
				{
					cPath = Path.GetDirectoryName(cFileSpec);
				}
				catch
				{
					// no valid path
				}
				if (String.IsNullOrEmpty(cPath))
				{
					cPath = System.IO.Directory.GetCurrentDirectory();
				}
				cFileName = Path.GetFileName(cFileSpec);
				
				if ((dwAttributes & 16u) == 16u)
				{
					AddDirectoryEntry(aRet, cFileSpec, dwAttributes, null);
				}

				// get matching files
				try
				{
					aFiles = System.IO.Directory.GetFiles(cPath, cFileName);
				}
				catch
				{
					// no valid file spec or path does not exist
				}
				
				// read files 
				if (aFiles != null)
				{
					for (i = 1; i <= aFiles.Length; i++)
					{
						cBuilder = "";
						cPath = aFiles[i - 1];
						fi = new FileInfo(cPath);
						dDate = (__VODate)fi.LastWriteTime;
						cTime = ConTime((uint)fi.LastWriteTime.Hour, (uint)fi.LastWriteTime.Minute, (uint)fi.LastWriteTime.Second);
						lWriteEntry = true;
						if ((fi.Attributes & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
						{
							cBuilder += "R";
						}
						if ((fi.Attributes & FileAttributes.Hidden) == FileAttributes.Hidden)
						{
							cBuilder += "H";
							if (lWriteEntry)
								lWriteEntry = ((dwAttributes & 2u) == 2u);
						}
						if ((fi.Attributes & FileAttributes.System) == FileAttributes.System)
						{
							cBuilder += "S";
							if (lWriteEntry)
								lWriteEntry = ((dwAttributes & 4u) == 4u);
						}
						if ((fi.Attributes & FileAttributes.Archive) == FileAttributes.Archive)
						{
							cBuilder += "A";
						}
						if (lWriteEntry)
						{
							AAdd(aRet, new __Array(new __Usual[] { fi.Name, fi.Length, dDate, cTime, cBuilder }));
						}
					}
				}
				
				/* Does this query force the inclusion of "." and ".."? */
				if ((dwAttributes & 16u) == 16u && (cFileSpec.Contains("*") || cFileSpec.Contains("?")))
				{
					string cSpecDir = Path.GetDirectoryName(cFileSpec);
					if (cSpecDir == "")
						cSpecDir = System.IO.Directory.GetCurrentDirectory();
					if (cSpecDir != Path.GetPathRoot(cSpecDir) && (Path.GetFileName(cFileSpec) == "*.*" || Path.GetFileName(cFileSpec) == "*"))
					{
						AddDirectoryEntry(aRet, cSpecDir, dwAttributes, ".");
						AddDirectoryEntry(aRet, cSpecDir, dwAttributes, "..");
					}

					// look for subdirectories of given pathspec
					aFiles = null;
					try
					{
						aFiles = System.IO.Directory.GetDirectories(cSpecDir, Path.GetFileName(cFileSpec));
					}
					catch
					{
						// no valid file spec or path does not exist
					}

					// read directories 
					if (aFiles != null)
					{
						for (i = 1; i <= aFiles.Length; i++)
						{
							AddDirectoryEntry(aRet, aFiles[i - 1], dwAttributes, null);
						}
					}
				}
			}

			// sort result
			result = ASort(new __Usual[] { aRet, 1, aRet.Length, (Codeblock)new Codeblocks.LessThanBlock() });
			return result;
		}
		/// <summary>Get the right most        occurrence of a substring within a string.</summary>
		/// <param name="cSearch" >
		/// ANSI string containing the substring to search for in <i>cTarget</i>.
		/// </param>
		/// <param name="cTarget" >
		/// ANSI string containing the target string to be searched for <i>cSearch</i>.
		/// </param>
		/// <param name="nOffset" >
		/// Offset within the string which is evaluated by <i>RAt3()</i>.
		/// </param>
		public static uint RAt3(String cSearch, String cTarget, uint nOffset)  
		{
			uint   result;
			String cString = "";
			if ((nOffset < 0) ||
			(nOffset > (uint)cTarget.Length) ||
			String.IsNullOrEmpty(cSearch))
			{
				nOffset = 0;
			}
			cString = cTarget.Substring((int) nOffset);
			result = RAt(cSearch, cString);
			if (result != 0)
			{
				result += nOffset;
			}
			return result;
		}
		internal static Int32 NextTabStop(Int32 nPos, Int32 nTabSize) {
			var nLo = nPos % nTabSize;
			return nPos + nTabSize - nLo;
		}
		/// <summary>Search for a byte in a memory block and return information about the result.</summary>
		/// <param name="ptrBuff" >Points to the beginning of the memory block that should be searched.</param>
		/// <param name="b" >Byte that should be searched for.</param>
		/// <param name="dwCount" >Number of bytes in the memory block that should be searched.</param>
		[CLSCompliant(false)]
		public static unsafe byte *
		MemByte( void * ptrBuff, byte b, uint dwCount )  
		{
 			byte* result = MemChr( ptrBuff, b, dwCount );
			return result;
		}
		/// <summary>Fill properties of an object with the content of a one-dimensional array.</summary>
		/// <param name="a" >Array that contains the object to be resized in the first element.</param>
		/// <param name="cName" >Identifies the properties to be resized.</param>
		/// <param name="args" >
		/// Values used to set the properties specified with <i>cName</i>. Must be of the same type and same count as <i>cName</i>.
		/// </param>
		public static __Array ASend(__Array a, String cName, params __Usual[] args)  
		{
			__Array result;
			if (a != null && ! String.IsNullOrEmpty(cName))
			{
				int nLen = a.Count;
				int nI   = 1;
				while (nI <= nLen)
				{
					__Send(__Usual.ToObject(a.__GetElement(nI - 1)), cName, args);
					nI ++;
				}
			}
			result = a;
			return result;
		}
		/// <summary>Get or set whether OLE date/time values are returned as dates.</summary>
		/// <param name="__args__" >
		/// lSet: an argument which specifies the value to assign to the internal static variable <i>lAsDate</i>.
		/// </param>
		[ClipperCallingConvention(new string[] { "lSet" })]
		public static bool OleDateTimeAsDate(params __Usual[] __args__)
		{
			bool result;
			__Usual lSet = default(__Usual);
			if (__args__ != null && __args__.Length > 0)
			{
				lSet = __args__[0];
			}
			Monitor.Enter(AsDateInitFlag);
			try
			{
				if (AsDateInitFlag.State == 0)
				{
					AsDateInitFlag.State = 2;
					_StaticLocal_VulcanRTFuncs_Functions_OleDateTimeAsDate_5_12_lAsDate = false;
				}
				else if (AsDateInitFlag.State == 2)
				{
					throw new StaticLocalInitException();
				}
			}
			finally
			{
				StaticLocalInitFlag initFlag = AsDateInitFlag;
				initFlag.State = 1;
				Monitor.Exit(initFlag);
			}
			if (IsLogic(lSet))
			{
				_StaticLocal_VulcanRTFuncs_Functions_OleDateTimeAsDate_5_12_lAsDate = (bool)lSet;
			}
			result = _StaticLocal_VulcanRTFuncs_Functions_OleDateTimeAsDate_5_12_lAsDate;
			return result;
		}
		/// <summary>Create an instance of an object</summary>
		/// <param name="__args__" >cClassName: symbol or string with the class name, followed by the constructor arguments</param>
		[ClipperCallingConvention(new string[] { "cClassName" })]
		public static Object CreateInstance(params __Usual[] __args__) 
		{
			__Usual cClassName = default(__Usual);
			if (__args__ != null && __args__.Length > 0)
			{
				cClassName = __args__[0];
			}
			object oInstance;
			if (!(cClassName.IsSymbol || cClassName.IsString))
			{
				throw Error.DataTypeError("CreateInstance", "cClassName", 1u, new __Array(new __Usual[] { cClassName }));
			}
			Type oTypeInfo = __FindClass((string) cClassName);
			if (oTypeInfo == null)
			{
				throw Error.VOError(27u, "CreateInstance", "cClassName", 1u, new __Array(new __Usual[] { cClassName }));
			}
			ConstructorInfo[] cinfo = oTypeInfo.GetConstructors();
			int nParams = __args__ != null ? __args__.Length : 0;
			if (cinfo.Length > 1)
			{
				throw Error.VOError(56u, "CreateInstance", "cClassName", 0u, new __Array(new __Usual[0]));
			}
			if (cinfo[0].IsDefined(typeof(ClipperCallingConventionAttribute), false))
			{
				var args = new __Usual[nParams - 1];
				for (int i = 2; i <= nParams; i++)
				{
					args[i-1-1] = __GetFParam__((uint)i, __args__);
				}
				try
				{
					oInstance = cinfo[0].Invoke(new object[] { args });
				}
				catch (Exception e)
				{
					throw Error.VOError(13u, "CreateInstance", "", 0u, new __Array(args), e);
				}
			}
			else if (cinfo[0].IsDefined(typeof(System.Runtime.CompilerServices.CompilerGeneratedAttribute), false))
			{
				oInstance = cinfo[0].Invoke(null);
			}
			else
			{
				var args = new object[nParams - 1]; 
				for (int i = 2; i <= nParams; i++)
				{
					args[i-1-1] = __Usual.ToObject(__GetFParam__((uint)i, __args__));
				}
				try
				{
					oInstance = cinfo[0].Invoke(args);
				}
				catch (Exception e)
				{
					throw Error.VOError(13u, "CreateInstance", "", 0u, new __Array(args), e);
				}
			}
			return oInstance;
		}
		/// <summary>Read a line of text from a file</summary>
		/// <param name="pHandle" >File handle as returned by FOpen()</param>
		/// <param name="dwCount" >Maximum number of bytes to be read</param>
		public static unsafe string 
		FReadLine2(  void * pHandle, uint dwCount ) 
		{
			var result = FReadLine(pHandle, dwCount);
			return result;
		}
		/// <summary>Get the name of the method that was called when a method was not found.</summary>
		public static String NoMethod() 
		{
			String result;
			String temp = "";
			temp = State.NoMethod;
			if (temp == null)
			{
				temp = "";
			}
			result = temp;
			return result;
		}
		/// <summary>Create a simple, standard bitmap file viewer.</summary>
		/// <param name="hWnd" >Handle to an app-owned window to serve as the owner of the viewer window</param>
		/// <param name="cFileName" >Fully qualified filename for the bitmap-containing file to be displayed</param>
		/// <param name="cTitle" >Title that the viewer window will display in its title bar</param>
		public static unsafe bool 
		ShowBitmap( void * hWnd, string cFileName, string cTitle ) 
		{
 			bool result = DisplayBitmap(hWnd, cFileName, cTitle, false);
			return result;
		}
	    /// <summary>Get high-order byte of 16-bit value.</summary>
        /// <param name="wValue" >A 16-bit value.</param>
        public static byte HiByte( UInt16 wValue) 
        {
	        byte result = (byte) (wValue>> 8);
	        return result;
        }

		/// <summary>Set the current Xbase++ path for opening new files.</summary>
		/// <param name="cPath" >Path to search</param>
		public static void SetPath(String cPath)  
		{
			State.Path = cPath;
			return;
		}
		/// <summary>Convert an ANSI string into a non-character data type.</summary>
		/// <param name="cValue" >A string</param>
		/// <param name="cSayPicture" >A picture that specifies the format of the string.</param>
		/// <param name="cType" >
		/// The data type into which you want to convert <i>cValue</i>: "C", "D", "L", or "N". You may include at the end of this string—without any intervening space—the number "0" to specify null semantics.
		/// </param>
		public static __Usual Unformat(String cValue, String cSayPicture, String cType)  
		{
			__Usual result = default(__Usual);
			bool lNullable;
			if (cType.Length == 2)
				lNullable = Right(cType, 1u) == "0";
			else
				lNullable = false;
			cType = Upper (Left (cType, 1u));
			cSayPicture = Upper(cSayPicture);
			if (cType == "N")
				result = ParsePictureNumber(cValue, cSayPicture, lNullable);
			else if (cType == "C")
				result = StripPictureMask(cValue, cSayPicture, lNullable);
			else if (cType == "L")
				result = IsTrueLogical(cValue, cSayPicture, lNullable);
			else if (cType == "D")
				result = ParseDate(cValue, cSayPicture, lNullable);
			return result;
		}
		/// <summary>Show the current default directory under Windows.</summary>
		/// <param name="cDisk" >Disk drive letter</param>
		public static string CurDir(string cDisk)
		{
			string res;
			res = CurDir();
			return res;
		}
		/// <summary>Show the current directory.</summary>
		public static string CurDir()
		{
			string res;
			int idx = -1;
			res = System.IO.Directory.GetCurrentDirectory();
			idx = res.IndexOf(Path.VolumeSeparatorChar);
			if (idx >= 0)
			{
				res = res.Substring (idx+2);
			}
			return res;
		}
		/// <summary>Create an Xbase++ date datavalue from an input character string.</summary>
		internal static __VODate ParseDate(string cValue, string cSayPicture, bool lNullable) 
		{
			__VODate    result;
			string      cMyValue = "", cDef = "", ret = "";
			string      cStartofPic = "";
			int         nPos;
			cMyValue = AllTrim(cValue);
			// get date format from cSayPicture
			
			// check leading @
			if (SubStr(new __Usual[] { cSayPicture, 1, 1 }) == "@")
			{
				// look for first blank after @
				nPos = (int)At(" ", cSayPicture) - 2;
				if (nPos < 0)
				{
					nPos = (int)Len(cSayPicture) - 1;
				}
				cStartofPic = Upper(SubStr(new __Usual[] { cSayPicture, 2, nPos }));
			}

			if (InStr("E", cStartofPic))
			{
				cDef = GetDateFormat();
				
				if (SetCentury())
					SetDateFormat("dd/mm/yyyy");
				else
					SetDateFormat("dd/mm/yy");
				ret = DToS(CToD(cMyValue));
				SetDateFormat(cDef);
				result = SToD(ret);
			}
			else
			{
				result = CToD(cMyValue);
			}
			if (Empty(result) && lNullable)
			{
				result = new __VODate(0L);
			}
		
			return result;
		}
		/// <summary>Calculate the arc cotangent of a number.</summary>
		/// <param name="n" >Value whose arc cotangent is to be calculated.</param>
		public static Double ACot(Double n)  
		{
			Double result = 2d * ATan(1d) - ATan( n)	;return result;
		}
		internal static bool IsLineBreak(string cMemo, Int32 nPos, ref Int32 nCrLf) {
			nCrLf = 0;
			if (nPos+1 < cMemo.Length && cMemo[nPos+1] == '\n')
			{
				int cChar = cMemo[nPos];
				if (cChar   == 13)
					nCrLf = 3338;     // Carriage Return
				else if (cChar == 141)
					nCrLf = 36106;
			}
			return nCrLf != 0;
		}
		internal static Int32 WrapLineLength(string cMemo, Int32 nStart, Int32 nLineLen, Int32 nTabSize, bool lWrap) {
			var cLen         = cMemo.Length;
			var nPos         = nStart;
			var lCont        = true;
			var nActLen      = 0;
			var nWordEnd     = 0;
			var n = 0;
			while (lCont && nPos < cLen && !(nActLen > nLineLen))
			{
				int nChar = cMemo[nPos];
				if (nChar == 9)
				{
					nWordEnd = nPos;
					nActLen = NextTabStop( nActLen, nTabSize);
				}
				else if (nChar == ' ')
				{
					nWordEnd = nPos;
					nActLen ++;
				}
				else if (IsLineBreak(cMemo, nPos, ref n))
				{
					if (n == 3338)
						lCont = false;
					else if (!lWrap)
						lCont = false;
					nPos++;
				}
				else
				{
					nActLen ++;
				}
				nPos ++;
			}
			// Text too long
			if (nActLen > nLineLen)
			{
				if (lWrap)
				{
					if (nWordEnd > 0)
						nPos = nWordEnd + 1;
					else
						nPos --;
				}
				else
				{
					nPos --;
				}
			}
		    return nPos - nStart;
		}
		/// <summary>The __Send() function is the (internal) implementation of the Send() runtime function.</summary>
		/// <param name="oObject" >
		/// The object to send the message to. It can be of any type in VO: primitive, map, object
		/// </param>
		/// <param name="cName" >
		/// The name of the method that is called. It can be generic and then it is resolved at run-time.
		/// </param>
		/// <param name="args" >
		/// The arguments of the call to the method. They are passed as a list of usuals.
		/// </param>
		internal static __Usual __Send(object oObject, string cName, params __Usual[] args) 
		{
			__Usual result = default(__Usual);
			
			if (!SendHelper(oObject, cName, args, ref result))
			{
				var newargs = new __Usual[args.Length+1];
				cName = cName.ToUpperInvariant();
				State.NoMethod = cName;
				newargs[0] = cName;
				System.Array.Copy(args, 0, newargs, 1, args.Length);
				if (!SendHelper(oObject, "NoMethod", newargs, ref result))
				{
					throw Error.VOError(13u, "Send", "cName", 2u, new __Array(new __Usual[] { cName }));
				}
			}
			return result;
		}
		internal static String ExtractLine(string cMemo, UInt32 nLineNum, Int32 nLineLen, Int32 nTabSize, bool lWrap, bool lJustCheck, ref UInt32 dOffset)  {
			string        result;
			StringBuilder sb = null;
			int           i;
			int           nStart;
			int           j;
			int           n;
			int           nCrLf = 0;
			string        src;
            
			if (!lJustCheck)
			{
				sb = new System.Text.StringBuilder(nLineLen);
			}

			if (nLineNum != 0 && nLineLen > 0 && nLineLen <= 254)
			{
				if (nTabSize > nLineLen)
				{
					nTabSize = nLineLen;
				}

				src = cMemo;
				nStart = (int) dOffset;
				nLineNum--;
				
				i = 1;

				while (nLineNum > 0 && i != 0)
				{
					i = WrapLineLength(cMemo, nStart, nLineLen, nTabSize, lWrap);
					nStart += i;
					dOffset	+= (uint)i;
					--nLineNum;
				}

				if (nLineNum == 0 && i != 0)
				{
					i = WrapLineLength(src, nStart, nLineLen, nTabSize, lWrap);
					j = 0;
					n = 0;

					while (j < i && n < nLineLen)
					{
						int nChr = src[j + nStart];
						if (IsLineBreak(src, j+nStart, ref nCrLf))
						{
							j++;
							j++;
						}
						else if (nChr == 9)
						{
							int l = NextTabStop( n, nTabSize);
							if (!lJustCheck)
							{
								sb.Append (' ', l - n);
							}
							n = l;
							j++;
						}
						else
						{
							if (!lJustCheck)
							{
								sb.Append ((char) nChr);
							}
							j++;
							n++;
						}
					}
				}
			}

			if (lJustCheck)
			{
				result = null;
			}
			else
			{
				if (sb.Length < nLineLen)
				{
					sb.Append (' ', nLineLen - sb.Length);
				}
				result = sb.ToString();
			}

			return result;
		}
		/// <summary>Get single line from a string with memo format.</summary>
		/// <param name="cMemo" >
		/// A string (normally containing line breaks and possibly tabs)
		/// </param>
		/// <param name="nLineNum" >Determine the line number.</param>
		public static String MLine(__Usual cMemo, __Usual nLineNum) 
		{
			uint nIndex = 0;
			return MLine(cMemo,nLineNum,nIndex);
		}
		/// <summary>Get single line from a string with memo format.</summary>
		/// <param name="cMemo" >
		/// A string (normally containing line breaks and possibly tabs)
		/// </param>
		/// <param name="nLineNum" >Determine the line number.</param>
		/// <param name="nIndex" >
		/// Offset into the memo where the line you want to read begins.
		/// </param>
		public static String MLine(__Usual cMemo, __Usual nLineNum, uint nIndex) 
		{
			string result;
			string source = "";
			uint lineNum;
			String strvar = "";
			if (cMemo.IsString)
			{
				source = (string)cMemo;
			}
			else
			{
				throw Error.DataTypeError("MLine", "cMemo", 1u, new __Array(new __Usual[] { cMemo }));
			}
			if (nLineNum == __Usual._NIL)
			{
				lineNum = 1;
			}
			else if (nLineNum.IsNumeric)
			{
				lineNum = (uint)nLineNum;
			}
			else
			{
				throw Error.DataTypeError("MLine", "nLineNum", 2u, new __Array(new __Usual[] { nLineNum }));
			}
			if (nIndex < (uint) source.Length)
			{
				strvar = Trim(ExtractLine(source, lineNum,
					79,
					4,
					true, false, ref nIndex));
			}
			else
			{
				strvar = "";
			}
			result = strvar;

			return result;
		}
		/// <summary>Get single line from a string with memo format.</summary>
		/// <param name="cMemo" >
		/// A string (normally containing line breaks and possibly tabs)
		/// </param>
		/// <param name="nLineNum" >Determine the line number.</param>
		/// <param name="nIndex" >
		/// Offset into the memo where the line you want to read begins.
		/// </param>
		public static String MLine(__Usual cMemo, __Usual nLineNum, ref uint nIndex) 
		{
			string result;
			string source = "";
			uint lineNum;
			String strvar = "";
			if (cMemo.IsString)
			{
				source = (string)cMemo;
			}
			else
			{
				throw Error.DataTypeError("MLine", "cMemo", 1u, new __Array(new __Usual[] { cMemo }));
			}
			if (nLineNum == __Usual._NIL)
			{
				lineNum = 1;
			}
			else if (nLineNum.IsNumeric)
			{
				lineNum = (uint)nLineNum;
			}
			else
			{
				throw Error.DataTypeError("MLine", "nLineNum", 2u, new __Array(new __Usual[] { nLineNum }));
			}
			if (nIndex < (uint) source.Length)
			{
				strvar = Trim(ExtractLine(source, lineNum,
					79,
					4,
					true, false, ref nIndex));
			}
			else
			{
				strvar = "";
			}
			result = strvar;

			return result;
		}
		/// <summary>Return the line and column for a specific memo position.</summary>
		[ClipperCallingConvention(new string[] { "cMemo", "nLineLen", "nPos", "nTabSize", "lWrap" })]
		public static __Array MPosToLc(params __Usual[] __args__) 
		{
			__Array result;
			__Usual cMemo    = default(__Usual);
			__Usual nLineLen = default(__Usual);
			__Usual nPos     = default(__Usual);
			__Usual nTabSize = default(__Usual);
			__Usual lWrap    = default(__Usual);
			if (__args__ != null && __args__.Length > 0)
			{
				cMemo = __args__[0];
				if (__args__.Length > 1)
				{
					nLineLen = __args__[1];
					if (__args__.Length > 2)
					{
						nPos = __args__[2];
						if (__args__.Length > 3)
						{
							nTabSize = __args__[3];
							if (__args__.Length > 4)
							{
								lWrap = __args__[4];
							}
						}
					}
				}
			}
			
			string cSource = "";
			int nLen, nTab, nPosition = 0;
			bool lWrapLines;
			int nLineNum = 0, nCol = 0, nLi, nChr, nCrLf = 0, n = 0, nLineStart = 0;
			bool lSkip = false;
			
			if (cMemo.IsString)
			{
				cSource = (string)cMemo;
			}
			else
			{
				lSkip = true;
			}

			if (nLineLen == __Usual._NIL)
				nLen = 79;
			else if (nLineLen.IsNumeric)
				nLen = (int)nLineLen;
			else
				throw Error.DataTypeError("MPosToLc", "nLineLen", 2u, new __Array(new __Usual[] { nLineLen }));

			if (nPos == __Usual._NIL)
				lSkip = true;
			else if (nPos.IsNumeric)
				nPosition = (int)nPos;
			else
				throw Error.DataTypeError("MPosToLc", "nPos", 3u, new __Array(new __Usual[] { nPos }));

			if (nTabSize == __Usual._NIL)
				nTab = 4;
			else if (nTabSize.IsNumeric)
				nTab = (int)nTabSize;
			else
				throw Error.DataTypeError("MPosToLc", "nTabSize", 4u, new __Array(new __Usual[] { nTabSize }));

			if (lWrap == __Usual._NIL)
				lWrapLines = true;
			else if (lWrap.IsLogic)
				lWrapLines = (bool)lWrap;
			else
				throw Error.DataTypeError("MPosToLc", "lWrap", 5u, new __Array(new __Usual[] { lWrap }));

			if (!lSkip && nPosition <= cSource.Length && nLen > 0 && nLen <= 254)
			{
				if (nTab > nLen)
				{
					nTab = nLen;
				}
				nLi = 1;
				nLineNum = 1;
				while (n < nPosition && nLi != 0)
				{
					nLi = WrapLineLength(cSource, n, nLen, nTab, lWrapLines);
					n += nLi;
					if (n <= nPosition)
					{
						nLineStart = n;
						nLineNum ++;
					}
				}

				while (nLineStart < nPosition)
				{
					nChr = cSource[nLineStart];
					if (nChr == 9)
						nCol = NextTabStop( nCol, nTab);
					else if (IsLineBreak(cSource, nLineStart, ref nCrLf))
						nCol += 2;
					else
						nCol ++;
					nLineStart ++;
				}
			}
			result = new __Array(new __Usual[] { nLineNum, nCol });

			return result;
		}
	}
}
