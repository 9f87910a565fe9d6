using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;
using Vulcan.Runtime;
namespace Vulcan
{
	/// <summary>
	/// Represents the Vulcan <i>FLOAT</i> type.
	/// </summary>
	[
	StructLayout	(LayoutKind.Auto, CharSet = CharSet.Auto)
	]
	[DebuggerDisplay("{_value}", Type="FLOAT")]
	public struct __VOFloat:IComparable, IFormattable, IConvertible, IFloat
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private double _value;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private int _decimals;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private int _digits;

		/// <summary>
		/// Double constructor for FLOAT 
		/// </summary>
		public __VOFloat	(double dvalue,int length,int decimals)
		{
			_value  = dvalue;
			_digits = length;
			_decimals = decimals;
		}
		/// <summary>
		/// Double constructor for FLOAT 
		/// </summary>
		public __VOFloat(double dvalue,int decimals)
		{
			_value		= dvalue;
			_digits		= 0;
			_decimals	= decimals;
		}

		/// <summary>
		/// Double constructor for FLOAT 
		/// </summary>
		public __VOFloat(DBFloat dbfl)
		{
			_value		= dbfl.Value;
			_digits		= dbfl.Digits;
			_decimals	= dbfl.Decimals;
		}
		/// <summary>
		/// Converts the value of the current FLOAT object to Double.
		/// </summary>
		public double ToDouble(IFormatProvider provider)
		{return ((IConvertible)_value).ToDouble(provider);}
		/// <summary>
		/// Converts the value of the current FLOAT object to its equivalent String representation using the specified format.
		/// </summary>
		public string ToString(string s, IFormatProvider fp)
		{return _value.ToString(s,fp);}
		/// <summary>
		/// Converts the value of the current FLOAT object to its equivalent String representation using the specified culture-specific format information.
		/// </summary>
		public string ToString(IFormatProvider provider)
		{return ((IConvertible)_value).ToString(provider);}

		/// <summary>
		/// Converts the value of the current FLOAT object to its equivalent String representation.
		/// </summary>
		public   override string ToString()
		{return VulcanRTFuncs.Functions.Str1(this);}

		/// <summary>
		/// Converts the value of the current FLOAT object to its equivalent String representation.
		/// </summary>
		public string ToString(string s)
		{return _value.ToString(s);}

		/// <summary>
		/// Compares this instance to a given object. <br />
		/// This method is not intended to be called by user code. Call the Compare method instead.
		/// </summary>
		public int CompareTo(object o){
			return _value.CompareTo(((__VOFloat)o)._value);
		}

		/// <summary>
		/// Adds a FLOAT and a FLOAT.
		/// </summary>
		/// <param name="f">A FLOAT. </param>
		/// <param name="n">A FLOAT. </param>
		/// <returns>FLOAT</returns>
		public static __VOFloat operator +(__VOFloat f, __VOFloat n)
		{return f.Add(n);}
		/// <summary>
		/// Adds a FLOAT and a USUAL.
		/// </summary>
		/// <param name="f">A FLOAT. </param>
		/// <param name="n">A USUAL. </param>
		/// <returns>FLOAT</returns>
		public static __VOFloat operator +(__VOFloat f, __Usual n)
		{return f.Add(n);}
		/// <summary>
		/// Adds a FLOAT to a USUAL.
		/// </summary>
		/// <param name="f">A FLOAT. </param>
		/// <param name="n">A USUAL. </param>
		/// <returns>FLOAT</returns>
		public static __VOFloat operator +(__Usual n, __VOFloat f)
		{return f.Add(n);}
		/// <summary>
		/// Converts the value of the current FLOAT object to Boolean.
		/// </summary>
		public bool ToBoolean(IFormatProvider provider)
		{return ((IConvertible)_value).ToBoolean(provider);}
		/// <summary>
		/// Converts the value of the current FLOAT object to UInt32.
		/// </summary>
		public uint ToUInt32(IFormatProvider provider)
		{return ((IConvertible)_value).ToUInt32(provider);}
		/// <summary>
		/// Returns the type code for this instance.
		/// </summary>
		public TypeCode GetTypeCode()
		{return _value.GetTypeCode();}
		/// <summary>
		/// Converts the value of the current FLOAT object to Byte.
		/// </summary>
		public byte ToByte(IFormatProvider provider)
		{return ((IConvertible)_value).ToByte(provider);}
		/// <summary>
		/// Converts the value of the current FLOAT object to SByte.
		/// </summary>
		public sbyte ToSByte(IFormatProvider provider)
		{return ((IConvertible)_value).ToSByte(provider);}
		/// <summary>
		/// Converts the value of the current FLOAT object to Char.
		/// </summary>
		public char ToChar(IFormatProvider provider)
		{return ((IConvertible)_value).ToChar(provider);}
		/// <summary>
		/// Converts the value of the current FLOAT object to DateTime.
		/// </summary>
		public DateTime ToDateTime(IFormatProvider provider)
		{return ((IConvertible)_value).ToDateTime(provider);}
		/// <summary>
		/// Converts the value of the current FLOAT object to Decimal.
		/// </summary>
		public Decimal ToDecimal(IFormatProvider provider)
		{return ((IConvertible)_value).ToDecimal(provider);}
		/// <summary>
		/// Converts the value of the current FLOAT object to Int16.
		/// </summary>
		public Int16 ToInt16(IFormatProvider provider)
		{return ((IConvertible)_value).ToInt16(provider);}

		/// <summary>
		/// Returns the value of a FLOAT.
		/// </summary>
		/// <returns>FLOAT</returns>
		/// <param name="val">A FLOAT.</param>
		public static __VOFloat operator +(__VOFloat val) {
			return val; 
		}


		/// <summary>
		/// Converts the value of the current FLOAT object to Int32.
		/// </summary>
		public int ToInt32(IFormatProvider provider)
		{return ((IConvertible)_value).ToInt32(provider);}
		/// <summary>
		/// Converts the value of the current FLOAT object to Int64.
		/// </summary>
		public long ToInt64(IFormatProvider provider)
		{return ((IConvertible)_value).ToInt64(provider);}
		/// <summary>
		/// Converts the value of the current FLOAT object to Single.
		/// </summary>
		public float ToSingle(IFormatProvider provider)
		{return ((IConvertible)_value).ToSingle(provider);}
		/// <summary>
		/// Converts the value of the current FLOAT object to the specified type.
		/// </summary>
		public object ToType(Type conversionType, IFormatProvider provider)
		{return ((IConvertible)_value).ToType(conversionType,provider);}
		/// <summary>
		/// Converts the value of the current FLOAT object to UInt16.
		/// </summary>
		public UInt16 ToUInt16(IFormatProvider provider)
		{return ((IConvertible)_value).ToUInt16(provider);}
		/// <summary>
		/// Converts the value of the current FLOAT object to UInt64.
		/// </summary>
		public ulong ToUInt64(IFormatProvider provider)
		{return ((IConvertible)_value).ToUInt64(provider);}

		public double Value { 
			get{ return _value;}
			set{ _value = value;}
		}

		/// <summary>
		/// Multiplies a FLOAT times a FLOAT.
		/// </summary>
		/// <returns>The Product.</returns>
		/// <param name="f1">A FLOAT.</param>
		/// <param name="f2">A FLOAT.</param>
		public static __VOFloat operator *(__VOFloat f1, __VOFloat f2) {
			return new __VOFloat(f1._value*f2._value,f1._decimals+f2._decimals);
		}

		/// <summary>
		/// Gets or sets the current length of the FLOAT.
		/// </summary>
		public int Digits {
			get{ return _digits;}
			set{ _digits = value;}
		}
		
		/// <summary>
		/// Checks if a FLOAT is not equal to another FLOAT.
		/// </summary>
		/// <returns>True if the specified FLOATs are not equal. Otherwise, false.
		/// </returns>
		/// <param name="f1">A FLOAT.</param>
		/// <param name="f2">A FLOAT.</param>
		public static bool operator != (__VOFloat f1, __VOFloat f2) {
			return !(f1.Equals(f2));
		}
		/// <summary>
		/// Subtracts a FLOAT from a FLOAT.
		/// </summary>
		/// <returns>FLOAT</returns>
		/// <param name="f">A FLOAT</param>
		/// <param name="n">A FLOAT</param>
		public static __VOFloat operator - (__VOFloat f, __VOFloat n) {
			return f.Subtract(n);
		}
		/// <summary>
		/// Subtracts a USUAL from a FLOAT.
		/// </summary>
		/// <returns>FLOAT</returns>
		/// <param name="f">A FLOAT</param>
		/// <param name="n">A USUAL</param>
		public static __VOFloat operator - (__VOFloat f, __Usual n) {
			return f.Subtract(n);
		}
		/// <summary>
		/// Subtracts a FLOAT from a USUAL.
		/// </summary>
		/// <returns>FLOAT</returns>
		/// <param name="f">A FLOAT</param>
		/// <param name="n">A USUAL</param>
		public static __VOFloat operator - (__Usual n, __VOFloat f) {
			return new __VOFloat((double)n,0).Subtract(f);
		}
		/// <summary>
		/// Gets or sets the current maximum number of decimal places of a FLOAT.
		/// </summary>
		/// <returns>Integer</returns>
		public int Decimals {
			get{ return _decimals;}  
			set{ _decimals = value;}
		}

		/// <summary>
		/// Returns the value of a FLOAT with the sign negated.
		/// </summary>
		/// <returns>FLOAT</returns>
		/// <param name="val">A FLOAT.</param>
		public static __VOFloat operator -(__VOFloat val) {
			return new __VOFloat(-1*val._value,val._digits,val._decimals); 
		}

		/// <summary>
		/// Adds a FLOAT and a FLOAT.
		/// </summary>
		/// <returns>FLOAT</returns>
		/// <param name="n">A FLOAT.</param>
		public __VOFloat Add(__VOFloat n){
			return new __VOFloat(_value+n._value,Math.Max(_decimals,n._decimals));
		}
		/// <summary>
		/// Adds a USUAL to a FLOAT.
		/// </summary>
		/// <returns>FLOAT</returns>
		/// <param name="n">A USUAL.</param>
		public __VOFloat Add(__Usual n){
			if (n.IsFloat)
				return Add((__VOFloat)n);
			else if (n.IsInteger)
				return new __VOFloat(_value + (int) n, _digits, _decimals);
			else
				throw new Error(1,"n",global::SR.GetString("ArgNotNumeric"));
			return this;
		}
		/// <summary>
		/// Subtracts a FLOAT from a FLOAT.
		/// </summary>
		/// <returns>FLOAT</returns>
		/// <param name="n">A FLOAT.</param>
		public __VOFloat Subtract(__VOFloat n){
			return new __VOFloat(_value-n._value,Math.Max(_decimals,n._decimals) );
		}
		/// <summary>
		/// Subtracts a USUAL from a FLOAT.
		/// </summary>
		/// <returns>FLOAT</returns>
		/// <param name="n">A USUAL.</param>
		public __VOFloat Subtract(__Usual n){
			if (n.IsFloat)
				return Subtract((__VOFloat)n);
			else if (n.IsInteger)
				return new __VOFloat(_value - (int) n, _digits, _decimals);
			else
				throw new Error(1,"n",global::SR.GetString("ArgNotNumeric"));
			return this;
		}
		/// <summary>
		/// Checks if a FLOAT is equal to another FLOAT.
		/// </summary>
		/// <returns>True if the specified FLOATs are equal. Otherwise, false.
		/// </returns>
		/// <param name="o">A FLOAT.</param>
		public override bool Equals(object o){
			if (o != null && o.GetType() == typeof(__VOFloat))
				return _value == ((__VOFloat) o)._value;
			return false;
		}
		
		public override int GetHashCode() {
			return this._value.GetHashCode();
		}

		/// <summary>
		/// Converts a Single (float) to an FLOAT.
		/// </summary>
		public static implicit operator __VOFloat(float n) {
			return new __VOFloat((double)n,(int)State.Decimals);
		}
		/// <summary>
		/// Converts a Double to an FLOAT.
		/// </summary>
		public static implicit operator __VOFloat(double n) {
			return new __VOFloat(n,(int)State.Decimals);
		}
		/// <summary>
		/// Converts a Byte to an FLOAT.
		/// </summary>
		public static implicit operator __VOFloat(byte n) {
			return new __VOFloat((double)(uint)n,(int)0);
		}
		/// <summary>
		/// Converts a SByte (signed byte) to an FLOAT.
		/// </summary>
		public static implicit operator __VOFloat(sbyte n) {
			return new __VOFloat((double)n,(int)0);
		}
		/// <summary>
		/// Converts a Int16 (short) to an FLOAT.
		/// </summary>
		public static implicit operator __VOFloat(short n) {
			return new __VOFloat((double)n,(int)0);
		}
		/// <summary>
		/// Converts a uInt16 (ushort) to an FLOAT.
		/// </summary>
		public static implicit operator __VOFloat(ushort n) {
			return new __VOFloat((double)(uint)n,(int)0);
		}
		/// <summary>
		/// Converts a int (long) to an FLOAT.
		/// </summary>
		public static implicit operator __VOFloat(int n) {
			return new __VOFloat((double)n,(int)0);
		}
		/// <summary>
		/// Converts a uint (ulong) to an FLOAT.
		/// </summary>
		public static implicit operator __VOFloat(uint n) {
			return new __VOFloat((double)n,(int)0);
		}
		/// <summary>
		/// Converts a Int64 (long long) to an FLOAT.
		/// </summary>
		public static implicit operator __VOFloat(long n) {
			return new __VOFloat((double)n,(int)0);
		}
		/// <summary>
		/// Converts a uInt64 (long long) to an FLOAT.
		/// </summary>
		public static implicit operator __VOFloat(ulong n) {
			return new __VOFloat((double)n,(int)0);
		}
		/// <summary>
		/// Converts an FLOAT to a Double.
		/// </summary>
		public static implicit operator double(__VOFloat n) {
			return n._value;
		}
		/// <summary>
		/// Converts an FLOAT to a Byte.
		/// </summary>
		public static explicit operator byte(__VOFloat n) {
			return (byte)n._value;
		}
		/// <summary>
		/// Converts an FLOAT to a SByte (signed byte).
		/// </summary>
		public static explicit operator sbyte(__VOFloat n) {
			return (sbyte)n._value;
		}
		/// <summary>
		/// Converts an FLOAT to a Int16 (short).
		/// </summary>
		public static explicit operator short(__VOFloat n) {
			return Runtime.State.CompilerOptionVO11?Convert.ToInt16(n._value):(short)n._value;
		}
		/// <summary>
		/// Converts an FLOAT to a uInt16 (ushort).
		/// </summary>
		public static explicit operator ushort(__VOFloat n) {
			return (ushort)n._value;
		}
		/// <summary>
		/// Converts an FLOAT to a int (long).
		/// </summary>
		public static explicit operator int(__VOFloat n) {
			return Runtime.State.CompilerOptionVO11?Convert.ToInt32(n._value):(int)n._value;
		}
		/// <summary>
		/// Converts an FLOAT to a uint (ulong).
		/// </summary>
		public static explicit operator uint(__VOFloat n) {
			return (uint)n._value;
		}
		/// <summary>
		/// Converts an FLOAT to a Int64 (long long).
		/// </summary>
		public static explicit operator long(__VOFloat n) {
			return Runtime.State.CompilerOptionVO11?Convert.ToInt64(n._value):(long)n._value;
		}
		/// <summary>
		/// Converts an FLOAT to a uInt64 (long long).
		/// </summary>
		public static explicit operator ulong(__VOFloat n) {
			return (ulong)n._value;
		}
		/// <summary>
		/// Converts an FLOAT to a Single (float).
		/// </summary>
		public static explicit operator float(__VOFloat n) {
			return (float)n._value;
		}
		/// <summary>
		/// Converts an FLOAT to a Decimal Type. Unused types are truncated.
		/// </summary>
		public static explicit operator decimal(__VOFloat n) {
			return (decimal)n._value;
		}

		/// <summary>
		/// Increments a FLOAT by 1.
		/// </summary>
		/// <returns>FLOAT</returns>
		/// <param name="val">A FLOAT.</param>
		public static __VOFloat operator ++(__VOFloat val) {
			return new __VOFloat(val._value + 1,val._digits,val._decimals); 
		}

		/// <summary>
		/// Decrements a FLOAT by 1.
		/// </summary>
		/// <returns>FLOAT</returns>
		/// <param name="val">A FLOAT.</param>
		public static __VOFloat operator --(__VOFloat val) {
			return new __VOFloat(val._value - 1,val._digits,val._decimals); 
		}

		/// <summary>
		/// Divides a FLOAT by a FLOAT.
		/// </summary>
		/// <returns>FLOAT</returns>
		/// <param name="f1">A FLOAT.</param>
		/// <param name="f2">A FLOAT.</param>
		public static __VOFloat operator /(__VOFloat f1, __VOFloat f2) {
			return new __VOFloat(f1._value/f2._value,(int)Runtime.State.Decimals);
		}
		
		/// <summary>
		/// Checks if an FLOAT is greater than or equal to another FLOAT.
		/// </summary>
		/// <returns>True if the first FLOAT is greater than or equal to the second FLOAT.
		/// Otherwise, false.</returns>
		/// <param name="f1">A FLOAT.</param>
		/// <param name="f2">A FLOAT.</param>
		public static bool operator >= (__VOFloat f1, __VOFloat f2) {
			return (((f1>f2) || (f1 == f2)));
		}
		/// <summary>
		/// Divides a FLOAT by a FLOAT and returns the remainder.
		/// </summary>
		/// <returns>FLOAT</returns>
		/// <param name="f1">A FLOAT.</param>
		/// <param name="f2">A FLOAT.</param>
		public static __VOFloat operator % (__VOFloat f1, __VOFloat f2) {
			return new __VOFloat(f1._value%f2._value,(int)Runtime.State.Decimals);
		}
		/// <summary>
		/// Checks if an FLOAT is equal to another FLOAT.
		/// </summary>
		/// <returns>True if the specified FLOATs are equal. Otherwise, false.
		/// </returns>
		/// <param name="f1">A FLOAT.</param>
		/// <param name="f2">A FLOAT.</param>
		public static bool operator == (__VOFloat f1, __VOFloat f2) {
			return (f1.Equals(f2));
		}
		
		/// <summary>
		/// Checks if an FLOAT is less than or equal to another FLOAT.
		/// </summary>
		/// <returns>True if the first FLOAT is less than or equal to the second FLOAT.
		/// Otherwise, false.</returns>
		/// <param name="f1">A FLOAT.</param>
		/// <param name="f2">A FLOAT.</param>
		public static bool operator <= (__VOFloat f1, __VOFloat f2) {
			return (((f1<f2) || (f1 == f2)));
		}

	}
}
