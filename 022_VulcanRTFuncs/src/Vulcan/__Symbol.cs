/*
 * Represents an interned name as an index into a shared, process-wide string table, so comparing
 * two symbols for equality is just comparing two integers. Every constructor goes through __Init,
 * which, under a lock, either returns the index of a known string or appends the string; the table
 * only grows. Index 0 holds the empty string and is the empty symbol. The ordering operators and
 * CompareTo compare the stored texts, the IConvertible members convert the stored text, and
 * SysGetAtomName caches one unmanaged copy per name, freed at process exit.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Windows;
using VulcanRTFuncs;
using PSZ = System.String;
using Error = Vulcan.Error;

using Vulcan.Runtime;

namespace Vulcan
{
	[DebuggerDisplay("{AsSymString(),nq}", Type = "SYMBOL")]
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]

    
    public struct __Symbol : ICloneable, IComparable, IConvertible, System.Collections.IEnumerable
	{
		/// <summary>
		/// Position of this symbol's text in _list. The default value 0 is the empty symbol, and
		/// Find uses ushort.MaxValue for a name it cannot find.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
        uint _index;

        /// <summary>
        /// Index-to-text table. Entries are appended and never removed, so an index once handed out
        /// keeps naming the same text.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
		static List<String> _list;

		/// <summary>
		/// Maps a symbol index to the unmanaged string SysGetAtomName made for it. Created on first
		/// use.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
        static HybridDictionary _pszlist;

		//hashing is enhanced to be fast helper (Dictionary)
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		static Dictionary<string, Int32> _hashHelper;
        
        /// <summary>
        /// Seeds index 0 with the empty string in both tables, so interning "" yields 0 and equals
        /// a default-initialized symbol.
        /// </summary>
        static __Symbol()
		{
			_list = new List<String>();
			_list.Add("");
			//create the hashing dictionary
			//allows instant lookups, when the string-contents are equal
			_hashHelper = new Dictionary<string, int>();
			_hashHelper.Add("", 0);
		}

        /// <summary>
        /// A __StringCompare result below 1 means less or equal. ToString turns both index 0 and
        /// ushort.MaxValue into "", so those symbols order as an empty string.
        /// </summary>
        public static bool operator <=(__Symbol leftOperand, __Symbol rightOperand)
		{
            bool ret = Functions.__StringCompare(leftOperand.ToString(), rightOperand.ToString()) < 1;
			return ret;
		}

		public static bool operator <=(__Symbol leftOperand, string rightOperand)
		{
            bool ret = Functions.__StringCompare(leftOperand.ToString(), rightOperand) < 1;
			return ret;
		}

		public static bool operator <=(string leftOperand, __Symbol rightOperand)
		{
            bool ret = Functions.__StringCompare(leftOperand, rightOperand.ToString()) < 1;
			return ret;
		}
		
		/// <summary>
		/// Keeps the text exactly as given, so "abc" and "ABC" get different indexes, unlike the
		/// implicit conversion from string.
		/// </summary>
		public __Symbol(string s)
		{
			_index = 0;
			__Init(s);
		}
		
		/// <summary>
		/// Interns the joined texts, e.g. symbols for "AB" and "C" give the symbol for "ABC".
		/// </summary>
		public __Symbol(__Symbol s1, __Symbol s2)
		{
			_index = 0;
			__Init(s1.ToString() + s2.ToString());
		}
		public __Symbol(__Symbol s1, __Symbol s2, __Symbol s3)
		{
			_index = 0;
			__Init(s1.ToString() + s2.ToString() + s3.ToString());
		}
		
		public __Symbol(string s, bool toUpper)
		{
			_index = 0;
			__Init(toUpper ? s.ToUpperInvariant() : s);
		}
		
		/// <summary>
		/// Wraps an index without checking it against the table. Clone, Find and the explicit
		/// conversion from uint rely on this.
		/// </summary>
		private __Symbol(uint index)
		{
			this._index = index;
		}
		
		private void __Init(string s)
		{
			// A null string skips interning and leaves _index at 0, so new __Symbol(null) is the
			// empty symbol.
			if (s != null)
			{

                // The lock covers both the lookup and the append, so two threads interning the
                // same new text receive one index and the two tables stay in step.
                lock (_list)
                {
                    //hashing is enhanced to be fast helper (Dictionary)
                    string func = string.Intern(s);
			    
                    if( _hashHelper.ContainsKey( func ) )
                    {
                        _index = (uint)_hashHelper[func];
                    }
                    else
                    {
                        _list.Add(func);
                        // The new text sits at the last position, e.g. with "" and "NAME" present,
                        // adding "CITY" yields index 2.
                        _index = (uint)_list.Count - 1;
                        _hashHelper.Add( func, (int)_index );
                    }
                } // lock
			} // if s != null
		}

        /// <summary>
        /// Only a boxed __Symbol with the same index is equal. A string with matching text returns
        /// false here, unlike Equals(string).
        /// </summary>
        public override bool Equals(object o)
		{
			return o != null && 
				((o.GetType() == typeof(__Symbol) && ((__Symbol) o)._index == _index));
		}

        public bool Equals(__Symbol s)
        {
            return s._index == _index;
        }

		/// <summary>
		/// Exact, case-sensitive text comparison, e.g. the empty symbol matches only "".
		/// </summary>
		public bool Equals(string s)
		{
			return s != null && _index < (uint) _list.Count && _list[(int) _index] == s;
		}

		/// <summary>
		/// Each text has exactly one index, so the index serves directly as the hash.
		/// </summary>
		public override int GetHashCode()
		{
			return (int) _index;
		}

        public static __Symbol Find(string s)
		{
			__Symbol ret;
                int i;
                lock (_list)
                {
                    // Linear, exact search that never adds text.
                    i = _list.IndexOf(s);
                }

			    // An unknown text yields index ushort.MaxValue. ToString shows it as "", but
			    // IsEmpty is false and it is unequal to the empty symbol.
			    ret = (i != -1 ? new __Symbol((uint) i) : new __Symbol(ushort.MaxValue));
			return ret;
		}

        /// <summary>
        /// Make sure that any PSZs that we have passed back are released when we exit.
        /// </summary>
        public unsafe static void __ReleasePSZs(object o, EventArgs args)
        {
            // Runs on ProcessExit, which SysGetAtomName hooks. Each cached unmanaged string is
            // freed and any error is ignored, so one failure does not stop the rest.
            IDictionaryEnumerator en = _pszlist.GetEnumerator();
            while( en.MoveNext() )
            {
                try { Functions.MemFree((void*)(IntPtr) en.Value); } catch {}
            }
        }

        /// <summary>
        /// Each IConvertible member converts the stored text itself, e.g. a symbol for "12" gives
        /// 12. Text that does not parse throws, just as the string conversion does.
        /// </summary>
        public short ToInt16(IFormatProvider provider)
        {
            short i = ((IConvertible) _list[(int) _index]).ToInt16(provider);
            return i;
        }

		public double ToDouble(IFormatProvider provider)
		{
			double d = ((IConvertible) _list[(int) _index]).ToDouble(provider);
			return d;
		}

		public override string ToString()
		{
			// Index 0 and the not-found marker ushort.MaxValue both give "". Every other index
			// reads the table.
			string s = (_index == 0 || _index == ushort.MaxValue ? "" : _list[(int) _index]);
			return s;
		}

		public string ToString(IFormatProvider provider)
		{
			string s = ((IConvertible) _list[(int) _index]).ToString(provider);
			return s;
		}
		
		/// <summary>
		/// Repeated calls on one symbol return the same unmanaged string, allocated only the first
		/// time. The exit handler is attached when the cache is created.
		/// </summary>
		public __Psz SysGetAtomName()
		{
            __Psz ret;
            lock (_list)
            {
            if (_pszlist == null)
            {
                _pszlist = new HybridDictionary();
                AppDomain.CurrentDomain.ProcessExit += __ReleasePSZs;
            }
            object o = _pszlist[_index];
            if (o == null)
            {
                __Psz s = Functions.StringAlloc(this.ToString());
                _pszlist.Add(_index, s);
                ret = s;
            }
            else
            {
                ret = (__Psz)o;
            }
            }
			return ret;
		}

		/// <summary>
		/// True only for index 0.
		/// </summary>
		public bool IsEmpty { get { return _index == 0; } } 
		
		/// <summary>
		/// Shows "#" before the text, "NULL_SYMBOL" for index 0, and "&lt;invalid symbol&gt;" for
		/// an index greater than the table's count.
		/// </summary>
		public string AsSymString()
		{
			string s = _index != 0 ? 
				        _index <= _list.Count ? "#" + _list[(int) _index] : "<invalid symbol>" : 
				        "NULL_SYMBOL";
			return s;
		}

		/// <summary>
		/// Highest index handed out so far. With only the seeded empty string present it is 0.
		/// </summary>
		public static uint MaxAtom()
		{
			uint i = (uint) (_list.Count - 1);
			return i;
		}

        public bool ToBoolean(IFormatProvider provider)
        {
            bool b = ((IConvertible) _list[(int) _index]).ToBoolean(provider);
            return b;
        }

		public static bool operator ==(__Symbol leftOperand, __Symbol rightOperand)
		{
			bool ret = leftOperand.Equals(rightOperand);
			return ret;
		}

		public static bool operator ==(__Symbol leftOperand, string rightOperand)
		{
			bool ret = leftOperand.Equals(rightOperand);
			return ret;
		}

		public static bool operator ==(string leftOperand, __Symbol rightOperand)
		{
			bool ret = rightOperand.Equals(leftOperand);
			return ret;
		}

		/// <summary>
		/// Compares the raw index with the number, not the text.
		/// </summary>
		public static bool operator ==(__Symbol leftOperand, uint rightOperand)
		{
			bool ret = leftOperand._index == (uint) rightOperand;
			return ret;
		}

		public static bool operator ==(uint leftOperand, __Symbol rightOperand)
		{
			bool ret = rightOperand._index == (uint) leftOperand;
			return ret;
		}

		/// <summary>
		/// A null object matches only the empty symbol, and a boxed symbol or a string goes to its
		/// own overload. Any other type is unequal.
		/// </summary>
		public static bool operator ==(__Symbol leftOperand, object rightOperand)
		{
			bool ret;
			if (rightOperand == null)
			{
				ret = leftOperand._index == 0;
			}
			else if (rightOperand.GetType() == typeof(__Symbol))
			{
				ret = leftOperand == (__Symbol) rightOperand;
			}
			else if (rightOperand.GetType() == typeof(string))
			{
				ret = leftOperand == (string) rightOperand;
			}
			else
			{
				ret = false;
			}
			return ret;
		}

		public static bool operator ==(object leftOperand, __Symbol rightOperand)
		{
			bool ret = rightOperand == leftOperand;
			return ret;
		}

		/// <summary>
		/// Throws when the usual does not hold a symbol instead of returning false. The !=
		/// overloads do the same.
		/// </summary>
		public static bool operator ==(__Symbol leftOperand, __Usual rightOperand)
		{
			if (!rightOperand.IsSymbol)
            {
                throw Error.UsualBinaryOpError("==", false, SR.GetString("ArgsIncompatible"), leftOperand, rightOperand);
			}
			bool ret = leftOperand == (__Symbol) rightOperand;
			return ret;
		}

		public static bool operator ==(__Usual leftOperand, __Symbol rightOperand)
		{
			if (!leftOperand.IsSymbol)
            {
                throw Error.UsualBinaryOpError("==", true, SR.GetString("ArgsIncompatible"), leftOperand, rightOperand);
			}
			bool ret = rightOperand == (__Symbol) leftOperand;
			return ret;
		}

		public static bool operator !=(__Symbol leftOperand, __Symbol rightOperand)
		{
			bool ret = !(leftOperand.Equals(rightOperand));
			return ret;
		}

		public static bool operator !=(__Symbol leftOperand, string rightOperand)
		{
			bool ret = !(leftOperand.Equals(rightOperand));
			return ret;
		}

		public static bool operator !=(string leftOperand, __Symbol rightOperand)
		{
			bool ret = !(rightOperand.Equals(leftOperand));
			return ret;
		}

		public static bool operator !=(__Symbol leftOperand, uint rightOperand)
		{
			bool ret = !(leftOperand._index == (uint) rightOperand);
			return ret;
		}

		public static bool operator !=(uint leftOperand, __Symbol rightOperand)
		{
			bool ret = !(rightOperand._index == (uint) leftOperand);
			return ret;
		}

		public static bool operator !=(__Symbol leftOperand, object rightOperand)
		{
			bool ret = !(leftOperand == rightOperand);
			return ret;
		}

		public static bool operator !=(object leftOperand, __Symbol rightOperand)
		{
			bool ret = !(rightOperand == leftOperand);
			return ret;
		}

		public static bool operator !=(__Symbol leftOperand, __Usual rightOperand)
		{
			if (!rightOperand.IsSymbol)
            {
				throw Error.UsualBinaryOpError("!=", false, SR.GetString("ArgsIncompatible"), leftOperand, rightOperand);
			}
			bool ret = leftOperand != (__Symbol) rightOperand;
			return ret;
		}

		public static bool operator !=(__Usual leftOperand, __Symbol rightOperand)
		{
			if (!leftOperand.IsSymbol)
            {
                throw Error.UsualBinaryOpError("!=", true, SR.GetString("ArgsIncompatible"), leftOperand, rightOperand );
			}
			bool ret = rightOperand != (__Symbol) leftOperand;
			return ret;
		}

        /// <summary>
        /// Reports Object because a symbol has no TypeCode of its own.
        /// </summary>
        public TypeCode GetTypeCode()
        {
            TypeCode tc = TypeCode.Object;
            return tc;
        }


		/// <summary>
		/// Ordering uses the texts, not the indexes, so the order in which names were interned does
		/// not matter.
		/// </summary>
		public static bool operator <(__Symbol leftOperand, __Symbol rightOperand)
		{
            bool ret = Functions.__StringCompare(leftOperand.ToString(), rightOperand.ToString()) < 0;
			return ret;
		}

		public static bool operator <(__Symbol leftOperand, string rightOperand)
		{
            bool ret = Functions.__StringCompare(leftOperand.ToString(), rightOperand) < 0;
			return ret;
		}

		public static bool operator <(string leftOperand, __Symbol rightOperand)
		{
            bool ret = Functions.__StringCompare(leftOperand, rightOperand.ToString()) < 0;
			return ret;
		}

		public static bool operator >(__Symbol leftOperand, __Symbol rightOperand)
		{
            bool ret = Functions.__StringCompare(leftOperand.ToString(), rightOperand.ToString()) > 0;
			return ret;
		}

		public static bool operator >(__Symbol leftOperand, string rightOperand)
		{
            bool ret = Functions.__StringCompare(leftOperand.ToString(), rightOperand) > 0;
			return ret;
		}

		public static bool operator >(string leftOperand, __Symbol rightOperand)
		{
            bool ret = Functions.__StringCompare(leftOperand, rightOperand.ToString()) > 0;
			return ret;
		}

		public static bool operator >=(__Symbol leftOperand, __Symbol rightOperand)
		{
            bool ret = Functions.__StringCompare(leftOperand.ToString(), rightOperand.ToString()) > -1;
			return ret;
		}

		public static bool operator >=(__Symbol leftOperand, string rightOperand)
		{
            bool ret = Functions.__StringCompare(leftOperand.ToString(), rightOperand) > -1;
			return ret;
		}

		public static bool operator >=(string leftOperand, __Symbol rightOperand)
		{
            bool ret = Functions.__StringCompare(leftOperand, rightOperand.ToString()) > -1;
			return ret;
		}

		/// <summary>
		/// Upper-cases the text, so (__Symbol)"name" equals (__Symbol)"NAME", while new
		/// __Symbol("name") does not.
		/// </summary>
		public static implicit operator __Symbol(string s)
		{
			__Symbol ret = new __Symbol(s, true);
			return ret;
		}

		public static implicit operator string(__Symbol s)
		{
			string ret = s.ToString();
			return ret;
		}

		public object Clone()
		{
			object ret = new __Symbol(this._index);
			return ret;
		}

		/// <summary>
		/// Orders by stored text with string.CompareTo, unlike the operators, which use
		/// __StringCompare. Null and objects of other types give 1, sorting before this symbol.
		/// </summary>
		public int CompareTo(object o)
		{
			int ret;
			if (o == null)
			{
				// if we ever allow a nullstring in a Symbol we need to rethink this.
				ret = 1;
			}
			else
			{
				Type t = o.GetType();
				if (t == typeof(string))
				{
					ret = _list[(int) _index].CompareTo((string) o);
				}
				else if (t == typeof(__Symbol))
				{
					__Symbol s = (__Symbol) o;
					if (this._index == s._index)
					{
						ret = 0;
					}
					else
					{
						ret = _list[(int) this._index].CompareTo(_list[(int) s._index]);
					}
				}
				else
				{
					ret = 1;
				}
			}
			return ret;
		}
		
        /// <summary>This can be used to get the internal DWORD of a symbol.
        /// </summary>
        public static explicit operator uint(__Symbol s)
        {
            uint d = s._index;
            return d;
        }

        public static explicit operator __Symbol (uint dw)
        {
            // An index past the table becomes the empty symbol, e.g. with 3 entries, (__Symbol)5u
            // has index 0.
            __Symbol s = (dw >= (uint) _list.Count ? new __Symbol( 0 ) : new __Symbol(dw));
            return s;
        }

        public byte ToByte(IFormatProvider provider)
        {
            byte b = ((IConvertible) _list[(int) _index]).ToByte(provider);
            return b;
        }

		public sbyte ToSByte(IFormatProvider provider)
		{
			sbyte b = ((IConvertible) _list[(int) _index]).ToSByte(provider);
			return b;
		}

		public char ToChar(IFormatProvider provider)
		{
			char c = ((IConvertible) _list[(int) _index]).ToChar(provider);
			return c;
		}

		public DateTime ToDateTime(IFormatProvider provider)
		{
			DateTime dt = ((IConvertible) _list[(int) _index]).ToDateTime(provider);
			return dt;
		}

		public decimal ToDecimal(IFormatProvider provider)
		{
			decimal d = ((IConvertible) _list[(int) _index]).ToDecimal(provider);
			return d;
		}

		public int ToInt32(IFormatProvider provider)
		{
			int i = ((IConvertible) _list[(int) _index]).ToInt32(provider);
			return i;
		}

		public long ToInt64(IFormatProvider provider)
		{
			long l = ((IConvertible) _list[(int) _index]).ToInt64(provider);
			return l;
		}

		public float ToSingle(IFormatProvider provider)
		{
			float f = ((IConvertible) _list[(int) _index]).ToSingle(provider);
			return f;
		}

		public object ToType(Type conversionType, IFormatProvider provider)
		{
			object ret = ((IConvertible) _list[(int) _index]).ToType(conversionType, provider);
			return ret;
		}

		public UInt16 ToUInt16(IFormatProvider provider)
		{
			ushort us = ((IConvertible) _list[(int) _index]).ToUInt16(provider);
			return us;
		}

		public UInt32 ToUInt32(IFormatProvider provider)
		{
			uint ui = ((IConvertible) _list[(int) _index]).ToUInt32(provider);
			return ui;
		}

		public UInt64 ToUInt64(IFormatProvider provider)
		{
			ulong ul = ((IConvertible) _list[(int) _index]).ToUInt64(provider);
			return ul;
		}

		
		/// <summary>
		/// Enumerates the characters of the stored text.
		/// </summary>
		public System.Collections.IEnumerator GetEnumerator()
		{
			System.Collections.IEnumerator ret = _list[(int) this._index].GetEnumerator();
			return ret;
		}
	}
}
