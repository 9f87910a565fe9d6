using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.InteropServices;
using Vulcan;
using Vulcan.VO;

namespace CalvaVex.Classmate
{
	/// <summary>The block in low memory that carries a window object through a 32-bit message parameter
	/// (lParam of WM_INITDIALOG, lCustData of the common dialogs): pSelf is a GCHandle of the object.</summary>
	public struct __WCSelfPtr
	{
		public IntPtr pSelf;
	}

	/// <summary>
	/// A Win32 window of the library: the window procedure of the library's window classes finds the object from
	/// the handle (window property) and calls Dispatch, which decodes the message into the On* handlers; what no
	/// handler takes goes to _Default (DefWindowProc, or the procedure a subclassed control had before).
	/// </summary>
	[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
	public unsafe partial class cWindow : cBaseWindow
	{
		protected IntPtr hWnd;
		public cWindow oParent;
		protected cMenu oMenu;
		protected cToolbar oToolBar;
		protected cStatusBar oStatusBar;
		protected cFont oFont;
		protected cPointer oPointer;
		protected cIOleInPlaceFrame oIOleInPlaceFrame;
		protected void* pIOleInPlaceActiveObject;
		protected cScrollBar oWinHorScrollBar;
		protected cScrollBar oWinVerScrollBar;
		protected GCHandle gch;
		protected __WCSelfPtr* sSelf;
		/// <summary>The window procedure the window had before the library subclassed it (controls).</summary>
		protected void* pPrevWndProc;
		protected string cCaption = "";
		protected cColor oBackgroundColor;
		/// <summary>The brush the window's background is painted with (its BackgroundColor, else the
		/// system's button face colour).</summary>
		protected cBrush oBkGndBrush = new cBrush(VeltaTro.Functions.GetSysColor(15));
		protected List<cControl> aControls = new List<cControl>();
		protected uint nRedrawSuspend;

		/// <summary>The popup menu shown at the moment (TrackPopupMenu); its commands come to this window.</summary>
		public cMenu ActiveContextMenu;
		/// <summary>The accelerator table that the message loop translates for this window.</summary>
		public cAccelerator Accelerator;
		/// <summary>The window keeps the mouse input (capture) while true, also outside its area.</summary>
		public virtual bool MouseTrap
		{
			get { return hWnd != IntPtr.Zero && (IntPtr)VeltaTro.Functions.GetCapture() == hWnd; }
			set
			{
				if (value)
				{
					VeltaTro.Functions.SetCapture((void*)hWnd);
				}
				else if (MouseTrap)
				{
					VeltaTro.Functions.ReleaseCapture();
				}
			}
		}

		public static implicit operator __Usual(cWindow oWindow)
		{
			return new __Usual((object)oWindow);
		}

		public cWindow(params __Usual[] args)
		{
			gch = GCHandle.Alloc(this);
			sSelf = (__WCSelfPtr*)VeltaTro.Functions.__WCLowAlloc((UIntPtr)(uint)sizeof(__WCSelfPtr));
			sSelf->pSelf = GCHandle.ToIntPtr(gch);
			if (args != null && args.Length > 0)
			{
				oParent = __Usual.ToObject(args[0]) as cWindow;
			}
		}

		/// <summary>Creates the Win32 window of this object in one of the library's window classes
		/// (or a predefined class, which is then subclassed); its messages come to Dispatch.</summary>
		protected internal virtual bool _CreateWindow(uint dwExStyle, string cClass, string cText, uint dwStyle, int x, int y, int cx, int cy, void* hParent, void* hMenu)
		{
			CalvaVex_Classmate_Gui.Functions.__RegisterClasses();
			IntPtr pClass = Marshal.StringToHGlobalAnsi(cClass);
			IntPtr pText = Marshal.StringToHGlobalAnsi(cText ?? "");
			bool lOwn = CalvaVex_Classmate_Gui.Functions.__IsOwnClass(cClass);
			void* h;
			CalvaVex_Classmate_Gui.Functions.__oCreating = lOwn ? this : null;
			try
			{
				h = VeltaTro.Functions.CreateWindowEx(dwExStyle, pClass, pText, dwStyle, x, y, cx, cy, hParent, hMenu, null, sSelf);
			}
			finally
			{
				CalvaVex_Classmate_Gui.Functions.__oCreating = null;
				Marshal.FreeHGlobal(pClass);
				Marshal.FreeHGlobal(pText);
			}
			if (h == null)
			{
				return false;
			}
			if (!lOwn)
			{
				_Attach(h);
				pPrevWndProc = (void*)(IntPtr)VeltaTro.Functions.SetWindowLong(h, -4, CalvaVex_Classmate_Gui.Functions.__WndProcHandle);
			}
			return true;
		}

		/// <summary>Binds the handle to this object (window property), so WindowObjectFromHandle finds it.</summary>
		protected internal virtual void _Attach(void* h)
		{
			hWnd = (IntPtr)h;
			VeltaTro.Functions.SetProp(h, CalvaVex_Classmate_Gui.Functions.nWindowObjectProp, (void*)GCHandle.ToIntPtr(gch));
		}

		protected internal virtual void _Detach()
		{
			if (hWnd != IntPtr.Zero)
			{
				VeltaTro.Functions.RemoveProp((void*)hWnd, CalvaVex_Classmate_Gui.Functions.nWindowObjectProp);
			}
			hWnd = IntPtr.Zero;
		}

		/// <summary>The handle of the parent window for windows created by this one.</summary>
		protected virtual IntPtr ParenthWnd
		{
			get
			{
				return oParent == null ? IntPtr.Zero : (IntPtr)oParent.Handle(0);
			}
		}

		// ---- the message dispatcher ----

		/// <summary>Decodes a message into the event handlers.</summary>
		public virtual int Dispatch(cEvent oEvent)
		{
			uint uMsg = oEvent.uMsg;
			cWindow oControl;
			switch (uMsg)
			{
			case 0x0001: return OnCreate(oEvent);                                   // WM_CREATE
			case 0x0002: return OnDestroy(oEvent);                                  // WM_DESTROY
			case 0x0005: return OnSize(new cSizeEvent(oEvent));                     // WM_SIZE
			case 0x0007:                                                            // WM_SETFOCUS
			case 0x0008: return OnFocusChange(new cFocusChangeEvent(oEvent));       // WM_KILLFOCUS
			case 0x000F: return OnPaint(oEvent);                                    // WM_PAINT
			case 0x0010: return OnClose(oEvent);                                    // WM_CLOSE
			case 0x0014: return OnEraseBackground(oEvent);                          // WM_ERASEBKGND
			case 0x0024: return OnGetMinMaxInfo(oEvent);                            // WM_GETMINMAXINFO
			case 0x002C: return OnOwnerDraw_MeasureItem(oEvent);                    // WM_MEASUREITEM
			case 0x004E:                                                            // WM_NOTIFY
				return OnNotify(new cControlNotifyEvent(oEvent));
			case 0x0053: return OnHelp(oEvent);                                     // WM_HELP
			case 0x007B: return OnContextMenu(oEvent);                              // WM_CONTEXTMENU
			case 0x0087: return OnGetDlgCode(oEvent);                               // WM_GETDLGCODE
			case 0x0100: return OnKeyDown(new cKeyEvent(oEvent));                   // WM_KEYDOWN
			case 0x0101: return OnKeyUp(new cKeyEvent(oEvent));                     // WM_KEYUP
			case 0x0102: return OnKeyChar(new cKeyEvent(oEvent));                   // WM_CHAR
			case 0x0111: return OnCommand(oEvent);                                  // WM_COMMAND
			case 0x0112: return OnSysCommand(oEvent);                               // WM_SYSCOMMAND
			case 0x0113: return OnTimer(oEvent);                                    // WM_TIMER
			case 0x0114:                                                            // WM_HSCROLL
			case 0x0115:                                                            // WM_VSCROLL
				oControl = oEvent.lParam == 0 ? null : CalvaVex_Classmate_Gui.Functions.WindowObjectFromHandle((IntPtr)oEvent.lParam);
				if (oControl is cControl)
				{
					return ((cControl)oControl)._ProcessScrollMsg(oEvent);
				}
				return OnScrollBarChange(new cScrollBarChangeEvent(oEvent));
			case 0x0116:                                                            // WM_INITMENU
				return OnMenuInit(new cMenuInitEvent(oEvent, _MenuOf((IntPtr)oEvent.wParam)));
			case 0x011F:                                                            // WM_MENUSELECT
				return OnMenuSelect(new cMenuSelectEvent(oEvent, ActiveContextMenu ?? oMenu));
			case 0x0132: case 0x0133: case 0x0134: case 0x0135: case 0x0136: case 0x0137: case 0x0138:   // WM_CTLCOLOR*
				oControl = oEvent.lParam == 0 ? null : CalvaVex_Classmate_Gui.Functions.WindowObjectFromHandle((IntPtr)oEvent.lParam);
				if (oControl is cControl && oControl != this)
				{
					return ((cControl)oControl)._ProcessColorMsg(oEvent);
				}
				return _Default(oEvent);
			case 0x0200: return OnMouseMove(new cMouseEvent(oEvent));               // WM_MOUSEMOVE
			case 0x0201: case 0x0204: case 0x0207:                                  // WM_xBUTTONDOWN
				return OnMouseButtonDown(new cMouseEvent(oEvent));
			case 0x0202: case 0x0205: case 0x0208:                                  // WM_xBUTTONUP
				return OnMouseButtonUp(new cMouseEvent(oEvent));
			case 0x0203: case 0x0206: case 0x0209:                                  // WM_xBUTTONDBLCLK
				return OnMouseButtonDoubleClick(new cMouseEvent(oEvent));
			case 0x0222: return OnMDIActivate(oEvent);                              // WM_MDIACTIVATE
			case 0x0233: return OnDropFiles(new cFileDropEvent(oEvent));            // WM_DROPFILES
			}
			return _Default(oEvent);
		}

		/// <summary>The message's default processing by Windows.</summary>
		public virtual int _Default(cEvent oEvent)
		{
			if (pPrevWndProc != null)
			{
				return VeltaTro.Functions.CallWindowProc(pPrevWndProc, oEvent.hWnd, oEvent.uMsg, oEvent.wParam, oEvent.lParam);
			}
			return VeltaTro.Functions.DefWindowProc(oEvent.hWnd, oEvent.uMsg, oEvent.wParam, oEvent.lParam);
		}

		/// <summary>A message of the loop before it is dispatched: accelerators and dialog keys. True when taken.</summary>
		public virtual bool _PreProcessMessage(_winMSG* sMsg)
		{
			if (Accelerator != null && VeltaTro.Functions.TranslateAccelerator((void*)hWnd, Accelerator.Handle(), sMsg) != 0)
			{
				return true;
			}
			return false;
		}

		protected virtual cMenu _MenuOf(IntPtr hMenu)
		{
			if (ActiveContextMenu != null && (IntPtr)ActiveContextMenu.Handle() == hMenu)
			{
				return ActiveContextMenu;
			}
			if (oMenu != null && (IntPtr)oMenu.Handle() == hMenu)
			{
				return oMenu;
			}
			return null;
		}

		/// <summary>A menu's command handler: the menu's item runs (its method on the window); true when one did.</summary>
		protected static bool _MenuCommand(cMenu oMenu, cEvent oEvent)
		{
			return oMenu != null && Convert.ToBoolean((object)oMenu._ProcessCommandMsg(oEvent));
		}

		// ---- event handlers ----

		public virtual int OnCreate(cEvent oEvent) { return _Default(oEvent); }
		public virtual int OnDestroy(cEvent oEvent) { return _Default(oEvent); }
		public virtual int OnSize(cSizeEvent oEvent)
		{
			AlignControls();
			return _Default(oEvent);
		}
		public virtual int OnFocusChange(cFocusChangeEvent oEvent) { return _Default(oEvent); }
		public virtual int OnPaint(cEvent oEvent) { return _Default(oEvent); }
		/// <summary>WM_CLOSE: the default closes (destroys) the window; a handler returning without calling
		/// the base keeps it open.</summary>
		public virtual int OnClose(cEvent oEvent) { return _Default(oEvent); }
		public virtual int OnEraseBackground(cEvent oEvent) { return _Default(oEvent); }
		public virtual int OnGetMinMaxInfo(cEvent oEvent) { return _Default(oEvent); }
		public virtual int OnOwnerDraw_MeasureItem(cEvent oEvent) { return _Default(oEvent); }
		public virtual int OnHelp(cEvent oEvent) { return _Default(oEvent); }
		public virtual int OnContextMenu(cEvent oEvent) { return _Default(oEvent); }
		public virtual int OnGetDlgCode(cEvent oEvent) { return _Default(oEvent); }
		public virtual int OnKeyDown(cKeyEvent oEvent) { return _Default(oEvent); }
		public virtual int OnKeyUp(cKeyEvent oEvent) { return _Default(oEvent); }
		public virtual int OnKeyChar(cKeyEvent oEvent) { return _Default(oEvent); }
		public virtual int OnSysCommand(cEvent oEvent) { return _Default(oEvent); }
		public virtual int OnTimer(cEvent oEvent) { return _Default(oEvent); }
		public virtual int OnMouseMove(cMouseEvent oEvent) { return _Default(oEvent); }
		public virtual int OnMouseButtonDown(cMouseEvent oEvent) { return _Default(oEvent); }
		public virtual int OnMouseButtonUp(cMouseEvent oEvent) { return _Default(oEvent); }
		public virtual int OnMouseButtonDoubleClick(cMouseEvent oEvent) { return _Default(oEvent); }
		public virtual int OnMDIActivate(cEvent oEvent) { return _Default(oEvent); }
		public virtual int OnDropFiles(cFileDropEvent oEvent) { return _Default(oEvent); }
		public virtual int OnScrollBarChange(cScrollBarChangeEvent oEvent) { return _Default(oEvent); }
		public virtual int OnMenuInit(cMenuInitEvent oEvent) { return _Default(oEvent); }
		public virtual int OnMenuSelect(cMenuSelectEvent oEvent) { return _Default(oEvent); }

		/// <summary>WM_COMMAND: a control's notification goes to the control, which calls this window's
		/// control handlers; a menu or accelerator command runs the menu item's method.</summary>
		public virtual int OnCommand(cEvent oEvent)
		{
			cWindow oControl = oEvent.lParam == 0 ? null : CalvaVex_Classmate_Gui.Functions.WindowObjectFromHandle((IntPtr)oEvent.lParam);
			if (oControl is cControl && oControl != this)
			{
				return ((cControl)oControl)._ProcessCommandMsg(oEvent);
			}
			if (_MenuCommand(ActiveContextMenu, oEvent) || _MenuCommand(oMenu, oEvent))
			{
				return 0;
			}
			return _Default(oEvent);
		}

		/// <summary>WM_NOTIFY: the notification goes to the control that sends it.</summary>
		public virtual int OnNotify(cControlNotifyEvent oEvent)
		{
			cControl oControl = oEvent.Control;
			if (oControl != null && oControl != this)
			{
				return oControl._ProcessNotifyMsg(oEvent);
			}
			return _Default(oEvent);
		}

		// handlers of the controls' notifications (the controls call them on their owner)
		/// <summary>A control was clicked: a push button runs the owner's method named after it (HyperLabel,
		/// else the name of the field holding it without its oCC/oDC prefix).</summary>
		public virtual int OnControlClick(cControlClickEvent oEvent)
		{
			cControl oControl = oEvent.Control;
			if (oControl != null && oControl.IsPushButton)
			{
				string cName = oControl.NameSym;
				if (string.IsNullOrEmpty(cName))
				{
					cName = _ControlName(oControl);
				}
				MethodInfo oMethod = cName == null ? null : _FindNamedMethod(cName);
				if (oMethod != null)
				{
					oMethod.Invoke(this, new object[0]);
					return 0;
				}
			}
			return 0;
		}
		public virtual int OnEditChange(cControlEvent oEvent) { return 0; }
		public virtual int OnListBoxSelect(cControlEvent oEvent) { return 0; }
		public virtual int OnControlFocusChange(cControlFocusChangeEvent oEvent) { return 0; }
		public virtual int OnSliderChange(cSliderChangeEvent oEvent) { return 0; }
		public virtual int OnSpinnerChange(cSpinnerChangeEvent oEvent) { return 0; }
		public virtual int OnTabControlSelectionChange(cTabControlSelectionChangeEvent oEvent) { return 0; }
		public virtual int OnListViewKeyDown(cListViewKeyEvent oEvent) { return 0; }
		public virtual int OnListViewItemChange(cListViewItemChangeEvent oEvent) { return 0; }
		public virtual int OnListViewItemSelect(cListViewItemSelectEvent oEvent) { return 0; }
		public virtual int OnHeaderControlItemClick(cHeaderControlItemClickEvent oEvent) { return 0; }
		public virtual int OnSplitBarChange(cSplitBarChangeEvent oEvent) { return 0; }

		public virtual int OnDateTimePickerChange(cControlNotifyEvent oEvent) { return 0; }
		public virtual int OnMonthCalendarDateSelect(cControlNotifyEvent oEvent) { return 0; }
		public virtual int OnControlItemDrag(cControlItemDragEvent oEvent) { return 0; }

		// ---- drag and drop (OLE drop target): EnableDragDrop makes the window a target; the handlers
		// answer with the effect (DROPEFFECT_*) ----
		protected bool lDragDropEnabled;

		public virtual bool EnableDragDrop(bool lEnable = true)
		{
			lDragDropEnabled = lEnable;
			if (lEnable && oIDropTarget == null)
			{
				oIDropTarget = new cIDropTarget(this);
			}
			return true;
		}

		public virtual int OnIDropTarget_DragEnter(cDropTargetEvent oEvent) { return 0; }
		public virtual int OnIDropTarget_DragOver(cDropTargetEvent oEvent) { return 0; }
		public virtual int OnIDropTarget_DragLeave() { return 0; }
		public virtual int OnIDropTarget_Drop(cDropTargetEvent oEvent) { return 0; }

		/// <summary>The window's drop target object (made by EnableDragDrop).</summary>
		protected cIDropTarget oIDropTarget;

		public virtual cIDropTarget IDropTarget
		{
			get { return oIDropTarget; }
		}

		// ---- the window as container of OLE sites (the frame's in-place interfaces: cWindow.Menus.cs) ----
		/// <summary>The OLE site whose object is UI-active in this window.</summary>
		public cOleSiteEx _UIActiveOLESite;

		public virtual void OnOleSiteSave(cOleSiteEx oSite)
		{
		}

		// ---- the window's own scroll bars (WS_HSCROLL, WS_VSCROLL) ----
		public virtual cScrollBar WindowHorizontalScrollBar
		{
			get { return oWinHorScrollBar; }
		}

		public virtual cScrollBar WindowVerticalScrollBar
		{
			get { return oWinVerScrollBar; }
		}

		/// <summary>Shows (and makes, the first time) or hides the window's horizontal scroll bar.</summary>
		public virtual cScrollBar EnableHorizontalScrollBar(bool lEnable)
		{
			WindowStyle = lEnable ? (WindowStyle | 0x00100000u) : (WindowStyle & ~0x00100000u);     // WS_HSCROLL
			if (oWinHorScrollBar == null && lEnable)
			{
				oWinHorScrollBar = new cWindowScrollBar(this, 0);
			}
			VeltaTro.Functions.ShowScrollBar((void*)hWnd, 0, lEnable);
			return oWinHorScrollBar;
		}

		/// <summary>Shows (and makes, the first time) or hides the window's vertical scroll bar.</summary>
		public virtual cScrollBar EnableVerticalScrollBar(bool lEnable)
		{
			WindowStyle = lEnable ? (WindowStyle | 0x00200000u) : (WindowStyle & ~0x00200000u);     // WS_VSCROLL
			if (oWinVerScrollBar == null && lEnable)
			{
				oWinVerScrollBar = new cWindowScrollBar(this, 1);
			}
			VeltaTro.Functions.ShowScrollBar((void*)hWnd, 1, lEnable);
			return oWinVerScrollBar;
		}

		/// <summary>Moves the picture of an area of the window by nDX, nDY: nothing is drawn on a screen
		/// here, so the area is painted again (all of the window when oBB is null).</summary>
		public virtual void ScrollDC(int nDX, int nDY, cBoundingBox oBB)
		{
			if (oBB == null)
			{
				Repaint();
			}
			else
			{
				RepaintBoundingBox(oBB);
			}
		}

		/// <summary>The window's parent (a control's owner, a window's owner).</summary>
		public virtual cWindow Parent
		{
			get { return oParent; }
		}

		// notifications of a report the window shows (rpReport calls them on its window)
		public virtual void OnReportStart(object oReport)
		{
		}

		public virtual void OnReportEnd(object oReport)
		{
		}

		/// <summary>The name of the field of this window that holds the control, without its oCC/oDC prefix.</summary>
		protected virtual string _ControlName(cControl oControl)
		{
			for (Type t = GetType(); t != null && t != typeof(cWindow); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (typeof(cControl).IsAssignableFrom(f.FieldType) && f.GetValue(this) == oControl)
					{
						string n = f.Name;
						if (n.StartsWith("oCC", StringComparison.Ordinal) || n.StartsWith("oDC", StringComparison.Ordinal))
						{
							n = n.Substring(3);
						}
						return n;
					}
				}
			}
			return null;
		}

		/// <summary>A public method without parameters of this window, by name (case-insensitive, as xBase names).</summary>
		protected internal virtual MethodInfo _FindNamedMethod(string cName)
		{
			foreach (MethodInfo m in GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.IgnoreCase))
			{
				if (string.Equals(m.Name, cName, StringComparison.OrdinalIgnoreCase) && m.GetParameters().Length == 0)
				{
					return m;
				}
			}
			return null;
		}

		// ---- the window ----

		public override void* Handle(uint nHandle)
		{
			return (void*)hWnd;
		}

		public virtual void* Handle()
		{
			return Handle(0);
		}

		public virtual cWindow Owner
		{
			get { return oParent; }
		}

		/// <summary>Sends a message to the window; an exception of its handler comes back to the caller.</summary>
		public override int SendMessage(uint nMsg, int wParam, int lParam)
		{
			int nRet = VeltaTro.Functions.SendMessage((void*)hWnd, nMsg, (uint)wParam, lParam);
			CalvaVex_Classmate_Gui.Functions.__ThrowPendingError();
			return nRet;
		}

		public virtual bool PostMessage(uint nMsg, int wParam, int lParam)
		{
			return VeltaTro.Functions.PostMessage((void*)hWnd, nMsg, (uint)wParam, lParam);
		}

		public virtual string Caption
		{
			get
			{
				if (hWnd == IntPtr.Zero)
				{
					return cCaption;
				}
				int n = VeltaTro.Functions.GetWindowTextLength((void*)hWnd);
				byte* p = stackalloc byte[n + 1];
				VeltaTro.Functions.GetWindowText((void*)hWnd, (IntPtr)p, n + 1);
				return new string((sbyte*)p);
			}
			set
			{
				cCaption = value ?? "";
				if (hWnd != IntPtr.Zero)
				{
					IntPtr p = Marshal.StringToHGlobalAnsi(cCaption);
					VeltaTro.Functions.SetWindowText((void*)hWnd, p);
					Marshal.FreeHGlobal(p);
				}
			}
		}

		public virtual cMenu Menu
		{
			get { return oMenu; }
			set
			{
				oMenu = value;
				if (hWnd != IntPtr.Zero)
				{
					VeltaTro.Functions.SetMenu((void*)hWnd, value == null ? null : value.Handle());
				}
			}
		}

		public virtual cToolbar ToolBar
		{
			get { return oToolBar; }
			set
			{
				if (oToolBar != null && oToolBar != value)
				{
					oToolBar.Hide();
				}
				oToolBar = value;
				if (value != null)
				{
					value.Show(1);
				}
				AlignControls();
			}
		}

		public virtual cToolbar ActiveToolbar
		{
			get { return oToolBar; }
		}

		public virtual cStatusBar StatusBar
		{
			get { return oStatusBar; }
			set
			{
				oStatusBar = value;
				AlignControls();
			}
		}

		public virtual cFont Font
		{
			get { return oFont; }
			set
			{
				oFont = value;
				if (hWnd != IntPtr.Zero && value != null)
				{
					SendMessage(0x0030u /*WM_SETFONT*/, (int)(IntPtr)value.Handle(), 1);
				}
			}
		}

		public virtual cPointer Pointer
		{
			get { return oPointer; }
			set
			{
				oPointer = value;
				if (value != null)
				{
					VeltaTro.Functions.SetCursor(value.Handle());
				}
			}
		}

		public virtual cColor BackgroundColor
		{
			get { return oBackgroundColor; }
			set
			{
				oBackgroundColor = value;
				oBkGndBrush = new cBrush(value == null ? VeltaTro.Functions.GetSysColor(15) : value.ColorRef);
				Repaint();
			}
		}

		public virtual bool Enabled
		{
			get { return hWnd != IntPtr.Zero && VeltaTro.Functions.IsWindowEnabled((void*)hWnd); }
			set { VeltaTro.Functions.EnableWindow((void*)hWnd, value); }
		}

		public virtual uint WindowStyle
		{
			get { return (uint)VeltaTro.Functions.GetWindowLong((void*)hWnd, -16); }
			set { VeltaTro.Functions.SetWindowLong((void*)hWnd, -16, (int)value); }
		}

		public virtual uint WindowStyleExtended
		{
			get { return (uint)VeltaTro.Functions.GetWindowLong((void*)hWnd, -20); }
			set { VeltaTro.Functions.SetWindowLong((void*)hWnd, -20, (int)value); }
		}

		public virtual bool Show(int nShowState)
		{
			VeltaTro.Functions.ShowWindow((void*)hWnd, nShowState);
			return true;
		}

		public virtual bool Show()
		{
			return Show(__WinShowMode.SW_SHOWNORMAL);
		}

		public virtual bool Hide()
		{
			return VeltaTro.Functions.ShowWindow((void*)hWnd, 0);
		}

		public virtual bool IsVisible()
		{
			return hWnd != IntPtr.Zero && VeltaTro.Functions.IsWindowVisible((void*)hWnd);
		}

		public virtual bool IsZoomed()
		{
			return VeltaTro.Functions.IsZoomed((void*)hWnd);
		}

		public virtual bool IsIconic()
		{
			return VeltaTro.Functions.IsIconic((void*)hWnd);
		}

		public virtual bool SetFocus()
		{
			VeltaTro.Functions.SetFocus((void*)hWnd);
			return true;
		}

		public override bool Repaint()
		{
			return VeltaTro.Functions.InvalidateRect((void*)hWnd, null, true);
		}

		public override bool UpdateWindow()
		{
			return VeltaTro.Functions.UpdateWindow((void*)hWnd);
		}

		public virtual bool RepaintBoundingBox(cBoundingBox oBox)
		{
			_winRECT r;
			r.left = oBox.Left; r.top = oBox.Top; r.right = oBox.Right; r.bottom = oBox.Bottom;
			return VeltaTro.Functions.InvalidateRect((void*)hWnd, &r, true);
		}

		/// <summary>Stops (true) or resumes (false) painting while many changes are made.</summary>
		public virtual void SuspendRedraw(bool lSuspend)
		{
			if (lSuspend)
			{
				if (nRedrawSuspend++ == 0) SendMessage(0x000Bu /*WM_SETREDRAW*/, 0, 0);
			}
			else if (nRedrawSuspend > 0 && --nRedrawSuspend == 0)
			{
				SendMessage(0x000Bu, 1, 0);
				Repaint();
			}
		}

		public virtual bool DrawMenuBar()
		{
			return VeltaTro.Functions.DrawMenuBar((void*)hWnd);
		}

		/// <summary>Starts the window's timer: WM_TIMER comes to OnTimer every nMilliseconds.</summary>
		public virtual bool SetTimer(uint nMilliseconds)
		{
			return VeltaTro.Functions.SetTimer((void*)hWnd, (UIntPtr)1u, nMilliseconds, null) != UIntPtr.Zero;
		}

		public virtual bool KillTimer()
		{
			return VeltaTro.Functions.KillTimer((void*)hWnd, (UIntPtr)1u);
		}

		public virtual void SetIcon(int nType, cIcon oIcon)
		{
			if (oIcon != null)
			{
				SendMessage(0x0080u /*WM_SETICON*/, nType, (int)(IntPtr)oIcon.Handle());
			}
		}

		public virtual void EnableDropFiles(bool lEnable)
		{
			uint dwEx = WindowStyleExtended;
			WindowStyleExtended = lEnable ? (dwEx | 0x10u) : (dwEx & ~0x10u);          // WS_EX_ACCEPTFILES
		}

		// ---- size and position (window coordinates: origin top left) ----

		public override cPoint Origin
		{
			get
			{
				_winRECT r;
				VeltaTro.Functions.GetWindowRect((void*)hWnd, &r);
				_winPOINT p;
				p.x = r.left; p.y = r.top;
				void* hParent = VeltaTro.Functions.GetParent((void*)hWnd);
				if (hParent != null && (WindowStyle & 0x40000000u) != 0)
				{
					VeltaTro.Functions.ScreenToClient(hParent, &p);
				}
				return new cPoint(p.x, p.y);
			}
			set
			{
				VeltaTro.Functions.SetWindowPos((void*)hWnd, null, value.X, value.Y, 0, 0, 0x0001u | 0x0004u | 0x0010u);  // NOSIZE NOZORDER NOACTIVATE
			}
		}

		public override cDimension Size
		{
			get
			{
				_winRECT r;
				VeltaTro.Functions.GetWindowRect((void*)hWnd, &r);
				return new cDimension(r.right - r.left, r.bottom - r.top);
			}
			set
			{
				VeltaTro.Functions.SetWindowPos((void*)hWnd, null, 0, 0, value.Width, value.Height, 0x0002u | 0x0004u | 0x0010u); // NOMOVE NOZORDER NOACTIVATE
			}
		}

		/// <summary>The window's rectangle in its parent's client coordinates.</summary>
		public virtual cBoundingBox WindowArea
		{
			get
			{
				cPoint p = Origin;
				cDimension d = Size;
				cBoundingBox oBox = new cBoundingBox();
				oBox.Left = p.X; oBox.Top = p.Y; oBox.Right = p.X + d.Width; oBox.Bottom = p.Y + d.Height;
				return oBox;
			}
			set
			{
				VeltaTro.Functions.SetWindowPos((void*)hWnd, null, value.Left, value.Top, value.Right - value.Left, value.Bottom - value.Top, 0x0004u | 0x0010u);
			}
		}

		/// <summary>The client area that the controls share, less the toolbar and status bar.</summary>
		public virtual cBoundingBox CanvasArea
		{
			get
			{
				_winRECT r;
				VeltaTro.Functions.GetClientRect((void*)hWnd, &r);
				cBoundingBox oBox = new cBoundingBox();
				oBox.Left = r.left; oBox.Top = r.top; oBox.Right = r.right; oBox.Bottom = r.bottom;
				cToolbar oTB = ActiveToolbar;
				if (oTB != null && oTB.IsVisible() && VeltaTro.Functions.GetParent(oTB.Handle(0)) == (void*)hWnd)   // in this window: an MDI child's stands in its shell
				{
					oBox.Top += oTB.Size.Height;
				}
				if (oStatusBar != null && oStatusBar.IsVisible())
				{
					oBox.Bottom -= oStatusBar.Size.Height;
				}
				return oBox;
			}
		}

		/// <summary>Places the controls that have an AlignMode in the canvas area, in creation order.</summary>
		public virtual void AlignControls()
		{
			if (hWnd == IntPtr.Zero)
			{
				return;
			}
			if (oToolBar != null && oToolBar.Owner == this) oToolBar._AutoAlign(CanvasArea);
			if (oStatusBar != null) oStatusBar._AutoAlign(CanvasArea);
			cBoundingBox oCanvas = CanvasArea;
			foreach (cControl oControl in aControls.ToArray())
			{
				if (oControl != oToolBar && oControl != oStatusBar && oControl.AlignMode != 0)
				{
					oControl._AutoAlign(oCanvas);
				}
			}
		}

		/// <summary>Moves every child control by the offsets (a toolbar came or went).</summary>
		public virtual void OffsetControls(int nX, int nY)
		{
			foreach (cControl oControl in aControls.ToArray())
			{
				if (oControl == oToolBar || oControl == oStatusBar) continue;
				cPoint p = oControl.Origin;
				oControl.Origin = new cPoint(p.X + nX, p.Y + nY);
			}
		}

		public override bool AddControl(cBaseWindow oControl)
		{
			cControl c = oControl as cControl;
			if (c != null && !aControls.Contains(c))
			{
				aControls.Add(c);
			}
			return c != null;
		}

		public override bool DeleteControl(cBaseWindow oControl)
		{
			return aControls.Remove(oControl as cControl);
		}

		public virtual cPoint Screen2Client(cPoint oPoint)
		{
			_winPOINT p;
			p.x = oPoint.X; p.y = oPoint.Y;
			VeltaTro.Functions.ScreenToClient((void*)hWnd, &p);
			return new cPoint(p.x, p.y);
		}

		public virtual cPoint Client2Screen(cPoint oPoint)
		{
			_winPOINT p;
			p.x = oPoint.X; p.y = oPoint.Y;
			VeltaTro.Functions.ClientToScreen((void*)hWnd, &p);
			return new cPoint(p.x, p.y);
		}

		// ---- the end of a window ----

		/// <summary>Closes the window as the user does (WM_CLOSE: OnClose may refuse).</summary>
		public virtual bool EndWindow()
		{
			if (hWnd != IntPtr.Zero)
			{
				SendMessage(0x0010u /*WM_CLOSE*/, 0, 0);
			}
			return true;
		}

		/// <summary>Releases what the object holds; called when its window is going (WM_NCDESTROY).</summary>
		public virtual bool Destroy()
		{
			return true;
		}

		/// <summary>The window is gone (WM_NCDESTROY): the object lets go of the handle.</summary>
		protected internal virtual void _Destroyed()
		{
			if (oParent != null && this is cControl)
			{
				oParent.DeleteControl(this);
			}
			_Detach();
		}

		public virtual void EnableEmbedding()
		{
		}

		public virtual cIOleInPlaceFrame IOleInPlaceFrame
		{
			get { return oIOleInPlaceFrame; }
		}

		public virtual cIOleInPlaceUIWindow IOleInPlaceUIWindow
		{
			get { return null; }
		}
	}
}
