using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;
using Vulcan.Runtime;
using Vulcan.Internal;

namespace Vulcan
{
	/// <summary>
	/// Represents the Vulcan <i>DATE</i> type.
	/// </summary>
	[
	StructLayout	(LayoutKind.Auto, CharSet = CharSet.Auto)
	]
	[System.Diagnostics.DebuggerDisplay("{ToString(),nq}",Type="DATE")] 
	public struct __VODate:IComparable, IFormattable, IConvertible, IDate
	{
		/// <summary>
		/// Constructor. Create a new instance of __VODate (Vulcan DATE Type) from a .NET DateTime.
		/// </summary>
		/// <param name="d">The .NET DateTime to initialize the DATE.</param>
		public __VODate(DateTime d) {
			value	= d.Date;
		}
		/// <summary>
		/// Constructor. Create a new instance of __VODate (Vulcan DATE Type) from all the parameters that make up the the date.
		/// </summary>
		/// <param name="year">Year number </param>
		/// <param name="month">Month number </param>
		/// <param name="day">Day number</param>
		public __VODate(int year, int month, int day) {
			try
			{
				CompilerServices.EnterBeginSequence();
				try
				{
					value = new DateTime(year,month,day);
				}
				finally
				{
					CompilerServices.ExitBeginSequence();
				}
			}
			catch
			{
				value = DateTime.MinValue;
			}
		}
		/// <summary>
		/// Constructor. Create a new instance of __VODate (Vulcan DATE Type) from the number of ticks.
		/// </summary>
		/// <param name="ticks">Number of ticks</param>
		public __VODate(long ticks) {
			try
			{
				CompilerServices.EnterBeginSequence();
				try
				{
					value = new DateTime(ticks).Date;
				}
				finally
				{
					CompilerServices.ExitBeginSequence();
				}
			}
			catch
			{
				value = DateTime.MinValue;
			}
		}
		/// <summary>
		/// Converts the value of the current __VODate object to Double.
		/// </summary>
		public double ToDouble(IFormatProvider provider){
			return ((IConvertible)value).ToDouble( provider);
		}
		/// <summary>
		/// Converts the value of the current DateTime object to its equivalent String representation using the specified format.
		/// </summary>
		public string ToString(string s, IFormatProvider fp)
		{return value.ToString(s,fp);}
		/// <summary>
		/// Converts the value of the current DateTime object to its equivalent String representation using the specified culture-specific format information.
		/// </summary>
		public string ToString(IFormatProvider provider){
			return ((IConvertible)value).ToString(provider);
		}
		/// <summary>
		/// Converts the value of the current DateTime object to its equivalent String representation.
		/// </summary>
		public override string ToString()
		{return VulcanRTFuncs.Functions.DToC(this);}

		/// <summary>
		/// Compares this instance to a given object. <br />
		/// This method is not intended to be called by user code. Call the Compare method instead.
		/// </summary>
		public int CompareTo(object o){
			return value.CompareTo(((__VODate)o).value);
		}
		/// <summary>
		/// Adds a number of days to a DATE.
		/// </summary>
		/// <returns>DATE</returns>
		/// <param name="d">A DATE</param>
		/// <param name="days">A number of days (an INT)</param>
		public static __VODate operator + (__VODate d, int days) {
			return d.Add(days);
		}
		/// <summary>
		/// Adds a number of days to a DATE.
		/// </summary>
		/// <returns>DATE</returns>
		/// <param name="d">A DATE</param>
		/// <param name="days">A number of days (a FLOAT)</param>
		public static __VODate operator + (__VODate d, double days) {
			return d.Add(days);
		}

		/// <summary>
		/// Adds a number of days to a DATE.
		/// </summary>
		/// <returns>DATE</returns>
		/// <param name="d">A DATE</param>
		/// <param name="days">A number of days (a UINT)</param>
		public static __VODate operator + (__VODate d, uint days) {
			return d.Add(days);
		}
		/// <summary>
		/// Adds a number of days to a DATE.
		/// </summary>
		/// <returns>DATE</returns>
		/// <param name="d">A DATE</param>
		/// <param name="days">A number of days (a INT64)</param>
		public static __VODate operator + (__VODate d, long days) {
			return d.Add(days);
		}
		/// <summary>
		/// Adds a number of days to a DATE.
		/// </summary>
		/// <returns>DATE</returns>
		/// <param name="d">A DATE</param>
		/// <param name="days">A number of days (a UINT64)</param>
		public static __VODate operator + (__VODate d, ulong days) {
			return d.Add(days);
		}
		/// <summary>
		/// Adds a number of days to a DATE.
		/// </summary>
		/// <returns>DATE</returns>
		/// <param name="d">A DATE</param>
		/// <param name="ts">A TimeSpan (.NET type)</param>
		public static __VODate operator + (__VODate d, TimeSpan ts) {
			return d.Add(ts);
		}
		/// <summary>
		/// Adds a number of days to a DATE.
		/// </summary>
		/// <returns>DATE</returns>
		/// <param name="d">A DATE</param>
		/// <param name="days">A number of days (a USUAL)</param>
		public static __VODate operator + (__VODate d, __Usual days) {
			return d.Add(days);
		}
		/// <summary>
		/// Converts the value of the current DATE object to Boolean.
		/// </summary>
		public bool ToBoolean(IFormatProvider provider){
			return ((IConvertible)value).ToBoolean( provider);
		}
		/// <summary>
		/// Converts the value of the current DATE object to UInt32.
		/// </summary>
		public uint ToUInt32(IFormatProvider provider){
			return ((IConvertible)value).ToUInt32( provider);
		}
		/// <summary>
		/// Returns the type code for this instance.
		/// </summary>
		public TypeCode GetTypeCode()
		{
			return value.GetTypeCode();
		}
		/// <summary>
		/// Converts the value of the current DATE object to Byte.
		/// </summary>
		public byte ToByte(IFormatProvider provider){
			return ((IConvertible)value).ToByte( provider);
		}


		/// <summary>
		/// Converts the value of the current DATE object to SByte.
		/// </summary>
		public sbyte ToSByte(IFormatProvider provider){
			return ((IConvertible)value).ToSByte( provider);
		}

		/// <summary>
		/// Returns the year of a DATE (from 1901 through 2155).
		/// </summary>
		/// <returns>INT</returns>
		public int Year
		{ get { return (value == DateTime.MinValue)?0:value.Year; } }

		/// <summary>
		/// Converts the value of the current DATE object to Char.
		/// </summary>
		/// <param name="provider">The IFormatProvider for the type conversion.</param>
		/// <returns>The Char for the conversion.</returns>
		public char ToChar(IFormatProvider provider){
			return ((IConvertible)value).ToChar( provider);
		}
		/// <summary>
		/// Converts the value of the current DATE object to DateTime.
		/// </summary>
		/// <param name="provider">The IFormatProvider for the type conversion.</param>
		/// <returns>The DateTime for the conversion.</returns>
		public DateTime ToDateTime(IFormatProvider provider){
			return ((IConvertible)value).ToDateTime(provider);
		}

		public DateTime ToDateTime() {
			return (DateTime)value;
		}
		
		
		/// <summary>
		/// Converts the value of the current DATE object to Decimal.
		/// </summary>
		public Decimal ToDecimal(IFormatProvider provider){
			return ((IConvertible)value).ToDecimal( provider);
		}
		/// <summary>
		/// Converts the value of the current DATE object to Int16.
		/// </summary>
		public Int16 ToInt16(IFormatProvider provider){
			return ((IConvertible)value).ToInt16( provider);
		}
		/// <summary>
		/// Converts the value of the current DATE object to Int32.
		/// </summary>
		public Int32 ToInt32(IFormatProvider provider){
			return ((IConvertible)value).ToInt32( provider);
		}
		/// <summary>
		/// Converts the value of the current DATE object to Int64.
		/// </summary>
		public Int64 ToInt64(IFormatProvider provider){
			return ((IConvertible)value).ToInt64( provider);
		}
		/// <summary>
		/// Converts the value of the current DATE object to Single.
		/// </summary>
		public Single ToSingle(IFormatProvider provider){
			return ((IConvertible)value).ToSingle( provider);
		}
		/// <summary>
		/// Converts the value of the current DATE object to the specified type.
		/// </summary>
		/// <param name="conversionType">Type to convert to.</param>
		/// <param name="provider">extended format provider..</param>
		/// <returns>The converted value.</returns>
		public object ToType(Type conversionType, IFormatProvider provider){
			return ((IConvertible)value).ToType(conversionType, provider);
		}
		/// <summary>
		/// Converts the value of the current DATE object to UInt16.
		/// </summary>
		public UInt16 ToUInt16(IFormatProvider provider){
			return ((IConvertible)value).ToUInt16( provider);
		}
		/// <summary>
		/// Converts the value of the current DATE object to UInt64.
		/// </summary>
		public UInt64 ToUInt64(IFormatProvider provider){
			return ((IConvertible)value).ToUInt64( provider);
		}

		/// <summary>
		/// Checks if the DATE is empty.
		/// </summary>
		/// <returns>Logic</returns>
		public bool IsEmpty { get { return (value == DateTime.MinValue); } }

		
		public DateTime Value {
			get{ return value;}
			set{ this.value = value.Date;}
		}

		/// <summary>
		/// Create an empty DATE
		/// </summary>
		/// <returns>DATE</returns>
		public static __VODate NullDate()
		{
			return (__VODate)DateTime.MinValue;
		}

		/// <summary>
		/// Returns the day number of a DATE (from 1 through 31).
		/// </summary>
		/// <returns>INT</returns>
		public int Day
		{ get { return (value == DateTime.MinValue)?0:value.Day; } }

		/// <summary>
		/// Returns the month number of a DATE (from 1 through 12).
		/// </summary>
		/// <returns>INT</returns>
		public int Month
		{ get { return (value == DateTime.MinValue)?0:value.Month; } }

		/// <summary>
		/// Adds a number of days to a DATE.
		/// </summary>
		/// <returns>DATE</returns>
		/// <param name="days">A number of days (a INT)</param>
		public __VODate Add(int days) {
			return new __VODate(value+TimeSpan.FromDays(days));
		}
		/// <summary>
		/// Adds a number of days to a DATE.
		/// </summary>
		/// <returns>DATE</returns>
		/// <param name="days">A number of days (a INT64)</param>
		public __VODate Add(long days) {
			return new __VODate(value+TimeSpan.FromDays(days));
		}
		/// <summary>
		/// Adds a number of days to a DATE.
		/// </summary>
		/// <returns>DATE</returns>
		/// <param name="days">A number of days (a FLOAT)</param>
		public __VODate Add(double days) {
			return new __VODate(value+TimeSpan.FromDays(days));
		}
		/// <summary>
		/// Adds a number of days to a DATE.
		/// </summary>
		/// <returns>DATE</returns>
		/// <param name="days">A number of days (a UINT)</param>
		public __VODate Add(uint days) {
			return new __VODate(value+TimeSpan.FromDays(days));
		}
		/// <summary>
		/// Adds a number of days to a DATE.
		/// </summary>
		/// <returns>DATE</returns>
		/// <param name="days">A number of days (a UINT64)</param>
		public __VODate Add(ulong days) {
			return new __VODate(value+TimeSpan.FromDays(days));
		}
		/// <summary>
		/// Adds a number of days to a DATE.
		/// </summary>
		/// <returns>DATE</returns>
		/// <param name="ts">A TimeSpan (.NET type)</param>
		public __VODate Add(TimeSpan ts) {
			return new __VODate(value+ts);
		}
		/// <summary>
		/// Adds a number of days to a DATE.
		/// </summary>
		/// <returns>DATE</returns>
		/// <param name="days">A number of days (a USUAL)</param>
		public __VODate Add(__Usual days) {
			if (days.IsLong)
				return Add((int)days);
			else if (days.IsFloat)
				return Add((double)days);
			else throw new Error(1,"days",global::SR.GetString("Date_Add"));
		}
		/// <summary>
		/// Set a DATE from a .NET DateTime structure
		/// </summary>
		/// <param name="v"></param>
		/// <returns>DATE</returns>
		/// <remarks>this function does the same as the __VODate(DateTime d) constructor.</remarks>
		public __VODate FromDateTime(DateTime v) {
			return new __VODate(v);
		}


		/// <summary>
		/// Subtracts a number of days from a DATE.
		/// </summary>
		/// <returns>DATE</returns>
		/// <param name="days">A number of days (a INT)</param>
		public __VODate Subtract(int days){
			return new __VODate(value-TimeSpan.FromDays(days));
		}
		/// <summary>
		/// Subtracts a number of days from a DATE.
		/// </summary>
		/// <returns>DATE</returns>
		/// <param name="days">A number of days (a INT64)</param>
		public __VODate Subtract(long days){
			return new __VODate(value-TimeSpan.FromDays(days));
		}
		/// <summary>
		/// Subtracts a number of days from a DATE.
		/// </summary>
		/// <returns>DATE</returns>
		/// <param name="days">A number of days (a FLOAT)</param>
		public __VODate Subtract(double days){
			return new __VODate(value-TimeSpan.FromDays(days));
		}
		/// <summary>
		/// Subtracts a number of days from a DATE.
		/// </summary>
		/// <returns>DATE</returns>
		/// <param name="days">A number of days (a UINT)</param>
		public __VODate Subtract(uint days){
			return new __VODate(value-TimeSpan.FromDays(days));
		}
		/// <summary>
		/// Subtracts a number of days from a DATE.
		/// </summary>
		/// <returns>DATE</returns>
		/// <param name="days">A number of days (a UINT64)</param>
		public __VODate Subtract(ulong days){
			return new __VODate(value-TimeSpan.FromDays(days));
		}
		/// <summary>
		/// Subtracts a number of days from a DATE.
		/// </summary>
		/// <returns>DATE</returns>
		/// <param name="ts">A TimeSpan (.NET type)</param>
		public __VODate Subtract(TimeSpan ts){
			return new __VODate(this.value-ts);
		}
		/// <summary>
		/// Subtracts a number of days from a DATE.
		/// </summary>
		/// <returns>DATE</returns>
		/// <param name="days">A number of days (a USUAL)</param>
		public __Usual Subtract(__Usual days){
			if (days.IsLong)
				return (__Usual)Subtract((int)days);
			else if (days.IsFloat)
				return (__Usual)Subtract((double)days);
            else if (days.IsDate)
                return (__Usual)Subtract((__VODate)days);
			else throw new Error(1,"days",global::SR.GetString("Date_Subtract"));
		}
		/// <summary>
		/// Subtracts two DATEs. Returns the number of days between them.
		/// </summary>
		/// <returns>INTEGER</returns>
		/// <param name="d">A DATE</param>
		public int Subtract(__VODate d)
		{
			return (value-d.value).Days;
		}
		/// <summary>
		/// Checks if a DATE is equal to another DATE.
		/// </summary>
		/// <returns>True if the specified DATEs are equal. Otherwise, false.
		/// </returns>
		/// <param name="o">A DATE.</param>
		public override bool Equals(object o){
			if (o != null)
			{
				if (o.GetType() == typeof(DateTime))
					return value == (DateTime)o;
				if (o.GetType() == typeof(__VODate))
					return value == ((__VODate)o).value;
			}
			return false;
		}
		
		public bool Equals(__VODate o) {
			return o.value == value;
		}

		public override int GetHashCode() {
			return value.GetHashCode();
		}


		/// <summary>
		/// Subtracts a number of days from a DATE.
		/// </summary>
		/// <returns>DATE</returns>
		/// <param name="d">A DATE</param>
		/// <param name="days">A number of days (a INT)</param>
		public static __VODate operator - (__VODate d, int days) {
			return d.Subtract(days);
		}
		/// <summary>
		/// Subtracts a number of days from a DATE.
		/// </summary>
		/// <returns>DATE</returns>
		/// <param name="d">A DATE</param>
		/// <param name="days">A number of days (a FLOAT)</param>
		public static __VODate operator - (__VODate d, double days) {
			return d.Subtract(days);
		}

		/// <summary>
		/// Subtracts a number of days from a DATE.
		/// </summary>
		/// <returns>DATE</returns>
		/// <param name="d">A DATE</param>
		/// <param name="days">A number of days (a UINT)</param>
		public static __VODate operator - (__VODate d, uint days) {
			return d.Subtract(days);
		}
		/// <summary>
		/// Subtracts a number of days from a DATE.
		/// </summary>
		/// <returns>DATE</returns>
		/// <param name="d">A DATE</param>
		/// <param name="days">A number of days (a INT64)</param>
		public static __VODate operator - (__VODate d, long days) {
			return d.Subtract(days);
		}
		/// <summary>
		/// Subtracts a number of days from a DATE.
		/// </summary>
		/// <returns>DATE</returns>
		/// <param name="d">A DATE</param>
		/// <param name="days">A number of days (a UINT64)</param>
		public static __VODate operator - (__VODate d, ulong days) {
			return d.Subtract(days);
		}
		/// <summary>
		/// Subtracts a number of days from a DATE.
		/// </summary>
		/// <returns>DATE</returns>
		/// <param name="d">A DATE</param>
		/// <param name="ts">A TimeSpan (.NET type)</param>
		public static __VODate operator - (__VODate d, TimeSpan ts) {
			return d.Subtract(ts);
		}
		/// <summary>
		/// Subtracts a number of days from a DATE.
		/// </summary>
		/// <returns>DATE</returns>
		/// <param name="d">A DATE</param>
		/// <param name="days">A number of days (a USUAL)</param>
		public static __VODate operator - (__VODate d, __Usual days) {
			return (__VODate)d.Subtract(days);
		}

		/// <summary>
		/// Subtracts two DATEs. Returns the number of days between them.
		/// </summary>
		/// <returns>INTEGER</returns>
		/// <param name="d">A DATE</param>
		/// <param name="d2">A DATE</param>
		public static int operator - (__VODate d, __VODate d2) {
			return d.Subtract(d2);
		}

		/// <summary>
		/// Increment a DATE by 1 (one day)
		/// </summary>
		/// <returns>DATE</returns>
		/// <param name="d">A DATE.</param>
		public static __VODate operator ++(__VODate d) { return d.Add(1);}

		/// <summary>
		/// Decrements a DATE by 1 (one day)
		/// </summary>
		/// <returns>DATE</returns>
		/// <param name="d">A DATE.</param>
		public static __VODate operator --(__VODate d) { return d.Subtract(1);}

		/// <summary>
		/// Checks if a DATE is equal to another DATE.
		/// </summary>
		/// <returns>True if the specified DATEs are equal. Otherwise, false.
		/// </returns>
		/// <param name="d">A DATE.</param>
		/// <param name="d2">A DATE.</param>
		public static bool operator == (__VODate d, __VODate d2) {
			return d.value == d2.value;
		}
		/// <summary>
		/// Chceks if the left side Datetime is later than the right side Datetime.
		/// </summary>
		public static bool operator > (__VODate d, __VODate d2) {
			return d.value > d2.value;
		}
		/// <summary>
		/// Chceks if the left side Datetime is later than or equal to the right side Datetime.
		/// </summary>
		public static bool operator >= (__VODate d, __VODate d2) {
			return d.value >= d2.value;
		}
		/// <summary>
		/// Chceks if the left side Datetime is earlier than the right side Datetime.
		/// </summary>
		public static bool operator < (__VODate d, __VODate d2) {
			return d.value < d2.value;
		}
		/// <summary>
		/// Chceks if the left side Datetime is earlier than or equal to the right side Datetime.
		/// </summary>
		public static bool operator <= (__VODate d, __VODate d2) {
			return d.value <= d2.value;
		}
		/// <summary>
		/// Checks if a DATE is not equal to another DATE.
		/// </summary>
		/// <returns>True if the specified DATEs are not equal. Otherwise, false.
		/// </returns>
		/// <param name="d">A DATE.</param>
		/// <param name="d2">A DATE.</param>
		public static bool operator != (__VODate d, __VODate d2) {
			return d.value != d2.value;
		}
		/// <summary>
		/// Internal Data Storage Type.
		/// It should not manipulated or used in any situation.
		/// It is subject to change at any time.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private DateTime value;

		/// <summary>
		/// Convert a VO Date to a DateTime
		/// </summary>
		public static implicit operator DateTime(__VODate v) {
			return v.value;
		}
		/// <summary>
		/// Explicit constructor for conversion from a .Net DateTime to a VO Date
		/// </summary>
		public static explicit operator __VODate(DateTime v) {
			return new __VODate(v);
		}
		/// <summary>
		/// Converts an DATE to a UInt32.
		/// does not follow Vulcan Date calculation for years prior to 1892
		/// </summary>
		public static explicit operator uint(__VODate v) {
			return (uint)(v.value-new DateTime(1901,1,1)).Days + 2415386;
		}
		/// <summary>
		/// Explicit constructor for conversion from a UInt32 to a VO Date
		/// </summary>
		public static explicit operator __VODate(uint v) {
			if (v >= 2415386 && v <= 4606840)
			{
				v-=2415386;
				return new __VODate(new DateTime(1901,1,1) + new TimeSpan((int)v,0,0,0));
			}
			return default(__VODate);
		}

	}
}
