using Vulcan;
using CalvaVex.Classmate;

// The report wizards have no dialog templates here: the wizard (a modal dialog) makes its tab control and
// its Back, Next, Finish and Cancel buttons in its constructor, each page (a modeless child dialog of the
// wizard shown in the tab control) makes its controls in its own constructor, in the plainest layout.
namespace CalvaVex.ReportPro3.Interface
{
	/// <summary>The paper sizes of a printer's DEVMODE that the wizards name (dmPaperSize).</summary>
	public enum EnumKnownPapers
	{
		DMPAPER_LETTER = 1,
		DMPAPER_USER = 256
	}

	/// <summary>The paper bins of a printer's DEVMODE that the wizards name (dmDefaultSource).</summary>
	public enum EnumPaperBinCode
	{
		DMBIN_AUTO = 7
	}
}

namespace CalvaVex.ReportPro3
{
	public partial class rpwBaseTab
	{
		/// <summary>WS_GROUP added to the default style of the first radio button of a group.</summary>
		protected const uint RADIO_GROUP_STYLE = 0x50030009u;

		/// <summary>(oWizard, [uExtra]): a page of a report wizard, a modeless child dialog of the wizard.</summary>
		public rpwBaseTab(params __Usual[] args) : base(new __Usual[] { args != null && args.Length > 0 ? args[0] : __Usual._NIL, (__Usual)"rpwBaseTab", (__Usual)false })
		{
		}

		/// <summary>The arguments of a control of the page: ID, position and size (caption and style when given).</summary>
		protected __Usual[] _Ctl(int nID, int nX, int nY, int nWidth, int nHeight)
		{
			return _CtlArgs(this, nID, nX, nY, nWidth, nHeight);
		}

		/// <summary>The extra argument of the page's constructor (after the wizard), NIL when none.</summary>
		protected static __Usual _Extra(__Usual[] args)
		{
			return args != null && args.Length > 1 ? args[1] : __Usual._NIL;
		}
	}

	public partial class rpLabelWizard
	{
		/// <summary>(oShell): the label report wizard; InitParams runs it.</summary>
		public rpLabelWizard(params __Usual[] args) : base(args)
		{
		}
	}
}
