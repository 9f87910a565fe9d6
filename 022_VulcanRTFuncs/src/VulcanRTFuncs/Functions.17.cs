using System;
using System.Text;
using System.Collections.Generic;

using System.Security;
using System.Windows.Forms;



using Vulcan ;
using Vulcan.Internal;



namespace VulcanRTFuncs
{
public sealed partial class Functions
{

   // 
   //  MEMO FILE MANIPULATION
   // 

   //  prototype: MemoWrit(<cFile>, <cMemo>)
   //  returns: LOGICAL <lWritten>
   //  purpose: writes the text within <cMemo> to the specified <cFile>
   public static unsafe bool MemoWrit(string cFile, string cContent)
   {
     bool lWritten = false;
     void* hMemo = (void*) FCreate(cFile);

     if (((IntPtr) hMemo).ToInt32() != -1)
     {
       lWritten = FWrite(hMemo,cContent)==cContent.Length;
       FClose(hMemo);
     }

      return lWritten;
   }


   // 
   //  NUMERIC-TO-STRING CONVERSION FUNCTIONS
   // 

   //  prototype: NTrim(<uValue>)
   //  returns: STRING <cA>
   //  purpose: returns a string representation of the numeric <uValue>
   public static string NTrim(Vulcan.__Usual uValue)
   {
      string cA = "";

      if (uValue.IsInteger)
      {
        cA = IntegerToText((int) uValue);
      }
      else if (uValue.IsDate)
      {
        cA = AsString(uValue);
      }
      else if (uValue.IsFloat)
      {
        cA = FormatFloat((__VOFloat) uValue, Vulcan.Runtime.State.Digits).TrimStart(TrimChars);
      }
      else
      {
          throw Vulcan.Error.DataTypeError( "VULCANRTFUNCS.FUNCTIONS:NTRIM", "uValue", 1, new Vulcan.__Array(new Vulcan.__Usual[] { uValue }) );
      }

      return cA;
   }


   // 
   //  OCCURRENCE FUNCTIONS
   // 

   //  prototype: Occurs(<cSearch>, <cTarget>)
   //  returns: DWORD <nCount>
   //  purpose: counts the non-overlapping occurrences of <cSearch> in <cTarget>
   public static uint Occurs(string cSearch, string cTarget) => Occurs3( cSearch, cTarget, 0 ) ;
   public static uint Occurs2(string cSearch, string cTarget) => Occurs3( cSearch, cTarget, 0 ) ;

   //  prototype: Occurs3(<cSearch>, <cTarget>, <nOffset>)
   //  returns: DWORD <nCount>
   //  purpose: counts the non-overlapping occurrences of <cSearch> in <cTarget>,
   //  beginning at the 1-based position <nOffset>
   public static uint Occurs3(string cSearch, string cTarget, uint nOffSet)
   {
      if (string.IsNullOrEmpty(cSearch) || string.IsNullOrEmpty(cTarget))
      {
         return 0;
      }

      if (nOffSet != 0)
      {
         nOffSet--;
      }

      uint nCount = 0;
      if (nOffSet < (uint) cTarget.Length)
      {
         int nPos;
         while ((nPos = cTarget.IndexOf(cSearch, (int) nOffSet, StringComparison.Ordinal)) >= 0)
         {
            nCount++;
            nOffSet = (uint) (nPos + cSearch.Length);
         }
      }

      return nCount;
   }


   // 
   //  OEM-ANSI CONVERSION
   // 

   //  prototype: Oem2Ansi(<cStr>)
   //  returns: STRING <sz>
   //  purpose: translates an OEM string to ANSI using the API function
   [SuppressUnmanagedCodeSecurity]
   public static unsafe string Oem2Ansi(string s)
   {
      uint nLen = (uint) s.Length ;

      __Psz sz = StringAlloc(s) ;
      OemToCharBuffA((void*) sz, (void*) sz, nLen) ;
      s = Psz2String(sz) ;
      MemFree((void*) sz) ;

      return s ;
   }


   // 
   //  PadX() FUNCTIONS
   // 

   //  prototype: Pad(<u>,<uValue>)
   //  returns: STRING <c>
   //  purpose: returns a left-justified string representation of a <uValue>
   //  with a specified length
   //  same as Pad
   public static string Pad( object uValue, int nLength ) => PadR( uValue, nLength, " ") ;
   public static string Pad( object uValue, uint nLength ) => PadR( uValue, (int) nLength, " ") ;
   public static string Pad( object uValue, Vulcan.__Usual nLength ) => PadR( uValue, (int) nLength, " ") ;

   public static string Pad( object uValue, int nLength, string cFillStr) => PadR( uValue, nLength, cFillStr) ;
   public static string Pad( object uValue, uint nLength, string cFillStr) => PadR( uValue, (int) nLength, cFillStr) ;
   public static string Pad( object uValue, Vulcan.__Usual nLength, string cFillStr) => PadR( uValue, (int) nLength, cFillStr) ;

   public static string PadR( object uValue, int nLength ) => PadR( uValue, nLength, " ") ;
   public static string PadR( object uValue, uint nLength ) => PadR( uValue, (int) nLength, " ") ;
   public static string PadR( object uValue, Vulcan.__Usual nLength ) => PadR( uValue, (int) nLength, " ") ;

   public static string PadR(object uValue, int nLength, string cFillStr)
   {
      if (string.IsNullOrEmpty(cFillStr)){
         cFillStr = " ";
      }
      string cRetVal = "" ;
      if (uValue.GetType() == typeof(__VOFloat))
      {
         cRetVal = FormatFloat((__VOFloat) uValue, Vulcan.Runtime.State.Digits).TrimStart(TrimChars) ;
      }
      else
      {
         cRetVal = uValue.ToString() ;
      }

      return (cRetVal.Length<= nLength? cRetVal.PadRight(nLength, cFillStr[0]) : cRetVal.Remove(nLength)) ;
   }
   public static string PadR(object uValue, uint nLength, string cFillStr) =>PadR( uValue, (int) nLength, cFillStr) ;
   public static string PadR(object uValue, Vulcan.__Usual nLength, string cFillStr) =>PadR( uValue, (int) nLength, cFillStr) ;


   //  prototype: PadL(<uValue>, <nLen>, [<cFillStr>])
   //  returns: STRING <cA>
   //  purpose: returns a right-justified string representation of a numeric
   //  <uValue>
   public static string PadL( object uValue, int nLength ) => PadL( uValue, nLength, " ") ;
   public static string PadL( object uValue, uint nLength ) => PadL( uValue, (int) nLength, " ") ;
   public static string PadL( object uValue, Vulcan.__Usual nLength ) => PadL( uValue, (int) nLength, " ") ;

   public static string PadL(object uValue, int nLength, string cFillStr)
   {
      if (string.IsNullOrEmpty(cFillStr)){
         cFillStr = " ";
      }
      string cRetVal = "" ;
      if (uValue.GetType() == typeof(__VOFloat))
      {
         cRetVal = FormatFloat((__VOFloat) uValue, Vulcan.Runtime.State.Digits).TrimStart(TrimChars);
      }
      else
      {
         cRetVal = uValue.ToString() ;
      }

      return (cRetVal.Length<= nLength ? cRetVal.PadLeft(nLength, cFillStr[0]) : cRetVal.Remove(nLength)) ;
   }
   public static string PadL(object uValue, uint nLength, string cFillStr)=> PadL(uValue,(int) nLength, cFillStr) ;
   public static string PadL(object uValue, Vulcan.__Usual nLength, string cFillStr)=> PadL(uValue, (int)nLength,cFillStr) ;


   //  prototype: PadC(<uValue>, <nLen>, [<cFillStr>])
   //  returns: STRING <cA>
   //  purpose: returns a centered string representation of a <uValue> of
   //  indeterminate type.
   public static string PadC( object uValue, int nLength ) => PadC( uValue, nLength, " ") ;
   public static string PadC( object uValue, uint nLength ) => PadC( uValue, (int) nLength, " ") ;
   public static string PadC( object uValue, Vulcan.__Usual nLength ) => PadC( uValue, (int) nLength, " ") ;

   public static string PadC(object uValue, int nLength, string cFillStr)
   {
      if (string.IsNullOrEmpty(cFillStr)){
         cFillStr = " ";
      }
      string cRetVal = "" ;
      if (uValue.GetType() == typeof(__VOFloat))
      {
         cRetVal = FormatFloat((__VOFloat) uValue, Vulcan.Runtime.State.Digits).TrimStart(TrimChars);
      }
      else
      {
         cRetVal = uValue.ToString() ;
      }

      int  nCharsLen = cRetVal.Length ;
      if (nCharsLen > nLength)
      {
        cRetVal = cRetVal.Remove(nLength) ;
      }
      else
      {
        cRetVal = cRetVal.PadLeft(nCharsLen + ((nLength - nCharsLen)/2),cFillStr[0]).PadRight( nLength, cFillStr[0]);
      }

      return cRetVal ;
   }
   public static string PadC(object uValue, uint nLength, string cFillStr)=> PadC( uValue, (int) nLength, cFillStr ) ;
   public static string PadC(object uValue, Vulcan.__Usual nLength, string cFillStr)=> PadC( uValue, (int)nLength, cFillStr) ;


   // 
   //  PROPER() FUNCTIONS
   // 

   //  prototype: Proper(<cString>)
   //  returns : STRING <cString>
   //  Purpose: Returns <cString> with the first letter of each word being
   //  capitalized.
   public static string Proper(string cText)
   {
      if (cText == null) {
          throw Vulcan.Error.NullArgumentError( "VULCANRTFUNCS.FUNCTIONS:PROPER", "cText", 1) ;
      }

      int  i ;
      bool lUpper = true ;
      int length = cText.Length-1 ;
      StringBuilder sb = new StringBuilder( cText ) ;
      for (i = 0;i<=length;++i)
      {
         char wcChar = sb[i] ;
         if (char.IsWhiteSpace( wcChar ))
         {
            lUpper = true ;
         }
         else
         {
            if (lUpper)
            {
               sb[i] = char.ToUpper( wcChar ) ;
               lUpper = false ;
            }
            else
            {
               sb[i] = char.ToLower( wcChar ) ;
            }
         }
      }

      return sb.ToString();
   }

   //  prototype: ProperA(@<cString>)
   //  Returns:   <cString>
   //  Purpose:   ByRef version of Proper()
   public static string ProperA(ref string c)
   {
      c = Proper( c ) ;
      return c ;
   }


   // 
   // RIGHT/LEFT AT AND RAT FUNCTIONS
   // 

   public static uint RAt(string cSearch, string cTarget)
   {
      uint nLoc = 0;
      if (!string.IsNullOrEmpty(cSearch))
         nLoc = (System.UInt32) (cTarget.LastIndexOf(cSearch, StringComparison.Ordinal) + 1);
      return nLoc;
   }
   public static uint RAtLine2(string cSearch, string cTarget)=>RAtLine( cSearch, cTarget ) ;


   // 
   //  STRING MANIPULATION FUNCTIONS
   // 

   //  prototype: Replicate(<cChar>, <nReps>)
   //  returns: STRING <cRet>
   //  purpose: returns <nReps> copies of a single character <cChar>
   public static string Repli(string c, uint n) => Replicate( c, n ) ;
   public static string Replicate(string c, uint n)
   {
      string cRet = "";
      if (n!=0){
         StringBuilder sb = new StringBuilder();
         cRet = sb.Insert(0,c,(int)n).ToString();
      }

      return cRet;
   }


   //  prototype: Right(<cString>, <nChars>)
   //  returns: STRING <cRet>
   //  purpose: returns the right-most <nChar>s of <cString>
   public static string Right(string c, uint nLength)
   {
      return (nLength<(uint) c.Length ? c.Substring(c.Length-(int)nLength,(int)nLength) : c);
   }


   //  prototype: SClone(<cString>)
   //  returns: STRING <sz>
   //  destination string
   //  Return a cloned copy of a string
   public static string SClone(string c) => System.String.Copy(c); 


   // 
   //  SOUND ALIKE FUNCTIONS
   // 

   //  prototype: SoundEx(<cString>)
   //  returns: STRING <cSoundex>
   //  purpose: returns a 4-character soundex based on the letters in the
   //  source string.
   public static string SoundEx(string c)
   {
      char wPrevCode = '\0' ;
      char wcCode ;
      string cSoundex = "";

      if (c.Length == 0) {
          return "0000" ;
      } else {
            c = c.ToUpper() ;

            int size = c.Length-1 ;
            StringBuilder  sb = new StringBuilder() ;
            sb.Append(c[0]) ;

            int i ;
            for (i=1 ; i<=size ; ++i) {
               if ((wcCode = _SoundExChar(c[i])) != wPrevCode)
               {
                  if (wcCode > '\0' && "AS ".IndexOf(wcCode) == -1)
                  {
                     sb.Append( wcCode ) ;
                     wPrevCode = wcCode ;
                  }

                  if (sb.Length == 4) {
                      break;
                   }
               }
            }

            cSoundex = sb.ToString() ;

            return cSoundex.PadRight( 4, '0' ) ;
      }

   }

   // <static func>
   //    _SoundExChar()
   // </static func>
   // <begin-doc>
   //    Returns the character code for making a soundex string
   // </begin-doc>
   // <param name="c">Character from soundex test</param>
   // <get-returns>Character code</get-returns>
   //  Purpose:  Returns a character code for making a soundex string.
   internal static char _SoundExChar(char c) {
      char code = '\0';

      if ("AEIOUY".IndexOf( c ) != -1) code = 'A';
      else if ("HW".IndexOf( c ) != -1) code = 'S';
      else if ("BFPV".IndexOf( c ) != -1) code = '1';
      else if ("CGJKQSXZ".IndexOf( c ) != -1) code = '2';
      else if ("DT".IndexOf( c ) != -1) code = '3';
      else if (c == 'L') code = '4';
      else if ("MN".IndexOf( c ) != -1) code = '5';
      else if (c == 'R') code = '6';

      return code;
   }


   // 
   //  STR() FUNCTIONS
   // 
   //  prototype: Str(<nStr>,[<nLength>],[<nDecimals>])
   //  returns: STRING <cRet>
   //  purpose: Str function.  Returns a numeric string
   [Vulcan.Internal.ClipperCallingConvention(new string[] { "number","digits","decimals" })]
   public static string Str(params Vulcan.__Usual[] a)
   {
      Vulcan.__Usual number  = new Vulcan.__Usual() ;
      Vulcan.__Usual digits  = new Vulcan.__Usual() ;
      Vulcan.__Usual decimals  = new Vulcan.__Usual() ;

      if (a != null && a.Length > 0)
      {
         number = a[0] ;
         if (a.Length > 1)
         {
            digits = a[1] ;
            if (a.Length > 2)
            {
               decimals = a[2] ;
            }
         }
      }

      string cRet = "";

      if ((a?.Length ?? 0) >= 1 && (a?.Length ?? 0)<=3 )
      {
         if (!number.IsNumeric)
         {
            throw Vulcan.Error.ArgumentError("Str", "number", 1, SR.GetString( "InvalidArgType" ), new Vulcan.__Array(new Vulcan.__Usual[] { number }));
         }

         int nStrLength;
         int nDecimals ;

         int nDigits = Vulcan.Runtime.State.Digits;

         if ((a?.Length ?? 0) == 1)
         {
            if (number.IsFloat)
               cRet = Str1((__VOFloat)number);
            else
               cRet = FormatIntegerDigits((int)number, nDigits);
         }
         else
         {
            if (digits == Vulcan.__Usual._NIL)
               nStrLength = 0;

            else if (digits.IsNumeric)
            {
               nStrLength = (int) digits;
               if (nStrLength < 0)
               {
                  nStrLength = -1;
               }
            }
            else
            {
               throw Vulcan.Error.ArgumentError( "Str", "digits", 2, SR.GetString( "InvalidArgType" ), new Vulcan.__Array(new Vulcan.__Usual[] { digits }));
            }

            if ((a?.Length ?? 0) == 2)
            {
               if (number.IsFloat)
                  cRet = Str2((__VOFloat)number, (uint)nStrLength);
               else
                  cRet = FormatNumberField((int)number, (uint)nStrLength, 0);
            }
            else
            {
               if (decimals == Vulcan.__Usual._NIL)
                  nDecimals = 0;

               else if (decimals.IsNumeric)
                  nDecimals = (int)decimals;
               else
               {
                  throw Vulcan.Error.ArgumentError("Str", "decimals", 3, SR.GetString( "InvalidArgType" ) , new Vulcan.__Array(new Vulcan.__Usual[] { decimals }));
               }

               if (nDecimals > 0 && (nStrLength>0 && nStrLength<(nDecimals+2)))
               {
                  cRet = new string('*', nStrLength);
               }
               else if (number.IsFloat)
               {
                  // clip truncates the length and digit fields to a signed integer
                  // in that case, -1 becomes a huge number. make sure the input is 1byte
                  if (nDecimals < 0)
                     nDecimals = -1;
                  if (nStrLength < 0)
                     nStrLength = -1;

                  cRet = Str3((__VOFloat)number, (uint)nStrLength, (uint)nDecimals);
               }
               else
               {
                  if (nDecimals<0)
                     nDecimals = (int)Vulcan.Runtime.State.Decimals;
                  if (nStrLength < 0)
                  {
                     nStrLength = nDigits;
                     if (nDecimals > 0)
                        nStrLength += nDecimals+1;
                  }
                  cRet = FormatNumberField((int)number, (uint)nStrLength, (uint)nDecimals);
               }
            }
         }
      }

      return cRet;
   }

   //  prototype: StrFloat(<nNumber>,<nLength>,<nDecimals>)
   //  returns: PSZ <sz>
   //  purpose: wrapper for Str(<nNumber>,<nLength>,<nDecimals>) that returns
   //  char*
   public static __Psz StrFloat( __VOFloat nNumber, uint nLength, uint nDecimals) => ToScratchPsz(Str3(nNumber, nLength, nDecimals) ) ;

   //  prototype: StrInt(<nNumber>,<nLength>,<nDecimals>)
   //  returns: PSZ <sz>
   //  purpose: wrapper for Str(<nNumber>,<nLength>,<nDecimals>) that returns
   //  char*
   public static __Psz StrInt( int nNumber, uint nLength, uint nDecimals) => ToScratchPsz(Str3( (__VOFloat) nNumber, nLength, nDecimals) ) ;

   //  prototype: StrLong(<nNumber>,<nLength>,<nDecimals>)
   //  returns: PSZ <sz>
   //  purpose: wrapper for Str(<nNumber>,<nLength>,<nDecimals>) that returns
   //  char*
   public static __Psz StrLong( int nNumber, uint nLength, uint nDecimals) => StrInt( nNumber, nLength, nDecimals) ;

   //  prototype:  Str2(<nNum>,<nLen>)
   //  returns: STRING <cNum>
   public static string Str2(__VOFloat nNumber, uint nLength)
   {
      if (nLength == 0)
      {
         nLength = (uint) Vulcan.Runtime.State.Digits;
      }
      else if (nLength != uint.MaxValue)
      {
         nLength = System.Math.Min(nLength, 30);
      }
      return( FormatFixedField( nNumber, nLength, (uint) nNumber.Decimals ) ) ;
   }

   // 
   // STRTRAN()

   // <static func>
   //    MatchOffset()
   // </static func>
   // <param name="c1">find string</param>
   // <param name="c2">target string</param>
   // <param name="uiLen">Number of positions in target to test</param>
   // <param name="c2offset">Offset to start using characters in target</param>
   // <get-returns>returns 0 if not found, else the 1-based position of the found string counted from <c2offset></get-returns>
   //  Returns the location of the character string <c1> in the string
   //  <c2> beginning at <c2offset>.
   internal static int MatchOffset(string c1, string c2, int uiLen, int c2offset) {
      if (c1 == "" || c2 == "")
         return 0 ;


      int  i1, i2;
      bool found = false;

      i1 = 0;
      while (uiLen != 0) {
         if ( c1[0] == c2[i1+c2offset] ) {
            found = true;

            for (i2 = 1; i2 < c1.Length; i2++) {
               if (c1[i2] != c2[i1+i2+c2offset]) {
                  found = false;
                  i2 = 0;
                  break;
               }
            }
            if (found)
               break;
         }

         i1++;
         uiLen--;
      }

      if (found) {
         i1++;
      } else {
         i1 = 0;
      }

      return i1;
   }

   //  prototype: StrTran(<cTarget>, <cSearch>, <cReplace>, <nStart>, <nCount>)
   //  returns: STRING <cRet>
   //  purpose: searches the string <cTarget> for each occurrence of the
   //  string <cSearch>, and replaces them with <cReplace>.  If specified,
   //	  <nStart> determines where the search for the target substring begins
   //	  and <nCount> determines the number of replacements to make thereafter.
   [Vulcan.Internal.ClipperCallingConvention(new string[] { "uTarget", "uSearch", "uReplace", "uStart", "uCount" })]
   public static string StrTran(params Vulcan.__Usual[] a)
   {
      Vulcan.__Usual uTarget  = new Vulcan.__Usual() ;
      Vulcan.__Usual uSearch  = new Vulcan.__Usual() ;
      Vulcan.__Usual uReplace  = new Vulcan.__Usual() ;
      Vulcan.__Usual uStart  = new Vulcan.__Usual() ;
      Vulcan.__Usual uReplacements  = new Vulcan.__Usual() ;

      if (a != null && a.Length > 0)
      {
         uTarget = a[0] ;
         if (a.Length > 1)
         {
            uSearch = a[1] ;
            if (a.Length > 2)
            {
               uReplace = a[2] ;
               if (a.Length > 3)
               {
                  uStart = a[3] ;
                  if (a.Length > 4)
                  {
                     uReplacements = a[4] ;
                  }
               }
            }
         }
      }

      int nReplacementLen;
      string cTarget = "";
      string cSearch = "";
      string cReplacement ="";
      int nStart = 1;
      int nReplacements = 65528;  // an arbitrary max for the # of loops in a loop

      if (!uTarget.IsString)
      {
         throw Vulcan.Error.DataTypeError( "StrTran", "cTarget", 1, new Vulcan.__Array(new Vulcan.__Usual[] { uTarget }) ) ;
      }
      else
      {
         cTarget = (string)uTarget;
         if (cTarget == "")
         {
            return "";
         }
      }

      if (!uSearch.IsString)
      {
         throw Vulcan.Error.DataTypeError( "StrTran", "cSearch", 2, new Vulcan.__Array(new Vulcan.__Usual[] { uSearch })) ;
      }
      else
      {
         cSearch = (string)uSearch;
         if (cSearch == "" )
         {
            return cTarget;
         }
      }

      if (uReplace.IsString)
         cReplacement = (string)uReplace;
      else if (uReplace.IsNil)
         cReplacement = "";
      else
      {
         throw Vulcan.Error.DataTypeError("StrTran", "cReplace", 3, new Vulcan.__Array(new Vulcan.__Usual[] { uReplace })) ;
      }

      if (a?.Length > 3)
      {
         if (uStart.IsNumeric)
            nStart = (int)uStart;
         else if (uStart.IsNil)
            nStart = 0;
         else
         {
            throw Vulcan.Error.DataTypeError("StrTran", "nStart", 4, new Vulcan.__Array(new Vulcan.__Usual[] { uStart })) ;
         }

         if (a?.Length > 4)
         {
            if (uReplacements.IsNumeric)
               nReplacements = (int)uReplacements;
            else if (uReplacements.IsNil)
               nReplacements = 65528;
            else
            {
               throw Vulcan.Error.DataTypeError("StrTran", "nCount", 5, new Vulcan.__Array(new Vulcan.__Usual[] { uReplacements })) ;
            }
         }
      }


      int targetSize = cTarget.Length ;
      int uiSearch = cSearch.Length ;
      int uiReplacement = cReplacement.Length ;


      if (uiSearch > targetSize)
      {
         return cTarget;
      }

      int uiMax = (int) Occurs3(cSearch, cTarget, 0) ;
      if (nReplacements > uiMax)
      {
         nReplacements = uiMax;
      }
      if (nStart > uiMax)
      {
         return cTarget;
      }

      nReplacements = System.Math.Min(nReplacements, uiMax - nStart + 1);

      // check to see if size of replacement string is different from search string
      // if so, calculate what the return value is going to be later
      int  uiDiff;
      int  nNewTargetSize;
      if (uiReplacement > uiSearch)
      {
         uiDiff = uiReplacement - uiSearch;
         if (uiMax == 0) {
             return cTarget;
         } else {
             nNewTargetSize = targetSize + (nReplacements * uiDiff);
         }
      }
      else if (uiReplacement < uiSearch)
      {
         uiDiff = uiSearch - uiReplacement;
         if (uiMax == 0) {
             return cTarget;
         } else {
             nNewTargetSize = targetSize - (nReplacements * uiDiff);
         }
      }
      else
      {  // slightly more efficient
         nNewTargetSize = targetSize ;
         uiMax = nNewTargetSize / uiSearch ;
      }

      StringBuilder result = new StringBuilder(nNewTargetSize) ;
      result.Append('\0', nNewTargetSize) ;

      int sourceOffset = 0;
      int rsOffset = 0;
      int nReplacementStart = 0;
      int iDest, iSource, i;
      nReplacementLen = 0;

      // main processing loop.  This code takes the input string and fills in a return
      // string with replacement characters.
      while (nReplacements != 0 && nReplacementLen <= nNewTargetSize)
      {
         nReplacementLen = MatchOffset(cSearch, cTarget, targetSize-sourceOffset, sourceOffset) ;
         if (nReplacementLen == 0)
         {
            break;
         }

         nReplacementStart++;  // we allow sliding starts
         --nReplacementLen;   // off by one error
         iDest = rsOffset;
         iSource = sourceOffset;
         if (nReplacementStart < nStart)
         {  // we are not ready to replace, so just copy
            for (i = 1; i <= (nReplacementLen + uiSearch); i++)
            {
                result[iDest++] = cTarget[iSource++];
            }
            // moved indexes past the found string
            sourceOffset += nReplacementLen + uiSearch;
            rsOffset = sourceOffset;
         }
         else
         {
            for (i = 1; i <= nReplacementLen; i++)
            {  // copy until the start of the search string
                result[iDest++] = cTarget[iSource++];
            }
            // moved indexes past a replacement
            sourceOffset += nReplacementLen + uiSearch;
            rsOffset += nReplacementLen;

            if (uiReplacement != 0) {
               iDest = rsOffset;
               for (i = 0; i < uiReplacement; i++) {
                  result[iDest++] = cReplacement[i];
               }
               rsOffset += uiReplacement;
            }

            --nReplacements;
         }
         nReplacementLen++;
      }

      if (nNewTargetSize > rsOffset) {
          // we have some extra chars to copy at the end
          nReplacementLen = nNewTargetSize - rsOffset;
          iDest = rsOffset;
          iSource = sourceOffset;
          for (i = 1; i <= nReplacementLen; i++) {  // now copy until end of the target string
              result[iDest++] = cTarget[iSource++];
          }
      }

      return result.ToString();

   } // function

   // 
   //  STRZERO() FUNCTIONS
   // 

   //  prototype: StrZero(<nNumber>,[<nLength>],[<nDecimals>])
   //  returns: STRING <cRet>
   //  purpose: returns a numeric string padded with leading zeros
   public static string StrZero(Vulcan.__Usual nNumber)
   {
      if (!nNumber.IsNumeric)
      {
         throw Vulcan.Error.DataTypeError("StrZero", "nNumber", 1, new Vulcan.__Array(new Vulcan.__Usual[] { nNumber })) ;
      }
      return __StrZero( Str1((__VOFloat) nNumber) ) ;
   }

   public static string StrZero(Vulcan.__Usual nNumber, int nLength)
   {
      if (!nNumber.IsNumeric)
      {
         throw Vulcan.Error.DataTypeError("StrZero", "nNumber", 1, new Vulcan.__Array(new Vulcan.__Usual[] { nNumber })) ;
      }
      return __StrZero( Str(nNumber, (Vulcan.__Usual) nLength) ) ;
   }

   public static string StrZero(Vulcan.__Usual nNumber, int nLength, int nDecimals)
   {
      if (!nNumber.IsNumeric)
      {
         throw Vulcan.Error.DataTypeError("StrZero", "nNumber", 1, new Vulcan.__Array(new Vulcan.__Usual[] { nNumber })) ;
      }
      return __StrZero( Str(nNumber, (Vulcan.__Usual) nLength, (Vulcan.__Usual) nDecimals) ) ;
   }

   //  replaces the leading blanks of a numeric string with zeros and moves
   //  the sign to the first position
   internal static string __StrZero(string sNumber)
   {
      if (!string.IsNullOrEmpty(sNumber) && sNumber[0] == ' ')
      {
         StringBuilder sb = new StringBuilder(sNumber) ;
         int len = sNumber.Length ;
         int i = 0 ;
         while (i < len)
         {
            char c = sb[i] ;
            if (c == '+')
            {
               sb[0] = '+' ;
               sb[i] = '0' ;
            }
            else if (c == '-')
            {
               sb[0] = '-' ;
               sb[i] = '0' ;
            }
            else if (c == ' ')
            {
               sb[i] = '0' ;
            }
            else
            {
               break ;
            }
            i++ ;
         }
         sNumber = sb.ToString() ;
      }

      return sNumber ;
   }

   // 
   //  STUFF() FUNCTION
   // 

   //  prototype: Stuff(<cTarget>, <nStart>, <nDelete>, <cInsert>)
   //  returns : STRING <cRet>
   //  Purpose: Deletes <nDelete> characters of <cTarget> at <nStart> and
   //  inserts <cInsert> at that position.
   public static string Stuff(string cTarget, uint nStart, uint nDelete, string cInsert)
   {
      if (nStart != 0) nStart--;
      if ( nDelete!=0 && nStart<cTarget.Length )
      {
         cTarget = cTarget.Remove( (int)nStart, System.Math.Min((int)nDelete,(cTarget.Length-(int)nStart)));
      }

      if ( !string.IsNullOrEmpty(cInsert) ) 
      {
         cTarget = cTarget.Insert(System.Math.Min((int)nStart,cTarget.Length), cInsert);
      }
      return cTarget;
   }


   // 
   //  SUBSTR() FUNCTIONS
   // 
   //  prototype : Subs(<c>,<nStart>,<nLength>)
   //  returns : STRING <cRet>
   //  purpose Alias for SubStr(...)
   [Vulcan.Internal.ClipperCallingConvention(new string[] { "c","nStart","nLength" })]
   public static string Subs(params Vulcan.__Usual[] a)
   {
      Vulcan.__Usual c  = new Vulcan.__Usual() ;
      Vulcan.__Usual nStart  = new Vulcan.__Usual() ;
      Vulcan.__Usual nLength  = new Vulcan.__Usual() ;

      if (a != null && a.Length > 0)
      {
         c = a[0] ;
         if (a.Length > 1)
         {
            nStart = a[1] ;
            if (a.Length > 2)
            {
               nLength = a[2] ;
            }
         }
      }

      return SubStr(c, nStart, nLength);
   }


   //  prototype: SubStr(<c>,<nStart>,<nLength>)
   //  returns : STRING <cRet>
   //  purpose: Returns a sub string of an input string
   [Vulcan.Internal.ClipperCallingConvention(new string[] { "c","nStart","nLength" })]
   public static string SubStr(params Vulcan.__Usual[] a)
   {
      Vulcan.__Usual c  = new Vulcan.__Usual() ;
      Vulcan.__Usual nStart  = new Vulcan.__Usual() ;
      Vulcan.__Usual nLength  = new Vulcan.__Usual() ;

      if (a != null && a.Length > 0)
      {
         c = a[0] ;
         if (a.Length > 1)
         {
            nStart = a[1] ;
            if (a.Length > 2)
            {
               nLength = a[2] ;
            }
         }
      }

      if (!c.IsString)
      {
           throw Vulcan.Error.DataTypeError("Substr", "c", 1, new Vulcan.__Array(new Vulcan.__Usual[] { c }));
      }
      if (nStart.IsNil)
     {
         nStart = (Vulcan.__Usual) 1 ;
     }
     else if (! nStart.IsNumeric)
     {
          throw Vulcan.Error.DataTypeError("Substr", "nStart", 2, new Vulcan.__Array(new Vulcan.__Usual[] { nStart }));
     }

     int uiStart = (int) nStart ;
     string cRet;
     if (nLength == Vulcan.__Usual._NIL)
     {
        int uiLength = ((string)c).Length;
        if (uiStart<0){
           uiLength = (int)Abs((Vulcan.__Usual) uiStart);
        }
        cRet = __SubStr((string)c, uiStart, uiLength-uiStart+1);
     }
     else
     {
        if (nLength.IsNumeric)
           cRet = __SubStr((string)c, uiStart, (int)nLength);
        else
        {
           throw Vulcan.Error.DataTypeError("Substr", "nLength", 3, new Vulcan.__Array(new Vulcan.__Usual[] { nLength })) ;
        }
     }

     return cRet ;
   }

   // the correct version of Substr
   internal static string __SubStr(string c, int nStart, int nLength) {
   	  string cRet = "";
      if (nStart == 0)
         nStart = 1;
      if (nStart < 0)
         nStart = c.Length+nStart+1;
      if (nLength < 0)
         nLength = c.Length;

      if (nStart <= c.Length && nStart > 0)
      {
         nLength = System.Math.Min(c.Length - nStart + 1, nLength);
         cRet = c.Substring(nStart - 1, nLength);
      }

      return cRet ;
   }

   public static string SubStr2(string c, uint nStart) => __SubStr(c, (int)nStart, c.Length-(int)nStart+1);
   public static string SubStr3(string c, uint nStart, uint nLength) => __SubStr(c,(int)nStart,(int)nLength);




   // 
   //  TRANSFORM FUNCTIONS
   // 
   
   //  internal routine
   //  Checks the cPicture strings for function directives and extracts them,
   //  then returns the picture string, less any function directives
   internal static string ParsePictureFlags(string cPicture, ref TransformFunc nPicFunc) {
      string cPict;
      char c;
      int i, len;

      cPict = "";
      len = cPicture.Length;
      nPicFunc = TransformFunc.None;

      if (len > 1 && cPicture[0] == '@') {
         for (i=1;i<=len-1;++i) {
            c = cPicture[i];
             if (char.IsWhiteSpace(c)) {
                 if (i+1 < len)
                     cPict = cPicture.Substring(i+1);
                 break;
             } else if (c == 'B' || c == 'b') {
               nPicFunc |= TransformFunc.Left;
            } else if (c == 'C' || c == 'c') {
               nPicFunc |= TransformFunc.Credit;
            } else if (c == 'D' || c == 'd') {
               nPicFunc |= TransformFunc.Date;
            } else if (c == 'E' || c == 'e') {
               nPicFunc |= TransformFunc.British;
            } else if (c == 'R' || c == 'r') {
               nPicFunc |= TransformFunc.NonTemplate;
            } else if (c == 'X' || c == 'x') {
               nPicFunc |= TransformFunc.Debit;
            } else if (c == 'Z' || c == 'z') {
               nPicFunc |= TransformFunc.ZeroBlank;
            } else if (c == '(') {
               nPicFunc |= TransformFunc.ParenLeft;
            } else if (c == ')') {
               nPicFunc |= TransformFunc.ParenRight;
            } else if (c == '!') {
               nPicFunc |= TransformFunc.Upper;
            } else if (c == 'Y' || c == 'y') {
               nPicFunc |= TransformFunc.YesNo;
            }
         }
      } else {
         cPict = cPicture;
      }

      return cPict;
   }
  
   // Date method
   public static string Transform(__VODate dValue, string cPicture) {
      TransformFunc nPictFunc = 0;
      string cRetVal = "";
       
      ParsePictureFlags(cPicture, ref nPictFunc);
      if (nPictFunc == TransformFunc.Date)
      {
            cRetVal = DToC(dValue);
      }
      else if (nPictFunc == TransformFunc.British)
      {
          DateTime dteValue = dValue.ToDateTime();
          string   cForm;
          if (SetCentury())
              cForm = "dd/MM/yyyy";
          else
              cForm = "dd/MM/yy";
          cRetVal = dteValue.ToString(cForm);
      }
      else
      {
         cRetVal = DToC(dValue);
      }

      return cRetVal ;

   }

   // Logical method
   public static string Transform(bool lValue, string cPicture) {
      TransformFunc nPictFunc = 0;
      bool         lTruthDone = false;
      string       cRetVal = "";
      string       cPict = "";

      cPict = ParsePictureFlags(cPicture, ref nPictFunc);
      if (cPict == "")
      {
         if (nPictFunc == TransformFunc.YesNo)
            cPict = "Y";
         else
            cPict = "L";
      }

      char c ;
      StringBuilder sb;
      int    i;

      if (nPictFunc == TransformFunc.NonTemplate) {
          int len = cPict.Length;
          sb = new StringBuilder(len);
          len--;
          for (i=0;i<=len;++i) {
            c = cPict[i];
            if ((c == 'L') || (c == 'l')) {
               sb.Append(lTruthDone ? ' ' : (lValue ? 'T' : 'F'));
               lTruthDone = true;
            } else if ((c == 'Y') || (c == 'y')) {
               sb.Append(lTruthDone ? ' ' : (lValue ? 'Y' : 'N'));
               lTruthDone = true;
            } else {
               sb.Append(c);
            }
         }
         cRetVal = sb.ToString();
      } else {
         c = cPict[0];
         if ((c == 'Y') || (c == 'y') || (nPictFunc == TransformFunc.YesNo && (c == 'L' || c == 'l'))) {
            cRetVal = lValue ? "Y" : "N";
         } else if ((c == 'L') || (c == 'l')) {
            cRetVal = lValue ? "T" : "F";
         } else {
            cRetVal = c.ToString();
         }
      }

      return cRetVal;
   }

}

}
