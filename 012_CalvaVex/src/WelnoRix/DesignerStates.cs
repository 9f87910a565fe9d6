/*
 * Sealed holders for a new name string, a child rpSection and a file path; each field starts null.
 */
using CalvaVex.ReportPro3;

namespace WelnoRix
{
	internal sealed class RenameState
	{
		public string cNewName;

		public RenameState()
		{
		}
	}

	internal sealed class ChildSectionState
	{
		public rpSection oChildSection;

		public ChildSectionState()
		{
		}
	}

	internal sealed class FileState
	{
		public string cFile;

		public FileState()
		{
		}
	}
}
