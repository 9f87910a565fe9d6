/*
 * Wraps the Win32 date-and-time picker. A change notification sets Modified and is passed on to
 * the parent's change handler. The other methods use SendMessage to read the selected system time
 * and to set or read the drop-down month calendar's colours and font. The calendar font is kept in
 * oMCFont, so it stays referenced while the control uses it, and Destroy drops that reference.
 */
using System;
using System.Runtime.InteropServices;
using Vulcan;
using Vulcan.VO;
namespace CalvaVex.Classmate
{
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    public unsafe class cDateTimePicker : cTextControl
    {
        /// <summary>
        /// The unchecked cast keeps the negative notification code's bit pattern as a uint, so it
        /// can be compared with NotifyCode.
        /// </summary>
        private const uint DTN_DATETIMECHANGE = unchecked((uint)-759);
        private const uint DTM_GETSYSTEMTIME = 0x1001;
        private const uint DTM_SETMCCOLOR = 0x1006;
        private const uint DTM_GETMCCOLOR = 0x1007;
        private const uint DTM_SETMCFONT = 0x1009;
        private const int GDT_VALID = 0;

        public bool Modified;
        protected cFont oMCFont;

        public override int _ProcessNotifyMsg(cControlNotifyEvent oEvent)
        {
            if (oEvent.NotifyCode == DTN_DATETIMECHANGE)
            {
                // Modified is only set here and nothing shown clears it, so callers reset it
                // themselves.
                this.Modified = true;
                return oParent.OnDateTimePickerChange(oEvent);
            }
            return base._ProcessNotifyMsg(oEvent);
        }

        public virtual cColor GetMonthControlColor(int nArea)
        {
            return new cColor(new __Usual[] { (__Usual)this.SendMessage(DTM_GETMCCOLOR, nArea, 0) });
        }

        public override bool Destroy()
        {
            this.oMCFont = null;
            return base.Destroy();
        }

        public virtual bool GetDateTime(_WINSYSTEMTIME* sSysTime)
        {
            // The control fills *sSysTime. GDT_VALID (0) means a date is set; any other result,
            // such as no date when the checkbox is cleared, gives false.
            return this.SendMessage(DTM_GETSYSTEMTIME, 0, (int)(IntPtr)sSysTime) == GDT_VALID;
        }

        public virtual bool SetMonthControlColor(int nArea, cColor oColor)
        {
            if (oColor == null)
            {
                return false;
            }
            // -1 is the failure return of DTM_SETMCCOLOR. A null colour is refused before any
            // message is sent.
            return this.SendMessage(DTM_SETMCCOLOR, nArea, (int)oColor.ColorRef) != -1;
        }

        public virtual void SetMonthControlFont(cFont oMCFont)
        {
            this.oMCFont = oMCFont;
            void* hFont = (this.oMCFont == null) ? null : this.oMCFont.Handle();
            // An lParam of 1 asks the calendar to redraw with the new font. A null font sends a
            // null handle.
            this.SendMessage(DTM_SETMCFONT, (int)(IntPtr)hFont, 1);
        }
    }
}
