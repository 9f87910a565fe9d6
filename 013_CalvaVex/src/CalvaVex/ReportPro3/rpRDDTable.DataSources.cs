using System;
using Vulcan;
using CalvaVex.Classmate;
using static VulcanRTFuncs.Functions;
using CmFunc = CalvaVex_Classmate_Function.Functions;

namespace CalvaVex.ReportPro3
{
	public partial class rpRDDTable
	{
		/// <summary>Adds a field object (rpRDDField, named Table.Field) for each field of the open table.</summary>
		public virtual bool AddFields2List(__Array aList)
		{
			if (this.lRejectAddInfo2List)
			{
				return false;
			}
			if (this.nArea == 0)
			{
				return true;
			}
			__pushWorkarea((__Usual)this.nArea);
			uint nFields = FCount();
			string[] aNames = new string[nFields];
			for (uint nField = 1; nField <= nFields; nField++)
			{
				aNames[nField - 1] = AllTrim(FieldName(nField));
			}
			__popWorkarea();
			for (uint nField = 1; nField <= nFields; nField++)
			{
				string cName = aNames[nField - 1];
				AAdd(aList, new rpRDDField(this, nField, cName, this.cAbsName + "." + Proper(cName)));
			}
			return true;
		}

		/// <summary>Opens the table of a loaded report (where it was, else in the data folder, else beside
		/// the report), with its index and tag, and its child tables; the table's name is registered.</summary>
		public virtual bool Connect2Source(cWindow oWindow, string cDataPath, string cRptPath, __Array aNames)
		{
			bool lResult;
			string cFile = this.cTable;
			string cName = CmFunc.cmParseName(this.cTable);

			if (!File(cFile) && !Empty((__Usual)cDataPath) && File(cDataPath + cName))
			{
				cFile = cDataPath + cName;
			}
			else if (!File(cFile) && !Empty((__Usual)cRptPath) && File(cRptPath + cName))
			{
				cFile = cRptPath + cName;
			}

			if ((object)aNames != null)
			{
				AAdd(aNames, (__Usual)Upper(this.cAbsName));
			}

			lResult = this.Use((__Usual)this.cDriver, (__Usual)cFile, true, true, false);
			if (lResult)
			{
				if (!Empty((__Usual)this.cNtx))
				{
					this.UseIndex(__Usual._NIL, false);
				}
				this.SetIndexTag(__Usual._NIL, __Usual._NIL);
			}

			uint nCount = ALen(this.aChildTables);
			for (uint nChild = 1; nChild <= nCount; nChild++)
			{
				rpRDDTable oChild = (rpRDDTable)__Usual.ToObject(this.aChildTables.__GetElement((int)nChild - 1));
				if (!oChild.Connect2Source(oWindow, cDataPath, cRptPath, aNames))
				{
					lResult = false;
				}
			}
			return lResult;
		}

		/// <summary>A child table follows its parent through an order on its relation expression: the
		/// index and tag chosen for the relation, else a temporary index built on the expression (its
		/// Table.Field names turned into the table's own field names).</summary>
		public virtual bool CreateRelationshipNTX()
		{
			PririZa.Functions.SetReportProState(4115u);
			if (!Empty((__Usual)this.cNtxTag) || Empty((__Usual)this.cRelationExp))
			{
				this.cTempNtx = "";
				this.lBinCollation = false;
				return this.SetIndexTag(__Usual._NIL, __Usual._NIL);
			}

			__Array aFields = __Array.__ArrayNew(0);
			this.AddFields2List(aFields);
			string cKey = this.FieldNameExpression(aFields, this.cRelationExp);

			__pushWorkarea((__Usual)this.nArea);
			__Usual uBagExt = DBOrderInfo(new __Usual[] { (__Usual)8 });
			__popWorkarea();
			this.cTempNtx = PririZa.Functions.TempFile((string)uBagExt);
			this.lBinCollation = false;

			uint nOldArea = 0;
			VODBSelect((uint)this.nArea, ref nOldArea);
			try
			{
				VODBOrdCreate(this.cTempNtx, (__Usual)"TEMP", cKey, Evaluate("{||" + cKey + "}"), false, (Vulcan.RDD.DBORDERCONDINFO)null);
			}
			finally
			{
				VODBSelect(nOldArea, ref nOldArea);
			}
			return this.SetIndexTag((__Usual)"TEMP", (__Usual)this.cTempNtx);
		}

		/// <summary>The expression with each Table.Field of aFields replaced by the field's own name.</summary>
		protected unsafe string FieldNameExpression(__Array aFields, string cExp)
		{
			string cNew = "";
			byte[] aBytes = System.Text.Encoding.Default.GetBytes(cExp + " ");
			uint nLen = (uint)aBytes.Length;
			uint nFields = ALen(aFields);
			fixed (byte* pWork = aBytes)
			{
				uint nStart = 1;
				while (nStart <= nLen)
				{
					uint nStop = PririZa.Functions.NextTokenPos(pWork, nStart, nLen, "$!&*()-+=[]{}<>,./@ ");
					if (nStop > nStart && PririZa.Functions.MatchFieldNameToken(aFields, nFields, pWork, nLen, ref nStart, nStop, ref cNew))
					{
						continue;
					}
					uint nEnd = Math.Min(nStop, nLen);
					cNew += System.Text.Encoding.Default.GetString(aBytes, (int)nStart - 1, (int)(nEnd - nStart + 1));
					nStart = nStop + 1;
				}
			}
			return cNew.TrimEnd();
		}

		/// <summary>Reads back what ExportCfg wrote (after its class name), with the child tables.</summary>
		public virtual bool ImportCfg(rpFileIO oFileIO)
		{
			oFileIO.Read(2);
			int nLen = (int)Val(oFileIO.Read(10));
			string[] aData = oFileIO.Read(nLen).Split('\u0001');
			if (aData.Length < 13)
			{
				return false;
			}
			this.cDriver = aData[0];
			this.cTable = aData[1];
			this.cAbsName = aData[2];
			this.cOrgName = aData[3];
			this.cNtx = aData[4];
			this.cNtxTag = aData[5];
			this.nStartRec = (int)Val(aData[6]);
			this.cSeekExp = aData[7];
			this.cWhileExp = aData[8];
			this.cFilterExp = aData[9];
			this.cRelationExp = aData[10];
			this.cParentExp = aData[11];
			this.cJoinType = aData[12];

			uint nChildren = (uint)Val(oFileIO.Read(5));
			for (uint nChild = 1; nChild <= nChildren; nChild++)
			{
				string cClassName = oFileIO.Read((int)Val(oFileIO.Read(5)));
				PririZa.Functions.LoadDataSourceClassDLL(cClassName);
				rpRDDTable oChild;
				try
				{
					oChild = (rpRDDTable)CreateInstance(new __Usual[] { (__Usual)String2Symbol("CalvaVex.ReportPro3." + cClassName), this.oDataSource, (__Usual)"", (__Usual)"", this });
				}
				catch
				{
					Error oError = new Error();
					oError.Description = PririZa.Functions.rpLangString(4035u) + cClassName;
					throw oError;
				}
				oChild.ImportCfg(oFileIO);
				AAdd(this.aChildTables, oChild);
			}
			return true;
		}
	}
}
