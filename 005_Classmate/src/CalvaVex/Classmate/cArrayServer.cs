/*
 * Presents an in-memory array of row arrays as a record-based data server. Rows and columns are
 * numbered from 1, and the record pointer nIndex picks the current row. Skip sets the Bof and Eof
 * flags, and the positioning methods clear them. The column count is read once from the first row,
 * and the field methods check column numbers against it.
 */
using System;
using Vulcan;
using static VulcanRTFuncs.Functions;
using ClassmateFunctions = CalvaVex_Classmate_Function.Functions;

namespace CalvaVex.Classmate
{
	public class cArrayServer : IDataServer
	{
		private const int UsualTypeDate = 2;
		private const int UsualTypeString = 7;

		protected __Array aData;
		protected int nIndex;
		protected int rowCount;
		protected int columnCount;
		protected bool atBof;
		protected bool lEOF;

		public cArrayServer(__Array aSource)
		{
			aData = aSource;
			rowCount = (int)ALen(aData);
			if (rowCount > 0)
			{
				// The column count comes from the first row only, and an empty source or an empty
				// first row is rejected below.
				columnCount = (int)ALen((__Array)aData.__GetElement(0));
			}
			if (rowCount == 0 || columnCount == 0)
			{
				ClassmateFunctions.ThrowError("cArrayServer", 0u, 0u, 0u, "Method Init", "Invalid aSource Array");
			}
			// The pointer starts on the first row with neither flag set.
			nIndex = 1;
			lEOF = false;
			atBof = false;
		}

		public override bool Bof
		{
			get { return atBof; }
		}

		public override bool Append(bool lReleaseLocks)
		{
			if (rowCount > 0)
			{
				__Array aNewRow;
				// The first row serves as a template: each element of its clone is replaced by the
				// empty value of that element's type, so the new row keeps the column types.
				aNewRow = AClone((__Array)aData.__GetElement(0));
				for (int nElem = 1; nElem <= columnCount; nElem++)
				{
					aNewRow.__SetElement(EmptyUsual(UsualType(aNewRow.__GetElement(nElem - 1))), nElem - 1);
				}
				AAdd(aData, (__Usual)aNewRow);
				rowCount = (int)ALen(aData);
				// The pointer moves onto the appended row, which is now the last one.
				nIndex = rowCount;
			}
			return true;
		}

		public override bool Eof
		{
			get { return lEOF; }
		}

		public override bool Close()
		{
			// Closing drops the array and sets both flags, so the server reports no rows or
			// columns afterwards.
			aData = null;
			nIndex = 0;
			rowCount = 0;
			columnCount = 0;
			atBof = true;
			lEOF = true;
			return true;
		}

		public override bool Deleted
		{
			get { return false; }
		}

		public override bool Delete()
		{
			// At least one row always remains, which Append's use of the first row as a template
			// relies on.
			if (rowCount < 2)
			{
				return false;
			}
			// ADel shifts the later rows up and ASize drops the freed slot. For example, with 3
			// rows and the pointer on row 3, rowCount becomes 2 and the pointer is clamped to 2.
			ADel(aData, (uint)nIndex);
			rowCount--;
			ASize(aData, (uint)rowCount);
			if (nIndex > rowCount)
			{
				nIndex = rowCount;
			}
			return true;
		}

		public override __Usual FieldGet(uint nField)
		{
			if (nField > (uint)columnCount)
			{
				ClassmateFunctions.ThrowError("cArrayServer", 0u, 0u, 0u, "Method FieldGet", "Invalid Column: " + ClassmateFunctions.Int2Str((int)nField));
			}
			// Array indexes are zero-based, so the record and field numbers are each lowered by
			// one.
			return aData.__GetElement(new[] { nIndex - 1, (int)nField - 1 });
		}

		public override uint FCount
		{
			get { return (uint)columnCount; }
		}

		public override string FieldName(uint nField)
		{
			// Columns have no names, so the name is the column number as trimmed text; for
			// example, 3 gives "3".
			return NTrim((__Usual)nField);
		}

		public override bool FieldPut(uint nField, __Usual xValue)
		{
			if (nField > (uint)columnCount)
			{
				ClassmateFunctions.ThrowError("cArrayServer", 0u, 0u, 0u, "Method FieldPut", "Invalid Column");
			}
			aData.__SetElement(xValue, new[] { nIndex - 1, (int)nField - 1 });
			return true;
		}

		public override int FieldTypeUsual(uint nField)
		{
			if (nField > (uint)columnCount)
			{
				return -1;
			}
			else
			{
				return (int)UsualType(aData.__GetElement(new[] { nIndex - 1, (int)nField - 1 }));
			}
		}

		public override int FieldWidth(uint nField)
		{
			uint nSize;
			if (nField > (uint)columnCount)
			{
				return -1;
			}
			else
			{
				int nType = FieldTypeUsual(nField);
				nSize = 0;
				switch (nType)
				{
					// The width depends on the type found in the current row. Dates take 8,
					// strings take the longest value among the first 50 rows (or fewer if the
					// table is shorter), and anything else takes 10.
					case UsualTypeDate:
						nSize = 8;
						break;
					case UsualTypeString:
						int nRows = Math.Min(50, rowCount);
						for (int nRow = 1; nRow <= nRows; nRow++)
						{
							__Array cValue = (__Array)aData.__GetElement(nRow - 1);
							nSize = Math.Max(nSize, Len(cValue.__GetElement((int)nField - 1)));
						}
						break;
					default:
						nSize = 10;
						break;
				}
				return (int)nSize;
			}
		}

		public override bool GoBottom()
		{
			lEOF = false;
			atBof = false;
			nIndex = rowCount;
			return true;
		}

		public override bool Goto(uint nRec)
		{
			if (nRec > (uint)rowCount || nRec < 1)
			{
				return false;
			}
			atBof = false;
			lEOF = false;
			nIndex = (int)nRec;
			return true;
		}

		public override bool Unlock(__Usual nRecNo)
		{
			return true;
		}

		public override bool GoTop()
		{
			lEOF = false;
			atBof = false;
			nIndex = 1;
			return true;
		}

		public override int LastRec
		{
			get { return rowCount; }
		}

		public override int RecNo
		{
			get { return nIndex; }
		}

		public override bool RLock(__Usual nRecNo)
		{
			return true;
		}

		public override int RowCount
		{
			get { return rowCount; }
		}

		public override bool Skip(int nSkip)
		{
			lEOF = false;
			atBof = false;
			// For example, with 5 rows and the pointer on row 4, Skip(3) gives 7, so Eof is set
			// and the pointer rests at 6. Skip(-5) would give -1, which sets Bof and pins the
			// pointer to 1.
			nIndex += nSkip;
			if (nIndex < 1)
			{
				atBof = true;
				nIndex = 1;
			}
			else if (nIndex > rowCount)
			{
				lEOF = true;
				nIndex = rowCount + 1;		// past the last row, as a table's phantom record
			}
			return true;
		}
	}
}
