using System;
using System.Runtime.InteropServices;
using Vulcan;
using Vulcan.VO;

namespace CalvaVex.Classmate
{
	/// <summary>
	/// A child control window of a predefined or common control class, subclassed so that its own messages
	/// come to Dispatch. Its notifications (WM_COMMAND, WM_NOTIFY, WM_xSCROLL, WM_CTLCOLOR*) reach its owner
	/// window, which hands them to the control's _Process*Msg; these call the owner's control handlers.
	/// Constructor arguments as VO's: oOwner, nID, oPoint, oDimension, cText, kStyle, kExStyle.
	/// A subclass names its window class and default style by overriding _ClassName and _DefaultStyle.
	/// </summary>
	[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
	public unsafe partial class cControl : cWindow
	{
		protected int nControlID;
		protected string cClassName;
		protected __Symbol symHyperLabel;

		public cControl(params __Usual[] args) : base(args)
		{
			if (oParent == null || oParent.Handle(0) == null)
			{
				return;
			}
			nControlID = args.Length > 1 && IsNumeric(args[1]) ? (int)args[1] : 0;
			cPoint oPoint = args.Length > 2 ? __Usual.ToObject(args[2]) as cPoint : null;
			cDimension oDim = args.Length > 3 ? __Usual.ToObject(args[3]) as cDimension : null;
			string cText = args.Length > 4 && VulcanRTFuncs.Functions.IsString(args[4]) ? (string)args[4] : "";
			uint dwStyle = args.Length > 5 && IsNumeric(args[5]) ? (uint)(long)args[5] : _DefaultStyle;
			uint dwExStyle = args.Length > 6 && IsNumeric(args[6]) ? (uint)(long)args[6] : 0u;
			cClassName = _ClassName;
			_CreateWindow(dwExStyle, cClassName, cText, dwStyle | 0x40000000u /*WS_CHILD*/,
				oPoint == null ? 0 : oPoint.X, oPoint == null ? 0 : oPoint.Y,
				oDim == null ? 100 : oDim.Width, oDim == null ? 24 : oDim.Height,
				oParent.Handle(0), (void*)(IntPtr)nControlID);
			cCaption = cText;
			oParent.AddControl(this);
			if (oParent.Font != null)
			{
				Font = oParent.Font;
			}
		}

		private static bool IsNumeric(__Usual u)
		{
			return VulcanRTFuncs.Functions.IsNumeric(u);
		}

		/// <summary>The window class of the control.</summary>
		protected virtual string _ClassName
		{
			get { return "STATIC"; }
		}

		/// <summary>The window style when the caller gives none.</summary>
		protected virtual uint _DefaultStyle
		{
			get { return 0x50000000u; }   // WS_CHILD | WS_VISIBLE
		}

		protected string cControlToolTip = "";

		/// <summary>The text the tooltip of the control's owner shows for it.</summary>
		public virtual string ToolTipText
		{
			get { return cControlToolTip; }
			set { cControlToolTip = value ?? ""; }
		}

		public virtual int ControlID
		{
			get { return nControlID; }
		}

		public override __Symbol HyperLabel
		{
			get { return symHyperLabel; }
			set { symHyperLabel = value; }
		}

		/// <summary>True for a window of the BUTTON class that is a push button (BS_PUSHBUTTON, BS_DEFPUSHBUTTON).</summary>
		public virtual bool IsPushButton
		{
			get { return string.Equals(cClassName, "BUTTON", StringComparison.OrdinalIgnoreCase) && (WindowStyle & 0xFu) <= 1u; }
		}

		/// <summary>The name the owner dispatches the control's click to (its HyperLabel).</summary>
		public virtual string NameSym
		{
			get
			{
				string c = symHyperLabel.ToString();
				return c == null ? "" : c.Trim();
			}
		}

		/// <summary>The control's window is subclassed (its messages come to Dispatch).</summary>
		public virtual bool SubClass()
		{
			return pPrevWndProc != null;
		}

		/// <summary>WM_COMMAND notification of this control, sent to its owner.</summary>
		public virtual int _ProcessCommandMsg(cEvent oEvent)
		{
			return oParent == null ? 0 : oParent._Default(oEvent);
		}

		/// <summary>WM_NOTIFY notification of this control, sent to its owner.</summary>
		public virtual int _ProcessNotifyMsg(cControlNotifyEvent oEvent)
		{
			uint nCode = oEvent.NotifyCode;
			if (oParent != null && (nCode == 0xFFFFFFFEu || nCode == 0xFFFFFFFDu || nCode == 0xFFFFFFFBu || nCode == 0xFFFFFFFAu)) // NM_CLICK, NM_DBLCLK, NM_RCLICK, NM_RDBLCLK
			{
				return oParent.OnControlClick(new cControlClickEvent(oEvent));
			}
			return oParent == null ? 0 : oParent._Default(oEvent);
		}

		/// <summary>WM_HSCROLL/WM_VSCROLL of this control, sent to its owner.</summary>
		public virtual int _ProcessScrollMsg(cEvent oEvent)
		{
			return oParent == null ? 0 : oParent.OnScrollBarChange(new cScrollBarChangeEvent(oEvent));
		}

		/// <summary>WM_CTLCOLOR* of this control, sent to its owner: the control's colours.</summary>
		public virtual int _ProcessColorMsg(cEvent oEvent)
		{
			if (oBackgroundColor != null)
			{
				VeltaTro.Functions.SetBkColor((void*)oEvent.wParam, oBackgroundColor.ColorRef);
			}
			return oParent == null ? 0 : oParent._Default(oEvent);
		}

		/// <summary>Places the control in the owner's canvas area after its AlignMode.</summary>
		public virtual bool _AutoAlign(cBoundingBox oCanvasArea)
		{
			if (AlignMode == 0 || hWnd == IntPtr.Zero)
			{
				return true;
			}
			if (oCanvasArea == null)
			{
				oCanvasArea = oParent.CanvasArea;
			}
			cBoundingBox oBB = WindowArea;
			int w = oBB.Right - oBB.Left, h = oBB.Bottom - oBB.Top;
			int l = oBB.Left, t = oBB.Top;
			switch (AlignMode)
			{
			case CalvaVex_Classmate_Gui.Functions.ALIGN_LEFT: l = oCanvasArea.Left; t = oCanvasArea.Top; h = oCanvasArea.Bottom - oCanvasArea.Top; break;
			case CalvaVex_Classmate_Gui.Functions.ALIGN_TOP: l = oCanvasArea.Left; t = oCanvasArea.Top; w = oCanvasArea.Right - oCanvasArea.Left; break;
			case CalvaVex_Classmate_Gui.Functions.ALIGN_RIGHT: l = oCanvasArea.Right - w; t = oCanvasArea.Top; h = oCanvasArea.Bottom - oCanvasArea.Top; break;
			case CalvaVex_Classmate_Gui.Functions.ALIGN_BOTTOM: l = oCanvasArea.Left; t = oCanvasArea.Bottom - h; w = oCanvasArea.Right - oCanvasArea.Left; break;
			case CalvaVex_Classmate_Gui.Functions.ALIGN_CENTER:
				l = oCanvasArea.Left; t = oCanvasArea.Top; w = oCanvasArea.Right - oCanvasArea.Left; h = oCanvasArea.Bottom - oCanvasArea.Top; break;
			case CalvaVex_Classmate_Gui.Functions.ALIGN_HCENTER: l = oCanvasArea.Left; w = oCanvasArea.Right - oCanvasArea.Left; break;
			case CalvaVex_Classmate_Gui.Functions.ALIGN_VCENTER: t = oCanvasArea.Top; h = oCanvasArea.Bottom - oCanvasArea.Top; break;
			}
			VeltaTro.Functions.SetWindowPos((void*)hWnd, null, l, t, w, h, 0x0004u | 0x0010u);   // NOZORDER NOACTIVATE
			return true;
		}

		/// <summary>A control ends by destroying its window (no WM_CLOSE round).</summary>
		public override bool EndWindow()
		{
			if (hWnd != IntPtr.Zero)
			{
				VeltaTro.Functions.DestroyWindow((void*)hWnd);
			}
			return true;
		}
	}
}
