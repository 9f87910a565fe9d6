/*
 * A list box whose entries are line samples. AddLine stores a caption, a width and a pen style as
 * each item's value, and the LineWidth and LineStyle getters read them back for the current
 * selection. Every item is measured at 20 pixels tall, and setting Color repaints the list.
 */
using System.Runtime.InteropServices;
using Vulcan;
using Vulcan.VO;
using CalvaVex.Classmate;

namespace CalvaVex.ReportPro3
{
    /// <summary>
    /// The rpDOLineListBox class.
    /// </summary>
    [StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
    public class rpDOLineListBox : cListBox
    {
        /// <summary>oOwner, nID, oPoint, oDimension: the list of line styles in the border and line dialogs.</summary>
        public rpDOLineListBox(params __Usual[] args) : base(args)
        {
        }

        private const uint OwnerDrawItemHeight = 20;

        protected uint nColor;

        #region Methods
        public virtual int AddLine(string cCaption, int nLineWidthTwips, int nPenStyle)
        {
            // The visible text is empty; the three-element array is the item value, with the width
            // at zero-based index 1 and the pen style at index 2.
            return AddItem("", new __Array(new __Usual[] { cCaption, nLineWidthTwips, nPenStyle }));
        }

        public virtual uint Color
        {
            set
            {
                nColor = value;
                this.Repaint();
            }
        }

        public virtual int LineStyle
        {
            get
            {
                // With no selection (CurrentItemNo -1), both getters return -1.
                if (CurrentItemNo > -1)
                {
                    __Array aValue = (__Array)CurrentItemValue;
                    return (int)aValue.__GetElement(2);
                }
                else
                {
                    return -1;
                }
            }
        }

        public virtual int LineWidth
        {
            get
            {
                if (CurrentItemNo > -1)
                {
                    __Array aValue = (__Array)CurrentItemValue;
                    return (int)aValue.__GetElement(1);
                }
                else
                {
                    return -1;
                }
            }
        }

        public override unsafe int OnOwnerDraw_MeasureItem(cEvent oEvent)
        {
            _winMEASUREITEMSTRUCT* pMIS = (_winMEASUREITEMSTRUCT*)oEvent.lParam;

            // Every item gets the same height, whatever it holds.
            pMIS->itemHeight = OwnerDrawItemHeight;

            return 0;
        }
        #endregion
    }
}
