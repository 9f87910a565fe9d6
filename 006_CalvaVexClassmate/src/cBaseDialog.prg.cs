/*
 * Base for dialogs built from a resource. The constructor turns the second argument into a
 * cResourceID. Dispatch sends two message numbers to OnInitDialog and OnCtlColorDlg and every
 * other message to cWindow. EndDialog stores a result code and then calls EndWindow, and Result
 * reports that code afterwards. Here _Default returns 0 rather than passing the event on, and
 * OnInitDialog returns 1; subclasses override these hooks.
 */
using System.Runtime.InteropServices;
using Vulcan;
using Vulcan.Internal;
using Vulcan.VO;
using static VulcanRTFuncs.Functions;
using static CalvaVex_Classmate_Gui.Functions;
namespace CalvaVex.Classmate
{
	[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]	
	public class cBaseDialog : cWindow
	{
		protected cResourceID oResourceID;

		protected int nResult;

		protected int nMaxX;

		protected int nMaxY;

		protected int nScrolledX;

		protected int nScrolledY;

		public bool AutoScrollBars;

		public bool ScrollOnControlFocus;

		/// <summary>cBaseDialog(oOwner, xResourceID, ...): the owner and the dialog's resource (a cResourceID,
		/// a name or a number).</summary>
		public cBaseDialog(params __Usual[] args) : base(args)
		{
			if (args != null && args.Length > 1 && !IsNil(args[1]))
			{
				// A cResourceID argument is used as it is. Any other non-NIL value, such as a name
				// or a number, is wrapped in a new cResourceID.
				this.oResourceID = (IsObject(args[1]) ? __Usual.ToObject(args[1]) as cResourceID : null) ?? new cResourceID(args[1]);
			}
		}

		public override int _Default(cEvent oEvent)
		{
			return 0;
		}

		public override int Dispatch(cEvent oEvent)
		{
			uint uMsg = oEvent.uMsg;
			if (uMsg == 272u)
			{
				return this.OnInitDialog(oEvent);
			}
			if (uMsg != 310u)
			{
				return base.Dispatch(oEvent);
			}
			return this.OnCtlColorDlg(oEvent);
		}

		public virtual bool EndDialog(int nResult)
		{
			// nResult is stored before EndWindow runs because cModalDialog's EndWindow reads it to
			// pass the code on.
			this.nResult = nResult;
			return this.EndWindow();
		}

		public virtual int Result
		{
			get
			{
				return this.nResult;
			}
		}

		public virtual int OnCtlColorDlg(cEvent oEvent)
		{
			return this._Default(oEvent);
		}

		public virtual int OnInitDialog(cEvent oEvent)
		{
			return 1;
		}
	}
}
