using System;
using Vulcan;
using static VulcanRTFuncs.Functions;

namespace CalvaVex.ReportPro3
{
	public partial class rpBaseDataSourceItem
	{
		public static implicit operator __Usual(rpBaseDataSourceItem o) { return __Usual.op_Implicit((object)o); }
	}

	public partial class rpBaseSection
	{
		/// <summary>Compiles an expression of the report into a codeblock through the macro compiler: each
		/// field it names as Table.Field becomes the read of that field (rpFieldGet) and each variable of
		/// the section the read of its value (rpVarValue). Without aFlds/aVars the section's own fields and
		/// variables are used.</summary>
		/// <returns>The codeblock, or NIL when the expression does not compile (the error is kept for
		/// ExpBlkGetLastError).</returns>
		public virtual __Usual ExpBlk(__Array aFlds, uint nFlds, __Array aVars, uint nVars, string cExp)
		{
			if ((object)aFlds == null)
			{
				aFlds = this.Fields;
				nFlds = ALen(aFlds);
			}
			if ((object)aVars == null)
			{
				aVars = this.Variables;
				nVars = ALen(aVars);
			}

			string cNew = "";
			// a blank at the end, so that the last token ends on a delimiter as the matchers expect
			byte[] aBytes = System.Text.Encoding.Default.GetBytes(cExp + " ");
			uint nLen = (uint)aBytes.Length;
			unsafe
			{
				fixed (byte* pWork = aBytes)
				{
					uint nStart = 1;
					while (nStart <= nLen)
					{
						uint nStop = PririZa.Functions.NextTokenPos(pWork, nStart, nLen, "$!&*()-+=[]{}<>,./@ ");
						if (nStop > nStart
							&& (PririZa.Functions.ExpBlk_Search4Field(aFlds, nFlds, pWork, nLen, ref nStart, nStop, ref cNew)
								|| PririZa.Functions.ExpBlk_Search4Variable(aVars, nVars, pWork, nLen, ref nStart, nStop, ref cNew)))
						{
							continue;
						}
						uint nEnd = Math.Min(nStop, nLen);
						cNew += System.Text.Encoding.Default.GetString(aBytes, (int)nStart - 1, (int)(nEnd - nStart + 1));
						nStart = nStop + 1;
					}
				}
			}

			PririZa.Functions.oExpBlkError = null;
			try
			{
				__Usual bBlock = Evaluate("{||" + cNew.TrimEnd() + "}");
				if (IsCodeBlock(bBlock))
				{
					return bBlock;
				}
			}
			catch (Exception oError)
			{
				PririZa.Functions.oExpBlkError = oError;
			}
			return __Usual._NIL;
		}
	}
}
