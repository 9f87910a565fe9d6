/*
 * Small sealed holder classes, each wrapping public fields with no logic of its own: option arrays
 * for reports, charts, elements and tables, lists of variables, fields and tables, page and record
 * counts, a former name string and a section reference. ElementOptions alone also carries an
 * element index. The constructors set nothing, so array and object fields start null and counts
 * start at zero.
 */
using Vulcan;

namespace CalvaVex.ReportPro3
{
	internal sealed class ReportOptions
	{
		public __Array aOptions;

		public ReportOptions()
		{
		}
	}

	internal sealed class ChartOptions
	{
		public __Array aOptions;

		public ChartOptions()
		{
		}
	}

	internal sealed class ElementOptions
	{
		public __Array aOptions;
		public uint ElementIndex;

		public ElementOptions()
		{
		}
	}

	internal sealed class PageCounter
	{
		public uint nCount;

		public PageCounter()
		{
		}
	}

	internal sealed class RecordCounter
	{
		public uint nCount;

		public RecordCounter()
		{
		}
	}

	internal sealed class OldNameHolder
	{
		public string cOld;

		public OldNameHolder()
		{
		}
	}

	internal sealed class TableOptions
	{
		public __Array aOptions;

		public TableOptions()
		{
		}
	}

	internal sealed class VariableList
	{
		public __Array aVars;

		public VariableList()
		{
		}
	}

	internal sealed class FieldList
	{
		public __Array Fields;

		public FieldList()
		{
		}
	}

	internal sealed class TableList
	{
		public __Array aTables;

		public TableList()
		{
		}
	}

	internal sealed class VariableRegistry
	{
		public __Array aVars;

		public VariableRegistry()
		{
		}
	}

	internal sealed class SectionHolder
	{
		public rpSection oSection;

		public SectionHolder()
		{
		}
	}
}
