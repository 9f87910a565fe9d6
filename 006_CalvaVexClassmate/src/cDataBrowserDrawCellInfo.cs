/*
 * Carries everything needed to draw one browser cell: the browser and column, the row and column
 * position, the device context and target rectangle, the text with its colours, alignment and
 * font, and the record number and deleted flag.
 */
using System.Runtime.InteropServices;
using Vulcan;
using Vulcan.VO;
namespace CalvaVex.Classmate
{
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    public unsafe class cDataBrowserDrawCellInfo
    {
        public cDataBrowser DataBrowser;
        public cDataBrowserColumn BrowserColumn;
        public bool HasFocus;
        public int RowNo;
        public int ColumnNo;
        public void* hDC;
        public string TextValue;
        public cColor TextColor;
        public cColor TextBackGroundColor;
        public int TextAlignment;
        public cFont Font;
        public _winRECT* Rect;
        public int RecNo;
        public bool Deleted;

        public cDataBrowserDrawCellInfo()
        {
            // Only TextValue gets a starting value; references such as Font and the colours stay
            // null until set.
            this.TextValue = "";
        }
    }
}
