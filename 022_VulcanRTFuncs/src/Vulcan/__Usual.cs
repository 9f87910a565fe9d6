/*
 * Implements the runtime's variant value: a struct that tags each value with a UsualType kind and
 * keeps reference payloads (strings, arrays, codeblocks, other objects) in _value and scalar
 * payloads (integers, floats, dates, logics, symbols, pointers) in _valueNoGC. Values come in
 * through the object and declared-type constructors or the implicit conversion operators, each of
 * which classifies the input and sets the tag. They go out through ToObject, the IConvertible
 * members and the typed conversion operators, which switch on the tag and raise a conversion error
 * for kinds they do not accept. Arithmetic, bitwise and relational operators dispatch on the pair
 * of operand tags, promote mixed integer and float operands, and report unsupported pairs through
 * Error.UsualBinaryOpError. Equality, emptiness and nil tests follow runtime rules rather than CLR
 * defaults: NIL, null arrays and null objects count as nil, and integers and floats compare within
 * State.FloatDelta.
 */
using System;
using System.Diagnostics;
using VulcanRTFuncs;
using Vulcan.Internal;
using Vulcan.Runtime;
using System.Reflection;
using System.Runtime.InteropServices;
using Microsoft.Win32;
using Vulcan;


namespace Vulcan
{
    /// <summary>
    /// The USUAL type is the basic data type used in the Runtime to represent all value types.
    /// It is not normally used explicitly by the programmer, but rather implicitly through implicit and explicit conversion operators.
    /// </summary>
    [
    DebuggerDisplay("{Value} ({_usualType})", Type="USUAL"),
    StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)
    ]
    public struct __Usual : IConvertible, IComparable
    {
        /// <summary>
        /// Reference payload for the STRING, PSZ, ARRAY, CODEBLOCK and OBJECT kinds, and null for
        /// the scalar kinds. IsNil, IsEmpty, GetHashCode and the reference-equality branch of
        /// UsualEquals all read it, so a scalar kind must leave it null.
        /// </summary>
        private readonly object _value;
        /// <summary>
        /// Scalar payload. Each kind reads exactly one member: IntValue for INT, Int64Value for
        /// INT64, FloatValue for FLOAT, DateValue for DATE, BoolValue for LOGIC, SymbolValue for
        /// SYMBOL and PointerValue for PTR. Every switch in this struct pairs the tag with that
        /// member, so a new kind needs a matching member and matching switch arms.
        /// </summary>
        private readonly global::NonGCData _valueNoGC;
        /// <summary>
        /// The kind tag. It decides which of the two payload fields is meaningful and drives every
        /// switch in the conversions, operators and properties below.
        /// </summary>
        private readonly UsualType _usualType;
        /// <summary>
        /// Set only by the two-argument copy constructor, and therefore by CreateRef. It is read
        /// back through IsByRef.
        /// </summary>
        private readonly Boolean _IsByRef;

        /// <summary>
        /// Never assigned in this file, so it holds the struct's default field values. The
        /// attribute hides it from debugger variable windows.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public static readonly __Usual _NIL;


        /// <summary>
        /// Copies the tag and both payloads field by field. The by-reference flag is not carried
        /// over, so a copy of a CreateRef result reads IsByRef as false.
        /// </summary>
        [DebuggerNonUserCode()]
        public __Usual(__Usual u)
        {
            _value = u._value;
            _valueNoGC = u._valueNoGC;
            _usualType = u._usualType;
        }

        /// <summary>
        /// Same copy as the single-argument constructor, but it also records the by-reference flag.
        /// CreateRef calls it with true.
        /// </summary>
        [DebuggerNonUserCode()]
        public __Usual(__Usual u, bool lByRef)
        {
            _value = u._value;
            _valueNoGC = u._valueNoGC;
            _usualType = u._usualType;
            _IsByRef = lByRef;
        }


        /// <summary>
        /// Classifies a value by its runtime type and stores it under the matching kind. A boxed
        /// __Usual is copied rather than nested, so wrapping an already wrapped value does not add
        /// a layer.
        /// </summary>
        [DebuggerNonUserCode()]
        unsafe public __Usual(object v)
        {
            TypeCode t;
            Type oType;

            // A null argument becomes PTR with a zero pointer, not NIL. op_Implicit instead routes
            // null to the private nil-object constructor, so the two entry points give different
            // kinds for null.
            if (v == null)
            {
                _usualType = UsualType.PTR;
                _valueNoGC.PointerValue = IntPtr.Zero;
            }
            else if (v.GetType() == typeof (__Usual))
            {
                // Unboxing copy of an already boxed __Usual. The by-reference flag is not taken
                // over here either.
                __Usual u = (__Usual)v;
                _value = u._value;
                _valueNoGC = u._valueNoGC;
                _usualType = u._usualType;
            }
            else
            {
                oType = v.GetType();
                // Type.GetTypeCode reports an enum under its underlying integral code, and the CLR
                // allows unboxing a boxed enum to that underlying type. An Int32-based enum value
                // therefore lands in the Int32 arm as a plain INT.
                t = System.Type.GetTypeCode(oType);
                switch (t)
                {
                    case TypeCode.Boolean:
                        _usualType = UsualType.LOGIC;
                        _valueNoGC.BoolValue = (bool)v;
                        break;
                    // Byte, Char, Int16, SByte and UInt16 all widen into IntValue as INT. A Char
                    // is stored as its UTF-16 code unit, so 'A' becomes INT 65.
                    case TypeCode.Byte:
                        _usualType = UsualType.INT;
                        _valueNoGC.IntValue = (byte)v;
                        break;
                    case TypeCode.Char:
                        _usualType = UsualType.INT;
                        _valueNoGC.IntValue = (Char)v;
                        break;
                    // A DateTime goes through the explicit __VODate conversion, so the stored DATE
                    // keeps whatever precision that conversion keeps.
                    case TypeCode.DateTime:
                        _usualType = UsualType.DATE;
                        _valueNoGC.DateValue = (__VODate)(DateTime)v;
                        break;
                    // DBNull is the only input type that this constructor maps to NIL.
                    case TypeCode.DBNull:
                        _usualType = UsualType.NIL;
                        _value = null;
                        break;
                    // Decimal is kept boxed as OBJECT. Because no operator or numeric conversion
                    // below accepts OBJECT, a wrapped decimal cannot take part in arithmetic or be
                    // read back with (double).
                    case TypeCode.Decimal:
                        _usualType = UsualType.OBJECT;
                        _value = v;
                        break;
                    // Double and, below, Single both become FLOAT through the explicit __VOFloat
                    // conversion.
                    case TypeCode.Double:
                        _usualType = UsualType.FLOAT;
                        _valueNoGC.FloatValue = (__VOFloat)(Double)v;
                        break;
                    case TypeCode.Int16:
                        _usualType = UsualType.INT;
                        _valueNoGC.IntValue = (Int16)v;
                        break;
                    case TypeCode.Int32:
                        _usualType = UsualType.INT;
                        _valueNoGC.IntValue = (int)v;
                        break;
                    // Int64 keeps its 64-bit kind even for small values, so 5L becomes INT64 5
                    // rather than INT 5. IsInteger and the numeric operators treat both integer
                    // kinds alike.
                    case TypeCode.Int64:
                        _usualType = UsualType.INT64;
                        _valueNoGC.Int64Value = (Int64)v;
                        break;
                    case TypeCode.SByte:
                        _usualType = UsualType.INT;
                        _valueNoGC.IntValue = (SByte)v;
                        break;
                    case TypeCode.Single:
                        _usualType = UsualType.FLOAT;
                        _valueNoGC.FloatValue = (__VOFloat)(Single)v;
                        break;
                    // The string reference is stored without copying and tagged STRING.
                    case TypeCode.String:
                        _usualType = UsualType.STRING;
                        _value = v;
                        break;
                    case TypeCode.UInt16:
                        _usualType = UsualType.INT;
                        _valueNoGC.IntValue = (UInt16)v;
                        break;
                    case TypeCode.UInt32:
                        // IntValue cannot hold a UInt32 above int.MaxValue, so such values become
                        // FLOAT. For example, 3000000000 becomes FLOAT 3000000000, while 5 becomes
                        // INT 5. The implicit UInt32 operator and the declared-type constructor
                        // apply the same threshold.
                        if ((UInt32)v > 0x7FFFFFFF)
                        {
                            _usualType = UsualType.FLOAT;
                            _valueNoGC.FloatValue =  (__VOFloat)(UInt32)v;
                        }
                        else 
                        {
                            _usualType = UsualType.INT;
                            _valueNoGC.IntValue = (int)(UInt32)v;
                        }
                        break;
                    case TypeCode.UInt64:
                        _usualType = UsualType.INT64;
                        // UInt64 is stored through an Int64 cast as INT64. Unlike UInt32, it has
                        // no FLOAT fallback.
                        _valueNoGC.Int64Value = (Int64)(UInt64)v;
                        break;
                    case TypeCode.Object:
                        // All types that are not primitives are matched by exact runtime type, so
                        // a class derived from one of the tested types falls through to the OBJECT
                        // branch.
                        if (oType == typeof(__Array))
                        {
                            _usualType = UsualType.ARRAY;
                            _value = v;
                        }
                        else if (oType == typeof(Vulcan.Codeblock))
                        {
                            if (v == null)
                                _usualType = UsualType.OBJECT; // To make it nil
                            else
                                _usualType = UsualType.CODEBLOCK; 
                            // Both codeblock types tested here are stored as the same CODEBLOCK
                            // kind with the reference in _value.
                            _value = v;
                        }
                        else if (oType == typeof(Vulcan._Codeblock))
                        {
                            if (v == null)
                                _usualType = UsualType.OBJECT; // To make it nil
                            else
                                _usualType = UsualType.CODEBLOCK; ;
                            _value = v;
                        }
                        else if (oType == typeof(__VODate))
                        {
                            _usualType = UsualType.DATE;
                            // An already boxed __VODate or __VOFloat is unboxed into the scalar
                            // payload instead of being kept as an object.
                            _valueNoGC.DateValue = (__VODate)v;
                        }
                        else if (oType == typeof(__VOFloat))
                        {
                            _usualType = UsualType.FLOAT;
                            _valueNoGC.FloatValue = (__VOFloat)v;
                        }
                        else if (oType == typeof(IntPtr))
                        {
                            _usualType = UsualType.PTR;
                            // A boxed IntPtr becomes PTR. A zero pointer stays PTR, but ToObject
                            // later reports it as null.
                            _valueNoGC.PointerValue = (IntPtr)v;
                        }
                        else if (oType == typeof(__Symbol))
                        {
                            _usualType = UsualType.SYMBOL;
                            // Symbols live in the scalar payload, so they never count toward
                            // GetHashCode.
                            _valueNoGC.SymbolValue = (__Symbol)v;
                        }
                        else if (oType == typeof(Pointer))
                        {
                            _usualType = UsualType.PTR;
                            // A System.Reflection.Pointer box holds an unmanaged pointer.
                            // Pointer.Unbox yields the raw void*, which is wrapped in an IntPtr
                            // and stored as PTR.
                            _valueNoGC.PointerValue = new IntPtr(Pointer.Unbox(v));
                        }
                        else if (oType == typeof(Runtime.DBFloat))
                        {
                            _usualType = UsualType.FLOAT;
                            // A DBFloat is converted through the __VOFloat constructor and tagged
                            // FLOAT.
                            _valueNoGC.FloatValue = new __VOFloat((Runtime.DBFloat) v);
                        }
                        else
                        {
                            // Any other object, including structs and classes derived from the
                            // types tested above, is kept by reference as OBJECT.
                            _usualType = UsualType.OBJECT;
                            _value = v;
                        }
                        break;
                }
            }
        }


        /// <summary>
        /// Classifies a value by a declared type t instead of v's runtime type, which lets callers
        /// that know the static type, such as reflection-driven code, pick the kind. When t is a
        /// value type, v must be boxed as exactly that type or its enum counterpart: unboxing null
        /// throws NullReferenceException, and unboxing another type throws InvalidCastException.
        /// </summary>
        [DebuggerNonUserCode()]
        unsafe public __Usual(object v, Type t)
        {
            TypeCode tc;

            if (t == typeof(__Usual))
            {
                // With a declared type of __Usual, v must be a boxed __Usual, and the three fields
                // are copied from it.
                __Usual u = (__Usual)v;
                _value = u._value;
                _valueNoGC = u._valueNoGC;
                _usualType = u._usualType;
            }
            else if (t == typeof(void))
            {
                // A declared void type yields NIL and ignores v entirely. This is the
                // constructor's only path to NIL apart from DBNull.
                _usualType = UsualType.NIL;

     	     }
     	     else
     	     {
     	         // Dispatch uses the declared type's code, so a declared type of object reaches
     	         // the Object arm even when v is a boxed int.
     	         tc = System.Type.GetTypeCode(t);
                switch (tc)
                {
                    case TypeCode.Boolean:
                        _usualType = UsualType.LOGIC;
                        _valueNoGC.BoolValue = (bool)v;
                        break;
                    case TypeCode.Byte:
                        _usualType = UsualType.INT;
                        _valueNoGC.IntValue = (byte)v;
                        break;
                    case TypeCode.Char:
                        _usualType = UsualType.INT;
                        _valueNoGC.IntValue = (Char)v;
                        break;
                    case TypeCode.DateTime:
                        _usualType = UsualType.DATE;
                        _valueNoGC.DateValue = (__VODate)(DateTime)v;
                        break;
                    // A DBNull declared type gives NIL, the same as in the runtime-type
                    // constructor.
                    case TypeCode.DBNull:
                        _usualType = UsualType.NIL;
                        _value = null;
                        break;
                    case TypeCode.Decimal:
                        _usualType = UsualType.OBJECT;
                        _value = v;
                        break;
                    case TypeCode.Double:
                        _usualType = UsualType.FLOAT;
                        _valueNoGC.FloatValue = (__VOFloat)(Double)v;
                        break;
                    case TypeCode.Int16:
                        _usualType = UsualType.INT;
                        _valueNoGC.IntValue = (Int16)v;
                        break;
                    case TypeCode.Int32:
                        _usualType = UsualType.INT;
                        _valueNoGC.IntValue = (int)v;
                        break;
                    case TypeCode.Int64:
                        _usualType = UsualType.INT64;
                        _valueNoGC.Int64Value = (Int64)v;
                        break;
                    case TypeCode.SByte:
                        _usualType = UsualType.INT;
                        _valueNoGC.IntValue = (SByte)v;
                        break;
                    case TypeCode.Single:
                        _usualType = UsualType.FLOAT;
                        _valueNoGC.FloatValue = (__VOFloat)(Single)v;
                        break;
                    case TypeCode.String:
                        _usualType = UsualType.STRING;
                        _value = v;
                        break;
                    case TypeCode.UInt16:
                        _usualType = UsualType.INT;
                        _valueNoGC.IntValue = (UInt16)v;
                        break;
                    case TypeCode.UInt32:
                        // Same UInt32 threshold as the runtime-type constructor: values above
                        // int.MaxValue become FLOAT, and the rest become INT.
                        if ((UInt32)v > 0x7FFFFFFF)
                        {
                            _usualType = UsualType.FLOAT;
                            _valueNoGC.FloatValue = (__VOFloat)(UInt32)v;
                        }
                        else
                        {
                            _usualType = UsualType.INT;
                            _valueNoGC.IntValue = (int)(UInt32)v;
                        }
                        break;
                    case TypeCode.UInt64:
                        _usualType = UsualType.INT64;
                        _valueNoGC.Int64Value = (Int64)(UInt64)v;
                        break;
                    case TypeCode.Object:
                        // The following tests compare the declared type t, not v's runtime type.
                        if (t == typeof(__Array))
                        {
                            _usualType = UsualType.ARRAY;
                            _value = v;
                        }
                        else if (t == typeof(Codeblock))
                        {
                            // A Codeblock declared type with a null v is tagged OBJECT with a null
                            // reference, which IsNil treats as nil.
                            _value = v;
                            if (v == null)
                                _usualType = UsualType.OBJECT; // To make it nil
                            else
                                _usualType = UsualType.CODEBLOCK;
                        }
                        else if (t == typeof(Runtime.RuntimeCodeblock))
                        {
                            // RuntimeCodeblock is matched here by declared type. The runtime-type
                            // constructor does not list it, so there a RuntimeCodeblock instance
                            // falls to OBJECT unless its exact type is one of the codeblock types
                            // tested above.
                            _value = v;
                            if (v == null)
                                _usualType = UsualType.OBJECT; // To make it nil
                            else
                                _usualType = UsualType.CODEBLOCK;
                        }
                        else if (t == typeof(__VODate))
                        {
                            _usualType = UsualType.DATE;
                            _valueNoGC.DateValue = (__VODate)v;
                        }
                        else if (t == typeof(__VOFloat))
                        {
                            _usualType = UsualType.FLOAT;
                            _valueNoGC.FloatValue = (__VOFloat)v;
                        }
                        else if (t == typeof(IntPtr))
                        {
                            _usualType = UsualType.PTR;
                            _valueNoGC.PointerValue = (IntPtr)v;
                        }
                        else if (t == typeof(__Symbol))
                        {
                            _usualType = UsualType.SYMBOL;
                            _valueNoGC.SymbolValue = (__Symbol)v;
                        }
                        else if (t == typeof(void*))
                        {
                            // Reflection hands pointer values over as boxed Pointer objects, so a
                            // void* declared type is stored only when v has that boxed form.
                            if (v.GetType() == typeof(Pointer))
                            {
                                _usualType = UsualType.PTR;
                                _valueNoGC.PointerValue = new IntPtr(Pointer.Unbox(v));
                            }
                            else
                            {
                                Debugger.Break();
                            }
                        }
                        else if (t == typeof(Pointer))
                        {
                            // A declared type of Pointer unboxes the raw pointer the same way.
                            _usualType = UsualType.PTR;
                            _valueNoGC.PointerValue = new IntPtr(Pointer.Unbox(v));
                        }
                        else if (t == typeof(Runtime.DBFloat))
                        {
                            _usualType = UsualType.FLOAT;
                            _valueNoGC.FloatValue = new __VOFloat((Runtime.DBFloat)v);
                        }

                        else if (t.IsPointer && v != null && v.GetType() == typeof(Pointer))
                        {
                            // Other typed pointers, such as int*, are accepted only when v is
                            // non-null and arrives as a boxed Pointer. Both checks are needed
                            // because Pointer.Unbox requires that exact box.
                            _usualType = UsualType.PTR;
                            _valueNoGC.PointerValue = new IntPtr(Pointer.Unbox(v));

                        }


                        else
                        {
                            // Fallback to OBJECT. With a declared type of object and a boxed 5,
                            // the result is OBJECT holding the boxed int, not INT 5 as the
                            // single-argument constructor would give.
                            _usualType = UsualType.OBJECT;
                            _value = v;
                        }
                        break;
                }
            }
        }


        /// <summary>
        /// Both arguments are ignored. The result is always OBJECT with a null reference, which
        /// IsNil reports as nil. op_Implicit uses this constructor for a null input.
        /// </summary>
        private __Usual(object v, Boolean isNull)
        {
            _valueNoGC.Int64Value = 0;          // To clear other bits, just in case
            _value = null;
            _usualType = UsualType.OBJECT;
        }

        /// <summary>
        /// A null array gives ARRAY with a null reference, which IsNil treats as nil and the
        /// __Array conversion turns back into null.
        /// </summary>
        private __Usual(__Array a)
        {
            _valueNoGC.Int64Value = 0;          // To clear other bits, just in case
            _value = a;
            _usualType = UsualType.ARRAY;
        }

        /// <summary>
        /// A null codeblock is tagged OBJECT, so IsCodeBlock is false for it and the Codeblock
        /// conversion returns null through its OBJECT-with-null branch.
        /// </summary>
        private __Usual(Codeblock cb)
        {
            _valueNoGC.Int64Value = 0;          // To clear other bits, just in case
            _value = cb;
            if (cb == null)
                _usualType = UsualType.OBJECT; // To make it nil
            else
                _usualType = UsualType.CODEBLOCK;
        }

        private __Usual(__VODate dt)
        {
            // Each scalar constructor writes only its own payload member and sets _value to null
            // so that IsNil and GetHashCode see no reference.
            _valueNoGC.DateValue = dt;
            _value = null;
            _usualType = UsualType.DATE;
        }

        private __Usual(__VOFloat f)
        {
            _valueNoGC.FloatValue = f;
            _value = null;
            _usualType = UsualType.FLOAT;
        }

        private __Usual(int i)
        {
            // This constructor is the target of every implicit conversion from the small integer
            // types and from UInt32 values up to int.MaxValue.
            _valueNoGC.IntValue = i;
            _value = null;
            _usualType = UsualType.INT;
        }

        private __Usual(Int64 i) 
        {
            // Reached from the Int64 implicit operator, so any long, even 0, becomes INT64.
            _valueNoGC.Int64Value = i;
            _value = null;
            _usualType = UsualType.INT64;
        }

        private __Usual(bool l)
        {
            _valueNoGC.BoolValue = l;
            _value = null;
            _usualType = UsualType.LOGIC;
        }
        /// <summary>
        /// Copies the zero-terminated text into a managed string with Psz2String and tags it PSZ.
        /// No switch in SystemType, TypeString, ValType, GetTypeCode or ToObject has a PSZ arm, so
        /// they return null, "", "", TypeCode.Empty and null for it. ToString falls to its default
        /// branch and returns the text.
        /// </summary>
        private __Usual(__Psz p)
        {
            _valueNoGC.Int64Value = 0;          // To clear other bits, just in case
            _value = Functions.Psz2String(p);
            _usualType = UsualType.PSZ;
        }

        private __Usual(IntPtr i)
        {
            _valueNoGC.PointerValue = i;
            _value = null;
            _usualType = UsualType.PTR;
        }

        private __Usual(string s)
        {
            // A null string still gives STRING, with a null _value. IsNil is false for it, IsEmpty
            // is true, and ToString returns null.
            _valueNoGC.Int64Value = 0;          // To clear other bits, just in case
            _value = s;
            _usualType = UsualType.STRING;
        }

        private __Usual(__Symbol s)
        {
            _valueNoGC.SymbolValue = s;
            _value = null;
            _usualType = UsualType.SYMBOL;
        }



        private __Usual(DateTime dt)
        {
            _valueNoGC.Int64Value = 0;          // To clear other bits, just in case
            // The DateTime is narrowed through the explicit __VODate conversion after the payload
            // is zeroed.
            _valueNoGC.DateValue = (__VODate)dt;
            _value = null;
            _usualType = UsualType.DATE;
        }


        /// <summary>
        /// Maps the tag to the CLR type of the stored payload. NIL maps to typeof(__Usual), an
        /// OBJECT with no reference maps to typeof(void), and any other OBJECT maps to the runtime
        /// type of its reference.
        /// </summary>
        internal Type SystemType
        {
            get
            {   
                switch (_usualType)
                {
                    case UsualType.ARRAY:
                        return typeof(__Array);
                    case UsualType.CODEBLOCK:
                        return typeof(Codeblock);
                    case UsualType.DATE:
                        return typeof(__VODate);
                    case UsualType.FLOAT:
                        return typeof(__VOFloat);
                    case UsualType.INT:
                        return typeof(int);
                    case UsualType.INT64:
                        return typeof(Int64);
                    case UsualType.LOGIC:
                        return typeof(bool);
                    case UsualType.OBJECT:
                        return ((_value == null) ? typeof(void) : _value.GetType());
                    case UsualType.PTR:
                        return typeof(IntPtr);
                    case UsualType.STRING:
                        return typeof(String);
                    case UsualType.SYMBOL:
                        return typeof(__Symbol);
                    case UsualType.NIL:
                        return typeof(__Usual);
                }
                // Reached only for a tag without a case above, such as PSZ.
                return null;
            }
        }


        /// <summary>
        /// The exponent operator. Every numeric pair is computed in double by Math.Pow and wrapped
        /// through the implicit double operator, so the result is always FLOAT: INT 2 ^ INT 3 gives
        /// FLOAT 8, never INT 8. The bool passed to UsualBinaryOpError is true when the left
        /// operand has the unsupported type and false when only the right one does. The other
        /// binary operators below use the same convention.
        /// </summary>
        public static __Usual __Pow(__Usual leftOperand, __Usual rightOperand)
        {
            UsualType ltype = leftOperand.UsualType;
            UsualType rtype = rightOperand.UsualType;

            if (ltype == UsualType.INT)
            {
                if (rtype == UsualType.INT)
                {
                    return Math.Pow(leftOperand._valueNoGC.IntValue, rightOperand._valueNoGC.IntValue);
                }
                else if (rtype == UsualType.INT64)
                {
                    // Math.Pow takes doubles, so an Int64 operand above 2^53 loses precision
                    // before the power is taken.
                    return Math.Pow(leftOperand._valueNoGC.IntValue, rightOperand._valueNoGC.Int64Value);
                }
                else if (rtype == UsualType.FLOAT)
                {
                    return Math.Pow(leftOperand._valueNoGC.IntValue, (double)rightOperand._valueNoGC.FloatValue);
                }
                else
                    throw Error.UsualBinaryOpError("^", false, SR.GetString(SR.ArgNotNumeric),
                        leftOperand, rightOperand);
            }
            else if (ltype == UsualType.INT64)
            {
                if (rtype == UsualType.INT)
                {
                    return Math.Pow(leftOperand._valueNoGC.Int64Value, rightOperand._valueNoGC.IntValue);
                }
                else if (rtype == UsualType.INT64)
                {
                    return Math.Pow(leftOperand._valueNoGC.Int64Value, rightOperand._valueNoGC.Int64Value);
                }
                else if (rtype == UsualType.FLOAT)
                {
                    return Math.Pow(leftOperand._valueNoGC.Int64Value, (double)rightOperand._valueNoGC.FloatValue);
                }
                else
                    throw Error.UsualBinaryOpError("^", false, SR.GetString(SR.ArgNotNumeric),
                        leftOperand, rightOperand);
            }
            else if (ltype == UsualType.FLOAT)
            {
                if (rtype == UsualType.INT)
                {
                    return Math.Pow((double)leftOperand._valueNoGC.FloatValue, rightOperand._valueNoGC.IntValue);
                }
                else if (rtype == UsualType.INT64)
                {
                    return Math.Pow((double)leftOperand._valueNoGC.FloatValue, rightOperand._valueNoGC.Int64Value);
                }
                else if (rtype == UsualType.FLOAT)
                {
                    return Math.Pow((double)leftOperand._valueNoGC.FloatValue, (double)rightOperand._valueNoGC.FloatValue);
                }
                else
                    throw Error.UsualBinaryOpError("^", false, SR.GetString(SR.ArgNotNumeric), 
                        leftOperand, rightOperand);
            }
            else
                throw Error.UsualBinaryOpError("^", true, SR.GetString(SR.ArgNotNumeric),
                        leftOperand, rightOperand);
        }


        /// <summary>
        /// Produces the PSZ kind through the private constructor. The implicit __Psz operator
        /// further below instead produces a STRING holding the same text.
        /// </summary>
        [DebuggerNonUserCode()]
        public static __Usual Psz2Usual(__Psz p)
        {
            __Usual u = new __Usual(p);
            return u;
        }

        /// <summary>
        /// The kind name used in messages. An OBJECT reports the full CLR name of its payload type,
        /// or "" when it holds no reference.
        /// </summary>
        internal string TypeString
        {
            get
            {
                switch (_usualType)
                {
                    case UsualType.ARRAY:
                        return "ARRAY";
                    case UsualType.CODEBLOCK:
                        return "CODEBLOCK";
                    case UsualType.DATE:
                        return "DATE";
                    case UsualType.FLOAT:
                        return "FLOAT";
                    case UsualType.INT:
                        return "INT";
                    case UsualType.INT64:
                        return "INT64";
                    case UsualType.LOGIC:
                        return "LOGIC";
                    case UsualType.OBJECT:
                        return (_value == null) ? "" : _value.GetType().FullName;
                    case UsualType.PTR:
                        return "PTR";
                    case UsualType.STRING:
                        return "STRING";
                    case UsualType.SYMBOL:
                        return "SYMBOL";
                    case UsualType.NIL:
                        return "USUAL";
                }
                return "";
            }
        }

        /// <summary>
        /// Boxed payload as returned by ToObject. The DebuggerDisplay attribute on the struct shows
        /// this value next to the tag.
        /// </summary>
        public Object Value
        {
            get
            {
                return ToObject(this);
            }
        }

        internal UsualType UsualType
        {
            get
            {
                return _usualType;
            }
        }

        /// <summary>
        /// NIL counts as nil, and so does an ARRAY or OBJECT holding no reference. A STRING with a
        /// null reference and a PTR holding zero are not nil. For example, a __Usual made from a
        /// null __Array reports IsNil as true.
        /// </summary>
        internal bool IsNil
        {
            get
            {
                return _usualType == UsualType.NIL ||
                    ((_usualType == UsualType.ARRAY || _usualType == UsualType.OBJECT) && _value == null);
            }
        }

        internal bool IsPtr
        {
            get
            {
                return _usualType == UsualType.PTR;
            }
        }

        internal bool IsArray
        {
            get
            {
                return _usualType == UsualType.ARRAY;
            }
        }

        internal bool IsInt64
        {
            get
            {
                return _usualType == UsualType.INT64;
            }
        }

        internal bool IsObject
        {
            get
            {
                return _usualType == UsualType.OBJECT;
            }
        }


        /// <summary>
        /// Runtime "&lt;&gt;" semantics. Two strings go to Functions.__StringNotEquals. An empty
        /// STRING against NIL, in either order, is not unequal. Every other pair negates
        /// UsualEquals, which throws for incompatible kinds such as STRING against DATE. The
        /// (string) casts go through the implicit string operator, which returns the text.
        /// </summary>
        public static Boolean __InexactNotEquals(__Usual uL, __Usual uR)
        {
            if (uL.UsualType == UsualType.STRING && uR.UsualType == UsualType.STRING)
                return Functions.__StringNotEquals((string)(uL._value), (string)(uR._value));
            else if ((uL.UsualType == UsualType.STRING && uR.UsualType == UsualType.NIL) &&
              ((string)uL != null && ((string)uL).Length == 0))
                return false;
            else if ((uL.UsualType == UsualType.NIL && uR.UsualType == UsualType.STRING) &&
              ((string)uR != null && ((string)uR).Length == 0))
                return false;
            else
                return !uL.UsualEquals(uR,"<>");
        }

        /// <summary>
        /// The string-typed overload accepts only a STRING on the left. Any other kind raises an
        /// error whose flag marks the left operand.
        /// </summary>
        public static Boolean __InexactNotEquals(__Usual ul, String uR)
        {
            if (ul.UsualType == UsualType.STRING)
            {
                return Functions.__StringNotEquals((string)ul, uR);
            }
            else
                throw Error.UsualBinaryOpError("<>", true, SR.GetString(SR.ArgsIncompatible), ul, uR);
        }


        internal bool IsCodeBlock
        {
            get
            {
                return _usualType == UsualType.CODEBLOCK;
            }
        }

        internal bool IsDate
        {
            get
            {
                return _usualType == UsualType.DATE;
            }
        }

        /// <summary>
        /// INT, INT64 and FLOAT count as numeric, but DATE and PTR do not. UsualEquals relies on
        /// this set to choose numeric comparison.
        /// </summary>
        internal bool IsNumeric
        {
            get
            {
                return _usualType == UsualType.INT || _usualType == UsualType.FLOAT || _usualType == UsualType.INT64;
            }
        }

        internal bool IsInteger
        {
            get
            {
                // Both integer kinds qualify, which lets UsualEquals compare INT with INT64
                // exactly as longs.
                return (_usualType == UsualType.INT || _usualType == UsualType.INT64);
            }
        }

        internal bool IsFloat
        {
            get
            {
                return _usualType == UsualType.FLOAT;
            }
        }


        /// <summary>
        /// Delegates to the implicit float operator, so NIL yields 0 and LOGIC, strings and objects
        /// raise a conversion error.
        /// </summary>
        public float ToSingle(IFormatProvider provider)
        {
            return (float)this;
        }
        internal bool IsLogic
        {
            get
            {
                return _usualType == UsualType.LOGIC;
            }
        }
        public decimal ToDecimal(IFormatProvider provider)
        {
            // Goes through double, so the decimal carries at most double precision. Kinds the
            // double operator rejects throw.
            return (Decimal)(Double)this;
        }

        internal bool IsLong
        {
            get
            {
                // True only for the 32-bit INT kind. An INT64 value reports false even when it is
                // small.
                return _usualType == UsualType.INT;
            }
        }

        public ushort ToUInt16(IFormatProvider provider)
        {
            // Delegates to the ushort operator, which truncates floats by cast.
            return (UInt16)this;
        }
        internal bool IsSymbol
        {
            get
            {
                return _usualType == UsualType.SYMBOL;
            }
        }

        internal bool IsString
        {
            get
            {
                return _usualType == UsualType.STRING;
            }
        }

        public Int16 ToInt16(IFormatProvider provider)
        {
            // Delegates to the short operator, which honours the VO11 rounding switch.
            return (Int16)this;
        }
        internal bool IsByRef
        {
            get
            {
                // True only on values built by CreateRef or the two-argument copy constructor.
                return _IsByRef;
            }
        }
        internal string ValType
        {
            get
            {
                // One-letter kind codes: all three numeric kinds give "N", PTR gives "-", NIL
                // gives "U", and an OBJECT gives "O" whether or not it holds a reference. For
                // example, INT64 5 gives "N". PSZ has no arm and gives "".
                switch (_usualType)
                {
                    case UsualType.ARRAY:
                        return "A";
                    case UsualType.CODEBLOCK:
                        return "B";
                    case UsualType.DATE:
                        return "D";
                    case UsualType.FLOAT:
                        return "N";
                    case UsualType.INT:
                        return "N";
                    case UsualType.INT64:
                        return "N";
                    case UsualType.LOGIC:
                        return "L";
                    case UsualType.OBJECT:
                        return "O";
                    case UsualType.PTR:
                        return "-";
                    case UsualType.STRING:
                        return "C";
                    case UsualType.SYMBOL:
                        return "#";
                    case UsualType.NIL:
                        return "U";
                }
                return "";
            }
        }

        public TypeCode GetTypeCode()
        {
            // Only INT, INT64, LOGIC and STRING report a specific TypeCode. FLOAT, DATE, PTR,
            // SYMBOL, NIL and every reference kind other than STRING report Object.
            switch (_usualType)
            {
                case UsualType.ARRAY:
                    return TypeCode.Object;
                case UsualType.CODEBLOCK:
                    return TypeCode.Object;
                case UsualType.DATE:
                    return TypeCode.Object;
                case UsualType.FLOAT:
                    return TypeCode.Object;
                case UsualType.INT:
                    return TypeCode.Int32;
                case UsualType.INT64:
                    return TypeCode.Int64;
                case UsualType.LOGIC:
                    return TypeCode.Boolean;
                case UsualType.OBJECT:
                    return TypeCode.Object;
                case UsualType.PTR:
                    return TypeCode.Object;
                case UsualType.STRING:
                    return TypeCode.String;
                case UsualType.SYMBOL:
                    return TypeCode.Object;
                case UsualType.NIL:
                    return TypeCode.Object;
            }
            // Reached for a tag without a case above, such as PSZ.
            return TypeCode.Empty;
        }
        public bool ToBoolean(IFormatProvider provider)
        {
            // Like the other IConvertible members here, ToBoolean ignores the provider and
            // delegates to the matching implicit operator, so it accepts LOGIC, INT, INT64 and NIL
            // and rejects the rest.
            return (bool)this;
        }
        public UInt32 ToUInt32(IFormatProvider provider)
        {
            // Delegates to the uint operator, which also accepts PTR.
            return (UInt32)this;
        }
        public byte ToByte(IFormatProvider provider)
        {
            // Delegates to the byte operator, which honours the VO11 rounding switch.
            return (byte)this;
        }
        public sbyte ToSByte(IFormatProvider provider)
        {
            // Delegates to the sbyte operator, which truncates floats by cast.
            return (sbyte)this;
        }
        public char ToChar(IFormatProvider provider)
        {
            // No char operator exists, so this uses the boxed payload's own IConvertible: INT 65
            // gives 'A'. NIL has a null payload, which fails the IsInstanceOfType test, so it
            // throws InvalidCastException, as does any payload that does not implement
            // IConvertible.
            object o = ToObject(this);

            if (typeof(IConvertible).IsInstanceOfType(o))
            {
                return ((IConvertible)o).ToChar(provider);
            }
            else
                throw new InvalidCastException();
        }
        public DateTime ToDateTime(IFormatProvider provider)
        {
            // Goes through the __VODate operator and then the DateTime conversion, so only DATE
            // and NIL are accepted. NIL becomes the date built from 0L.
            return (DateTime)(__VODate)this;
        }
        public Double ToDouble(IFormatProvider provider)
        {
            return (double)this;
        }
        public string ToString(IFormatProvider provider)
        {
            // The provider is ignored, and formatting follows the runtime-style ToString below.
            return this.ToString();
        }
        public Int32 ToInt32(IFormatProvider provider)
        {
            // Delegates to the int operator, which also accepts PTR and honours VO11.
            return (Int32)this;
        }
        public Int64 ToInt64(IFormatProvider provider)
        {
            // Delegates to the long operator, which has no PTR arm.
            return (Int64)this;
        }
        public Object ToType(Type conversionType, IFormatProvider provider)
        {
            // Pointer target types are served from PTR, INT or INT64 and returned as a boxed
            // IntPtr. Any other kind throws InvalidCastException.
            if (conversionType.IsPointer)
            {
                if (_usualType == UsualType.PTR)
                    return _valueNoGC.PointerValue;
                if (_usualType == UsualType.INT)
                    return (IntPtr)_valueNoGC.IntValue;
                if (_usualType == UsualType.INT64)
                    return (IntPtr)_valueNoGC.Int64Value;
                throw new InvalidCastException();
            }
            else
            {
                Object o = ToObject(this);
                // The payload is returned directly when it fits the target: a null payload fits
                // only reference types, and a non-null one fits when the target is assignable from
                // its runtime type. Otherwise the payload's IConvertible.ToType converts it, so
                // INT 5 requested as typeof(long) becomes 5L.
                if (o == null ? !conversionType.IsValueType : conversionType.IsAssignableFrom(o.GetType()))
                {
                    return o;
                }
                else if (typeof(IConvertible).IsInstanceOfType(o))
                {
                    return ((IConvertible)o).ToType(conversionType, provider);
                }
                throw new InvalidCastException();
            }
        }
        public UInt64 ToUInt64(IFormatProvider provider)
        {
            // Delegates to the UInt64 operator, whose INT branch passes through a UInt32 cast.
            return (UInt64)this;
        }
        [DebuggerNonUserCode()]
        static public object ToObject(__Usual u)
        {
            // Scalar kinds are boxed from the payload member that matches the tag, and reference
            // kinds return _value itself without copying.
            switch (u._usualType)
            {
                case UsualType.ARRAY:
                    return u._value;
                case UsualType.CODEBLOCK:
                    return u._value;
                case UsualType.DATE:
                    return u._valueNoGC.DateValue;
                case UsualType.FLOAT:
                    return u._valueNoGC.FloatValue;
                case UsualType.INT:
                    return u._valueNoGC.IntValue;
                case UsualType.INT64:
                    return u._valueNoGC.Int64Value;
                case UsualType.LOGIC:
                    return u._valueNoGC.BoolValue;
                case UsualType.OBJECT:
                    return u._value;
                case UsualType.PTR:
                    // A zero pointer is reported as null, so ToObject cannot tell a zero PTR apart
                    // from NIL.
                    return (u._valueNoGC.PointerValue == IntPtr.Zero) ? null : (object)u._valueNoGC.PointerValue;
                case UsualType.STRING:
                    return u._value;
                case UsualType.SYMBOL:
                    return u._valueNoGC.SymbolValue;
                case UsualType.NIL:
                    return null;
            }
            // Reached for a tag without a case above, such as PSZ, whose text is then not
            // returned.
            return null;
        }

        public object ToObject()
        {
            return ToObject(this);
        }

        public String AsString()
        {
            // Uses ToString, not the implicit string operator, so it works for every kind,
            // including numbers and dates.
            return ToString();
        }

        public override bool Equals(object o)
        {
            // A null argument equals only a nil value.
            if (o == null)
                return IsNil;
            else
            {
                // Any other argument is wrapped through op_Implicit and compared with UsualEquals,
                // so Equals can throw: an INT value asked Equals("x") raises an
                // incompatible-argument error rather than returning false.
                __Usual u = op_Implicit(o);
                return this.UsualEquals(u, "Usual.Equals()");
            }
        }

        // Exact equality (==): numbers by value, strings ordinally, dates, logics and symbols by
        // value, arrays, objects and codeblocks by reference. NIL equals NIL and the null object;
        // other pairs of different types raise an argument error.
        internal bool UsualEquals(__Usual rhs, string op)
        {
            // When either side is nil, the result is true only if both sides are nil. NIL against
            // INT 0 is false, and NIL against a null array is true.
            if (this.IsNil || rhs.IsNil)
                return (this.IsNil || (this.IsObject && this._value == null)) && (rhs.IsNil || (rhs.IsObject && rhs._value == null));
            if (this.IsNumeric && rhs.IsNumeric)
            {
                // Two integer kinds compare exactly as longs, so INT 2 equals INT64 2.
                if (this.IsInteger && rhs.IsInteger)
                    return (long)this == (long)rhs;
                // When either side is FLOAT, the values compare as doubles within
                // State.FloatDelta. For example, INT 2 against FLOAT 2.0 gives a difference of 0,
                // which is below the delta, so the result is true.
                return Math.Abs((double)this - (double)rhs) < State.FloatDelta;
            }
            if (this._usualType != rhs._usualType)
            {
                // Mismatched kinds where either side is OBJECT or PTR are simply unequal. Other
                // mismatches, such as STRING against DATE, raise the error with op as the reported
                // operator.
                if (this.IsObject || rhs.IsObject || this.IsPtr || rhs.IsPtr)
                    return false;
                throw Error.UsualBinaryOpError(op, true, SR.GetString(SR.ArgsIncompatible), this, rhs);
            }
            switch (_usualType)
            {
                case UsualType.STRING:
                    // Exact equality uses an ordinal string comparison here, unlike
                    // __InexactEquals.
                    return string.Equals((string)_value, (string)rhs._value, StringComparison.Ordinal);
                case UsualType.DATE:
                    return _valueNoGC.DateValue == rhs._valueNoGC.DateValue;
                case UsualType.LOGIC:
                    return _valueNoGC.BoolValue == rhs._valueNoGC.BoolValue;
                case UsualType.SYMBOL:
                    return _valueNoGC.SymbolValue == rhs._valueNoGC.SymbolValue;
                case UsualType.PTR:
                    return _valueNoGC.PointerValue == rhs._valueNoGC.PointerValue;
                default:
                    // ARRAY, CODEBLOCK and OBJECT compare by reference, so two distinct arrays
                    // with equal elements are unequal.
                    return ReferenceEquals(_value, rhs._value);
            }
        }

        // Empty(): NIL, blank strings, zero, empty dates, FALSE, empty arrays and symbols, null
        // pointers and objects.
        internal bool IsEmpty
        {
            // Runtime emptiness per kind. A string is empty when only spaces, tabs, CRs and LFs
            // remain after trimming: " \t" is empty, " a" is not. FLOAT is empty at exactly 0. A
            // DATE is empty when its own IsEmpty says so or when it equals the 0L date, which is
            // also the value the __VODate operator gives for NIL. The default arm covers OBJECT,
            // CODEBLOCK and PSZ and tests only for a null reference.
            get
            {
                switch (_usualType)
                {
                    case UsualType.NIL:
                        return true;
                    case UsualType.STRING:
                        return _value == null || ((string)_value).Trim(' ', '\t', '\r', '\n').Length == 0;
                    case UsualType.INT:
                        return _valueNoGC.IntValue == 0;
                    case UsualType.INT64:
                        return _valueNoGC.Int64Value == 0;
                    case UsualType.FLOAT:
                        return (double)_valueNoGC.FloatValue == 0;
                    case UsualType.DATE:
                        return _valueNoGC.DateValue.IsEmpty || _valueNoGC.DateValue == new __VODate(0L);
                    case UsualType.LOGIC:
                        return !_valueNoGC.BoolValue;
                    case UsualType.ARRAY:
                        return ((__Array)_value).IsEmpty;
                    case UsualType.SYMBOL:
                        return _valueNoGC.SymbolValue.IsEmpty;
                    case UsualType.PTR:
                        return _valueNoGC.PointerValue == IntPtr.Zero;
                    default:
                        return _value == null;
                }
            }
        }

        public override string ToString()
        {
            // Produces runtime-style text rather than CLR defaults: LOGIC prints ".T." or ".F.",
            // DATE goes through Functions.DToC, and an OBJECT with no reference prints
            // "NULL_OBJECT".
            switch (_usualType)
            {
                case UsualType.NIL:
                    return "NIL";
                case UsualType.STRING:
                    return (string)_value;
                case UsualType.INT:
                    return _valueNoGC.IntValue.ToString();
                case UsualType.INT64:
                    return _valueNoGC.Int64Value.ToString();
                case UsualType.FLOAT:
                    return _valueNoGC.FloatValue.ToString();
                case UsualType.DATE:
                    return Functions.DToC(_valueNoGC.DateValue);
                case UsualType.LOGIC:
                    return _valueNoGC.BoolValue ? ".T." : ".F.";
                case UsualType.SYMBOL:
                    return _valueNoGC.SymbolValue.ToString();
                case UsualType.PTR:
                    // X8 pads to at least eight hexadecimal digits, so a pointer of 255 prints
                    // "0x000000FF", while a wider 64-bit pointer prints all of its digits.
                    return "0x" + _valueNoGC.PointerValue.ToString("X8");
                default:
                    return _value == null ? "NULL_OBJECT" : _value.ToString();
            }
        }

        public int CompareTo(object o)
        {
            // The argument is wrapped with op_Implicit, then ordered with > and then <, with 0
            // when neither holds. Kinds those operators reject, including NIL and mixed kinds,
            // throw rather than returning a result.
            __Usual u = op_Implicit(o);
            if (this > u)
                return 1;
            if (this < u)
                return -1;
            return 0;
        }
        // override object.GetHashCode
        public override int GetHashCode()
        {
            // Only the reference payload contributes, so every scalar kind hashes to 0. INT 1 and
            // INT 2 therefore collide. This stays consistent with UsualEquals, where equal numbers
            // of any kind both hash to 0.
            return _value != null ? _value.GetHashCode() : 0;
        }


        /// <summary>
        /// Right shift. The count must be INT. C# masks the count to its low 5 bits for int and its
        /// low 6 bits for long, so INT 8 &gt;&gt; 33 shifts by 1 and gives 4. An INT64 left operand
        /// keeps the INT64 kind.
        /// </summary>
        public static __Usual operator >>(__Usual leftOperand, __Usual rightOperand)
        {
            UsualType ltype = leftOperand.UsualType;
            UsualType rtype = rightOperand.UsualType;

            
            if (ltype == UsualType.INT)
            {
                if (rtype == UsualType.INT)
                {
                    return (leftOperand._valueNoGC.IntValue >> rightOperand._valueNoGC.IntValue);
                }
                else
                    throw Error.UsualBinaryOpError(">>", false, SR.GetString(SR.ArgNotInt32),
                        leftOperand, rightOperand);
            }
            else if (ltype == UsualType.INT64)
            {
                if (rtype == UsualType.INT)
                {
                    return (leftOperand._valueNoGC.Int64Value >> rightOperand._valueNoGC.IntValue);
                }
                else
                    throw Error.UsualBinaryOpError(">>", false, SR.GetString(SR.ArgNotInt32),
                        leftOperand, rightOperand);
            }
            else
                throw Error.UsualBinaryOpError(">>", true, SR.GetString(SR.ArgNotInteger),
                    leftOperand, rightOperand);
        }

        /// <summary>
        /// Runtime "=" semantics. Two strings are compared by Functions.__StringEquals instead of
        /// the ordinal test that == uses. Everything else goes to UsualEquals with "=" as the
        /// operator reported in errors.
        /// </summary>
        public static Boolean __InexactEquals(__Usual uL, __Usual uR)
        {
            if (uL.UsualType == UsualType.STRING && uR.UsualType == UsualType.STRING)
                return Functions.__StringEquals((string)(uL._value), (string)(uR._value));

            else
                return uL.UsualEquals(uR,"=");
        }
        /// <summary>
        /// The string-typed overload accepts only a STRING on the left, mirroring
        /// __InexactNotEquals.
        /// </summary>
        public static Boolean __InexactEquals(__Usual ul, String uR)
        {
            if (ul.UsualType == UsualType.STRING)
            {
                return Functions.__StringEquals((string)ul, uR);
            }
            else
                throw Error.UsualBinaryOpError("=", true, SR.GetString(SR.ArgsIncompatible),ul,uR);
        }

        public __Usual Clone() {
            // OBJECT is re-wrapped through the runtime-type constructor, which shares the same
            // reference but can reclassify it: an OBJECT holding a boxed 5, as made by the
            // declared-type constructor, clones to INT 5. STRING gets a new string instance
            // through String.Copy, and ARRAY is copied by Functions.AClone. Every other kind is
            // returned as a plain struct copy.
            switch (_usualType) {
                case UsualType.OBJECT:
                    return _value == null ? this : new __Usual(_value);
                case UsualType.STRING:
                    return (__Usual) String.Copy((String)_value);
                case UsualType.ARRAY:
                    return (__Usual)Functions.AClone((__Array)_value);
            }
            return this;
        }
        public static __Usual operator +(__Usual u)
        {
            // Unary plus accepts only the three numeric kinds and returns them unchanged.
            UsualType type = u.UsualType;
            
            if (type == UsualType.INT)
            {
                    return u;
            }
            else if (type == UsualType.INT64)
            {
                    return u;
            }
            else if (type == UsualType.FLOAT)
            {
                    return u;
            }
            else
                throw Error.UsualUnaryOpError("+", u);
        }
        
        public static __Usual operator -(__Usual u)
        {
            // Negation keeps the kind: INT gives an int result through the int operator, INT64
            // gives a long, and FLOAT uses the __VOFloat negation.
            UsualType type = u.UsualType;
            
            if (type == UsualType.INT)
            {
                    return -u._valueNoGC.IntValue;
            }
            else if (type == UsualType.INT64)
            {
                    return -u._valueNoGC.Int64Value;
            }
            else if (type == UsualType.FLOAT)
            {
                    return -(u._valueNoGC.FloatValue);
            }
            else
                throw Error.UsualUnaryOpError("-", u);    
        }
        public static bool operator !(__Usual u)
        {
            // Logical not accepts only LOGIC. INT is rejected here even though the bool operator
            // accepts it.
            if (u.UsualType == UsualType.LOGIC)
            {
                return !u._valueNoGC.BoolValue;
            }
            else
                throw Error.UsualUnaryOpError("!", u);
        }

        public static int operator ~(__Usual u)
        {
            // Returns a plain int, not a __Usual. The INT64 complement is computed in 64 bits and
            // then narrowed with an int cast.
            UsualType type = u.UsualType;
            
            if (type == UsualType.INT)
            {
                return ~u._valueNoGC.IntValue;
            }
            else if (type == UsualType.INT64)
            {
                return (int)~u._valueNoGC.Int64Value;
            }
            else
                throw Error.UsualUnaryOpError("~", u);
        }
        
        public static __Usual operator ++(__Usual u)
        {
            // C# ++ returns the new value and the compiler assigns it back, so this builds a fresh
            // __Usual. DATE is advanced by one through the __VODate addition operator.
            UsualType type = u.UsualType;
            
            if (type == UsualType.INT)
            {
                    return (u._valueNoGC.IntValue + 1);
            }
            else if (type == UsualType.INT64)
            {
                    return (u._valueNoGC.Int64Value + 1);
            }
            else if (type == UsualType.FLOAT)
            {
                    return (u._valueNoGC.FloatValue + new __VOFloat(1D, 0, 0));
            }
            else if (type == UsualType.DATE)
            {
                    return (u._valueNoGC.DateValue + 1);
            }
            else
                throw Error.UsualUnaryOpError("++", u);
        }

        
        public static __Usual operator --(__Usual u)
        {
            // Mirror of ++: each kind steps back by one through its own subtraction, and the
            // result keeps the kind.
            UsualType type = u.UsualType;
            
            if (type == UsualType.INT)
            {
                    return (u._valueNoGC.IntValue - 1);
            }
            else if (type == UsualType.INT64)
            {
                    return (u._valueNoGC.Int64Value - 1);
            }
            else if (type == UsualType.FLOAT)
            {
                    return (u._valueNoGC.FloatValue - new __VOFloat(1D, 0, 0));
            }
            else if (type == UsualType.DATE)
            {
                    return (u._valueNoGC.DateValue - 1);
            }
            else
                throw Error.UsualUnaryOpError("--", u);
        }
        public static __Usual operator +(__Usual leftOperand, __Usual rightOperand)
        {
            // Addition. Integer pairs stay integral: INT + INT gives an int result and stays INT,
            // and INT + INT64 widens to long and gives INT64. A pair that includes FLOAT converts
            // the integer side to __VOFloat, so INT 2 + FLOAT 1.5 gives FLOAT 3.5. STRING + STRING
            // concatenates, and DATE + numeric shifts the date.
            UsualType ltype = leftOperand.UsualType;
            UsualType rtype = rightOperand.UsualType;

            
            if (ltype == UsualType.INT)
            {
                if (rtype == UsualType.INT)
                {
                    return (leftOperand._valueNoGC.IntValue + rightOperand._valueNoGC.IntValue);
                }
                else if (rtype == UsualType.INT64)
                {
                    return (leftOperand._valueNoGC.IntValue + rightOperand._valueNoGC.Int64Value);
                }
                else if (rtype == UsualType.FLOAT)
                {
                    return ((__VOFloat)(leftOperand._valueNoGC.IntValue) + rightOperand._valueNoGC.FloatValue);
                }
                else
                    throw Error.UsualBinaryOpError("+", false, SR.GetString(SR.ArgNotNumeric),
                        leftOperand, rightOperand);
            }
            else if (ltype == UsualType.INT64)
            {
                if (rtype == UsualType.INT)
                {
                    return (leftOperand._valueNoGC.Int64Value + rightOperand._valueNoGC.IntValue);
                }
                else if (rtype == UsualType.INT64)
                {
                    return (leftOperand._valueNoGC.Int64Value + rightOperand._valueNoGC.Int64Value);
                }
                else if (rtype == UsualType.FLOAT)
                {
                    return ((__VOFloat)(leftOperand._valueNoGC.Int64Value) + rightOperand._valueNoGC.FloatValue);
                }
                else
                    throw Error.UsualBinaryOpError("+", false, SR.GetString(SR.ArgNotNumeric),
                        leftOperand, rightOperand);
            }
            else if (ltype == UsualType.FLOAT)
            {
                if (rtype == UsualType.INT)
                {
                    return (leftOperand._valueNoGC.FloatValue + (__VOFloat)(rightOperand._valueNoGC.IntValue));
                }
                else if (rtype == UsualType.INT64)
                {
                    return (leftOperand._valueNoGC.FloatValue + (__VOFloat)(rightOperand._valueNoGC.Int64Value));
                }
                else if (rtype == UsualType.FLOAT)
                {
                    return (leftOperand._valueNoGC.FloatValue + rightOperand._valueNoGC.FloatValue);
                }
                else
                    throw Error.UsualBinaryOpError("+", false, SR.GetString(SR.ArgNotNumeric),
                        leftOperand, rightOperand);
            }
            else if (ltype == UsualType.STRING)
            {
                if (rtype == UsualType.STRING)
                {
                    // C# concatenation treats a null string as empty, so a STRING holding null
                    // concatenates as "".
                    return ((string)(leftOperand._value)) + ((string)(rightOperand._value));
                }
                else
                    throw Error.UsualBinaryOpError("+", false, SR.GetString(SR.ArgNotString), 
                        leftOperand,rightOperand);
            }
            else if (ltype == UsualType.DATE)
            {
                if (rtype == UsualType.INT)
                {
                    // The day offset goes to the __VODate addition operator. A FLOAT offset is
                    // passed as a double.
                    return (leftOperand._valueNoGC.DateValue + rightOperand._valueNoGC.IntValue);
                }
                else if (rtype == UsualType.INT64)
                {
                    return (leftOperand._valueNoGC.DateValue + rightOperand._valueNoGC.Int64Value);
                }
                else if (rtype == UsualType.FLOAT)
                {
                    return (leftOperand._valueNoGC.DateValue + (double)rightOperand._valueNoGC.FloatValue);
                }
                else
                    throw Error.UsualBinaryOpError("+", false, SR.GetString(SR.ArgNotNumeric),
                        leftOperand,rightOperand);
            }
            else
                throw Error.UsualBinaryOpError("+", true, SR.GetString(SR.InvalidArgType),
                        leftOperand,rightOperand);
        }
        public static __Usual operator -(__Usual leftOperand, __Usual rightOperand)
        {
            // Subtraction follows the same numeric promotion as addition. STRING - STRING goes to
            // CompilerServices.StringSubtract. A DATE can subtract a number or another DATE.
            UsualType ltype = leftOperand.UsualType;
            UsualType rtype = rightOperand.UsualType;

            
            if (ltype == UsualType.INT)
            {
                if (rtype == UsualType.INT)
                {
                    return (leftOperand._valueNoGC.IntValue - rightOperand._valueNoGC.IntValue);
                }
                else if (rtype == UsualType.INT64)
                {
                    return (leftOperand._valueNoGC.IntValue - rightOperand._valueNoGC.Int64Value);
                }
                else if (rtype == UsualType.FLOAT)
                {
                    return ((__VOFloat)(leftOperand._valueNoGC.IntValue) - rightOperand._valueNoGC.FloatValue);
                }
                else
                    throw Error.UsualBinaryOpError("-", false, SR.GetString(SR.ArgNotNumeric),
                        leftOperand,rightOperand);
            }
            else if (ltype == UsualType.INT64)
            {
                if (rtype == UsualType.INT)
                {
                    return (leftOperand._valueNoGC.Int64Value - rightOperand._valueNoGC.IntValue);
                }
                else if (rtype == UsualType.INT64)
                {
                    return (leftOperand._valueNoGC.Int64Value - rightOperand._valueNoGC.Int64Value);
                }
                else if (rtype == UsualType.FLOAT)
                {
                    return ((__VOFloat)(leftOperand._valueNoGC.Int64Value) - rightOperand._valueNoGC.FloatValue);
                }
                else
                    throw Error.UsualBinaryOpError("-", false, SR.GetString(SR.ArgNotNumeric),
                        leftOperand, rightOperand);
            }
            else if (ltype == UsualType.FLOAT)
            {
                if (rtype == UsualType.INT)
                {
                    return (leftOperand._valueNoGC.FloatValue - (__VOFloat)(rightOperand._valueNoGC.IntValue));
                }
                else if (rtype == UsualType.INT64)
                {
                    return (leftOperand._valueNoGC.FloatValue - (__VOFloat)(rightOperand._valueNoGC.Int64Value));
                }
                else if (rtype == UsualType.FLOAT)
                {
                    return (leftOperand._valueNoGC.FloatValue - rightOperand._valueNoGC.FloatValue);
                }
                else
                    throw Error.UsualBinaryOpError("-", false, SR.GetString(SR.ArgNotNumeric),
                        leftOperand, rightOperand);
            }
            else if (ltype == UsualType.STRING)
            {
                if (rtype == UsualType.STRING)
                {
                    return Internal.CompilerServices.StringSubtract((string)(leftOperand._value), (string)(rightOperand._value));
                }
                else
                    throw Error.UsualBinaryOpError("-", false, global::SR.GetString(global::SR.ArgNotString),
                        leftOperand,rightOperand);
            }
            else if (ltype == UsualType.DATE)
            {
                if (rtype == UsualType.INT)
                {
                    return (leftOperand._valueNoGC.DateValue - rightOperand._valueNoGC.IntValue);
                }
                else if (rtype == UsualType.INT64)
                {
                    return (leftOperand._valueNoGC.DateValue - rightOperand._valueNoGC.Int64Value);
                }
                else if (rtype == UsualType.FLOAT)
                {
                    return (leftOperand._valueNoGC.DateValue - (double)rightOperand._valueNoGC.FloatValue);
                }
                else if (rtype == UsualType.DATE)
                {
                    // The result of the __VODate difference is converted through whichever
                    // implicit __Usual operator matches its type.
                    return (leftOperand._valueNoGC.DateValue - rightOperand._valueNoGC.DateValue);
                }
                else
                    throw Error.UsualBinaryOpError("-", false, global::SR.GetString(global::SR.ArgNotNumeric),
                        leftOperand,rightOperand);
            }
            else
                throw Error.UsualBinaryOpError("-", true, global::SR.GetString(global::SR.InvalidArgType),
                        leftOperand,rightOperand);
        }
        
        public static __Usual operator *(__Usual leftOperand, __Usual rightOperand)
        {
            // Multiplication accepts only numeric pairs, with the same int, long and __VOFloat
            // promotion as addition. Strings and dates are rejected.
            UsualType ltype = leftOperand.UsualType;
            UsualType rtype = rightOperand.UsualType;

            
            if (ltype == UsualType.INT)
            {
                if (rtype == UsualType.INT)
                {
                    return (leftOperand._valueNoGC.IntValue * rightOperand._valueNoGC.IntValue);
                }
                else if (rtype == UsualType.INT64)
                {
                    return (leftOperand._valueNoGC.IntValue * rightOperand._valueNoGC.Int64Value);
                }
                else if (rtype == UsualType.FLOAT)
                {
                    return ((__VOFloat)(leftOperand._valueNoGC.IntValue) * rightOperand._valueNoGC.FloatValue);
                }
                else
                    throw Error.UsualBinaryOpError("*", false, SR.GetString(SR.ArgNotNumeric),
                        leftOperand,rightOperand);
            }
            else if (ltype == UsualType.INT64)
            {
                if (rtype == UsualType.INT)
                {
                    return (leftOperand._valueNoGC.Int64Value * rightOperand._valueNoGC.IntValue);
                }
                else if (rtype == UsualType.INT64)
                {
                    return (leftOperand._valueNoGC.Int64Value * rightOperand._valueNoGC.Int64Value);
                }
                else if (rtype == UsualType.FLOAT)
                {
                    return ((__VOFloat)(leftOperand._valueNoGC.Int64Value) * rightOperand._valueNoGC.FloatValue);
                }
                else
                    throw Error.UsualBinaryOpError("*", false, SR.GetString(SR.ArgNotNumeric),
                        leftOperand, rightOperand);
            }
            else if (ltype == UsualType.FLOAT)
            {
                if (rtype == UsualType.INT)
                {
                    return (leftOperand._valueNoGC.FloatValue * (__VOFloat)(rightOperand._valueNoGC.IntValue));
                }
                else if (rtype == UsualType.INT64)
                {
                    return (leftOperand._valueNoGC.FloatValue * (__VOFloat)(rightOperand._valueNoGC.Int64Value));
                }
                else if (rtype == UsualType.FLOAT)
                {
                    return (leftOperand._valueNoGC.FloatValue * rightOperand._valueNoGC.FloatValue);
                }
                else
                    throw Error.UsualBinaryOpError("*", false, SR.GetString(SR.ArgNotNumeric),
                        leftOperand, rightOperand);
            }
            else
                throw Error.UsualBinaryOpError("*", true, SR.GetString(SR.InvalidArgType),
                        leftOperand,rightOperand);
        }
        public static __Usual operator /(__Usual leftOperand, __Usual rightOperand)
        {
            // Division returns an integer when the division is exact and a FLOAT otherwise: INT 6
            // / INT 3 gives INT 2, and INT 7 / INT 2 gives a remainder of 1, so it is recomputed
            // as FLOAT 3.5.
            UsualType ltype = leftOperand.UsualType;
            UsualType rtype = rightOperand.UsualType;

            
            if (ltype == UsualType.INT)
            {
                if (rtype == UsualType.INT)
                {
                    int remainder;
                    // Math.DivRem runs first, so an integer zero divisor throws
                    // DivideByZeroException before the float fallback is reached.
                    int div = Math.DivRem(leftOperand._valueNoGC.IntValue, rightOperand._valueNoGC.IntValue, out remainder);
                    if (remainder == 0)
                        return (div);
                    else
                        return ((__VOFloat)(leftOperand._valueNoGC.IntValue) / (__VOFloat)(rightOperand._valueNoGC.IntValue));
                }
                else if (rtype == UsualType.INT64)
                {
                    Int64 remainder;
                    // The int side is widened to Int64 so that DivRem can use its long overload.
                    // An exact result comes back as INT64.
                    Int64 div = Math.DivRem((Int64)leftOperand._valueNoGC.IntValue, rightOperand._valueNoGC.Int64Value, out remainder);
                    if (remainder == 0)
                    	return div;
                    else
                        return ((__VOFloat)(leftOperand._valueNoGC.IntValue) / (__VOFloat)(rightOperand._valueNoGC.Int64Value));
                }
                else if (rtype == UsualType.FLOAT)
                {
                        // When either side is FLOAT, the result is always a __VOFloat quotient,
                        // with no exactness test.
                        return ((__VOFloat)(leftOperand._valueNoGC.IntValue) / rightOperand._valueNoGC.FloatValue);
                }
                else
                    throw Error.UsualBinaryOpError("/", false, SR.GetString(SR.ArgNotNumeric),
                        leftOperand, rightOperand);
            }
            else if (ltype == UsualType.INT64)
            {
                if (rtype == UsualType.INT)
                {
                    Int64 remainder;
                    Int64 div = Math.DivRem(leftOperand._valueNoGC.Int64Value, (Int64)rightOperand._valueNoGC.IntValue, out remainder);
                    if (remainder == 0)
                    	return div;
                    else
                        return ((__VOFloat)(leftOperand._valueNoGC.Int64Value) / (__VOFloat)(rightOperand._valueNoGC.IntValue));
                }
                else if (rtype == UsualType.INT64)
                {
                    Int64 remainder;
                    Int64 div = Math.DivRem(leftOperand._valueNoGC.Int64Value, rightOperand._valueNoGC.Int64Value, out remainder);
                    if (remainder == 0)
                    	return div;
                    else
                        return ((__VOFloat)(leftOperand._valueNoGC.Int64Value) / (__VOFloat)(rightOperand._valueNoGC.Int64Value));
                }
                else if (rtype == UsualType.FLOAT)
                {
                        return ((__VOFloat)(leftOperand._valueNoGC.Int64Value) / rightOperand._valueNoGC.FloatValue);
                }
                else
                    throw Error.UsualBinaryOpError("/", false, SR.GetString(SR.ArgNotNumeric),
                        leftOperand, rightOperand);
            }
            else if (ltype == UsualType.FLOAT)
            {
                if (rtype == UsualType.INT)
                {
                    return (leftOperand._valueNoGC.FloatValue / (__VOFloat)(rightOperand._valueNoGC.IntValue));
                }
                else if (rtype == UsualType.INT64)
                {
                    return (leftOperand._valueNoGC.FloatValue / (__VOFloat)(rightOperand._valueNoGC.Int64Value));
                }
                else if (rtype == UsualType.FLOAT)
                {
                    return (leftOperand._valueNoGC.FloatValue / rightOperand._valueNoGC.FloatValue);
                }
                else
                    throw Error.UsualBinaryOpError("/", false, SR.GetString(SR.ArgNotNumeric),
                        leftOperand, rightOperand);
            }
            else
                throw Error.UsualBinaryOpError("/", true, SR.GetString(SR.InvalidArgType),
                        leftOperand,rightOperand);
        }
        
        public static __Usual operator %(__Usual leftOperand, __Usual rightOperand)
        {
            // Modulo uses C# remainder semantics, where the sign follows the dividend: INT -7 %
            // INT 3 gives -1. An integer zero divisor throws DivideByZeroException. Float pairs
            // use the __VOFloat % operator.
            UsualType ltype = leftOperand.UsualType;
            UsualType rtype = rightOperand.UsualType;

            
            if (ltype == UsualType.INT)
            {
                if (rtype == UsualType.INT)
                {
                    return (leftOperand._valueNoGC.IntValue % rightOperand._valueNoGC.IntValue);
                }
                else if (rtype == UsualType.INT64)
                {
                    return (leftOperand._valueNoGC.IntValue % rightOperand._valueNoGC.Int64Value);
                }
                else if (rtype == UsualType.FLOAT)
                {
                        return ((__VOFloat)(leftOperand._valueNoGC.IntValue) % rightOperand._valueNoGC.FloatValue);
                }
                else
                    throw Error.UsualBinaryOpError("%", false, SR.GetString(SR.ArgNotNumeric),
                        leftOperand, rightOperand);
            }
            else if (ltype == UsualType.INT64)
            {
                if (rtype == UsualType.INT)
                {
                    return (leftOperand._valueNoGC.Int64Value % rightOperand._valueNoGC.IntValue);
                }
                else if (rtype == UsualType.INT64)
                {
                    return (leftOperand._valueNoGC.Int64Value % rightOperand._valueNoGC.Int64Value);
                }
                else if (rtype == UsualType.FLOAT)
                {
                        return ((__VOFloat)(leftOperand._valueNoGC.Int64Value) % rightOperand._valueNoGC.FloatValue);
                }
                else
                    throw Error.UsualBinaryOpError("%", false, SR.GetString(SR.ArgNotNumeric),
                        leftOperand, rightOperand);
            }
            else if (ltype == UsualType.FLOAT)
            {
                if (rtype == UsualType.INT)
                {
                    return (leftOperand._valueNoGC.FloatValue % (__VOFloat)(rightOperand._valueNoGC.IntValue));
                }
                else if (rtype == UsualType.INT64)
                {
                    return (leftOperand._valueNoGC.FloatValue % (__VOFloat)(rightOperand._valueNoGC.Int64Value));
                }
                else if (rtype == UsualType.FLOAT)
                {
                    return (leftOperand._valueNoGC.FloatValue % rightOperand._valueNoGC.FloatValue);
                }
                else
                    throw Error.UsualBinaryOpError("%", false, SR.GetString(SR.ArgNotNumeric),
                        leftOperand, rightOperand);
            }
            else
                throw Error.UsualBinaryOpError("%", true, SR.GetString(SR.InvalidArgType),
                        leftOperand,rightOperand);
        }
        
        public static __Usual operator &(__Usual leftOperand, __Usual rightOperand)
        {
            // Bitwise and accepts only integer kinds. INT & INT64 widens the int to long and gives
            // INT64. FLOAT is rejected with the not-an-integer message.
            UsualType ltype = leftOperand.UsualType;
            UsualType rtype = rightOperand.UsualType;

            
            if (ltype == UsualType.INT)
            {
                if (rtype == UsualType.INT)
                {
                    return (leftOperand._valueNoGC.IntValue & rightOperand._valueNoGC.IntValue);
                }
                else if (rtype == UsualType.INT64)
                {
                    return (leftOperand._valueNoGC.IntValue & rightOperand._valueNoGC.Int64Value);
                }
                else
                    throw Error.UsualBinaryOpError("&", false, SR.GetString(SR.ArgNotInteger),
                        leftOperand,rightOperand);
            }
            else if (ltype == UsualType.INT64)
            {
                if (rtype == UsualType.INT)
                {
                    return (leftOperand._valueNoGC.Int64Value & rightOperand._valueNoGC.IntValue);
                }
                else if (rtype == UsualType.INT64)
                {
                    return (leftOperand._valueNoGC.Int64Value & rightOperand._valueNoGC.Int64Value);
                }
                else
                    throw Error.UsualBinaryOpError("&", false, SR.GetString(SR.ArgNotInteger),
                        leftOperand, rightOperand);
            }
            else
                throw Error.UsualBinaryOpError("&", true, SR.GetString(SR.ArgNotInteger),
                        leftOperand,rightOperand);
        }
        public static __Usual operator |(__Usual leftOperand, __Usual rightOperand)
        {
            // Bitwise or has the same kind rules and promotion as &.
            UsualType ltype = leftOperand.UsualType;
            UsualType rtype = rightOperand.UsualType;

            
            if (ltype == UsualType.INT)
            {
                if (rtype == UsualType.INT)
                {
                    return (leftOperand._valueNoGC.IntValue | rightOperand._valueNoGC.IntValue);
                }
                else if (rtype == UsualType.INT64)
                {
                    return (leftOperand._valueNoGC.IntValue | rightOperand._valueNoGC.Int64Value);
                }
                else
                    throw Error.UsualBinaryOpError("|", false, SR.GetString(SR.ArgNotInteger),
                        leftOperand,rightOperand);
            }
            else if (ltype == UsualType.INT64)
            {
                if (rtype == UsualType.INT)
                {
                    return (leftOperand._valueNoGC.Int64Value | rightOperand._valueNoGC.IntValue);
                }
                else if (rtype == UsualType.INT64)
                {
                    return (leftOperand._valueNoGC.Int64Value | rightOperand._valueNoGC.Int64Value);
                }
                else
                    throw Error.UsualBinaryOpError("|", false, SR.GetString(SR.ArgNotInteger),
                        leftOperand, rightOperand);
            }
            else
                throw Error.UsualBinaryOpError("|", true, SR.GetString(SR.ArgNotInteger),
                        leftOperand,rightOperand);
        }
        
        public static __Usual operator <<(__Usual leftOperand, __Usual rightOperand)
        {
            // Left shift. The count must be INT and is masked the same way as for >>: INT 1 << 33
            // shifts by 1 and gives 2.
            UsualType ltype = leftOperand.UsualType;
            UsualType rtype = rightOperand.UsualType;

            
            if (ltype == UsualType.INT)
            {
                if (rtype == UsualType.INT)
                {
                    return (leftOperand._valueNoGC.IntValue << rightOperand._valueNoGC.IntValue);
                }
                else
                    throw Error.UsualBinaryOpError("<<", false, SR.GetString(SR.ArgNotInt32),
                        leftOperand,rightOperand);
            }
            else if (ltype == UsualType.INT64)
            {
                if (rtype == UsualType.INT)
                {
                    return (leftOperand._valueNoGC.Int64Value << rightOperand._valueNoGC.IntValue);
                }
                else
                    throw Error.UsualBinaryOpError("<<", false, SR.GetString(SR.ArgNotInt32),
                        leftOperand,rightOperand);
            }
            else
                throw Error.UsualBinaryOpError("<<", true, SR.GetString(SR.ArgNotInteger),
                        leftOperand,rightOperand);
        }
        
        public static bool operator ==(__Usual leftOperand, __Usual rightOperand)
        {
            // Exact equality. See UsualEquals for the per-kind rules, including the error raised
            // for incompatible kinds.
            return leftOperand.UsualEquals(rightOperand,"==");
        }

        public static bool operator !=(__Usual leftOperand, __Usual rightOperand)
        {
            // For two strings this negates Functions.__StringEquals rather than the ordinal test
            // that == uses, so a != b is not always the negation of a == b. Every other pair
            // negates UsualEquals.
            if (leftOperand.UsualType == UsualType.STRING && rightOperand.UsualType == UsualType.STRING)
                return !Functions.__StringEquals((string)(leftOperand._value), (string)(rightOperand._value));

            else
                return !leftOperand.UsualEquals(rightOperand,"!=");
        }
        
        public static bool operator >(__Usual leftOperand, __Usual rightOperand)
        {
            // Greater-than across numeric kinds uses the same promotion as the arithmetic
            // operators. STRING pairs are ordered by Functions.__StringCompare, and SYMBOL and
            // DATE compare only with their own kind. NIL and mixed kinds throw, unlike ==, which
            // returns false for them.
            UsualType ltype = leftOperand.UsualType;
            UsualType rtype = rightOperand.UsualType;

            
            if (ltype == UsualType.INT)
            {
                if (rtype == UsualType.INT)
                {
                    return (leftOperand._valueNoGC.IntValue > rightOperand._valueNoGC.IntValue);
                }
                else if (rtype == UsualType.INT64)
                {
                    return (leftOperand._valueNoGC.IntValue > rightOperand._valueNoGC.Int64Value);
                }
                else if (rtype == UsualType.FLOAT)
                {
                    return ((__VOFloat)(leftOperand._valueNoGC.IntValue) > rightOperand._valueNoGC.FloatValue);
                }
                else
                    throw Error.UsualBinaryOpError(">", false, SR.GetString(SR.ArgNotNumeric),
                        leftOperand,rightOperand);
            }
            else if (ltype == UsualType.INT64)
            {
                if (rtype == UsualType.INT)
                {
                    return (leftOperand._valueNoGC.Int64Value > rightOperand._valueNoGC.IntValue);
                }
                else if (rtype == UsualType.INT64)
                {
                    return (leftOperand._valueNoGC.Int64Value > rightOperand._valueNoGC.Int64Value);
                }
                else if (rtype == UsualType.FLOAT)
                {
                    return ((__VOFloat)(leftOperand._valueNoGC.Int64Value) > rightOperand._valueNoGC.FloatValue);
                }
                else
                    throw Error.UsualBinaryOpError(">", false, SR.GetString(SR.ArgNotNumeric),
                        leftOperand, rightOperand);
            }
            else if (ltype == UsualType.FLOAT)
            {
                if (rtype == UsualType.INT)
                {
                    return (leftOperand._valueNoGC.FloatValue > (__VOFloat)(rightOperand._valueNoGC.IntValue));
                }
                else if (rtype == UsualType.INT64)
                {
                    return (leftOperand._valueNoGC.FloatValue > (__VOFloat)(rightOperand._valueNoGC.Int64Value));
                }
                else if (rtype == UsualType.FLOAT)
                {
                    return (leftOperand._valueNoGC.FloatValue > rightOperand._valueNoGC.FloatValue);
                }
                else
                    throw Error.UsualBinaryOpError(">", false, SR.GetString(SR.ArgNotNumeric),
                        leftOperand, rightOperand);
            }
            else if (ltype == UsualType.STRING)
            {
                if (rtype == UsualType.STRING)
                {
                    // Only the sign of __StringCompare is used, so the ordering rules come
                    // entirely from that function.
                    return Functions.__StringCompare((string)(leftOperand._value), (string)(rightOperand._value)) > 0;
                }
                else
                    throw Error.UsualBinaryOpError(">", false, SR.GetString(SR.ArgNotString),
                        leftOperand,rightOperand);
            }
            else if (ltype == UsualType.SYMBOL)
            {
                if (rtype == UsualType.SYMBOL)
                {
                    return (leftOperand._valueNoGC.SymbolValue > rightOperand._valueNoGC.SymbolValue);
                }
                else
                    throw Error.UsualBinaryOpError(">", false, SR.GetString(SR.ArgNotString),
                        leftOperand,rightOperand);
            }
            else if (ltype == UsualType.DATE)
            {
                if (rtype == UsualType.DATE)
                {
                    return (leftOperand._valueNoGC.DateValue > rightOperand._valueNoGC.DateValue);
                }
                else
                    throw Error.UsualBinaryOpError(">", false, global::SR.GetString(global::SR.ArgNotDate),
                        leftOperand,rightOperand);
            }
            else
                throw Error.UsualBinaryOpError(">", true, global::SR.GetString(global::SR.InvalidArgType),
                        leftOperand,rightOperand);
        }
        
        public static bool operator <(__Usual leftOperand, __Usual rightOperand)
        {
            // Less-than mirrors > with the comparisons reversed, including the same error cases.
            UsualType ltype = leftOperand.UsualType;
            UsualType rtype = rightOperand.UsualType;

            
            if (ltype == UsualType.INT)
            {
                if (rtype == UsualType.INT)
                {
                    return (leftOperand._valueNoGC.IntValue < rightOperand._valueNoGC.IntValue);
                }
                else if (rtype == UsualType.INT64)
                {
                    return (leftOperand._valueNoGC.IntValue < rightOperand._valueNoGC.Int64Value);
                }
                else if (rtype == UsualType.FLOAT)
                {
                    return ((__VOFloat)(leftOperand._valueNoGC.IntValue) < rightOperand._valueNoGC.FloatValue);
                }
                else
                    throw Error.UsualBinaryOpError("<", false, SR.GetString(SR.ArgNotNumeric),
                        leftOperand,rightOperand);
            }
            else if (ltype == UsualType.INT64)
            {
                if (rtype == UsualType.INT)
                {
                    return (leftOperand._valueNoGC.Int64Value < rightOperand._valueNoGC.IntValue);
                }
                else if (rtype == UsualType.INT64)
                {
                    return (leftOperand._valueNoGC.Int64Value < rightOperand._valueNoGC.Int64Value);
                }
                else if (rtype == UsualType.FLOAT)
                {
                    return ((__VOFloat)(leftOperand._valueNoGC.Int64Value) < rightOperand._valueNoGC.FloatValue);
                }
                else
                    throw Error.UsualBinaryOpError("<", false, SR.GetString(SR.ArgNotNumeric),
                        leftOperand, rightOperand);
            }
            else if (ltype == UsualType.FLOAT)
            {
                if (rtype == UsualType.INT)
                {
                    return (leftOperand._valueNoGC.FloatValue < (__VOFloat)(rightOperand._valueNoGC.IntValue));
                }
                else if (rtype == UsualType.INT64)
                {
                    return (leftOperand._valueNoGC.FloatValue < (__VOFloat)(rightOperand._valueNoGC.Int64Value));
                }
                else if (rtype == UsualType.FLOAT)
                {
                    return (leftOperand._valueNoGC.FloatValue < rightOperand._valueNoGC.FloatValue);
                }
                else
                    throw Error.UsualBinaryOpError("<", false, SR.GetString(SR.ArgNotNumeric),
                        leftOperand, rightOperand);
            }
            else if (ltype == UsualType.STRING)
            {
                if (rtype == UsualType.STRING)
                {
                    return Functions.__StringCompare((string)(leftOperand._value), (string)(rightOperand._value)) < 0;
                }
                else
                    throw Error.UsualBinaryOpError("<", false, SR.GetString(SR.ArgNotString),
                        leftOperand,rightOperand);
            }
            else if (ltype == UsualType.SYMBOL)
            {
                if (rtype == UsualType.SYMBOL)
                {
                    return (leftOperand._valueNoGC.SymbolValue < rightOperand._valueNoGC.SymbolValue);
                }
                else
                    throw Error.UsualBinaryOpError("<", false, SR.GetString(SR.ArgNotString),
                        leftOperand, rightOperand);
            }
            else if (ltype == UsualType.DATE)
            {
                if (rtype == UsualType.DATE)
                {
                    return (leftOperand._valueNoGC.DateValue < rightOperand._valueNoGC.DateValue);
                }
                else
                    throw Error.UsualBinaryOpError("<", false, global::SR.GetString(global::SR.ArgNotDate),
                        leftOperand,rightOperand);
            }
            else
                throw Error.UsualBinaryOpError("<", true, global::SR.GetString(global::SR.InvalidArgType),
                        leftOperand,rightOperand);
        }



        [DebuggerNonUserCode()]
        public __Usual CreateRef()
        {
            // Marks the copy as by-reference. The flag survives only until the value is copied
            // through the single-argument copy constructor.
            __Usual u = new __Usual(this, true);
            return u;
        }

        public static bool operator >=(__Usual leftOperand, __Usual rightOperand)
        {
            // Greater-or-equal uses the same dispatch and errors as >.
            UsualType ltype = leftOperand.UsualType;
            UsualType rtype = rightOperand.UsualType;

            
            if (ltype == UsualType.INT)
            {
                if (rtype == UsualType.INT)
                {
                    return (leftOperand._valueNoGC.IntValue >= rightOperand._valueNoGC.IntValue);
                }
                else if (rtype == UsualType.INT64)
                {
                    return (leftOperand._valueNoGC.IntValue >= rightOperand._valueNoGC.Int64Value);
                }
                else if (rtype == UsualType.FLOAT)
                {
                    return ((__VOFloat)(leftOperand._valueNoGC.IntValue) >= rightOperand._valueNoGC.FloatValue);
                }
                else
                    throw Error.UsualBinaryOpError(">=", false, SR.GetString(SR.ArgNotNumeric),
                        leftOperand,rightOperand);
            }
            else if (ltype == UsualType.INT64)
            {
                if (rtype == UsualType.INT)
                {
                    return (leftOperand._valueNoGC.Int64Value >= rightOperand._valueNoGC.IntValue);
                }
                else if (rtype == UsualType.INT64)
                {
                    return (leftOperand._valueNoGC.Int64Value >= rightOperand._valueNoGC.Int64Value);
                }
                else if (rtype == UsualType.FLOAT)
                {
                    return ((__VOFloat)(leftOperand._valueNoGC.Int64Value) >= rightOperand._valueNoGC.FloatValue);
                }
                else
                    throw Error.UsualBinaryOpError(">=", false, SR.GetString(SR.ArgNotNumeric),
                        leftOperand, rightOperand);
            }
            else if (ltype == UsualType.FLOAT)
            {
                if (rtype == UsualType.INT)
                {
                    return (leftOperand._valueNoGC.FloatValue >= (__VOFloat)(rightOperand._valueNoGC.IntValue));
                }
                else if (rtype == UsualType.INT64)
                {
                    return (leftOperand._valueNoGC.FloatValue >= (__VOFloat)(rightOperand._valueNoGC.Int64Value));
                }
                else if (rtype == UsualType.FLOAT)
                {
                    return (leftOperand._valueNoGC.FloatValue >= rightOperand._valueNoGC.FloatValue);
                }
                else
                    throw Error.UsualBinaryOpError(">=", false, SR.GetString(SR.ArgNotNumeric),
                        leftOperand, rightOperand);
            }
            else if (ltype == UsualType.STRING)
            {
                if (rtype == UsualType.STRING)
                {
                    // > -1 on an int is the same test as >= 0, so any non-negative compare result
                    // counts.
                    return Functions.__StringCompare((string)(leftOperand._value), (string)(rightOperand._value)) > -1;
                }
                else
                    throw Error.UsualBinaryOpError(">=", false, SR.GetString(SR.ArgNotString), leftOperand, rightOperand);
            }
            else if (ltype == UsualType.SYMBOL)
            {
                if (rtype == UsualType.SYMBOL)
                {
                    return (leftOperand._valueNoGC.SymbolValue >= rightOperand._valueNoGC.SymbolValue);
                }
                else
                    throw Error.UsualBinaryOpError(">=", false, global::SR.GetString(global::SR.ArgNotString),
                        leftOperand,rightOperand);
            }
            else if (ltype == UsualType.DATE)
            {
                if (rtype == UsualType.DATE)
                {
                    return (leftOperand._valueNoGC.DateValue >= rightOperand._valueNoGC.DateValue);
                }
                else
                    throw Error.UsualBinaryOpError(">=", false, global::SR.GetString(global::SR.ArgNotDate),
                        leftOperand, rightOperand);
            }
            else
                throw Error.UsualBinaryOpError(">=", true, global::SR.GetString(global::SR.InvalidArgType),
                        leftOperand,rightOperand);
        }
        public static bool operator <=(__Usual leftOperand, __Usual rightOperand)
        {
            // Less-or-equal uses the same dispatch and errors as <.
            UsualType ltype = leftOperand.UsualType;
            UsualType rtype = rightOperand.UsualType;

            
            if (ltype == UsualType.INT)
            {
                if (rtype == UsualType.INT)
                {
                    return (leftOperand._valueNoGC.IntValue <= rightOperand._valueNoGC.IntValue);
                }
                else if (rtype == UsualType.INT64)
                {
                    return (leftOperand._valueNoGC.IntValue <= rightOperand._valueNoGC.Int64Value);
                }
                else if (rtype == UsualType.FLOAT)
                {
                    return ((__VOFloat)(leftOperand._valueNoGC.IntValue) <= rightOperand._valueNoGC.FloatValue);
                }
                else
                    throw Error.UsualBinaryOpError("<=", false, SR.GetString(SR.ArgNotNumeric),
                        leftOperand, rightOperand);
            }
            else if (ltype == UsualType.INT64)
            {
                if (rtype == UsualType.INT)
                {
                    return (leftOperand._valueNoGC.Int64Value <= rightOperand._valueNoGC.IntValue);
                }
                else if (rtype == UsualType.INT64)
                {
                    return (leftOperand._valueNoGC.Int64Value <= rightOperand._valueNoGC.Int64Value);
                }
                else if (rtype == UsualType.FLOAT)
                {
                    return ((__VOFloat)(leftOperand._valueNoGC.Int64Value) <= rightOperand._valueNoGC.FloatValue);
                }
                else
                    throw Error.UsualBinaryOpError("<=", false, SR.GetString(SR.ArgNotNumeric),
                        leftOperand, rightOperand);
            }
            else if (ltype == UsualType.FLOAT)
            {
                if (rtype == UsualType.INT)
                {
                    return (leftOperand._valueNoGC.FloatValue <= (__VOFloat)(rightOperand._valueNoGC.IntValue));
                }
                else if (rtype == UsualType.INT64)
                {
                    return (leftOperand._valueNoGC.FloatValue <= (__VOFloat)(rightOperand._valueNoGC.Int64Value));
                }
                else if (rtype == UsualType.FLOAT)
                {
                    return (leftOperand._valueNoGC.FloatValue <= rightOperand._valueNoGC.FloatValue);
                }
                else
                    throw Error.UsualBinaryOpError("<=", false, SR.GetString(SR.ArgNotNumeric),
                        leftOperand, rightOperand);
            }
            else if (ltype == UsualType.STRING)
            {
                if (rtype == UsualType.STRING)
                {
                    // < 1 on an int is the same test as <= 0.
                    return Functions.__StringCompare((string)(leftOperand._value), (string)(rightOperand._value)) < 1;
                }
                else
                    throw Error.UsualBinaryOpError("<=", false, SR.GetString(SR.ArgNotString),
                        leftOperand,rightOperand);
            }
            else if (ltype == UsualType.SYMBOL)
            {
                if (rtype == UsualType.SYMBOL)
                {
                    return (leftOperand._valueNoGC.SymbolValue <= rightOperand._valueNoGC.SymbolValue);
                }
                else
                    throw Error.UsualBinaryOpError("<=", false, SR.GetString(SR.ArgNotString),
                        leftOperand, rightOperand);
            }
            else if (ltype == UsualType.DATE)
            {
                if (rtype == UsualType.DATE)
                {
                    return (leftOperand._valueNoGC.DateValue <= rightOperand._valueNoGC.DateValue);
                }
                else
                    throw Error.UsualBinaryOpError("<=", false, SR.GetString(SR.ArgNotDate),
                        leftOperand,rightOperand);
            }
            else
                throw Error.UsualBinaryOpError("<=", true, SR.GetString(SR.InvalidArgType),
                        leftOperand, rightOperand);
        }



        public static __Usual op_Implicit(object v)
        {
            // A public helper that Equals and CompareTo use to wrap an arbitrary object. A boxed
            // __Usual is returned unchanged.
            if (v != null && v.GetType() == typeof(__Usual))
            {
                return (__Usual)v;
            }
            // Null becomes a nil OBJECT here, whereas the runtime-type constructor would make a
            // zero PTR.
            if(v == null)
                return new __Usual(v, true);
            // Any other object is classified by the runtime-type constructor.
            return new __Usual(v);
        }

        
        /// <summary>
        /// All integer types narrower than int widen to int and become INT.
        /// </summary>
        public static implicit operator __Usual(sbyte i) { return new __Usual((int)i); }
        public static implicit operator __Usual(byte i) { return new __Usual((int)i); }
        public static implicit operator __Usual(short i) { return new __Usual((int)i); }
        public static implicit operator __Usual(UInt16 i) { return new __Usual((int)i); }
        public static implicit operator __Usual(int i) { return new __Usual(i); }
        public static implicit operator __Usual(UInt32 v){
            // Same threshold as the constructors: 4000000000 becomes FLOAT, and 7 becomes INT 7.
            return (v > 0x7FFFFFFF) ? new __Usual((__VOFloat)v) : new __Usual((int)v); 
        }
        public static implicit operator __Usual(Int64 i64) { return new __Usual(i64); }
        /// <summary>
        /// float and double both become FLOAT through the explicit __VOFloat conversion.
        /// </summary>
        public static implicit operator __Usual(float v) { return new __Usual((__VOFloat)v); }
        public static implicit operator __Usual(double v) { return new __Usual((__VOFloat)v); }
        public static implicit operator __Usual(__VOFloat f) { return new __Usual(f); }
        public static implicit operator __Usual(bool l) { return new __Usual(l); }
        public static implicit operator __Usual(__VODate dt) { return new __Usual(dt); }
        public static implicit operator __Usual(DateTime dt) { return new __Usual(dt); }
        public static implicit operator __Usual(string s) { return new __Usual(s); }
        public static implicit operator __Usual(__Array a) { return new __Usual(a); }
        /// <summary>
        /// A null Codeblock becomes a nil OBJECT through the private constructor.
        /// </summary>
        public static implicit operator __Usual(Codeblock cb) { return new __Usual(cb); }
        /// <summary>
        /// The raw pointer is wrapped as IntPtr and tagged PTR.
        /// </summary>
        unsafe public static implicit operator __Usual(void* i) { return new __Usual((IntPtr)i); }
        public static implicit operator __Usual(IntPtr i) { return new __Usual(i); }
        public static implicit operator __Usual(__Symbol s) { return new __Usual(s); }
        /// <summary>
        /// Gives the STRING kind with the converted text, unlike Psz2Usual, which keeps the PSZ
        /// kind.
        /// </summary>
        public static implicit operator __Usual(__Psz v) { return new __Usual(Functions.Psz2String(v)); }

       
        public static implicit operator byte(__Usual u)
        {
            try
            {
                if (u._usualType == UsualType.FLOAT)
                {
                    // With State.CompilerOptionVO11 set, Convert.ToByte rounds to the nearest
                    // integer with ties to even and throws OverflowException outside 0..255, so
                    // 2.7 gives 3 and 2.5 gives 2. Without the option, the cast truncates, so 2.7
                    // gives 2.
                    return ( State.CompilerOptionVO11 ? Convert.ToByte((double)u._valueNoGC.FloatValue) : (byte)u._valueNoGC.FloatValue);
                }
                else if (u._usualType == UsualType.INT)
                {
                    return (byte)u._valueNoGC.IntValue;
                }
                else if (u._usualType == UsualType.INT64)
                {
                    return (byte)u._valueNoGC.Int64Value;
                }
                else if (u._usualType == UsualType.LOGIC)
                {
                    // LOGIC maps to 1 or 0 here, though the float, double and __VOFloat operators
                    // reject LOGIC.
                    return u._valueNoGC.BoolValue ? (byte)1 : (byte)0;
                }
                else if (u._usualType == UsualType.NIL)
                {   // Nil Usuals convert to 0
                    return 0;
                }
                else
                    throw Error.UsualConversionError("BYTE", typeof(byte), u);
            }
            catch (OverflowException e1)
            {
                // The OverflowException is turned into a runtime error: UsualOverflowError's
                // result is unwrapped with ToObject and rethrown as an Exception. The other
                // numeric operators below use the same pattern.
                throw (Exception)ToObject(Error.UsualOverflowError(e1, "BYTE", typeof(byte), u));
            }
        }

        public static implicit operator sbyte(__Usual u)
        {
            try
            {
                if (u._usualType == UsualType.FLOAT)
                {
                    // Unlike byte, short, int and long, the FLOAT branch here always truncates by
                    // cast, with no VO11 switch.
                    return (sbyte)u._valueNoGC.FloatValue;
                }
                else if (u._usualType == UsualType.INT)
                {
                    return (sbyte)u._valueNoGC.IntValue;
                }
                else if (u._usualType == UsualType.INT64)
                {
                    return (sbyte)u._valueNoGC.Int64Value;
                }
                else if (u._usualType == UsualType.LOGIC)
                {
                    return u._valueNoGC.BoolValue ? (sbyte)1 : (sbyte)0;
                }
                else if (u._usualType == UsualType.NIL)
                {   // Nil Usuals convert to 0
                    return 0;
                }
                else
                    throw Error.UsualConversionError("SBYTE", typeof(sbyte), u);
            }
            catch (OverflowException e1)
            {
                throw (Exception)ToObject(Error.UsualOverflowError(e1, "SBYTE", typeof(sbyte), u));
            }
        }

        public static implicit operator short(__Usual u)
        {
            try
            {
                if (u._usualType == UsualType.FLOAT)
                {
                    // Same VO11 choice as the byte operator: Convert.ToInt16 rounds with ties to
                    // even and checks range, while the cast truncates.
                    return (State.CompilerOptionVO11 ? Convert.ToInt16((double)u._valueNoGC.FloatValue) : (short)u._valueNoGC.FloatValue);
                }
                else if (u._usualType == UsualType.INT)
                {
                    return (short)u._valueNoGC.IntValue;
                }
                else if (u._usualType == UsualType.INT64)
                {
                    return (short)u._valueNoGC.Int64Value;
                }
                else if (u._usualType == UsualType.LOGIC)
                {
                    return u._valueNoGC.BoolValue ? (short)1 : (short)0;
                }
                else if (u._usualType == UsualType.NIL)
                {   // Nil Usuals convert to 0
                    return 0;
                }
                else
                    throw Error.UsualConversionError("SHORT", typeof(short), u);
            }
            catch (OverflowException e1)
            {
                throw (Exception)ToObject(Error.UsualOverflowError(e1, "SHORT", typeof(short), u));
            }
        }

        public static implicit operator ushort(__Usual u)
        {
            try
            {
                if (u._usualType == UsualType.FLOAT)
                {
                    // FLOAT always truncates by cast here, and WORD is the name reported in
                    // conversion errors.
                    return (ushort)u._valueNoGC.FloatValue;
                }
                else if (u._usualType == UsualType.INT)
                {
                    return (ushort)u._valueNoGC.IntValue;
                }
                else if (u._usualType == UsualType.INT64)
                {
                    return (ushort)u._valueNoGC.Int64Value;
                }
                else if (u._usualType == UsualType.LOGIC)
                {
                    return u._valueNoGC.BoolValue ? (ushort)1 : (ushort)0;
                }
                else if (u._usualType == UsualType.NIL)
                {   // Nil Usuals convert to 0
                    return 0;
                }
                else
                    throw Error.UsualConversionError("WORD", typeof(ushort), u);
            }
            catch (OverflowException e1)
            {
                throw (Exception)ToObject(Error.UsualOverflowError(e1, "WORD", typeof(ushort), u));
            }
        }

        public static implicit operator int(__Usual u)
        {
            try
            {
                if (u._usualType == UsualType.FLOAT)
                {
                    // With VO11, Convert.ToInt32(2.5) gives 2 and Convert.ToInt32(3.5) gives 4.
                    // Without it, both truncate to 2 and 3.
                    return (State.CompilerOptionVO11 ? Convert.ToInt32((double)u._valueNoGC.FloatValue) : (int)u._valueNoGC.FloatValue);
                }
                else if (u._usualType == UsualType.INT)
                {
                    return u._valueNoGC.IntValue;
                }
                else if (u._usualType == UsualType.INT64)
                {
                    return (int)u._valueNoGC.Int64Value;
                }
                else if (u._usualType == UsualType.LOGIC)
                {
                    return u._valueNoGC.BoolValue ? 1 : 0;
                }
                else if (u._usualType == UsualType.PTR)
                {
                    // PTR is accepted through IntPtr.ToInt32, which throws OverflowException in a
                    // 64-bit process for addresses outside the int range. That exception is caught
                    // below and reported as an INT overflow.
                    return ((IntPtr)u._valueNoGC.PointerValue).ToInt32();
                }
                else if (u._usualType == UsualType.NIL)
                {   // Nil Usuals convert to 0
                    return 0;
                }
                else
                    throw Error.UsualConversionError("INT", typeof(int), u);
            }
            catch (OverflowException e1)
            {
                throw (Exception)ToObject(Error.UsualOverflowError(e1, "INT", typeof(int), u));
            }
        }

        public static implicit operator uint(__Usual u)
        {
            try
            {
                if (u._usualType == UsualType.FLOAT)
                {
                    // FLOAT truncates by cast with no VO11 switch, and PTR is read through ToInt32
                    // before the uint cast.
                    return (uint)u._valueNoGC.FloatValue;
                }
                else if (u._usualType == UsualType.INT)
                {
                    return (uint)u._valueNoGC.IntValue;
                }
                else if (u._usualType == UsualType.INT64)
                {
                    return (uint)u._valueNoGC.Int64Value;
                }
                else if (u._usualType == UsualType.LOGIC)
                {
                    return (uint)(u._valueNoGC.BoolValue ? 1 : 0);
                }
                else if (u._usualType == UsualType.PTR)
                {
                    return (uint)((IntPtr)u._valueNoGC.PointerValue).ToInt32();
                }
                else if (u._usualType == UsualType.NIL)
                {   // Nil Usuals convert to 0
                    return 0;
                }
                else
                    throw Error.UsualConversionError("DWORD", typeof(uint), u);
            }
            catch (OverflowException e1)
            {
                throw (Exception)ToObject(Error.UsualOverflowError(e1, "DWORD", typeof(uint), u));
            }
        }

        public static implicit operator long(__Usual u)
        {
            try
            {
                if (u._usualType == UsualType.FLOAT)
                {
                    // Same VO11 choice as the int operator, using Convert.ToInt64. Unlike int and
                    // uint, this operator has no PTR arm.
                    return (State.CompilerOptionVO11 ? Convert.ToInt64((double)u._valueNoGC.FloatValue) : (long)u._valueNoGC.FloatValue);
                }
                else if (u._usualType == UsualType.INT)
                {
                    return u._valueNoGC.IntValue;
                }
                else if (u._usualType == UsualType.INT64)
                {
                    return u._valueNoGC.Int64Value;
                }
                else if (u._usualType == UsualType.LOGIC)
                {
                    return u._valueNoGC.BoolValue ? 1 : 0;
                }
                else if (u._usualType == UsualType.NIL)
                {   // Nil Usuals convert to 0
                    return 0;
                }
                else
                    throw Error.UsualConversionError("INT64", typeof(long), u);
            }
            catch (OverflowException e1)
            {
                throw (Exception)ToObject(Error.UsualOverflowError(e1, "INT64", typeof(long), u));
            }
        }

        public static implicit operator UInt64(__Usual u)
        {
            try
            {
                if (u._usualType == UsualType.FLOAT)
                {
                    return (UInt64)u._valueNoGC.FloatValue;
                }
                else if (u._usualType == UsualType.INT)
                {
                    // The INT payload passes through a UInt32 cast before being widened to UInt64.
                    return (UInt32)u._valueNoGC.IntValue;
                }
                else if (u._usualType == UsualType.INT64)
                {
                    return (UInt64)u._valueNoGC.Int64Value;
                }
                else if (u._usualType == UsualType.LOGIC)
                {
                    return u._valueNoGC.BoolValue ? (UInt64)1 : (UInt64)0;
                }
                else if (u._usualType == UsualType.NIL)
                {   // Nil Usuals convert to 0
                    return 0;
                }
                else
                    throw Error.UsualConversionError("UINT64", typeof(UInt64), u);
            }
            catch (OverflowException e1)
            {
                throw (Exception)ToObject(Error.UsualOverflowError(e1, "UINT64", typeof(UInt64), u));
            }
        }

        public static implicit operator float(__Usual u)
        {
            try
            {
                if (u._usualType == UsualType.FLOAT)
                {
                    // The float operator accepts only the numeric kinds and NIL. LOGIC and PTR
                    // raise the REAL4 conversion error.
                    return (float)u._valueNoGC.FloatValue;
                }
                else if (u._usualType == UsualType.INT)
                {
                    return u._valueNoGC.IntValue;
                }
                else if (u._usualType == UsualType.INT64)
                {
                    return u._valueNoGC.Int64Value;
                }
                else if (u._usualType == UsualType.NIL)
                {   // Nil Usuals convert to 0
                    return (float)0.0;
                }
                else
                    throw Error.UsualConversionError("REAL4", typeof(Single), u);
            }
            catch (OverflowException e1)
            {
                throw (Exception)ToObject(Error.UsualOverflowError(e1, "REAL4", typeof(Single), u));
            }
        }

        public static implicit operator double(__Usual u)
        {
            try
            {
                if (u._usualType == UsualType.FLOAT)
                {
                    // UsualEquals' tolerance comparison and ToDecimal both go through this
                    // operator. Like float, it rejects LOGIC.
                    return (double)u._valueNoGC.FloatValue;
                }
                else if (u._usualType == UsualType.INT)
                {
                    return u._valueNoGC.IntValue;
                }
                else if (u._usualType == UsualType.INT64)
                {
                    return u._valueNoGC.Int64Value;
                }
                else if (u._usualType == UsualType.NIL)
                {   // Nil Usuals convert to 0
                    return (double)0.0;
                }
                else
                    throw Error.UsualConversionError("REAL8", typeof(Double), u);
            }
            catch (OverflowException e1)
            {
                throw (Exception)ToObject(Error.UsualOverflowError(e1, "REAL8", typeof(Double), u));
            }
        }

        public static implicit operator __VOFloat(__Usual u)
        {
            try
            {
                if (u._usualType == UsualType.FLOAT)
                {
                    return u._valueNoGC.FloatValue;
                }
                else if (u._usualType == UsualType.INT)
                {
                    return (__VOFloat)(u._valueNoGC.IntValue);
                }
                else if (u._usualType == UsualType.INT64)
                {
                    return (__VOFloat)(u._valueNoGC.Int64Value);
                }
                else if (u._usualType == UsualType.NIL)
                {   // Nil Usuals convert to 0
                    // The NIL result is built with the three-argument __VOFloat constructor, not
                    // by casting 0.
                    return new __VOFloat(0D, 0, 1);
                }
                else
                    throw Error.UsualConversionError("FLOAT", typeof(__VOFloat), u);
            }
            catch (OverflowException e1)
            {
                throw (Exception)ToObject(Error.UsualOverflowError(e1, "FLOAT", typeof(__VOFloat), u));
            }
        }

        public static implicit operator __VODate(__Usual u)
        {
            // Only DATE and NIL convert. NIL gives the 0L date, which IsEmpty also treats as
            // empty.
            if (u._usualType == UsualType.NIL)
            {   // Nil Usuals convert to 0
                return new __VODate(0L);
            }
            else if (!u.IsDate)
            {
                throw Error.UsualConversionError("DATE", typeof(__VODate), u);
            }
            else
                return u._valueNoGC.DateValue;
        }

        public static implicit operator bool(__Usual u)
        {
            // LOGIC is returned as is, INT and INT64 are true when non-zero, and NIL is false.
            // FLOAT is not accepted.
            if (u._usualType == UsualType.LOGIC)
            {
                return u._valueNoGC.BoolValue;
            }
            else if (u._usualType == UsualType.INT)
            {
                return u._valueNoGC.IntValue != 0;
            }
            else if (u._usualType == UsualType.INT64)
            {
                return u._valueNoGC.Int64Value != 0;
            }

            else if (u._usualType == UsualType.NIL)
            {   // Nil Usuals convert to false
                return false;
            }

            else
                throw Error.UsualConversionError("LOGIC", typeof(Boolean), u);
        }

        public static implicit operator string(__Usual u)
        {
            // Only NIL, STRING and SYMBOL convert. A SYMBOL gives its name through ToString. A PSZ
            // is rejected even though it holds text, and a STRING with a null reference returns
            // null.
            if (u._usualType == UsualType.NIL)
            {   // Nil Usuals convert to ""
                return "";
            }
            else if ( !u.IsString && !u.IsSymbol)
            {
                throw Error.UsualConversionError("STRING", typeof(string), u);
            }

            return u.ToString();    // Calls the ToString implementation in this class.
        }

        public static implicit operator __Symbol(__Usual u)
        {
            // NIL gives a symbol built from a null string. Kinds other than STRING and SYMBOL
            // raise the SYMBOL conversion error.
            if (u._usualType == UsualType.NIL)
            {   // Nil Usuals convert to SymbolEmpty
                return new __Symbol((String)null);
            }
            else if (!u.IsString && !u.IsSymbol)
            {
                throw Error.UsualConversionError("SYMBOL", typeof(__Symbol), u);
            }
            // While Functions.HasPendingError is set, a STRING goes through the explicit
            // (__Symbol) string conversion instead of the constructor.
            if (u.IsString && Functions.HasPendingError)
                return (__Symbol) u.ToString();
            return new __Symbol(u.ToString());    // Calls the ToString implementation in this class.
        }

        public static implicit operator __Array(__Usual u)
        {
            // Uses IsNil, so NIL, a null array and an OBJECT with no reference all give null. Any
            // other kind raises the ARRAY conversion error.
            if (u.IsNil)
            {   // Nil Usuals convert to NULL_ARRAY
                return null;
            }
            else if (!u.IsArray)
            {
                throw Error.UsualConversionError("ARRAY", typeof(__Array), u);
            }
            return (__Array)u._value;
        }

        public static implicit operator Codeblock(__Usual u)
        {
            // Only CODEBLOCK returns a reference. An OBJECT with no reference and NIL both give
            // null, and any other kind, including a non-null OBJECT, raises the CODEBLOCK error.
            if (u.IsCodeBlock)
            {
                return (Codeblock)u._value;
            }
            else if (u.IsObject && u._value == null)
            {
                return null;
            }
            else if (u._usualType == UsualType.NIL)
            {   // Nil Usuals convert to nil
                return null;
            }
            else
                throw Error.UsualConversionError("CODEBLOCK", typeof(Codeblock), u);
        }

        unsafe public static implicit operator void* (__Usual u)
        {
            // PTR, INT and INT64 are reinterpreted as addresses through IntPtr, and NIL gives the
            // null pointer.
            if (u._usualType == UsualType.PTR)
            {
                return (void*) u._valueNoGC.PointerValue;
            }
            else if (u._usualType == UsualType.INT)
            {
                return (void*) (IntPtr)u._valueNoGC.IntValue;
            }
            else if (u._usualType == UsualType.INT64)
            {
                return (void*) (IntPtr)u._valueNoGC.Int64Value;
            }
            else if (u._usualType == UsualType.NIL)
            {   // Nil Usuals convert to NullPtr
                return null;
            }
            else
                throw Error.UsualConversionError("PTR", typeof(void*), u);
        }
        public static implicit operator __Psz(__Usual u)
        {
            __Psz p;
            // PTR wraps the existing address and STRING builds the __Psz from the managed text.
            // NIL gives a __Psz built from a null string. Other kinds raise an error that reports
            // PTR as the target name.
            if (u.IsPtr)
            {
                p = new __Psz(u._valueNoGC.PointerValue);
            }
            else if (u.IsString)
            {
                p = new __Psz((String)(u._value));
            }
            else if (u._usualType == UsualType.NIL)
            {   // Nil Usuals convert to NullPtr
                p = new __Psz((String)null);
            }
            else
                throw Error.UsualConversionError("PTR", typeof(void*), u);
            return p;

        }

        public static implicit operator IntPtr(__Usual u)
        {
            // Only NIL and PTR convert. INT and INT64 are rejected here even though the void*
            // operator accepts them.
            if (u._usualType == UsualType.NIL)
            {   // Nil Usuals convert to NullPtr
                return IntPtr.Zero;
            }
            else if (!u.IsPtr)
            {
                throw Error.UsualConversionError("PTR", typeof(IntPtr), u);
            }
            else
            {
                return u._valueNoGC.PointerValue;
            }
        }
    }
}
