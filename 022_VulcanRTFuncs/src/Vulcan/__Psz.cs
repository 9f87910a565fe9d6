/*
 * Wraps a raw pointer to a zero-terminated byte string. The struct converts freely to and from
 * pointers, integers and strings. Constructing from a string allocates memory through String2Mem,
 * and Free returns it through MemFree. Equality and the hash code use the pointer address.
 * Ordering, concatenation and the - operator work on the string read back with Mem2String.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Runtime.InteropServices;
using System.Diagnostics;
using System.Security;
using Vulcan.Internal;
namespace Vulcan
{
#pragma warning disable 1591

    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto), DebuggerDisplay("{DebuggerString(),nq}", Type="PSZ")]
	public unsafe partial struct __Psz {
		[DebuggerBrowsable( DebuggerBrowsableState.Never)] byte* m_value;

        [SecurityCritical]
		public __Psz( string s ) {
			// Every __Psz built from a string owns new memory. This includes the results of the +
			// and - operators below, and each must be released with Free.
			m_value = ( byte* ) VulcanRTFuncs.Functions.String2Mem( s );
		}

		public __Psz( System.IntPtr p ) {
			// No copy is made here: the struct simply refers to whatever memory p points at.
			m_value = ( byte* ) p;
		}

		public override string ToString() {
			string x = VulcanRTFuncs.Functions.Mem2String( m_value, this.Length );

			return x;
		}

		public override bool Equals( object o ) {
			bool res;
			// Two values are equal only when they point at the same address. Two separate buffers
			// holding the same text compare unequal, and a string argument always gives false.
			if (o != null && o.GetType() == typeof( Vulcan.__Psz ))
				res = m_value == ((Vulcan.__Psz) o).m_value;
			else
				res = false;
			return res;
		}

		unsafe public uint Length
        {
			get
            {
				uint res;
				uint count = 0;

				// Counts bytes up to the first zero, so the buffer must be terminated. A null
				// pointer yields 0.
				if ( m_value != null ) {
					while ( m_value[ count ] != 0 )
						count++;
				}

				res = count;
				return res;
			}
		}


		public override int GetHashCode() {
			// The hash is the address truncated to int, which keeps it consistent with the
			// address-based Equals.
			int h = ( int ) ( System.IntPtr ) m_value;

			return h;
		}

		unsafe public void Free() {
			// Setting the pointer to null makes a second Free on this same copy do nothing. Copies
			// of the struct taken earlier still hold the old address.
			if ( m_value != null ) {

				VulcanRTFuncs.Functions.MemFree( m_value );
				m_value = null;
			}
		}

		public bool IsEmpty
        {
			get
            {
				bool fEmpty;

				fEmpty = true;

				// Empty means either a null pointer or text made only of space, CR, LF and tab
				// before the terminator. For example, " \t" is empty, while " a" is not.
				if ( m_value != null ) {
					int cNdx = 1;

					do {
						byte ch = m_value[ cNdx - 1 ];

						if ( ch == 0 )
							break;

                        if (ch != ' ' && ch != '\r' && ch != '\n' && ch != '\t') {
							fEmpty = false;
							break;
						}
						++cNdx;
					} while ( true );
				}
				return fEmpty;
			}
		}

		unsafe public bool IsNull
        {
			get
            {
				bool res;

				res = m_value == null;
				return res;
			}
		}

		public System.IntPtr Address
        {
			get
            {
                System.IntPtr res;
                res = (System.IntPtr) m_value;
                return res;
			}
		}


		// Operations
		public static __Psz operator +( __Psz lhs, __Psz rhs ) {
			__Psz uResult = new Vulcan.__Psz( lhs.ToString() + rhs.ToString() );

			return uResult;
		}

		public static __Psz operator +( __Psz lhs, string rhs ) {
			__Psz uResult = new Vulcan.__Psz( lhs.ToString() + rhs );

			return uResult;
		}

		public static string operator +( string lhs, __Psz rhs ) {
			// Left (string) constant is dominant, so we just add the right char()
			string uResult = lhs + rhs.ToString();

			return uResult;
		}


		unsafe public byte this[ uint offset ]
        {
			get
            {
				// The offset is not checked against Length or null, so callers must keep it inside
				// the buffer.
				byte res = m_value[ offset ];

				return res;
			}

			set {
				m_value[ offset ] = value;
			}
		}


		public static bool operator !=( __Psz lhs, __Psz rhs) {
			bool res = ! lhs.Equals( rhs );

			return res;
		}

		public static __Psz operator -( __Psz lhs, __Psz rhs ) {
			__Psz res;
			string strLhs = lhs.ToString();
			string strRhs = rhs.ToString();
			int iResLen = strLhs.Length + strRhs.Length;

			// Both operands lose trailing whitespace, are joined, and are then padded back to the
			// combined original length. For example, "AB  " and "CD" give "ABCD" padded to 6,
			// which is "ABCD  ".
			res = new __Psz( ( strLhs.TrimEnd() + strRhs.TrimEnd() ).PadRight( iResLen ) );
			return res;
		}

		public static __Psz operator -( __Psz lhs,  string rhs ) {
			__Psz res;

			string strLhs = lhs.ToString();
			int iResLen = strLhs.Length + rhs.Length;

			res = new __Psz( ( strLhs.TrimEnd() + rhs.TrimEnd() ).PadRight( iResLen ) );
			return res;
		}

		public static string operator -( string lhs,  __Psz rhs ) {
			// Left (string) constant is dominant, so we just subtract the right char()
			string res;
			string strRhs = rhs.ToString();
			int iResLen = lhs.Length + strRhs.Length;

			res = ( lhs.TrimEnd() + strRhs.TrimEnd() ).PadRight( iResLen );
			return res;
		}


		public static bool operator ==( __Psz lhs, __Psz rhs) {
			bool res = lhs.Equals( rhs );

			return res;
		}

		private bool LessThan( __Psz rhs ) {
			return VulcanRTFuncs.Functions.__StringCompare( this.ToString(), rhs.ToString() ) < 0;
		}

		private bool GreaterThan( __Psz rhs ) {
			return VulcanRTFuncs.Functions.__StringCompare( this.ToString(), rhs.ToString() ) > 0;
		}

		public static bool operator <( __Psz lhs, __Psz rhs ) {
			bool res = lhs.LessThan( rhs );

			return res;
		}

		public static bool operator <=( __Psz lhs, __Psz rhs) {
			// <= is defined as "not greater" and >= as "not less", so values that __StringCompare
			// rates as equal satisfy both.
			bool res = ! lhs.GreaterThan( rhs );

			return res;
		}

		public static bool operator >( __Psz lhs, __Psz rhs ) {
			bool res = lhs.GreaterThan( rhs );

			return res;
		}

		public static bool operator >=( __Psz lhs, __Psz rhs ) {
			bool res = ! lhs.LessThan( rhs );

			return res;
		}


		// Casts to Psz
		// From void*
		unsafe public static implicit operator __Psz( void *p ) {
			__Psz psz = new __Psz( ( System.IntPtr ) p );

			return psz;
		}

		// From System.Byte* (unsigned char *)
		unsafe public static implicit operator __Psz( System.Byte *p ) {
			__Psz psz = new __Psz( ( System.IntPtr ) p );

			return psz;
		}

		// From System.SByte* (signed char *)
		unsafe public static implicit operator __Psz( System.SByte *p ) {
			__Psz psz = new __Psz( ( System.IntPtr ) p );

			return psz;
		}

		// From IntPtr
		public static implicit operator __Psz( System.IntPtr p ) {
			__Psz psz = new __Psz( ( System.IntPtr ) p );

			return psz;
		}

		// From System.Int32
		public static implicit operator __Psz( System.Int32 i ) {
			// The integer is taken as an address, not as text; a __Psz made from 0 is null.
			__Psz psz = new __Psz( new System.IntPtr( i ) );

			return psz;
		}

		// From System.UInt32
		unsafe public static implicit operator __Psz( System.UInt32 d ) {
			__Psz psz = new __Psz( new System.IntPtr( d ) );

			return psz;
		}


		// Casts from Psz
		// To void*
		unsafe public static implicit operator void*( __Psz p ) {
			void *res = p.m_value;

			return res;
		}

		// To System.Byte* (unsigned char *)
		unsafe public static implicit operator System.Byte*( __Psz p ) {
			Byte *res = p.m_value;

			return res;
		}

		// To System.SByte* (signed char *)
		unsafe public static implicit operator System.SByte*( __Psz p ) {
			SByte *res = ( SByte * ) p.m_value;

			return res;
		}

		// To IntPtr
		unsafe public static implicit operator System.IntPtr( __Psz p ) {
			IntPtr res = ( IntPtr ) p.m_value;

			return res;
		}

		// To String
		public static implicit operator string( __Psz p ) {
			string res = p.ToString();

			return res;
		}

		// To System.Int32
		unsafe public static implicit operator System.Int32( __Psz p ) {
			int res = ( int ) ( IntPtr ) p.m_value;

			return res;
		}

		// To System.Int64
		unsafe public static implicit operator System.Int64( __Psz p ) {
			long res = ( long ) ( IntPtr ) p.m_value;

			return res;
		}

		// To System.UInt32
		unsafe public static implicit operator System.UInt32( __Psz p ) {
			uint res = ( uint ) ( int ) ( IntPtr ) p.m_value;

			return res;
		}
    }

#pragma warning restore 1591
}
