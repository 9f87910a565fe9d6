/*
 * Exposes today's local date to COM clients through an IDispatch interface; each getter reads the
 * clock separately.
 */
using System;
using System.Reflection.Emit;
using System.Runtime.InteropServices;
using System.Security.Permissions;
using Microsoft.Win32;

namespace CalvaVex.Classmate {
	// API Interface

	[ComVisible(true)]
	[InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
	[Guid("D6F88E95-8A27-4ae6-B6DE-0542A0FC7039")]
	public interface _Numbers {
		/// <summary>
		/// Late-bound clients call by these dispatch ids, so they must stay fixed.
		/// </summary>
		[DispId(1)]
		int GetDay();
			
		[DispId(2)]
		int GetMonth();
		
		[DispId(3)]
		int GetYear();

		[DispId(4)]
		int DayOfYear();
	}

	[ProgId("Tester.Numbers")]
	[ClassInterface(ClassInterfaceType.None)]
	[Guid("13FE32AD-4BF8-495f-AB4D-6C61BD463EA4")]
	[ComVisible(true)]
    public class Numbers: _Numbers
    {
        public Numbers()
        {
        }

		public int GetDay() { return System.DateTime.Today.Day; }
		public int GetMonth() { return System.DateTime.Today.Month; }
		public int GetYear() { return System.DateTime.Today.Year; }
		/// <summary>
		/// Ranges 1 to 366.
		/// </summary>
		public int  DayOfYear(){  return (System.DateTime.Now.DayOfYear); }

    }

	/// <summary>
	/// ITest1 and ITest2 share one Test signature, so distinct bodies need explicit implementation.
	/// </summary>
	public interface ITest1 {
		void Test();
	}

	public interface ITest2 {
		void Test();
	}
}
