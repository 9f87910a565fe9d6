using System;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;
using Vulcan;

namespace VulcanRTFuncs
{
    public sealed partial class Functions
    {
        /// <summary>Format a value according to a picture string</summary>
        /// <param name="nValue">The value to format</param>
        /// <param name="cPicture">The format mask</param>
        /// <returns>A string containing the formatted value.</returns>
        /// <seealso cref='Str'></seealso>
        /// <seealso cref='Stuff'></seealso>
        /// <seealso cref='SubStr'></seealso>
        /// <seealso cref='Val'></seealso>
        public static string Transform(__VOFloat nValue, string cPicture)
        {
            // does math and printf-style padding of result
            int intcount = 0;
            int decsCount = 0;
            TransformFunc TransformFunc = default(TransformFunc);
            char cDecChar, cGroupChar;
            bool lBritish = false;
            string cResult = "", cFormat = "", cTemp = "";

            cDecChar = (char)Vulcan.Runtime.State.DecimalSep;
            cGroupChar = (char)Vulcan.Runtime.State.ThousandSep;

            cFormat = ParsePictureFlags(cPicture, ref TransformFunc); // get the default transformation and set format to the standard format
            lBritish = (TransformFunc & TransformFunc.British) == TransformFunc.British;
            if ((TransformFunc & TransformFunc.Date) == TransformFunc.Date)
            {
                cFormat = GetDateFormat().ToUpper().Replace('D', '#').Replace('M', '#').Replace('Y', '#');
            }

            if (cFormat.Length == 0)
            {
                // we have no default format either
                // use something that will show a good default
                cFormat = new string('#', nValue < new __VOFloat(1e+10, 0, 0) ? 10 : 20);
                if (nValue.Decimals != 0)
                {
                    cFormat += "." + new string('9', nValue.Decimals);
                }
            }

            cTemp = cFormat;

            // first parse the entire format string to figure out the number and format of the decimals
            bool lDot = true;
            char nChar;
            for (int nI = 0; nI <= cFormat.Length - 1; nI++)
            {
                nChar = cFormat[nI];
                if (nChar == 57 || nChar == 35 || nChar == 42 || nChar == 36)
                {
                    // picture 57/9 = 35/#  = *  = $ = decimal digits
                    if (lDot) // before decimal sep
                    {
                        intcount++;
                    }
                    else // after decimal sep
                    {
                        decsCount++;
                    }
                }
                else if (nChar == 46)
                {
                    if (lDot)
                    {
                        lDot = false;
                    }
                    else // double decimal char ??
                    {
                        decsCount++;
                    }
                }
            }

            // build the new format string
            StringBuilder ptr = new StringBuilder(intcount + decsCount + 1);
            if (intcount != 0)
            {
                ptr.Append('#', intcount - 1);
                ptr.Append('0');
            }

            if (!lDot)
            {
                ptr.Append('.');
            }

            if (decsCount != 0)
            {
                ptr.Append('0', decsCount);
            }

            cFormat = ptr.ToString();
            // then parse the incoming value (the FLOAT) to see how many digits it has before
            // the decimal sep
            __VOFloat nValueCheck;
            bool lAsterix = false;
            nValueCheck = (__VOFloat)Round((__Usual)nValue, decsCount); // round the value to the correct amount of decimals
            if (nValueCheck == new __VOFloat(0d, 0, 1))
            {
                cResult = Str(new __Usual[] { (__Usual)nValueCheck, (__Usual)intcount, (__Usual)0 }); // string version of the rounded value, with no decimals
                lAsterix = cResult.IndexOf('*') > -1;
                // if it contains asterixes then it was badly rounded or too big for its format
            }
            else if (nValueCheck < new __VOFloat(0d, 0, 1)) // long negative value
            {
                if (intcount <= 1) // too small to fit
                {
                    lAsterix = true;
                }
                else
                {
                    nValueCheck = new __VOFloat(Math.Truncate(-nValueCheck.Value), 0); // we forget about the decimals
                    cResult = Str(new __Usual[] { (__Usual)nValueCheck, (__Usual)(intcount - 1), (__Usual)0 }); // string version of the truncated value, 0 decimals
                    lAsterix = cResult.IndexOf('*') > -1;
                    // If the string contains one of the overflow characters, (asteriks) then there really is a problem: the value does not fit the format.
                    // The VO/Vulcan reaction to that is seemingly weird: create a string with nothing but overflow charactes
                }
            }
            else // long positive value
            {
                nValueCheck = new __VOFloat(Math.Truncate(nValueCheck.Value), 0); // we forget about the decimals
                cResult = Str(new __Usual[] { (__Usual)nValueCheck, (__Usual)intcount, (__Usual)0 }); // string version of the truncated value, 0 decimals
                lAsterix = cResult.IndexOf('*') > -1;
                // If the string contains one of the overflow characters, (asteriks) then there really is a problem: the value does not fit the format.
                // The VO/Vulcan reaction to that is seemingly weird: create a string with nothing but overflow charactes
            }

            if (lAsterix)
            {
                cResult = cFormat.Replace('#', '*').Replace('0', '*');
            }
            else
            {
                cResult = nValue.Value.ToString(cFormat);
            }

            if (!lAsterix && (TransformFunc & TransformFunc.ZeroBlank) == TransformFunc.ZeroBlank)
            {
                // == don't print 0
                if (nValue == new __VOFloat(0d, 0, 0))
                {
                    cResult = new string(' ', cResult.Length);
                }
                else if (System.Math.Abs(nValue.Value) < 1.0)
                {
                    // if the original value # 0, zero value presumably became
                    // zero when rounded to x decimals. In that case, find the
                    // position of the decimal point (npos) and then check whether
                    // there is a minus sign on the left of the point. If so,
                    // print spaces and the minus on the left and print the
                    // decimal part on the right.
                    //
                    // NB: We are assuming the transform picture has only one field.
                    // For multi-field pictures the result will be wrong..

                    int npos = cResult.IndexOf(cDecChar);
                    if (npos == -1)
                    {
                        cResult = new string(' ', cResult.Length); // don't print
                    }
                    else if (cResult.IndexOf("-") != -1 && npos >= 2) // For stuff < 100
                    {
                        cResult = new string(' ', npos - 2) + "- " + cResult.Substring(npos);
                    }
                    else
                    {
                        cResult = new string(' ', npos) + cResult.Substring(npos);
                    }
                }
            }

            // here we have the numbers in the right places, next we have to
            // find the right transformation characters. To do that we have to walk
            // the format string backwards so we can insert right into

            intcount = cTemp.Length - 1;
            ptr = new StringBuilder(intcount + 1);
            int j = cResult.Length - 1;
            char cChar;
            for (int i = intcount; i >= 0; i--)
            {
                cChar = cTemp[i];
                if (cChar == '9' || cChar == '#' ||
                    cChar == '*' || cChar == '$' ||
                    cChar == '.')
                {
                    // # * 9 $ .
                    if (j < 0)
                    {
                        if (cChar == '*' || cChar == '$')
                        {
                            ptr.Insert(0, cChar);
                        }
                        else
                        {
                            ptr.Insert(0, ' ');
                        }
                    }
                    else
                    {
                        if (lBritish && cChar == '.')
                        {
                            ptr.Insert(0, ',');
                        }
                        else
                        {
                            ptr.Insert(0, cResult[j]);
                        }
                    }
                    j--;
                }
                else if (cChar == ',') // comma = group separator
                {
                    if (j >= 0)
                    {
                        if (j == 0 && cResult[j] == '-') // negative sign
                        {
                            // if the negative sign occurs 1 element before a comma
                            // it should be placed at the same place as the devider
                            // and not on the element before the comma
                            ptr.Insert(0, cResult[j]);
                            j--;
                        }
                        else
                        {
                            if (lBritish)
                            {
                                ptr.Insert(0, '.');
                            }
                            else
                            {
                                ptr.Insert(0, cGroupChar);
                            }
                        }
                    }
                    else
                    {
                        ptr.Insert(0, ' ');
                    }
                }
                else // other stuff
                {
                    ptr.Insert(0, cChar);
                }
            }

            cResult = ptr.ToString();

            // the negative and positive modifiers to the transformation string
            if (nValue < new __VOFloat(0d, 0, 0))
            {
                if ((TransformFunc & TransformFunc.ParenLeft) == TransformFunc.ParenLeft)
                {
                    cResult = "(" + SubStr(new __Usual[] { (__Usual)cResult, (__Usual)2 }) + ")";
                }
                else if ((TransformFunc & TransformFunc.ParenRight) == TransformFunc.ParenRight)
                {
                    cTemp = cResult.Trim();
                    int nPos = cResult.Length - cTemp.Length;
                    if (nPos == 0)
                    {
                        cTemp = SubStr(new __Usual[] { (__Usual)cTemp, (__Usual)2 });
                    }
                    else
                    {
                        cTemp = SubStr(new __Usual[] { (__Usual)cTemp, (__Usual)2 });
                        nPos -= 1;
                    }
                    cResult = new string(' ', nPos) + "(" + cTemp + ")";
                }
            }
            if (nValue > new __VOFloat(0d, 0, 0))
            {
                if ((TransformFunc & TransformFunc.Credit) == TransformFunc.Credit)
                {
                    cResult += " CR";
                }
            }
            else if (nValue < new __VOFloat(0d, 0, 0))
            {
                if ((TransformFunc & TransformFunc.Debit) == TransformFunc.Debit)
                {
                    cResult += " DB";
                }
            }

            if ((TransformFunc & TransformFunc.Left) == TransformFunc.Left)
            {
                cResult = cResult.TrimStart().PadRight(cResult.Length);
            }

            return cResult;
        }

        /// <summary>Format a value according to a picture string</summary>
        /// <param name="c">The value to format</param>
        /// <param name="cPicture">The format mask</param>
        /// <returns>A string containing the formatted value.</returns>
        /// <seealso cref='Str'></seealso>
        /// <seealso cref='Stuff'></seealso>
        /// <seealso cref='SubStr'></seealso>
        /// <seealso cref='Val'></seealso>
        public static string Transform(string c, string cPicture)
        {
            // string padding with picture checking
            string cResult = "", cFormat = "";
            TransformFunc TransformFunc = default(TransformFunc);
            cFormat = ParsePictureFlags(cPicture, ref TransformFunc);
            if ((TransformFunc & TransformFunc.Upper) == TransformFunc.Upper)
            {
                c = c.ToUpper();
            }

            int i, j;

            string cPit;
            int iMask = cFormat.Length;

            if (iMask == 0)
            {
                cResult = c;
            }
            else
            {
                c = Pad((object)c, iMask);

                cResult = "";
                j = 1;
                for (i = 1; i <= iMask; i++)
                {
                    cPit = SubStr(new __Usual[] { (__Usual)cFormat, (__Usual)i, (__Usual)1u }); // citToken
                    if (cPit == "!")
                    {
                        cResult += SubStr(new __Usual[] { (__Usual)c, (__Usual)j, (__Usual)1u }).ToUpper();
                        j++;
                    }
                    else if (InStr(cPit, "ANX9#"))
                    {
                        cResult += SubStr(new __Usual[] { (__Usual)c, (__Usual)j, (__Usual)1u });
                        j++;
                    }
                    else
                    {
                        cResult += cPit;
                        if ((TransformFunc & TransformFunc.NonTemplate) != TransformFunc.NonTemplate)
                        {
                            j++;
                        }
                    }
                }
            }

            return cResult;
        }

        /// <summary>Format a value according to a picture string</summary>
        /// <param name="expr">The value to format</param>
        /// <param name="picture">The format mask</param>
        /// <returns>A string containing the formatted value.</returns>
        /// <seealso cref='Str'></seealso>
        /// <seealso cref='Stuff'></seealso>
        /// <seealso cref='SubStr'></seealso>
        /// <seealso cref='Val'></seealso>
        public static string Transform(__Usual expr, string picture)
        {
            if (expr.IsNumeric)
            {
                return Transform((__VOFloat)expr, picture);
            }
            else if (expr.IsDate)
            {
                return Transform((__VODate)expr, picture);
            }
            else if (expr.IsLogic)
            {
                return Transform((bool)expr, picture);
            }
            else if (expr.IsString)
            {
                return Transform((string)expr, picture);
            }
            else if (expr.IsNil)
            {
                return "";
            }
            else if (expr.IsObject && IsMethod(__Usual.ToObject(expr), "TRANSFORM"))
            {
                return (string)Send(new __Usual[] { expr, (__Usual)new __Symbol("TRANSFORM"), (__Usual)picture });
            }
            throw Vulcan.Error.ArgumentError("VULCANRTFUNCS.FUNCTIONS:TRANSFORM", "expr", 1u, SR.GetString("InvalidArgType"), new __Array(new __Usual[] { expr }));
        }

        /// <summary>Trim trailing Spaces from a string</summary>
        /// <param name="s">The string to trim</param>
        /// <returns>A string with the trailing Spaces removed.</returns>
        /// <seealso cref='AllTrim'></seealso>
        /// <seealso cref='LTrim'></seealso>
        /// <seealso cref='RTrim'></seealso>
        public static string Trim(string s)
        {
            return s.TrimEnd(TrimChars);
        }

        /// <summary>Change a string to uppercase</summary>
        /// <param name="s">The string to change</param>
        /// <returns>A string in UPPERCASE</returns>
        /// <seealso cref='CLower'></seealso>
        /// <seealso cref='CUpper'></seealso>
        /// <seealso cref='Lower'></seealso>
        /// <seealso cref='UpperA'></seealso>
        public static string Upper(string s)
        {
            return s.ToUpper();
        }

        /// <summary>Turn a string to uppercase</summary>
        /// <param name="c">The string do change</param>
        /// <returns>A string in UPPERCASE</returns>
        /// <remarks>Upper is pass by reference. The argument itself is altered upon return.</remarks>
        /// <seealso cref='CLower'></seealso>
        /// <seealso cref='CUpper'></seealso>
        /// <seealso cref='Lower'></seealso>
        /// <seealso cref='Upper'></seealso>
        public static string UpperA(ref string c)
        {
            c = c.ToUpper();
            return c;
        }

        /// <summary>Convert a string to a number</summary>
        /// <param name="str">The string to convert</param>
        /// <returns>A number.</returns>
        /// <remarks>Val() stops converting at the first occurrence of a non-digit character. No indication is given that the conversion could not be completed. If the string begins with a non-digit character, Val() returns 0.</remarks>
        /// <seealso cref='Infinite'></seealso>
        /// <seealso cref='IsFloat'></seealso>
        /// <seealso cref='IsInfinite'></seealso>
        /// <seealso cref='IsInteger'></seealso>
        /// <seealso cref='IsNaN'></seealso>
        /// <seealso cref='NaN'></seealso>
        /// <seealso cref='Str'></seealso>
        /// <seealso cref='Transform'></seealso>
        public static __Usual Val(string str)
        {
            if (String.IsNullOrEmpty(str))
            {
                return (__Usual)0;
            }
            else if (String.Compare(str, "+INF", System.StringComparison.OrdinalIgnoreCase) == 0)
            {
                return (__Usual)System.Double.PositiveInfinity;
            }
            else if (String.Compare(str, "-INF", System.StringComparison.OrdinalIgnoreCase) == 0)
            {
                return (__Usual)System.Double.NegativeInfinity;
            }
            else
            {
                __Usual cRet;
                System.Text.RegularExpressions.Match match;
                string pattern;
                if (_ValRegex == null)
                {
                    // pattern must be complemented by the decimal separator
                    string DecStep = ((char)SetDecimalSep()).ToString();
                    if (DecStep != ".")
                    {
                        DecStep = String.Format("[{0}{1}]", Regex.Escape(DecStep), Regex.Escape("."));
                    }
                    else
                    {
                        DecStep = Regex.Escape(".");
                    }
                    // recognize a hexadecimal value, binary value, int or decimal value
                    pattern = @"^\s*(?:(?<hex>0x[0-9a-f]{1,8})|(0b(?<bin>[01]{1,32}))|(?<dec>[-+]?(?:\d+" + DecStep + @"\d*|" + DecStep + @"\d+)(?:e[-+]?\d+)?)|((?<int>[-+]?[0-9]+)(?:e[-+]?\d)?))";
                    _ValRegex = new Regex(pattern, RegexOptions.Compiled | RegexOptions.IgnoreCase);
                }
                match = _ValRegex.Match(str);
                if (match.Success)
                {
                    if (match.Groups["int"].Success)
                    {
                        str = match.Groups["int"].Value;
                        try
                        {
                            // Try as int
                            cRet = (__Usual)System.Convert.ToInt32(str);
                        }
                        catch (System.OverflowException)
                        {
                            cRet = (__Usual)new __VOFloat(Double.Parse(str), 0);
                        }
                    }
                    else if (match.Groups["dec"].Success)
                    {
                        // if using the dec-group normalize a bit. We want a specific decimal character and then convert to double
                        // use current decimal character, probably either . or ,
                        uint decchar = SetDecimalSep();
                        str = match.Groups[0].Value;
                        if (decchar != '.' && str.IndexOf('.') > -1)
                        {
                            str = str.Replace('.', (char)decchar);
                        }
                        // Count the number of decimals
                        int decimals = str.Length - str.IndexOf((char)decchar) - 1;
                        if (decimals < 0 || decimals >= str.Length)
                        {
                            decimals = (int)SetDecimal();
                        }
                        cRet = (__Usual)new __VOFloat(Double.Parse(str.Replace((char)decchar, '.'), NumberStyles.Float, CultureInfo.InvariantCulture), decimals);
                    }
                    else if (match.Groups["hex"].Success)
                    {
                        str = match.Groups[0].Value;
                        cRet = (__Usual)System.Convert.ToUInt32(str, 16);
                    }
                    else
                    {
                        str = match.Groups["bin"].Value;
                        cRet = (__Usual)System.Convert.ToUInt32(str, 2);
                    }
                }
                else
                {
                    cRet = (__Usual)0;
                }

                return cRet;
            }
        }

        /// <summary>Convert an integer expression to a string</summary>
        /// <param name="lVal">numerical expression to convert to string</param>
        /// <returns>
        /// numeric expression converted to a string subject to a maximum of 30 total digits.
        /// </returns>
        internal static string IntegerToText(int lVal)
        {
            string result = "";
            try
            {
                result = FormatIntegerDigits(lVal, -1);
            }
            catch
            {
            }

            return result;
        }

        /// <summary>Convert an integer to a string of the given width</summary>
        /// <param name="iSource">numerical expression to convert to string</param>
        /// <param name="iStateDigits">width of the result, if -1 then 30 is used and leading spaces are removed</param>
        internal static string FormatIntegerDigits(int iSource, int iStateDigits)
        {
            bool isVeryNegative = false;
            bool isNegative;
            bool useDefaultLength;
            int remainingDigits;
            uint aval;
            int isize;
            if (iStateDigits == -1)
            {
                useDefaultLength = true;
                remainingDigits = 30;
            }
            else
            {
                useDefaultLength = false;
                remainingDigits = iStateDigits;
            }
            isNegative = false;
            if (iSource < 0)
            {
                isNegative = true;
                aval = (uint)(-1 * iSource);
                if (aval > 999999999)
                {
                    remainingDigits += 1;
                    isVeryNegative = true;
                }
            }
            else
            {
                aval = (uint)iSource;
            }
            uint len = (uint)remainingDigits;
            // Create StringBuilder to store the digits in
            StringBuilder res = new StringBuilder((int)len);
            res.Append(' ', (int)len);
            isize = (int)len - 1;
            // if we have zero value the result should be "0" instead of empty buffer (spaces)
            if (aval == 0)
            {
                res[isize] = '0';
                remainingDigits--;
                isize--;
            }
            while (aval != 0)
            {
                uint digit;
                // Extract a digit from the value
                digit = aval % 10;
                aval /= 10;
                // Insert the result in the string
                res[isize] = (char)('0' + digit);
                remainingDigits--;
                if ((remainingDigits == 0) && (aval != 0))
                {
                    return new string('*', iStateDigits);
                }
                isize--;
            }
            // Insert negative sign
            if (isNegative)
            {
                if (remainingDigits == 0)
                {
                    return new string('*', iStateDigits);
                }
                res[isize] = '-';
                if (isVeryNegative && isize > -1)
                {
                    res.Remove(0, isize);
                    isize = -1;
                }
            }
            else
            {
                isize += 1;
                remainingDigits++;
            }
            if (useDefaultLength && (isize > -1))
            {
                res.Remove(0, isize);
            }
            return res.ToString();
        }

        /// <summary>
        ///Convert an integer expression to the specified internal format and length. </summary>
        /// <param name="lSource">numerical expression to convert to string </param>
        /// <param name="uiLen">total number of digits including decimal point to be returned in the string</param>
        /// <param name="uiDec">number of digits to the right of the decimal point in the returned string</param>
        /// <returns>
        /// numeric expression converted to a string
        /// </returns>
        /// <seealso cref='IntegerToText(Int32)'></seealso>
        internal static string FormatNumberField(int lSource, uint uiLen, uint uiDec)
        {
            string pszRet = "";
            int iStateDigits;
            iStateDigits = (int)uiLen;
            try
            {
                if (uiDec != 0)
                {
                    if ((int)(uiLen - uiDec - 1) > 0)
                    {
                        pszRet = FormatFloatField((__VOFloat)lSource, uiLen, uiDec, iStateDigits);
                    }
                    else
                    {
                        pszRet = new string('*', (int)uiLen);
                    }
                }
                else
                {
                    pszRet = FormatIntegerDigits(lSource, iStateDigits);
                }
            }
            catch
            {
            }
            return pszRet;
        }

        /// <summary>Convert a FLOAT to a string</summary>
        /// <param name="voflSource">Float value to convert</param>
        /// <param name="uiLen">length of string</param>
        /// <param name="uiDec">decimal</param>
        /// <param name="iStateDigits">digits setting of the runtime state</param>
        /// <remarks>
        /// Returns a string of asterisks when the value does not fit.
        /// Uses scientific notation when the runtime state asks for it.
        /// </remarks>
        internal static string FormatFloatField(__VOFloat voflSource, uint uiLen, uint uiDec, int iStateDigits)
        {
            uint dwNeeded, dwLength, uiOrgDec;
            string pszRet = "";
            uiOrgDec = uiDec;
            uiDec = Math.Min(15u, uiDec);
            if (uiLen > (uint)iStateDigits)
            {
                dwLength = uiLen;
            }
            else
            {
                dwLength = uiLen + uiDec;
                if (uiDec != 0)
                {
                    dwLength++;
                }
            }
            pszRet = (string)FormatDoubleFixed((double)voflSource, dwLength, uiDec);
            dwNeeded = (uint)(pszRet.IndexOf('.') + 1);
            dwLength = (uint)pszRet.Length;
            if (dwNeeded != 0)
            {
                if (uiDec != 0)
                {
                    dwNeeded--;
                    StringBuilder sbBuf = new StringBuilder(pszRet);
                    sbBuf[(int)dwNeeded] = '.';
                    dwNeeded += uiDec;
                    // pad missing decimals with zeroes
                    while (dwNeeded > dwLength)
                    {
                        if ((int)dwLength < sbBuf.Length)
                        {
                            sbBuf[(int)dwLength] = '0';
                        }
                        else
                        {
                            sbBuf.Append('0');
                        }
                        dwLength++;
                    }
                    pszRet = sbBuf.ToString();
                    dwNeeded++;
                }
                else
                {
                    dwLength = dwNeeded - 1;
                    dwNeeded = dwLength;
                }
            }
            else
            {
                dwNeeded = dwLength;
            }

            if (dwNeeded > uiLen)
            {
                return new string('*', (int)uiLen);
            }

            dwNeeded = (uint)(pszRet.IndexOf('.') + 1);
            pszRet = FitNumericString(pszRet, uiLen, uiOrgDec);
            if ((uint)(pszRet.IndexOf('.') + 1) < dwNeeded)
            {
                return new string('*', (int)uiLen);
            }

            if (Vulcan.Runtime.State.Science)
            {
                pszRet = ToScientificString(pszRet, iStateDigits);
            }
            else if (Vulcan.Runtime.State.DecimalSep != '.' && pszRet.IndexOf('.') > -1)
            {
                pszRet = pszRet.Replace('.', (char)Vulcan.Runtime.State.DecimalSep);
            }
            return pszRet;
        }

        /// <summary>
        /// Decimal format a value</summary>
        /// <param name="xd">The number to format</param>
        /// <param name="nSize">Resulting size of the string</param>
        /// <param name="nDec">Number of decimals</param>
        /// <returns>
        /// formatted object
        /// </returns>
        internal static __Usual FormatDoubleFixed(double xd, uint nSize, uint nDec)
        {
            string szRet = "";
            if (NumberFormat == null)
            {
                NumberFormat = CultureInfo.GetCultureInfo("en-us").NumberFormat;
            }

            if (nDec != 0)
            {
                StringBuilder szSb = new StringBuilder("0.");
                szSb.Append('0', (int)nDec);
                szRet = xd.ToString(szSb.ToString(), NumberFormat);
            }
            else
            {
                szRet = xd.ToString("0", NumberFormat);
            }
            return (__Usual)szRet;
        }

        /// <summary>Fit a formatted number into a field of the given length</summary>
        /// <param name="lpbNum">The formatted number</param>
        /// <param name="uiLen">Length of the buffer/string that is going to be cut out of the lpbNum string</param>
        /// <param name="uiDec">Number of decimals</param>
        /// <returns>
        /// formatted string
        /// </returns>
        internal static string FitNumericString(string lpbNum, uint uiLen, uint uiDec)
        {
            StringBuilder szBuf = new StringBuilder(256);
            szBuf.Append(' ', 256);

            uint uiDecDot = 0;
            uint uiTestLen = 0;

            if (uiDec != 0)
            {
                uiTestLen = uiLen - uiDec - 1;
            }
            else
            {
                uiTestLen = 0;
            }

            if (!String.IsNullOrEmpty(lpbNum))
            {
                uint SourceLen = (uint)lpbNum.Length;
                uint CountedDigits = Math.Min(uiLen, SourceLen) - 1;
                int now = (int)CountedDigits;
                int LogicalPos = (int)uiLen;
                uint i;

                if (uiTestLen != 0)
                {
                    i = CountedDigits + 1;

                    while (i != 0)
                    {
                        if (lpbNum[(int)i - 1] != ' ')
                        {
                            break;
                        }
                        CountedDigits--;
                        i -= 1;
                    }

                    i = CountedDigits + 1;

                    while (i != 0)
                    {
                        if (lpbNum[(int)i - 1] == '.')
                        {
                            uiDecDot = i - 1;
                            break;
                        }
                        i -= 1;
                    }

                    if (uiDecDot != 0)
                    {
                        CountedDigits = uiDecDot + uiDec;
                        uiTestLen = CountedDigits - uiDec;
                    }
                    else
                    {
                        CountedDigits += 1;
                        uiTestLen = CountedDigits;
                        CountedDigits += uiDec;
                    }
                }
                else
                {
                    if (CountedDigits != 0)
                    {
                        i = CountedDigits + 1;

                        while (i != 0)
                        {
                            if (lpbNum[(int)i - 1] == ' ')
                            {
                                now = (int)i - 1;
                                CountedDigits = (uint)now;
                                break;
                            }
                            i -= 1;
                        }
                    }
                }

                szBuf[LogicalPos] = '\0';
                LogicalPos -= 1;

                while (CountedDigits > (uint)now)
                {
                    if (CountedDigits == uiTestLen)
                    {
                        szBuf[LogicalPos] = (char)Vulcan.Runtime.State.DecimalSep;
                    }
                    else
                    {
                        szBuf[LogicalPos] = '0';
                    }

                    LogicalPos -= 1;
                    CountedDigits -= 1;
                }

                bool blDec = (uiTestLen != 0);
                now = (int)CountedDigits;

                while (now >= 0 && LogicalPos >= 0)
                {
                    if (blDec)
                    {
                        if (lpbNum[now] == '-' || lpbNum[now] == '+')
                        {
                            szBuf[LogicalPos] = lpbNum[now];
                            blDec = false;
                        }
                        else if (lpbNum[now] == ' ')
                        {
                            if (now == (int)uiTestLen)
                            {
                                szBuf[LogicalPos] = (char)Vulcan.Runtime.State.DecimalSep;
                            }
                            else
                            {
                                szBuf[LogicalPos] = '0';
                            }
                        }
                        else if (lpbNum[now] == '.')
                        {
                            szBuf[LogicalPos] = lpbNum[now];
                        }
                        else
                        {
                            szBuf[LogicalPos] = lpbNum[now];
                        }
                    }
                    else
                    {
                        szBuf[LogicalPos] = lpbNum[now];
                    }

                    if (now == (int)uiTestLen)
                    {
                        uiTestLen = (uint)LogicalPos;
                    }

                    now -= 1;
                    LogicalPos -= 1;
                }
            }

            return szBuf.ToString(0, Math.Min((int)uiLen, 256));
        }

        /// <summary>Convert a number to a scientific string</summary>
        /// <param name="pszRet">The number to convert</param>
        /// <param name="iStateDigits">digits</param>
        internal static string ToScientificString(string pszRet, int iStateDigits)
        {
            uint i, dwFaulty, dwLows, dwHighs, dwTotalLen, dwDec = 0, dwTemp = 0, dwExpLen, dwNumPos, dwBufPos;
            string szEnd, szBuf = "";
            bool bFault = false, bRound, bExpSign = false;
            StringBuilder scStr;
            StringBuilder num;
            uint dwOrgLen = (uint)pszRet.Length;

            dwTotalLen = dwOrgLen;
            num = new StringBuilder(pszRet);

            // Remove all spaces and minus signs from the string. The decimal separator
            // is restored in the end.
            uint oldDecChar = Vulcan.Runtime.State.DecimalSep;
            Vulcan.Runtime.State.DecimalSep = (uint)'.';
            for (i = 0; i < dwOrgLen; i++)
            {
                char chrtemp = pszRet[(int)i];
                if (chrtemp == ' ')
                {
                    dwTotalLen -= 1;
                    num.Remove(0, 1);
                }
                else if (chrtemp == '-')
                {
                    dwTotalLen -= 1;
                    num.Remove(0, 1);
                    bExpSign = true;
                }
                else if (chrtemp == '.')
                {
                    dwDec = i;
                }

                if (chrtemp == oldDecChar)
                {
                    dwDec = i;
                }
            }

            if (dwTotalLen == 0)
            {
                Vulcan.Runtime.State.DecimalSep = oldDecChar;
                return pszRet;
            }

            scStr = new StringBuilder(60);
            scStr.Append('\0', 60);

            dwLows = dwOrgLen - dwDec - 1;
            dwHighs = dwTotalLen - dwLows - 1;
            dwFaulty = dwHighs - 1;

            if (bExpSign)
            {
                scStr[0] = '-';
                dwBufPos = 1;
                dwTotalLen++;
            }
            else
            {
                dwBufPos = 0;
            }

            if (dwOrgLen < (uint)iStateDigits)
            {
                dwOrgLen = (uint)iStateDigits;
            }

            scStr[(int)dwBufPos] = num[0];
            dwBufPos++;

            // negative exponent
            if (num[0] == '0')
            {
                dwFaulty = 1;
                szEnd = "-";
                dwTotalLen -= 1;
                num.Remove(0, Math.Min(2, num.Length));

                while (num.Length > 0 && dwTotalLen != 0)
                {
                    if (num[0] == '0')
                    {
                        num.Remove(0, 1);
                        dwTotalLen -= 1;
                        dwFaulty++;
                    }
                    else
                    {
                        bFault = true;
                        break;
                    }
                }

                if (!bFault)
                {
                    Vulcan.Runtime.State.DecimalSep = oldDecChar;
                    return pszRet;
                }

                scStr[(int)dwBufPos - 1] = num[0];
                dwLows = 0;
                dwNumPos = 1;
                dwHighs = dwTotalLen - 1;
            }
            // positive exponent
            else
            {
                dwNumPos = 1;
                szEnd = "+";
            }

            scStr[(int)dwBufPos] = '.';
            dwBufPos++;

            int nPos, nSrc, k;
            if (dwLows != 0)
            {
                nPos = (int)dwBufPos;
                nSrc = (int)dwNumPos;
                for (k = 1; (uint)k <= dwTotalLen; k++)
                {
                    if (nPos >= scStr.Length || nSrc >= num.Length)
                    {
                        break;
                    }
                    scStr[nPos++] = num[nSrc++];
                }

                dwBufPos = dwHighs + 1;
                nPos = (int)dwBufPos;
                nSrc = (int)dwHighs + 1;
                k = 1;
                if (nPos < 0)
                {
                    nSrc -= nPos;
                    k -= nPos;
                    nPos = 0;
                }

                for (; (uint)k <= dwLows; k++)
                {
                    if (nPos >= scStr.Length || nSrc >= num.Length)
                    {
                        break;
                    }
                    scStr[nPos++] = num[nSrc++];
                }

                dwBufPos += dwLows;
            }
            else
            {
                nPos = (int)dwBufPos;
                nSrc = (int)dwNumPos;
                for (k = 1; (uint)k <= dwTotalLen; k++)
                {
                    if (nPos >= scStr.Length || nSrc >= num.Length)
                    {
                        break;
                    }
                    scStr[nPos++] = num[nSrc++];
                }
            }

            if (dwTotalLen + 2 + 2 > dwOrgLen)
            {
                dwBufPos = dwOrgLen - 2 - 2;
                dwExpLen = 2;

                // round up
                if (scStr[(int)dwBufPos] > '4')
                {
                    bRound = true;
                    dwTemp = dwBufPos - 1;
                }
                else
                {
                    bRound = false;
                }

                while (bRound && dwTemp != 0)
                {
                    char cTemp = scStr[(int)dwTemp];

                    if (cTemp != (byte)Vulcan.Runtime.State.DecimalSep)
                    {
                        cTemp++;
                        if (cTemp <= '9')
                        {
                            bRound = false;
                        }
                        else
                        {
                            cTemp = '0';
                        }
                        scStr[(int)dwTemp] = cTemp;
                        dwTemp--;
                    }
                    else
                    {
                        bRound = false;
                        scStr[0] = '1';
                        dwFaulty++;
                    }
                }
            }
            else
            {
                dwBufPos = dwHighs + dwLows + 1;
                dwExpLen = dwOrgLen - (dwBufPos + 2);
            }

            scStr[(int)dwBufPos] = 'e';
            scStr[(int)dwBufPos + 1] = szEnd[0];

            szBuf = FormatNumberField((int)dwFaulty, dwExpLen, 0);

            // space to zero
            szBuf = szBuf.Replace(' ', '0');

            nPos = (int)dwBufPos;
            nSrc = 0;
            try
            {
                for (k = 1; (uint)k <= dwExpLen; k++)
                {
                    scStr[nPos++] = szBuf[nSrc++];
                }
            }
            catch
            {
            }

            Vulcan.Runtime.State.DecimalSep = oldDecChar;
            return scStr.ToString(0, Math.Min(scStr.Length, (int)(dwBufPos + dwExpLen)));
        }

        /// <summary>Convert a FLOAT to a string of a fixed length using the runtime state</summary>
        /// <param name="voflSource">The number expression to convert</param>
        /// <param name="uiLen">The total length of the resulting string, uint.MaxValue for the default length</param>
        /// <param name="uiDec">The amount of digits behind the comma</param>
        internal static string FormatFixedField(__VOFloat voflSource, uint uiLen, uint uiDec)
        {
            bool bVoFmt = false;
            bool fNegative = false;
            int idx = 0;
            bool SourceLoop = true;
            string szBuf = "";
            uint dwLen;

            // Sets the length of the string if the length is undefined.
            if (uiLen == uint.MaxValue)
            {
                bVoFmt = true;
                uiLen = 30 - uiDec - 1;
            }
            dwLen = uiLen;
            if (uiDec != 0)
            {
                dwLen = uiLen + uiDec + 1;
            }

            if ((uint)voflSource.Decimals > uiDec)
            {
                voflSource = (__VOFloat)RoundToDecimals(voflSource, uiDec);
            }

            szBuf = FormatFloatField(voflSource, dwLen, uiDec, Vulcan.Runtime.State.Digits);

            if (szBuf[0] == '*')
            {
                if ((uint)szBuf.Length > uiLen)
                {
                    szBuf = szBuf.Substring(0, (int)uiLen);
                }
            }
            else
            {
                StringBuilder sbBuf = new StringBuilder(szBuf);
                if (bVoFmt)
                {
                    while (sbBuf[0] == ' ')
                    {
                        sbBuf.Remove(0, 1);
                    }
                }
                else
                {
                    while (SourceLoop && dwLen > uiLen)
                    {
                        if (sbBuf[idx] == ' ')
                        {
                            // Delete leading spaces
                            sbBuf.Remove(0, 1);
                            dwLen--;
                        }
                        else if (sbBuf[idx] == '-')
                        {
                            // Remove negative sign, it is added again later
                            fNegative = true;
                            sbBuf.Remove(0, 1);
                            dwLen--;
                        }
                        else if (sbBuf[idx] == '+')
                        {
                            sbBuf.Remove(0, 1);
                            dwLen--;
                        }
                        else
                        {
                            SourceLoop = false;
                        }
                    }
                }

                if (fNegative)
                {
                    if (!SourceLoop)
                    {
                        sbBuf.Insert(0, '-');
                    }
                    else
                    {
                        // If the value does not fit, retry with fewer decimals or return a string of asterisks.
                        if (uiDec > 0)
                        {
                            return FormatFixedField(voflSource, uiLen, uiDec - 1);
                        }
                        StringBuilder sb = new StringBuilder();
                        return sb.Insert(0, "*", (int)uiLen).ToString();
                    }
                }

                szBuf = sbBuf.ToString(0, Math.Min((int)uiLen, sbBuf.Length));
            }

            return szBuf;
        }

        /// <summary>Round a FLOAT to a number of decimals</summary>
        /// <param name="xd">FLOAT</param>
        /// <param name="nDec">number of decimals</param>
        /// <returns>DOUBLE</returns>
        internal static double RoundToDecimals(__VOFloat xd, uint nDec)
        {
            bool lRoundUp = false;
            bool fNegative = xd < new __VOFloat(0d, 0, 0);
            string xdds = (string)FormatDoubleFixed((double)xd, 30, nDec);
            int testindex = 0;
            double front = 0;
            double back = 0;

            if (!String.IsNullOrEmpty(xdds))
            {
                testindex = xdds.IndexOf('.') + 1;

                if (testindex > 0)
                {
                    int testindexend = testindex + (int)nDec;
                    if (testindexend < 30 && testindexend < xdds.Length)
                    {
                        char test = xdds[testindexend];
                        lRoundUp = test >= '5' && test <= '9';
                        xdds = xdds.Substring(0, testindexend);
                    }
                }
            }
            else
            {
                xdds = "0";
            }

            front = Convert.ToDouble(xdds, CultureInfo.GetCultureInfo("en-us").NumberFormat);
            if (lRoundUp)
            {
                if (nDec == 0)
                {
                    back = 1;
                }
                else if (nDec == 1)
                {
                    back = 0.1;
                }
                else if (nDec == 2)
                {
                    back = 0.01;
                }
                else if (nDec == 3)
                {
                    back = 0.001;
                }
                else if (nDec == 4)
                {
                    back = 0.0001;
                }
                else if (nDec == 5)
                {
                    back = 0.00001;
                }
                else if (nDec == 6)
                {
                    back = 0.000001;
                }
                else if (nDec == 7)
                {
                    back = 0.0000001;
                }
                else if (nDec == 8)
                {
                    back = 0.00000001;
                }
                else if (nDec == 9)
                {
                    back = 0.000000001;
                }
                else if (nDec == 10)
                {
                    back = 0.0000000001;
                }
                else if (nDec == 11)
                {
                    back = 0.00000000001;
                }
                else if (nDec == 12)
                {
                    back = 0.000000000001;
                }
                else if (nDec == 13)
                {
                    back = 0.0000000000001;
                }
                else if (nDec == 14)
                {
                    back = 0.00000000000001;
                }
                else if (nDec == 15)
                {
                    back = 0.000000000000001;
                }

                if (fNegative)
                {
                    front -= back;
                }
                else
                {
                    front += back;
                }
            }
            return front;
        }
    }
}
