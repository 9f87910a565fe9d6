/*
 * Models one table in a SQL query tree. Each table keeps its parent, its child tables and the
 * query it belongs to. Most list, close and export methods recurse through aChildTables
 * depth-first, visiting a table before its children. SelectSource chooses the table and registers
 * its unique name. AutoSelectRelation and Menu_SetRelationship set the join expressions to the
 * parent, which StatusInfo shows and ExportCfg writes. MenuOptions returns entries whose symbols
 * name the Menu_ methods here, and those methods hand the work on to the owning query.
 */
using System.Runtime.InteropServices;
using Vulcan;
using Vulcan.Internal;
using CalvaVex.Classmate;
using RT = VulcanRTFuncs.Functions;
using RddFuncs = PririZa.Functions;
using SqlFuncs = BrariRo.Functions;

namespace CalvaVex.ReportPro3
{
	[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
	public partial class rpSQLTable : rpRDDTable
	{
		private const uint AI_CLASSNAME = 1011;
		private const uint TI_TABLE = 3000;
		private const uint GR_EXPLORER_TABLE = 4704;
		private const uint GR_EXPLORER_RELATION = 4766;
		private const uint GR_EXPLORER_PARENTRELATION = 4768;
		private const uint GR_SQLTABLE_DELETE = 4774;
		private const uint GR_EDIT_RELATION = 4776;
		private const uint GR_SQLTABLE = 4898;
		private const uint GR_SQLTABLE_ADD = 4899;

		#region <members>
		public rpSQLQuery oSQLQuery;
		public string cRelOp;
		public string cAlias;
		#endregion

		#region Methods
		[ClipperCallingConvention(new string[] { "oWindow", "aNames" })]
		public virtual void Menu_AddSQLTable(params Vulcan.__Usual[] args)
		{
			Vulcan.__Usual oWindow = default(Vulcan.__Usual);
			Vulcan.__Usual aNames = default(Vulcan.__Usual);
			if (args != null && args.Length >= 1)
			{
				oWindow = args[0];
				if (args.Length >= 2)
				{
					aNames = args[1];
				}
			}

			this.oSQLQuery.AddSQLTable((cWindow)Vulcan.__Usual.ToObject(oWindow), this, "", "", (Vulcan.__Array)aNames);
		}

		/// <summary>
		/// Appends the upper-cased absolute name of this table, then of each descendant in
		/// depth-first order. Every child is cast to rpSQLTable, so all children must be of that
		/// type.
		/// </summary>
		public virtual bool AllAddName2List(Vulcan.__Array aNames)
		{
			uint uLen;
			uint uOrd;
			RT.AAdd(aNames, (Vulcan.__Usual)RT.Upper(this.cAbsName));
			uLen = RT.ALen(this.aChildTables);
			for (uOrd = 1; uOrd <= uLen; uOrd++)
			{
				rpSQLTable oCurrentTable;
				oCurrentTable = (rpSQLTable)Vulcan.__Usual.ToObject(this.aChildTables.__GetElement((int)uOrd - 1));
				oCurrentTable.AllAddName2List(aNames);
			}
			return true;
		}

		/// <summary>
		/// Uses the same depth-first order as AllAddName2List but adds the table objects
		/// themselves.
		/// </summary>
		public override bool AllAddTables2List(Vulcan.__Array aList)
		{
			uint i;
			uint i2;
			RT.AAdd(aList, Vulcan.__Usual.op_Implicit((object)this));
			i2 = RT.ALen(this.aChildTables);
			for (i = 1; i <= i2; i++)
			{
				rpSQLTable oCurrentTable;
				oCurrentTable = (rpSQLTable)Vulcan.__Usual.ToObject(this.aChildTables.__GetElement((int)i - 1));
				oCurrentTable.AllAddTables2List(aList);
			}
			return true;
		}

		/// <summary>
		/// Adds this table's fields through AddFields2List, then the fields of each descendant.
		/// </summary>
		public override bool AllAddFields2List(Vulcan.__Array aList)
		{
			this.AddFields2List(aList);
			uint nLen;
			uint n;
			nLen = RT.ALen(this.aChildTables);
			for (n = 1; n <= nLen; n++)
			{
				rpSQLTable oTable;
				oTable = (rpSQLTable)Vulcan.__Usual.ToObject(this.aChildTables.__GetElement((int)n - 1));
				oTable.AllAddFields2List(aList);
			}
			return true;
		}

		/// <summary>
		/// Integer attributes are not supported; every request returns false.
		/// </summary>
		public override bool GetIntAttribute(uint nAttribute, ref int nResult)
		{
			return false;
		}

		/// <summary>
		/// Answers only the class-name and table attributes; any other attribute returns false and
		/// leaves cResult unchanged.
		/// </summary>
		public override bool GetStringAttribute(uint nAttribute, ref string cResult)
		{
			if (nAttribute == AI_CLASSNAME)
			{
				cResult = "rpSQLTable";
				return true;
			}
			if (nAttribute == TI_TABLE)
			{
				cResult = cTable;
				return true;
			}
			return false;
		}

		[ClipperCallingConvention(new string[] { "oWindow", "aNames" })]
		public virtual void Menu_DeleteSQLTable(params Vulcan.__Usual[] args)
		{
			Vulcan.__Usual oWindow = default(Vulcan.__Usual);
			Vulcan.__Usual aNames = default(Vulcan.__Usual);
			if (args != null && args.Length >= 1)
			{
				oWindow = args[0];
				if (args.Length >= 2)
				{
					aNames = args[1];
				}
			}
			this.oSQLQuery.DeleteSQLTable((cWindow)Vulcan.__Usual.ToObject(oWindow), this, (Vulcan.__Array)aNames);
		}

		/// <summary>
		/// With an empty table name, a dialog picks one. When the data source has no data
		/// dictionary, it lists the tables of the query's connection; otherwise it uses the
		/// dictionary's table selector with the driver and "SQL". If InitParams returns false, the
		/// method returns false before any field changes.
		/// </summary>
		public override bool SelectSource(cWindow oWindow, string cDriver, string cTable, string cName, Vulcan.__Array aNames)
		{
			string cDataDictName;
			if (RT.Empty((Vulcan.__Usual)cTable))
			{
				cDataDictName = this.oSQLQuery.oDataSource.cDataDict;
				if (cDataDictName == "")
				{
					rpSQLTablesDlg oWin;
					oWin = new rpSQLTablesDlg(Vulcan.__Usual.op_Implicit((object)oWindow));
					if (!oWin.InitParams(this.oSQLQuery.oConnection))
					{
						return false;
					}
					cTable = oWin.Table;
					cName = oWin.TableName;
				}
				else
				{
					rpDDTableSelectDlg oWin;
					oWin = new rpDDTableSelectDlg(Vulcan.__Usual.op_Implicit((object)oWindow));
					if (!oWin.InitParams(cDataDictName, cDriver, "SQL"))
					{
						return false;
					}
					cTable = oWin.Table;
					cName = oWin.TableName;
				}
			}
			this.cTable = cTable;
			// An empty display name falls back to the table name.
			if (RT.Empty((Vulcan.__Usual)cName))
			{
				cName = cTable;
			}
			this.cOrgName = cName;
			this.cAbsName = RddFuncs.AddEntityName(aNames, cName);
			// The alias is the absolute name with every dot removed, so "A.B" becomes "AB".
			this.cAlias = RT.StrTran((Vulcan.__Usual)this.cAbsName, (Vulcan.__Usual)".", (Vulcan.__Usual)"");
			return true;
		}

		/// <summary>
		/// Without a parent, nothing changes and true is returned. Otherwise it compares field
		/// names, with their table prefix stripped, case-insensitively and one child field at a
		/// time, and takes the first match as the join. With no match it joins the first field of
		/// each table. If either field list is empty, it clears both expressions. Each expression
		/// has the form "cName;short name".
		/// </summary>
		public override bool AutoSelectRelation()
		{
			Vulcan.__Array aChildFld, aParentFld;
			string cChildFld, cParentFld;
			uint uChildLen, nChildLPos, uParentLen, nParentLPos;
			uint uChild, uParent;
			bool lFound;
			rpSQLField oChildFld, oParentFld;
			if (this.oParent == null)
			{
				return true;
			}
			aChildFld = Vulcan.__Array.__ArrayNew(0);
			aParentFld = Vulcan.__Array.__ArrayNew(0);
			this.oParent.AddFields2List(aParentFld);
			this.AddFields2List(aChildFld);
			// The prefix to strip is the table's absolute name plus one separator character. For a
			// table named ORDERS the position is 7, so field ORDERS.CUSTID (13 characters) keeps
			// its right 6 characters, CUSTID.
			nParentLPos = (uint)(this.oParent.cAbsName.Length + 1);
			uParentLen = RT.ALen(aParentFld);
			nChildLPos = (uint)(this.cAbsName.Length + 1);
			uChildLen = RT.ALen(aChildFld);
			lFound = false;
			for (uChild = 1; uChild <= uChildLen; uChild++)
			{
				oChildFld = (rpSQLField)Vulcan.__Usual.ToObject(aChildFld.__GetElement((int)uChild - 1));
				cChildFld = RT.Right(oChildFld.cAbsName, (uint)oChildFld.cAbsName.Length - nChildLPos);
				for (uParent = 1; uParent <= uParentLen; uParent++)
				{
					oParentFld = (rpSQLField)Vulcan.__Usual.ToObject(aParentFld.__GetElement((int)uParent - 1));
					cParentFld = RT.Right(oParentFld.cAbsName, (uint)oParentFld.cAbsName.Length - nParentLPos);
					if (RT.Upper(cChildFld) == RT.Upper(cParentFld))
					{
						this.cRelationExp = oChildFld.cName + ";" + cChildFld;
						this.cParentExp = oParentFld.cName + ";" + cParentFld;
						lFound = true;
						break;
					}
				}
				if (lFound)
				{
					break;
				}
			}
			if (!lFound)
			{
				if (uParentLen >= 1 && uChildLen >= 1)
				{
					oChildFld = (rpSQLField)Vulcan.__Usual.ToObject(aChildFld.__GetElement(0));
					oParentFld = (rpSQLField)Vulcan.__Usual.ToObject(aParentFld.__GetElement(0));
					this.cRelationExp = oChildFld.cName + ";" + RT.Right(oChildFld.cAbsName, (uint)oChildFld.cAbsName.Length - nChildLPos);
					this.cParentExp = oParentFld.cName + ";" + RT.Right(oParentFld.cAbsName, (uint)oParentFld.cAbsName.Length - nParentLPos);
				}
				else
				{
					this.cRelationExp = "";
					this.cParentExp = "";
				}
			}
			// The join type and operator are set to "1" and "=" whichever branch ran above.
			this.cJoinType = "1";
			this.cRelOp = "=";
			return true;
		}

		/// <summary>
		/// Removes this table's name from aNames and, when lCloseChildren is true, closes each
		/// child the same way. The child list, parent and query are dropped in every case, so
		/// children not closed here are only detached.
		/// </summary>
		public override bool Close(Vulcan.__Array aNames, bool lCloseChildren)
		{
			RddFuncs.DeleteEntityName(aNames, this.cAbsName);
			if (lCloseChildren)
			{
				uint nLen;
				uint n;
				nLen = RT.ALen(this.aChildTables);
				for (n = 1; n <= nLen; n++)
				{
					rpSQLTable oTable;
					oTable = (rpSQLTable)Vulcan.__Usual.ToObject(this.aChildTables.__GetElement((int)n - 1));
					oTable.Close(aNames, lCloseChildren);
				}
			}
			this.oSQLQuery = null;
			this.oParent = null;
			RT.ASize(this.aChildTables, 0u);
			return true;
		}

		[ClipperCallingConvention(new string[] { "oWindow", "aNames" })]
		public override void Menu_SetRelationship(params Vulcan.__Usual[] args)
		{
			Vulcan.__Usual oWindow = default(Vulcan.__Usual);
			if (args != null && args.Length >= 1)
			{
				oWindow = args[0];
			}
			rpSQLRelationshipDlg oWin;
			oWin = new rpSQLRelationshipDlg(oWindow);
			// The relation is changed, and the query's SQL rebuilt, only when the dialog's
			// InitParams returns true. The parent is cast to rpSQLTable.
			if (oWin.InitParams((rpSQLTable)this.oParent, this))
			{
				this.cRelationExp = oWin.ChildRelationExpression;
				this.cParentExp = oWin.ParentRelationExpression;
				this.cRelOp = oWin.RelationOperators;
				this.cJoinType = oWin.RelationType;
				this.oSQLQuery.UpdateSQLStatement();
			}
		}

		/// <summary>
		/// Writes the class-name length in 5 characters, then the name, the tag "04", and the
		/// payload length in 10 characters. The payload follows as eight values, each ending in
		/// character 1. For "rpSQLTable" the first write is "   10".
		/// </summary>
		public override bool ExportCfg(rpFileIO oFileIO)
		{
			string cBuff;
			uint uLen, n;
			cBuff = "rpSQLTable";
			oFileIO.Write(RT.Str3((Vulcan.__VOFloat)(uint)cBuff.Length, 5u, 0u));
			oFileIO.Write(cBuff);
			cBuff = this.cTable + "\u0001";
			cBuff += this.cAbsName + "\u0001";
			cBuff += this.cAlias + "\u0001";
			cBuff += this.cOrgName + "\u0001";
			cBuff += this.cJoinType + "\u0001";
			cBuff += this.cRelationExp + "\u0001";
			cBuff += this.cParentExp + "\u0001";
			cBuff += this.cRelOp + "\u0001";
			oFileIO.Write("04");
			oFileIO.Write(RT.Str3((Vulcan.__VOFloat)(uint)cBuff.Length, 10u, 0u));
			oFileIO.Write(cBuff);
			// The child count, in 5 characters, comes before the children, each written by this
			// same method. A reader must therefore restore them in this depth-first order.
			uLen = RT.ALen(this.aChildTables);
			oFileIO.Write(RT.Str3((Vulcan.__VOFloat)uLen, 5u, 0u));
			for (n = 1; n <= uLen; n++)
			{
				rpSQLTable oTable;
				oTable = (rpSQLTable)Vulcan.__Usual.ToObject(this.aChildTables.__GetElement((int)n - 1));
				oTable.ExportCfg(oFileIO);
			}
			return true;
		}

		/// <summary>
		/// Each entry holds the text, this table as target, the method symbol and false; NIL
		/// entries separate the entries. The relationship entry appears only when the table has a
		/// parent.
		/// </summary>
		public override Vulcan.__Array MenuOptions
		{
			get
			{
				Vulcan.__Array aResult;
				aResult = Vulcan.__Array.__ArrayNew(0);
				RT.AAdd(aResult, (Vulcan.__Usual)new Vulcan.__Array(new Vulcan.__Usual[] { (Vulcan.__Usual)RddFuncs.rpLangString(GR_SQLTABLE_ADD), Vulcan.__Usual.op_Implicit((object)this), (Vulcan.__Usual)new Vulcan.__Symbol("MENU_ADDSQLTABLE"), (Vulcan.__Usual)false }));
				RT.AAdd(aResult, Vulcan.__Usual._NIL);
				RT.AAdd(aResult, (Vulcan.__Usual)new Vulcan.__Array(new Vulcan.__Usual[] { (Vulcan.__Usual)RddFuncs.rpLangString(GR_SQLTABLE_DELETE), Vulcan.__Usual.op_Implicit((object)this), (Vulcan.__Usual)new Vulcan.__Symbol("MENU_DELETESQLTABLE"), (Vulcan.__Usual)false }));
				if (this.oParent != null)
				{
					RT.AAdd(aResult, Vulcan.__Usual._NIL);
					RT.AAdd(aResult, (Vulcan.__Usual)new Vulcan.__Array(new Vulcan.__Usual[] { (Vulcan.__Usual)RddFuncs.rpLangString(GR_EDIT_RELATION), Vulcan.__Usual.op_Implicit((object)this), (Vulcan.__Usual)new Vulcan.__Symbol("MENU_SETRELATIONSHIP"), (Vulcan.__Usual)false }));
				}
				return aResult;
			}
		}

		public override rpRDDTable ResultSetTable
		{
			get
			{
				return this.oSQLQuery;
			}
		}

		/// <summary>
		/// Lines are separated by carriage returns. The parent and child relation lines appear only
		/// for a table with a parent.
		/// </summary>
		public override string StatusInfo
		{
			get
			{
				string cInfo;
				cInfo = RddFuncs.rpLangString(GR_EXPLORER_TABLE);
				cInfo += RddFuncs.rpLangString(GR_SQLTABLE);
				cInfo += "\r";
				if (this.oParent != null)
				{
					cInfo += RddFuncs.rpLangString(GR_EXPLORER_PARENTRELATION) + SqlFuncs.SQLTableRelation2UserString(this.cParentExp);
					cInfo += "\r";
					cInfo += RddFuncs.rpLangString(GR_EXPLORER_RELATION) + SqlFuncs.SQLTableRelation2UserString(this.cRelationExp);
				}
				return cInfo;
			}
		}

		public override bool SetIntAttribute(uint nAttribute, int nValue)
		{
			return false;
		}

		/// <summary>
		/// Only the table attribute can be set; any other attribute returns false.
		/// </summary>
		public override bool SetStringAttribute(uint nAttribute, string cValue)
		{
			if (nAttribute == TI_TABLE)
			{
				this.cTable = cValue;
				return true;
			}
			return false;
		}
		#endregion
	}
}
