// GraphEngine.cs: the chart engine's loader. WelnoRix's chart calls (oNew, oAccess, oAssign, oCopy, oDel,
// bMove, bStabilize in Functions.Model.cs) go through the entry points ptrLLo*/ptrLLb*; LLRegister points
// them at the engine, here the stand-in stubs/win32/chartengine.c (in libwin32.so, beside VeltaTro.dll),
// and makes the engine's root object hLL. LLUnregister releases both. The engine's oWalk and
// bDateTime2Value are not called by the code and stay unset.
using System.Runtime.InteropServices;

namespace WelnoRix
{
	public sealed partial class Functions
	{
		private const string ChartEngineDll = "libwin32.so";

		[DllImport(ChartEngineDll)] private static extern uint LLoNew(uint dwLLClass, uint dwLLObject, int siSizeOfCargo, uint dwValue, uint dwExtraParam);
		[DllImport(ChartEngineDll)] private static extern uint LLoAccess(uint dwLLObject, uint dwProperty, uint dwExtraParam);
		[DllImport(ChartEngineDll)] private static extern uint LLoAssign(uint dwLLObject, uint dwProperty, uint dwValue, uint dwExtraParam);
		[DllImport(ChartEngineDll)] private static extern uint LLoCopy(uint dwLLOwner, uint dwLLObject, uint dwAction, uint dwParam1, uint dwParam2, uint dwParam3);
		[DllImport(ChartEngineDll)] private static extern uint LLoDel(uint dwLLObject);
		[DllImport(ChartEngineDll)] private static extern int LLbMove(uint dwLLBusiness, int liDirection, int siRepeat);
		[DllImport(ChartEngineDll)] private static extern int LLbStabilize(uint dwLLBusiness, int siStabilizeAll);

		// the entry points live in these fields, which do not move; ptrLLo*/ptrLLb* hold their addresses
		private static deloNew LLoNewEntry;
		private static deloAccess LLoAccessEntry;
		private static deloAssign LLoAssignEntry;
		private static deloCopy LLoCopyEntry;
		private static deloDel LLoDelEntry;
		private static delbMove LLbMoveEntry;
		private static delbStabilize LLbStabilizeEntry;

		// The X axis label callback (LLBCallBackXAxisLabel) answers a PSZ, which Mono does not hand back
		// to native code (an auto-layout struct); the engine is given this form of it, answering the address.
		internal delegate System.IntPtr delLLBCallBackXAxisLabelNative(uint hAxisX);
		internal static readonly delLLBCallBackXAxisLabelNative ptrLLBCallBackXAxisLabelNative = hAxisX => (System.IntPtr)LLBCallBackXAxisLabel(hAxisX);

		/// <summary>Loads the chart engine (once): its entry points and its root object hLL.</summary>
		public static unsafe void LLRegister()
		{
			if (ptrLLoNew != null)
			{
				return;
			}
			LLoNewEntry = LLoNew;
			LLoAccessEntry = LLoAccess;
			LLoAssignEntry = LLoAssign;
			LLoCopyEntry = LLoCopy;
			LLoDelEntry = LLoDel;
			LLbMoveEntry = LLbMove;
			LLbStabilizeEntry = LLbStabilize;
			fixed (deloNew* p = &LLoNewEntry) ptrLLoNew = p;
			fixed (deloAccess* p = &LLoAccessEntry) ptrLLoAccess = p;
			fixed (deloAssign* p = &LLoAssignEntry) ptrLLoAssign = p;
			fixed (deloCopy* p = &LLoCopyEntry) ptrLLoCopy = p;
			fixed (deloDel* p = &LLoDelEntry) ptrLLoDel = p;
			fixed (delbMove* p = &LLbMoveEntry) ptrLLbMove = p;
			fixed (delbStabilize* p = &LLbStabilizeEntry) ptrLLbStabilize = p;
			hLL = oNew(0x00010000u, 0u, 0, 0u, 0u);
		}
	}
}
