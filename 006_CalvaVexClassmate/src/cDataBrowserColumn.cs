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

        public virtual cDataBrowserColumn Clone()
        {
            return (cDataBrowserColumn)this.MemberwiseClone();
        }
    }
}
