/*
 * Shows a Windows message box for a parent window, caption, text, type flags and an optional beep.
 * The constructor only records these values, with defaults for missing or wrongly typed arguments.
 * Show may be called any number of times, and each call returns the MessageBox result.
 */
using System.Runtime.InteropServices;
using CalvaVex.Classmate;
using Vulcan;
using VulcanRTFuncs;
namespace CalvaVex.Classmate
{
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    public class cTextBox
    {
        /// <summary>
        /// Owner window of the box; when it stays null the box has no owner.
        /// </summary>
        protected unsafe void* hParent;
        protected string cCaption;
        protected string cText;
        protected uint dwType;
        protected bool lBeep;
        [Vulcan.Internal.ClipperCallingConvention(new string[] { "oParent", "cCaption", "cText", "nType", "lBeep" })]
        public unsafe cTextBox(params Vulcan.__Usual[] p)
        {
            Vulcan.__Usual oParent = (p != null && p.Length > 0) ? p[0] : default(Vulcan.__Usual);
            Vulcan.__Usual cCaption = (p != null && p.Length > 1) ? p[1] : default(Vulcan.__Usual);
            Vulcan.__Usual cText = (p != null && p.Length > 2) ? p[2] : default(Vulcan.__Usual);
            Vulcan.__Usual nType = (p != null && p.Length > 3) ? p[3] : default(Vulcan.__Usual);
            Vulcan.__Usual lBeep = (p != null && p.Length > 4) ? p[4] : default(Vulcan.__Usual);
            this.cCaption = "";
            this.cText = "";
            // Owner resolution: NIL, or an object that is not a cWindow, falls back to the
            // currently active window; a cWindow gives its main handle, a pointer is used
            // directly, and any other type leaves the handle null.
            if (VulcanRTFuncs.Functions.IsNil(oParent))
            {
                this.hParent = VeltaTro.Functions.GetActiveWindow();
            }
            else if (VulcanRTFuncs.Functions.IsObject(oParent))
            {
                if ((Vulcan.__Usual.ToObject(oParent) == null || !VulcanRTFuncs.Functions.IsInstanceOf(Vulcan.__Usual.ToObject(oParent), "CWINDOW")))
                {
                    this.hParent = VeltaTro.Functions.GetActiveWindow();
                }
                else
                {
                    cWindow parent;
                    parent = (cWindow)Vulcan.__Usual.ToObject(oParent);
                    this.hParent = parent.Handle(0);
                }
            }
            else if (VulcanRTFuncs.Functions.IsPtr(oParent))
            {
                this.hParent = (void*)oParent;
            }
            if (VulcanRTFuncs.Functions.IsString(cCaption))
            {
                this.cCaption = (string)cCaption;
            }
            if (VulcanRTFuncs.Functions.IsString(cText))
            {
                this.cText = (string)cText;
            }
            // A type that is not a LONG leaves dwType 0, and a non-logical lBeep leaves the beep
            // off.
            if (VulcanRTFuncs.Functions.IsLong(nType))
            {
                this.dwType = (uint)nType;
            }
            if (VulcanRTFuncs.Functions.IsLogic(lBeep))
            {
                this.lBeep = (bool)lBeep;
            }
            return;
        }
        public virtual unsafe int Show()
        {
            Vulcan.__Psz pCaption;
            Vulcan.__Psz pText;
            int _assignTmp;
            // Both strings are copied to unmanaged memory for the API call and freed after
            // MessageBox returns, so nothing is kept between calls.
            pCaption = VulcanRTFuncs.Functions.StringAlloc((string)this.cCaption);
            pText = VulcanRTFuncs.Functions.StringAlloc((string)this.cText);
            // MessageBeep(0) plays the default sound before the box opens.
            if (this.lBeep)
            {
                VeltaTro.Functions.MessageBeep(0u);
            }
            _assignTmp = VeltaTro.Functions.MessageBox(this.hParent, pText, pCaption, this.dwType);
            VulcanRTFuncs.Functions.MemFree((void*)pCaption);
            VulcanRTFuncs.Functions.MemFree((void*)pText);
            return _assignTmp;
        }
    }
}
