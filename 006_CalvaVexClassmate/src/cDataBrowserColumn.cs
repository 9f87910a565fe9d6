/*
 * Holds one data browser column's settings (server column number, data type, picture, edit mode)
 * on top of a header item. It adds a shallow copy and conversions to and from the USUAL type.
 */
using System.Runtime.InteropServices;
using Vulcan;
namespace CalvaVex.Classmate
{
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    public class cDataBrowserColumn : cHeaderControlItem
    {
        public uint ServerCol;
        public int DataType;
        public string Picture = "";
        public int ExtEditMode;

        /// <summary>
        /// MemberwiseClone gives a shallow copy, so any reference fields end up shared between the
        /// copy and the original.
        /// </summary>
        public virtual cDataBrowserColumn Clone()
        {
            return (cDataBrowserColumn)this.MemberwiseClone();
        }

        // A column travels in the browser's column array (a USUAL array).
        public static implicit operator __Usual(cDataBrowserColumn oColumn) { return __Usual.op_Implicit(oColumn); }

        /// <summary>
        /// The cast throws InvalidCastException when the USUAL holds an object of another type.
        /// </summary>
        public static explicit operator cDataBrowserColumn(__Usual uColumn) { return (cDataBrowserColumn)__Usual.ToObject(uColumn); }
    }
}
