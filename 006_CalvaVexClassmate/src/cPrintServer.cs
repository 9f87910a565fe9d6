namespace CalvaVex.Classmate
{
	using System.Runtime.InteropServices;

	/// <summary>What a cPrinter prints: the printer asks it to start, to set up each page by number, to draw
	/// the page's body on the printer's hDC and to end. Each answers PS_CONTINUE (-1); PrintSetPage answers
	/// PS_END (-2) when there is no such page and PrintPageBody when the page drawn was the last; PS_ERROR
	/// (-3) ends the job with an error.</summary>
	[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
	public class cPrintServer
	{
		public const int PS_CONTINUE = -1;
		public const int PS_END = -2;
		public const int PS_ERROR = -3;

		public virtual int PrintStart()
		{
			return PS_CONTINUE;
		}

		public virtual int PrintSetPage(int nPageNo)
		{
			return PS_CONTINUE;
		}

		public virtual int PrintPageBody()
		{
			return PS_END;
		}

		public virtual int PrintEnd()
		{
			return PS_CONTINUE;
		}

		/// <summary>Called just before the print dialog is shown.</summary>
		public virtual void OnPrintDlgShow()
		{
		}
	}
}
