/*
 * Static helpers for generated code: string subtraction, filling string arrays, a memory move in
 * 2-byte units, and unmanaged zero-terminated strings. String2Psz appends each buffer it allocates
 * to a list owned by the caller. The caller must later pass that same list to String2PszRelease to
 * free the buffers.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Runtime.InteropServices;

using Vulcan.Runtime;
using System.Security.Permissions;

using System.Collections.Generic;
	

namespace Vulcan.Internal {
	/// <summary>
	/// A link demand means the immediate caller of these members must hold unmanaged-code
	/// permission.
	/// </summary>
	[SecurityPermission( SecurityAction.LinkDemand, Flags=SecurityPermissionFlag.UnmanagedCode)]
	public static class CompilerServices {

		/// <summary>
		/// Trims trailing whitespace from both operands, joins them, then pads with spaces back to
		/// their combined original length. For example, "ab  " and "c " give "abc" padded to six
		/// characters.
		/// </summary>
		public static string StringSubtract(String l, String r)
		{
		  return (l.TrimEnd(null) + r.TrimEnd(null)).PadRight( l.Length + r.Length );
		}

		/// <summary>
		/// Sets every element to an empty string, whatever the rank. The counters array is one
		/// index vector shared across the recursion, with one slot per dimension.
		/// </summary>
		public static void StringArrayInit( Array a ) {
			int Rank = a.Rank;
			int[] counters = new int[ Rank ];
			int[] uBounds = new int[ Rank ];
			for(int i = Rank - 1; i >= 0; i-- )
				uBounds[ i ] = a.GetLength( i );
			StringArrayInitHelper( a, counters, uBounds, Rank - 1 );
		}

		/// <summary>
		/// count is in 2-byte units. When dst starts inside the source range, the copy runs
		/// backward so source data is read before it is overwritten. For example, src=100, dst=102,
		/// count=3 starts at 104 and 106. Returns the original dst.
		/// </summary>
		public static unsafe IntPtr MemMove(IntPtr _dst, IntPtr _src, uint count)
		{
		   unchecked 
		   {
			  void* dst = (void*)_dst; void* src = (void*)_src;
			  const int sizeofptr = 2;

			  if (dst > src && dst < (void*)((short*)src + count)) 
			  {
				dst = (void*)((byte*)dst + count * sizeofptr - sizeofptr);
				src = (void*)((byte*)src + count * sizeofptr - sizeofptr);

				while (count-- > 0) 
				{
				   *(short*)dst = *(short*)src;
				   dst = (void*)((byte*)dst - sizeofptr);
				   src = (void*)((byte*)src - sizeofptr);
				}
			 } 
			 else 
			 {
				while ((count--) > 0) 
				{
				   *(short*)dst = *(short*)src;
				   dst = (void*)((byte*)dst + sizeofptr);
				   src = (void*)((byte*)src + sizeofptr);
				}
			 }
		  }
		  return _dst;
		}

		/// <summary>
		/// Encodes with the system default code page into a block one byte longer than the data,
		/// then writes a zero terminator. Null or empty input gives a one-byte block holding only
		/// the terminator.
		/// </summary>
		[System.Security.SecurityCritical]
		public static unsafe IntPtr String2Psz( string s, List<IntPtr> pszs) {
			IntPtr ptr;
			int length;
			if(s == null || s.Length == 0) {
				length = 0;
				ptr = System.Runtime.InteropServices.Marshal.AllocHGlobal(1);
			}
			else {
				System.Text.Encoding enc = System.Text.Encoding.Default;
				byte[] bytes = enc.GetBytes(s );
				length = bytes.Length;
				ptr = System.Runtime.InteropServices.Marshal.AllocHGlobal(length + 1);		// Room for '\0'
				System.Runtime.InteropServices.Marshal.Copy(bytes, 0, ptr, length);
			}
			((byte*)ptr.ToPointer())[length] = (byte) 0;
			pszs.Add( ptr );
			return ptr;
		}
		
		/// <summary>
		/// Frees each recorded block and ignores any failure so the rest are still freed. The list
		/// is not cleared.
		/// </summary>
		public static void String2PszRelease( List<IntPtr> pszs) {
			foreach(IntPtr ptr in pszs) {
				try {
					Marshal.FreeHGlobal( ptr );
				}
				catch( Exception) {
					// Ignore it
				}
			}
		}

		public static void EnterBeginSequence() {
			State.EnterBeginSequence();
		}

		public static void ExitBeginSequence() {
			State.ExitBeginSequence();
		}

		/// <summary>
		/// At rank 0 it writes each element along dimension 0, with the outer indices already fixed
		/// in counters by the higher levels.
		/// </summary>
		static void StringArrayInitHelper( Array s, int[] counters, int[] uBounds, int rank ) {
			if( rank == 0)
				for( int i = 0; i < uBounds[ 0 ]; i++ ) {
					counters[ rank ] = i;
					s.SetValue( "", counters );
				}
			else {
				for( int i = 0; i < uBounds[ rank ]; i++ ) {
					counters[ rank ] = i;
					StringArrayInitHelper(s, counters, uBounds, rank - 1 );
				}
				
			}
		}
	}

	
	// Helper classes

	public class StaticLocalInitFlag {
	  public short State;
	}

	public class VulcanWrappedException : Exception {
		public object value;

		public VulcanWrappedException( object o) {
			this.value = o;
		}
	}

	public class StaticLocalInitException : Exception
	{
	}

}
