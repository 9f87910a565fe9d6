/*
 * Defines small codeblock objects for the Vulcan runtime, along with parts of two report dialog
 * classes. Most of the blocks ignore their arguments and return logical true, and one returns NIL.
 * Three of them read two arguments as strings and pass them, together with a window taken from a
 * captured context object, to Functions.OpenRDDTableValid, returning its result. Every Eval
 * forwards to a private EvaluateBlock, and the number given to the base constructor matches how
 * many parameters EvaluateBlock takes (0 or 2). The date picker sets its captions, may preselect a
 * date, calls Show(1) and reports whether Result is 1; SelectedDate then reads the calendar.
 */
#pragma warning disable 1591
#pragma warning disable 169
#pragma warning disable 162

namespace Codeblocks
{
	using System.Diagnostics;
	using System.Runtime.InteropServices;
	using System.Runtime.CompilerServices;

	using Vulcan;
	using CalvaVex.ReportPro3;
	using PririZa;

	/// <summary>
	/// Any arguments handed to Eval are ignored, and every call yields true.
	/// </summary>
	[StructLayout(LayoutKind.Auto, CharSet=CharSet.Auto)]
	internal sealed class ConstantTrueBlock : global::Vulcan.Codeblock
	{
		public override Vulcan.__Usual Eval(params global::Vulcan.__Usual[] d)
		{
			ConstantTrueBlock block = this;
			return block.EvaluateBlock();
		}

		private Vulcan.__Usual EvaluateBlock()
		{
			return (__Usual)(true);
		}

		[DebuggerNonUserCode]
		internal ConstantTrueBlock(): base(0)
		{
		}
	}

	[StructLayout(LayoutKind.Auto, CharSet=CharSet.Auto)]
	internal sealed class OpenRddTableBlock : global::Vulcan.Codeblock
	{
		public override Vulcan.__Usual Eval(params global::Vulcan.__Usual[] d)
		{
			OpenRddTableBlock block = this;
			// Arguments are taken by position, so the caller's first and second values become
			// uFirst and uSecond in that order.
			return block.EvaluateBlock(global::Vulcan.Codeblock._BlockArg(d, 0), global::Vulcan.Codeblock._BlockArg(d, 1));
		}

		private Vulcan.__Usual EvaluateBlock(Vulcan.__Usual uFirst, Vulcan.__Usual uSecond)
		{
			// Both arguments are cast to string, and the window is read from the captured
			// WindowHolder on each call, so a change to its oWindow after construction is seen by
			// later evaluations.
			return (__Usual)(Functions.OpenRDDTableValid(context.oWindow, ((string)uFirst), ((string)uSecond)));
		}

		[DebuggerNonUserCode]
		internal OpenRddTableBlock(global::CalvaVex.ReportPro3.WindowHolder d): base(2)
		{
			// EvaluateBlock dereferences context, so this holder must be supplied here for Eval to
			// work.
			context = d;
		}

		CalvaVex.ReportPro3.WindowHolder context;

	}

	[StructLayout(LayoutKind.Auto, CharSet=CharSet.Auto)]
	internal sealed class TrueConditionBlock : global::Vulcan.Codeblock
	{
		public override Vulcan.__Usual Eval(params global::Vulcan.__Usual[] d)
		{
			TrueConditionBlock block = this;
			return block.EvaluateBlock();
		}

		private Vulcan.__Usual EvaluateBlock()
		{
			return (__Usual)(true);
		}

		[DebuggerNonUserCode]
		internal TrueConditionBlock(): base(0)
		{
		}
	}

	[StructLayout(LayoutKind.Auto, CharSet=CharSet.Auto)]
	internal sealed class TrueValueBlock : global::Vulcan.Codeblock
	{
		public override Vulcan.__Usual Eval(params global::Vulcan.__Usual[] d)
		{
			TrueValueBlock block = this;
			return block.EvaluateBlock();
		}

		private Vulcan.__Usual EvaluateBlock()
		{
			return (__Usual)(true);
		}

		[DebuggerNonUserCode]
		internal TrueValueBlock(): base(0)
		{
		}
	}

	/// <summary>
	/// Unlike its neighbours, this block yields NIL rather than true.
	/// </summary>
	[StructLayout(LayoutKind.Auto, CharSet=CharSet.Auto)]
	internal sealed class NilResultBlock : global::Vulcan.Codeblock
	{
		public override Vulcan.__Usual Eval(params global::Vulcan.__Usual[] d)
		{
			NilResultBlock block = this;
			return block.EvaluateBlock();
		}

		private Vulcan.__Usual EvaluateBlock()
		{
			return __Usual._NIL;
		}

		[DebuggerNonUserCode]
		internal NilResultBlock(): base(0)
		{
		}
	}

	[StructLayout(LayoutKind.Auto, CharSet=CharSet.Auto)]
	internal sealed class TrueFlagBlock : global::Vulcan.Codeblock
	{
		public override Vulcan.__Usual Eval(params global::Vulcan.__Usual[] d)
		{
			TrueFlagBlock block = this;
			return block.EvaluateBlock();
		}

		private Vulcan.__Usual EvaluateBlock()
		{
			return (__Usual)(true);
		}

		[DebuggerNonUserCode]
		internal TrueFlagBlock(): base(0)
		{
		}
	}

	[StructLayout(LayoutKind.Auto, CharSet=CharSet.Auto)]
	internal sealed class OpenCastWindowTableBlock : global::Vulcan.Codeblock
	{
		public override Vulcan.__Usual Eval(params global::Vulcan.__Usual[] d)
		{
			OpenCastWindowTableBlock block = this;
			return block.EvaluateBlock(global::Vulcan.Codeblock._BlockArg(d, 0), global::Vulcan.Codeblock._BlockArg(d, 1));
		}

		private Vulcan.__Usual EvaluateBlock(Vulcan.__Usual uFirst, Vulcan.__Usual uSecond)
		{
			// Here oWindow is a usual, so it is unwrapped with ToObject and cast to cWindow; an
			// object of another type makes the cast throw before OpenRDDTableValid is reached.
			return (__Usual)(Functions.OpenRDDTableValid(((CalvaVex.Classmate.cWindow)__Usual.ToObject(context.oWindow)), ((string)uFirst), ((string)uSecond)));
		}

		[DebuggerNonUserCode]
		internal OpenCastWindowTableBlock(global::CalvaVex.ReportPro3.UsualWindowContext d): base(2)
		{
			context = d;
		}

		CalvaVex.ReportPro3.UsualWindowContext context;

	}

	[StructLayout(LayoutKind.Auto, CharSet=CharSet.Auto)]
	internal sealed class OpenValidTableBlock : global::Vulcan.Codeblock
	{
		public override Vulcan.__Usual Eval(params global::Vulcan.__Usual[] d)
		{
			OpenValidTableBlock block = this;
			return block.EvaluateBlock(global::Vulcan.Codeblock._BlockArg(d, 0), global::Vulcan.Codeblock._BlockArg(d, 1));
		}

		private Vulcan.__Usual EvaluateBlock(Vulcan.__Usual uFirst, Vulcan.__Usual uSecond)
		{
			// This is the same call as in OpenRddTableBlock, but the window comes from a
			// WindowContext.
			return (__Usual)(Functions.OpenRDDTableValid(context.oWindow, ((string)uFirst), ((string)uSecond)));
		}

		[DebuggerNonUserCode]
		internal OpenValidTableBlock(global::CalvaVex.ReportPro3.WindowContext d): base(2)
		{
			context = d;
		}

		CalvaVex.ReportPro3.WindowContext context;

	}

	[StructLayout(LayoutKind.Auto, CharSet=CharSet.Auto)]
	internal sealed class TrueStatusBlock : global::Vulcan.Codeblock
	{
		public override Vulcan.__Usual Eval(params global::Vulcan.__Usual[] d)
		{
			TrueStatusBlock block = this;
			return block.EvaluateBlock();
		}

		private Vulcan.__Usual EvaluateBlock()
		{
			return (__Usual)(true);
		}

		[DebuggerNonUserCode]
		internal TrueStatusBlock(): base(0)
		{
		}
	}

	[StructLayout(LayoutKind.Auto, CharSet=CharSet.Auto)]
	internal sealed class TrueEnabledBlock : global::Vulcan.Codeblock
	{
		public override Vulcan.__Usual Eval(params global::Vulcan.__Usual[] d)
		{
			TrueEnabledBlock block = this;
			return block.EvaluateBlock();
		}

		private Vulcan.__Usual EvaluateBlock()
		{
			return (__Usual)(true);
		}

		[DebuggerNonUserCode]
		internal TrueEnabledBlock(): base(0)
		{
		}
	}

}

namespace CalvaVex.ReportPro3
{
	using System.Diagnostics;
	using System.Runtime.InteropServices;
	using System.Runtime.CompilerServices;

	using Vulcan;
	using PririZa;

	/// <summary>rpBaseSectionCFGDlg</summary>
	[StructLayout(LayoutKind.Auto, CharSet=CharSet.Auto)]
	public partial class rpBaseSectionCFGDlg : global::CalvaVex.ReportPro3.rpDialog
	{
		/// <exclude />
		public virtual bool AddChild(global::CalvaVex.ReportPro3.rpBaseDataSourceItem oParent, global::CalvaVex.ReportPro3.rpBaseDataSourceItem oChild, int nPosition, bool lAttribute)
		{
			// This is virtual so subclasses can replace it; this version leaves its arguments
			// untouched and reports false.
			return false;
		}

		/// <exclude />
		public virtual bool DeleteChild(global::CalvaVex.ReportPro3.rpBaseDataSourceItem oParent, int nPosition, bool lAttribute)
		{
			// Like AddChild, this version changes nothing and returns false.
			return false;
		}

		/// <exclude />
		public virtual void Refresh()
		{
		}
	}

	/// <summary>rpDatePicker</summary>
	[StructLayout(LayoutKind.Auto, CharSet=CharSet.Auto)]
	public partial class rpDatePicker : global::CalvaVex.ReportPro3.rpDialog
	{
		/// <exclude />
		public virtual bool InitParams(Vulcan.__VODate dDate)
		{
			// The caption is cleared, and the buttons get language strings looked up by numeric
			// id.
			this.Caption = "";
			oCCOKBtn.Caption = Functions.rpLangString(4005u);
			oCCCancelBtn.Caption = Functions.rpLangString(4002u);
			// A date built from 0 is skipped, so the calendar keeps whatever selection it already
			// had.
			if ((dDate != new __VODate(0L)))
			{
				oDCCalendar.SelectedDate = dDate;
			}
			Show(1);
			// This returns true only when Result equals 1 after Show(1); a caller reads
			// SelectedDate afterwards to get the chosen date.
			return ((Result == 1));
		}

		/// <exclude />
		protected CalvaVex.Classmate.cMonthCalendar oDCCalendar;

		/// <exclude />
		public virtual Vulcan.__VODate SelectedDate
		{
			get
			{
				// The control is read on every access, so the value reflects the calendar's
				// current selection at the moment of the call.
				return oDCCalendar.SelectedDate;
			}
		}

		/// <exclude />
		protected CalvaVex.Classmate.cPushButton oCCOKBtn;

		/// <exclude />
		protected CalvaVex.Classmate.cPushButton oCCCancelBtn;


	}

}
#pragma warning restore 1591
