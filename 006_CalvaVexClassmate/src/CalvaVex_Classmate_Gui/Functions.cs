using System;
using System.Reflection;
using System.Runtime.InteropServices;
using Vulcan;
using Vulcan.VO;
using CalvaVex.Classmate;

namespace CalvaVex_Classmate_Gui
{
	/// <summary>The library's GUI functions: the application object, the window procedures of its window
	/// classes and the bond between a window handle and its object.</summary>
	public sealed unsafe partial class Functions
	{
		public const int ALIGN_NOALIGN = 0;
		public const int ALIGN_LEFT = 1;
		public const int ALIGN_TOP = 2;
		public const int ALIGN_RIGHT = 3;
		public const int ALIGN_BOTTOM = 4;
		public const int ALIGN_HCENTER = 5;
		public const int ALIGN_CENTER = 6;
		public const int ALIGN_VCENTER = 7;
		public const int ALIGN_LROW = 8;
		public const int ALIGN_TROW = 9;
		public const int ALIGN_RROW = 10;
		public const int ALIGN_BROW = 11;

		/// <summary>The window class of the library's own windows.</summary>
		public const string __WindowClassName = "CalvaVexWindow";

		/// <summary>The application object (CmStart).</summary>
		public static cApp oApplication;

		/// <summary>Name of the window property that holds the GCHandle of a window's object.</summary>
		public static IntPtr nWindowObjectProp = Marshal.StringToHGlobalAnsi("CalvaVex.Classmate.Window");

		public delegate int __WndProcDelegate(void* hWnd, uint uMsg, uint wParam, int lParam);

		private static readonly __WndProcDelegate __delWndProc = __WndProc;

		/// <summary>The dialog procedure of the library's dialogs (DialogBoxParam, CreateDialogParam):
		/// WM_INITDIALOG's lParam is the dialog object's self block (sSelf).</summary>
		public static readonly __WndProcDelegate delDialog = __DlgProc;

		private static bool __lClassesDone;

		/// <summary>The object whose own-class window CreateWindowEx is making (until its first message).</summary>
		[ThreadStatic] internal static cWindow __oCreating;

		/// <summary>An exception thrown by a handler while Windows called the window procedure; the message
		/// loop throws it again in managed code (an exception must not unwind through native frames).</summary>
		[ThreadStatic] internal static Exception __oPendingError;

		internal static void* __pWndProc
		{
			get { return (void*)Marshal.GetFunctionPointerForDelegate(__delWndProc); }
		}

		/// <summary>A window procedure as a small handle that SetWindowLong(GWL_WNDPROC) takes (32 bits).</summary>
		internal static int __WndProcHandle
		{
			get
			{
				if (__nWndProcHandle == 0)
				{
					__nWndProcHandle = (int)(IntPtr)VeltaTro.Functions.__WCHandleNew(104 /*H_PROC*/, __pWndProc);
				}
				return __nWndProcHandle;
			}
		}
		private static int __nWndProcHandle;

		internal static void __RegisterClasses()
		{
			if (__lClassesDone)
			{
				return;
			}
			__lClassesDone = true;
			_winWNDCLASS wc = default(_winWNDCLASS);
			IntPtr pName = Marshal.StringToHGlobalAnsi(__WindowClassName);
			wc.style = 0x0008u;            // CS_DBLCLKS
			wc.lpfnWndProc = __pWndProc;
			wc.hbrBackground = (void*)(IntPtr)(15 + 1);    // COLOR_BTNFACE + 1
			wc.lpszClassName = (byte*)pName;
			VeltaTro.Functions.RegisterClass(&wc);
		}

		internal static bool __IsOwnClass(string cClass)
		{
			return string.Equals(cClass, __WindowClassName, StringComparison.OrdinalIgnoreCase);
		}

		/// <summary>The object of a window handle (null for a window the library did not make).</summary>
		public static cWindow WindowObjectFromHandle(IntPtr hWnd)
		{
			if (hWnd == IntPtr.Zero)
			{
				return null;
			}
			IntPtr p = (IntPtr)VeltaTro.Functions.GetProp((void*)hWnd, nWindowObjectProp);
			if (p == IntPtr.Zero)
			{
				return null;
			}
			return GCHandle.FromIntPtr(p).Target as cWindow;
		}

		public static cWindow WindowObjectFromHandle(int hWnd)
		{
			return WindowObjectFromHandle((IntPtr)hWnd);
		}

		/// <summary>Pixels per logical inch of the screen, across and down.</summary>
		public static int CalcHPixelsPerInch()
		{
			return __ScreenCaps(88);       // LOGPIXELSX
		}

		public static int CalcVPixelsPerInch()
		{
			return __ScreenCaps(90);       // LOGPIXELSY
		}

		private static int __ScreenCaps(int nIndex)
		{
			void* hDC = VeltaTro.Functions.GetDC(null);
			int n = VeltaTro.Functions.GetDeviceCaps(hDC, nIndex);
			VeltaTro.Functions.ReleaseDC(null, hDC);
			return n;
		}

		private static cWindow __FromSelf(int lParam)
		{
			__WCSelfPtr* pSelf = (__WCSelfPtr*)(IntPtr)(long)(uint)lParam;
			if (pSelf == null || pSelf->pSelf == IntPtr.Zero)
			{
				return null;
			}
			return GCHandle.FromIntPtr(pSelf->pSelf).Target as cWindow;
		}

		/// <summary>The window procedure of the library's windows and subclassed controls.</summary>
		private static int __WndProc(void* hWnd, uint uMsg, uint wParam, int lParam)
		{
			cWindow oWindow = WindowObjectFromHandle((IntPtr)hWnd);
			if (oWindow == null)
			{
				oWindow = __oCreating;
				__oCreating = null;
				if (oWindow == null && (uMsg == 0x0081u || uMsg == 0x0001u) && lParam != 0)      // WM_NCCREATE, WM_CREATE
				{
					_winCREATESTRUCT* cs = (_winCREATESTRUCT*)(IntPtr)(long)(uint)lParam;
					if (cs->lpCreateParams != null)
					{
						oWindow = GCHandle.FromIntPtr(((__WCSelfPtr*)cs->lpCreateParams)->pSelf).Target as cWindow;
					}
				}
				if (oWindow == null)
				{
					return VeltaTro.Functions.DefWindowProc(hWnd, uMsg, wParam, lParam);
				}
				oWindow._Attach(hWnd);
			}
			return __Call(oWindow, hWnd, uMsg, wParam, lParam);
		}

		/// <summary>The dialog procedure: before WM_INITDIALOG the dialog has no object yet (0: default).</summary>
		private static int __DlgProc(void* hWnd, uint uMsg, uint wParam, int lParam)
		{
			cWindow oWindow = WindowObjectFromHandle((IntPtr)hWnd);
			if (oWindow == null)
			{
				if (uMsg != 0x0110u)        // WM_INITDIALOG
				{
					return 0;
				}
				oWindow = __FromSelf(lParam);
				if (oWindow == null)
				{
					return 0;
				}
				oWindow._Attach(hWnd);
			}
			return __Call(oWindow, hWnd, uMsg, wParam, lParam);
		}

		private static int __Call(cWindow oWindow, void* hWnd, uint uMsg, uint wParam, int lParam)
		{
			int nRet = 0;
			try
			{
				if (uMsg == 0x0082u)        // WM_NCDESTROY: the object lets go first, while the window (a control's state) is there
				{
					oWindow.Destroy();
				}
				nRet = oWindow.Dispatch(new cEvent(hWnd, uMsg, wParam, lParam, oWindow));
			}
			catch (Exception e)
			{
				if (__oPendingError == null)
				{
					__oPendingError = e;
				}
				Console.Error.WriteLine("CalvaVex.Classmate: message 0x" + uMsg.ToString("X4") + ": " + e);
			}
			if (uMsg == 0x0082u)            // WM_NCDESTROY
			{
				oWindow._Destroyed();
			}
			return nRet;
		}

		/// <summary>Throws again the exception that a handler threw inside a window procedure.</summary>
		internal static void __ThrowPendingError()
		{
			Exception e = __oPendingError;
			if (e != null)
			{
				__oPendingError = null;
				throw new TargetInvocationException(e.Message, e);
			}
		}

		// ---- the application ----

		/// <summary>Creates the application object of the class named (a class derived from cApp, by its
		/// full or short name, case-insensitive, in the loaded assemblies) and runs its Start method.</summary>
		public static __Usual CmStart(string cClassName)
		{
			Type oType = __FindType(cClassName);
			if (oType == null)
			{
				throw new Error(0, "CmStart", "Application class not found: " + cClassName);
			}
			cApp oApp = (cApp)Activator.CreateInstance(oType);
			oApplication = oApp;
			cmGUIDLLInit();
			return oApp.Start();
		}

		public static __Usual CmStart(__Symbol symClassName)
		{
			return CmStart(symClassName.ToString());
		}

		private static Type __FindType(string cName)
		{
			cName = cName.Trim();
			foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
			{
				Type[] aTypes;
				try
				{
					aTypes = a.GetTypes();
				}
				catch (ReflectionTypeLoadException e)
				{
					aTypes = e.Types;
				}
				foreach (Type t in aTypes)
				{
					if (t != null && typeof(cApp).IsAssignableFrom(t) && !t.IsAbstract &&
						(string.Equals(t.FullName, cName, StringComparison.OrdinalIgnoreCase) || string.Equals(t.Name, cName, StringComparison.OrdinalIgnoreCase)))
					{
						return t;
					}
				}
			}
			return null;
		}

		public static cApp GetAppObject()
		{
			return oApplication;
		}

		/// <summary>Readies the GUI part of the library: the window classes.</summary>
		public static void cmGUIDLLInit()
		{
			__RegisterClasses();
		}

		/// <summary>Readies the library for a program that is no application of its own (a library using
		/// it, which names no application class): the window classes and a plain application object for
		/// the functions that ask for one.</summary>
		public static void cmGUIDLLInit(__Symbol symAppClass)
		{
			__RegisterClasses();
			if (oApplication == null)
			{
				oApplication = new cApp();
			}
		}

		/// <summary>The library's start-up call, made by the programs for each library they use.</summary>
		public static void __n9f7b49565799606c48825301()
		{
			CalvaVex_Classmate_Base.Functions.__InitAll();
		}

		/// <summary>The module's init procedure (Module1.RunInitProcs).</summary>
		public static void da()
		{
			__RegisterClasses();
		}

		/// <summary>Shows a topic of a help file (WinHelp's HELP_KEY).</summary>
		public static bool HelpShowTopic(cWindow oOwner, string cHelpFile, string cTopic)
		{
			IntPtr pFile = Marshal.StringToHGlobalAnsi(cHelpFile ?? "");
			IntPtr pTopic = Marshal.StringToHGlobalAnsi(cTopic ?? "");
			try
			{
				return VeltaTro.Functions.WinHelp(oOwner == null ? null : oOwner.Handle(0), pFile, 0x0101u /*HELP_KEY*/, (uint)(long)pTopic);
			}
			finally
			{
				Marshal.FreeHGlobal(pFile);
				Marshal.FreeHGlobal(pTopic);
			}
		}
	}
}
