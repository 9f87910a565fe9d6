/*
 * Represents a logic value stored as an int, 0 or 1, that displays as .T. or .F. and mixes with
 * bool and __Usual. The constructor is the only place the field is set. So every value built here
 * holds 0 or 1, and the default struct holds 0. Comparison, logical and conversion members all
 * read that field, comparing it with 1, except ! and ToString, which compare it with 0.
 */
using System;
using System.Runtime.InteropServices;

using Vulcan.Internal;
using System.Diagnostics;

namespace Vulcan
{
	#pragma warning disable 1591

    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto), DebuggerDisplay("{ToString(),nq}", Type="LOGIC")]
	public struct __WinBool {
		[DebuggerBrowsable( DebuggerBrowsableState.Never)]
		int m_value;

		public __WinBool(bool lValue) {
			// Any true input stores 1 and false stores 0, which keeps the ==1 and ==0 tests
			// elsewhere in agreement.
			this.m_value = (lValue == false) ? 0 : 1;
			return ;
		}


		// Unary operators : NOT Operator, TRUE

		// Not operator( ! )
		public static bool operator !(__WinBool op) {
			bool lRes = (op.m_value == 0);
			return lRes;
		}


		// Logical operators : OR, AND
		// OR operator( || )
		[System.Runtime.CompilerServices.SpecialName]
		public static bool op_LogicalOr(__WinBool lhs, __WinBool rhs) {
			// op_LogicalOr and op_LogicalAnd are marked SpecialName under the CLI operator names.
			// As ordinary method calls, both operands are evaluated before the call, so there is
			// no short-circuit. For example, op_LogicalOr(true, x) still evaluates x.
			bool lRes = lhs.m_value == 1 || rhs.m_value == 1;
			return lRes;
		}

		// From bool
		[System.Runtime.CompilerServices.SpecialName]
		public static bool op_LogicalOr(bool lhs, __WinBool rhs) {
			bool lRes = lhs || rhs.m_value == 1;
			return lRes;
		}

		// From bool
		[System.Runtime.CompilerServices.SpecialName]
		public static bool op_LogicalOr(__WinBool lhs, bool rhs) {
			bool lRes = (lhs.m_value == 1) ? true : rhs;
			return lRes;
		}

		public override string ToString() {
			string strRes = (m_value != 0) ? ".T." : ".F.";

			return strRes;
		}

		
		public override bool Equals(object o) {
			bool res ;

			// A boxed bool is compared by truth value and a boxed __WinBool through ==. For
			// example, new __WinBool(true).Equals(true) is true, while comparing with the int 1
			// gives false.
			if (o != null && o.GetType() == typeof(bool))
				res = (bool) o == (this.m_value == 1);
			else if (o is __WinBool)
				res = this == (__WinBool) o;
			else
				res = false;
			return res;
		}

		public override int GetHashCode() {
			// The hash is taken from the stored int, so equal values (both 0 or both 1) hash
			// alike.
			int res = this.m_value.GetHashCode();

			return res;
		}

		// AND operator( && )
		[System.Runtime.CompilerServices.SpecialName]
		public static bool	op_LogicalAnd(__WinBool lhs, __WinBool rhs) {
			bool lRes = lhs.m_value == 1 && rhs.m_value == 1;
			return lRes;
		}

		// From bool
		[System.Runtime.CompilerServices.SpecialName]
		public static bool	op_LogicalAnd(bool lhs, __WinBool rhs) {
			bool lRes = lhs && rhs.m_value == 1;
			return lRes;
		}

		// From bool
		[System.Runtime.CompilerServices.SpecialName]
		public static bool	op_LogicalAnd(__WinBool lhs, bool rhs) {
			// When lhs is true the result is rhs; otherwise it is false, which is the same truth
			// table as &&.
			bool lRes = (lhs.m_value == 1) ? rhs : false;
			return lRes;
		}


		// Comparing operators : LT,GT,LE,GE,EQ,NE
		// EQ
		public static bool operator ==(__WinBool lhs, __WinBool rhs) {
			bool lRes = (lhs.m_value == 1) == (rhs.m_value == 1);

			return lRes;
		}

		// From bool
		public static bool operator ==(__WinBool lhs, bool rhs) {
			bool lRes = (lhs.m_value == 1) == rhs;

			return lRes;
		}

		// From bool
		public static bool operator ==(bool lhs, __WinBool rhs) {
			bool lRes = lhs == (rhs.m_value == 1);

			return lRes;
		}


		// NE
		public static bool operator !=( __WinBool lhs, __WinBool rhs ) {
			bool lRes = ! ( (lhs.m_value == 1) == (rhs.m_value == 1) );

			return lRes;
		}

		// From bool
		public static bool operator !=( __WinBool lhs, bool rhs ) {
			bool lRes = ! ( (lhs.m_value == 1) == rhs );

			return lRes;
		}

		// From bool
		public static bool operator !=( bool lhs, __WinBool rhs ) {
			bool lRes = ! ( lhs == (rhs.m_value == 1) );

			return lRes;
		}

        #region casts
		// From __Usual
		public static implicit operator __WinBool( __Usual uValue ) {
			// The __Usual is converted with its own bool cast first, so the rules for what it
			// accepts as a logic value are those of __Usual.
			__WinBool sbRes = new __WinBool( ( bool ) uValue );

			return sbRes;
		}

        // From bool
		public static implicit operator __WinBool( bool lValue ) {
			__WinBool sbRes = new __WinBool( lValue );

			return sbRes;
		}


		// To bool
		public static implicit operator bool( __WinBool sb ) {
			bool lRes = sb.m_value == 1;

			return lRes;
		}

		// To __Usual
		public static implicit operator __Usual( __WinBool sb ) {
			// Converts to a logic __Usual holding true exactly when the stored value is 1.
			__Usual wRes = (__Usual) (sb.m_value == 1);

			return wRes;
		}
        #endregion casts
	}
	#pragma warning restore 1591
}
