/*
 * Describes one table in a report's data-source tree and drives its records through a database
 * work area. Each table owns child tables in aChildTables. Field tagging, preparation, navigation,
 * position saving, export and closing all recurse through that tree depth first. A run compiles
 * the expression blocks with InitExpressions and builds sort or relationship indexes and filters
 * with PrepareData. It then calls GoTop, followed by SkipNext until it returns false. EOF combines
 * the while block with the work area's end flag, and after each parent move the children are
 * repositioned by seeking with their bSeek blocks. Settings are saved as either a delimited text
 * stream or nested XML, and XML can be read back.
 */
using System;
using System.Runtime.InteropServices;
using System.Collections.Generic;
using System.Xml.Linq;
using Vulcan;
using Vulcan.Internal;
namespace CalvaVex.ReportPro3 {
    [StructLayout(LayoutKind.Auto,CharSet=CharSet.Auto)]
    public partial class rpRDDTable : rpBaseDataSourceItem {
        /// <summary>
        /// Handle returned by RegisterObject in the constructor; Close hands it back to
        /// UnRegisterObject.
        /// </summary>
        public uint nID;
        /// <summary>
        /// Owning data source; it supplies oSection for compiling expressions, cDataDict for
        /// choosing dialogs, and the table-list operations used by the menu handlers.
        /// </summary>
        public rpDataSource oDataSource;
        public string cDriver;
        public string cTable;
        public string cOrgName;
        /// <summary>
        /// Display name used by FindTable (compared upper-cased), by child-name listings and by the
        /// exports; the constructor starts it as Proper of the table name, and SelectSource
        /// replaces it with the name returned by AddEntityName.
        /// </summary>
        public string cAbsName;
        /// <summary>
        /// Index file name; SetIndexTag refuses to store the temporary sort index here, so it only
        /// holds a file chosen by the user or found by SetDfltIndex.
        /// </summary>
        public string cNtx;
        public string cNtxTag;
        /// <summary>
        /// When greater than zero, GoTop jumps straight to this record number and neither seeks nor
        /// goes to the top.
        /// </summary>
        public int nStartRec;
        public string cSeekExp;
        /// <summary>
        /// Compiled form of cSeekExp; a NIL value makes GoTop skip seeking and go to the top
        /// instead.
        /// </summary>
        public __Usual bSeekBlk;
        public string cWhileExp;
        /// <summary>
        /// Evaluated first by every EOF read; a false result ends the scan whatever the work area's
        /// own end flag says.
        /// </summary>
        public __Usual bWhileBlk;
        public string cFilterExp;
        /// <summary>
        /// Child-side key expression; InitExpressions compares it with cParentExp to build
        /// bRelEval.
        /// </summary>
        public string cRelationExp;
        /// <summary>
        /// Seek key block built from the parent expression; the parent's UpdateChildPos evaluates
        /// it to position this child.
        /// </summary>
        protected __Usual bSeek;
        /// <summary>
        /// Relationship test evaluated by SkipNext after each move; a false result sends this child
        /// to the ghost record and ends its run for the current parent row.
        /// </summary>
        protected __Usual bRelEval;
        public rpRDDTable oParent;
        public string cParentExp;
        /// <summary>
        /// Join mode; "0" (the constructor's value) lets SkipChildren advance this child as part of
        /// the parent's skip, while any other value only triggers SaveRecordPos on the parent when
        /// marking.
        /// </summary>
        public string cJoinType;
        /// <summary>
        /// Path of the temporary sort index created by CreateSortNTX and removed by DeleteTempNtx;
        /// empty when none exists.
        /// </summary>
        public string cTempNtx;
        /// <summary>
        /// Set from rpCreateBinaryIndex's result; while true, every movement switches the
        /// dictionary and ANSI settings off around the work-area call and then puts the previous
        /// values back.
        /// </summary>
        public bool lBinCollation;
        public __Array aChildTables;
        /// <summary>
        /// Child count captured by PrepareData; SkipNext, UpdateChildPos, SkipChildren and
        /// RefreshDataOnTrigger loop up to this value rather than the live array length, so
        /// children added later are ignored by them until PrepareData runs again.
        /// </summary>
        protected uint nChildTables;
        /// <summary>
        /// Work area number of the open table; 0 means not open, and Connected is simply nArea &gt;
        /// 0.
        /// </summary>
        public int nArea;
        /// <summary>
        /// Record number remembered by SkipNext with lMarkLast or by SaveRecordPos; SkipPrior
        /// returns to it and PrepareData resets it to 0.
        /// </summary>
        protected int nLastRec;
        /// <summary>
        /// Becomes true once SaveTableEnv has run; PrepareData then leaves the area's filter alone,
        /// and Close restores the saved state instead of closing the area.
        /// </summary>
        protected bool lEnvSaved;
        /// <summary>
        /// Record number, index order and relation list snapshot taken by SaveTableEnv; each aRel
        /// row holds a relation expression and the alias of its target area.
        /// </summary>
        protected uint nRecNo;
        protected uint nIndexOrd;
        protected __Array aRel;
        /// <summary>
        /// While true, AllAddTables2List and AllAddFields2List skip this table and its whole
        /// subtree; Menu_SetSeek sets it around a table-list rebuild.
        /// </summary>
        public bool lRejectAddInfo2List;
        /// <summary>
        /// Arguments arrive positionally in this order; any trailing ones left out stay NIL and
        /// receive the defaults below.
        /// </summary>
        [ClipperCallingConvention(new string[]{"oDataSource","cDriver","cTable","oParent"})]
        public rpRDDTable(params __Usual[] args){
            __Usual oDataSource=default(__Usual);
            __Usual cDriver=default(__Usual);
            __Usual cTable=default(__Usual);
            __Usual oParent=default(__Usual);
            if (args != null && args.Length > 0)
            {
                oDataSource = args[0];
                if (args.Length > 1)
                {
                    cDriver = args[1];
                    if (args.Length > 2)
                    {
                        cTable = args[2];
                        if (args.Length > 3)
                        {
                            oParent = args[3];
                        }
                    }
                }
            }
            // Every string field starts empty, so later concatenations in StatusInfo and the
            // exports never see a null.
            this.cDriver="";
            this.cTable="";
            this.cOrgName="";
            this.cAbsName="";
            this.cNtx="";
            this.cNtxTag="";
            this.cSeekExp="";
            this.cWhileExp="";
            this.cFilterExp="";
            this.cRelationExp="";
            this.cParentExp="";
            this.cJoinType="";
            this.cTempNtx="";
            this.aChildTables=__Array.__ArrayNew(0);
            this.aRel=__Array.__ArrayNew(0);
            // Missing arguments default to no data source, the "DBFCDX" driver, an empty table
            // name and no parent; a missing parent makes this a root table.
            VulcanRTFuncs.Functions.Default(ref oDataSource,new __Usual((object)null));
            VulcanRTFuncs.Functions.Default(ref cDriver,(__Usual)"DBFCDX");
            VulcanRTFuncs.Functions.Default(ref cTable,(__Usual)"");
            VulcanRTFuncs.Functions.Default(ref oParent,new __Usual((object)null));
            // Registered before any other setup, so the matching UnRegisterObject in Close always
            // has a handle to release.
            this.nID=PririZa.Functions.RegisterObject(this);
            this.oDataSource=(rpDataSource)__Usual.ToObject(oDataSource);
            this.cDriver=(string)cDriver;
            this.cTable=(string)cTable;
            this.cAbsName=VulcanRTFuncs.Functions.Proper(this.cTable);
            this.oParent=(rpRDDTable)__Usual.ToObject(oParent);
            this.cJoinType="0";
            // A block is installed at once because EOF evaluates bWhileBlk unconditionally, even
            // before WhileExpression or InitExpressions have run.
            this.bWhileBlk=(__Usual)(Codeblock)new Codeblocks.ConstantTrueBlock();
            this.lRejectAddInfo2List=false;
        }
        public override string AbstractName {
            get {
                return this.cAbsName;
            }
        }
        /// <summary>
        /// Marks in aFlds the fields referenced by the seek and while expressions and, for child
        /// tables, by both relation expressions, then repeats for every child.
        /// </summary>
        public virtual void TagUsedFields(__Array aFlds,uint nFlds){PririZa.Functions.TagUsedFields(aFlds,nFlds,this.cSeekExp);
            PririZa.Functions.TagUsedFields(aFlds,nFlds,this.cWhileExp);
            if(this.oParent!=null){PririZa.Functions.TagUsedFields(aFlds,nFlds,this.cParentExp);
                PririZa.Functions.TagUsedFields(aFlds,nFlds,this.cRelationExp);
            }
            uint nCount=VulcanRTFuncs.Functions.ALen(this.aChildTables);
            // The runtime arrays are counted from 1 here while __GetElement takes a zero-based
            // index, hence the nChild-1 in every such loop.
            for(uint nChild=1u;nChild<=nCount;nChild++){
                rpRDDTable oChild=(rpRDDTable)__Usual.ToObject(this.aChildTables.__GetElement((int)nChild-1));
                oChild.TagUsedFields(aFlds,nFlds);
            }
        }
        /// <summary>
        /// Only two attribute codes are recognised; any other code returns false and leaves nResult
        /// untouched.
        /// </summary>
        public virtual bool GetIntAttribute(uint nAttribute,ref int nResult){
            if(nAttribute==1006u){nResult=this.nStartRec;
                return true;
            }else{
                if(nAttribute==1009u){nResult=this.nArea;
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Storing the area code also snapshots that area with SaveTableEnv, which switches
        /// PrepareData and Close into their saved-environment paths.
        /// </summary>
        public virtual bool SetIntAttribute(uint nAttribute,int nValue){
            if(nAttribute==1006u){this.nStartRec=nValue;
            }else{
                if(nAttribute==1009u){this.nArea=nValue;
                    this.SaveTableEnv();
                }
            }
            return false;
        }
        public virtual bool Connected {
            get {
                return this.nArea>0;
            }
        }
        /// <summary>
        /// Builds a multi-line status text from language strings, the driver, the table name and
        /// the record count, plus the two relation expressions for child tables.
        /// </summary>
        public override string StatusInfo {
            get {int nOldArea;
                string cInfo="";
                nOldArea=this.nArea;
                cInfo=PririZa.Functions.rpLangString(4704u)+PririZa.Functions.rpLangString(4755u)+"\r";
                // LastRec reads the selected area, so the table's area is pushed for that single
                // call and popped straight afterwards.
                VulcanRTFuncs.Functions.__pushWorkarea((__Usual)nOldArea);
                uint nLastRec=VulcanRTFuncs.Functions.LastRec();
                VulcanRTFuncs.Functions.__popWorkarea();
                // The count is formatted with thousands separators and trimmed; for example
                // 1234567 becomes "1,234,567".
                cInfo=cInfo+PririZa.Functions.rpLangString(4769u)+this.cDriver+"   "+PririZa.Functions.rpLangString(4767u)+this.cTable+"   "+PririZa.Functions.rpLangString(4770u)+VulcanRTFuncs.Functions.AllTrim(VulcanRTFuncs.Functions.Transform((__VOFloat)nLastRec,"999,999,999"));
                if(this.oParent!=null){cInfo+="\r"+PririZa.Functions.rpLangString(4768u)+this.cParentExp;
                    cInfo+="\r"+PririZa.Functions.rpLangString(4766u)+this.cRelationExp;
                }
                return cInfo;
            }
        }
        /// <summary>
        /// Maps attribute codes to the driver, table, index, tag, seek, while and filter text; one
        /// code returns the fixed class name and another returns the list of child names; unknown
        /// codes return false.
        /// </summary>
        public virtual bool GetStringAttribute(uint nAttribute,ref string cResult){if(nAttribute==1011u){cResult="rpRDDTable";
                return true;
            }else{
                if(nAttribute==1001u){cResult=this.cDriver;
                    return true;
                }else{
                    if(nAttribute==1007u){cResult=this.cTable;
                        return true;
                    }else{
                        if(nAttribute==1003u){cResult=this.cNtx;
                            return true;
                        }else{
                            if(nAttribute==1004u){cResult=this.cNtxTag;
                                return true;
                            }else{
                                if(nAttribute==1005u){cResult=this.cSeekExp;
                                    return true;
                                }else{
                                    if(nAttribute==1008u){cResult=this.cWhileExp;
                                        return true;
                                    }else{
                                        if(nAttribute==1002u){cResult=this.cFilterExp;
                                            return true;
                                        }else{
                                            // Joins child display names with ", " and drops the
                                            // trailing separator; children named Orders and Lines
                                            // give "Orders, Lines", and with no children the
                                            // result stays "" because its length is not above 2.
                                            if(nAttribute==1012u){cResult="";uint nCount=VulcanRTFuncs.Functions.ALen(this.aChildTables);for(uint nChild=1u;nChild<=nCount;nChild++){rpRDDTable oChild=(rpRDDTable)__Usual.ToObject(this.aChildTables.__GetElement((int)nChild-1));cResult+=oChild.cAbsName+", ";}uint nLen=(uint)cResult.Length;if(nLen>2u)cResult=VulcanRTFuncs.Functions.Left(cResult,nLen-2u);return true;
                                            }else{return false;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Seek and while text go through their property setters so their blocks are recompiled;
        /// the other values are stored as plain text only.
        /// </summary>
        public virtual bool SetStringAttribute(uint nAttribute,string cValue){if(nAttribute==1001u){this.cDriver=cValue;
                return true;
            }else{
                if(nAttribute==1007u){this.cTable=cValue;
                    return true;
                }else{
                    if(nAttribute==1003u){this.cNtx=cValue;
                        return true;
                    }else{
                        if(nAttribute==1004u){this.cNtxTag=cValue;
                            return true;
                        }else{
                            if(nAttribute==1005u){this.SeekExpression=cValue;
                                return true;
                            }else{
                                if(nAttribute==1008u){this.WhileExpression=cValue;
                                    return true;
                                }else{
                                    if(nAttribute==1002u){this.cFilterExp=cValue;
                                        return true;
                                    }else{return false;
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Stores the text and clears bSeekBlk, and compiles a new block only when the area is open
        /// and the text is non-empty; if compilation yields NIL, an error dialog appears and
        /// bSeekBlk stays NIL, so GoTop will not seek.
        /// </summary>
        public virtual string SeekExpression {
            set {
                PririZa.Functions.SetReportProErrorSuppression(false);
                PririZa.Functions.SetReportProState(4132u);this.cSeekExp=value;
                this.bSeekBlk=__Usual._NIL;if(this.Connected&&!VulcanRTFuncs.Functions.Empty((__Usual)this.cSeekExp)){Error oError;
                    if((this.bSeekBlk=this.oDataSource.oSection.ExpBlk((__Array)null,0u,(__Array)null,0u,this.cSeekExp))==__Usual._NIL){oError=new Error();
                        oError.Description=PririZa.Functions.rpLangString(4029u)+this.cSeekExp;
                        PririZa.Functions.ShowErrorDlg(oError,true);
                    }
                }
            }
        }
        /// <summary>
        /// Unlike the seek setter, this never leaves bWhileBlk as NIL: an empty text or a closed
        /// area keeps the first default block, and a failed compile installs another block, because
        /// EOF evaluates bWhileBlk every time it is read.
        /// </summary>
        public virtual string WhileExpression {
            set {
                PririZa.Functions.SetReportProErrorSuppression(false);
                PririZa.Functions.SetReportProState(4132u);this.cWhileExp=value;
                this.bWhileBlk=(__Usual)(Codeblock)new Codeblocks.TrueStatusBlock();if(this.Connected&&!VulcanRTFuncs.Functions.Empty((__Usual)this.cWhileExp)){Error oError;
                    if((this.bWhileBlk=this.oDataSource.oSection.ExpBlk((__Array)null,0u,(__Array)null,0u,this.cWhileExp))==__Usual._NIL){this.bWhileBlk=(__Usual)(Codeblock)new Codeblocks.TrueEnabledBlock();
                        oError=new Error();
                        oError.Description=PririZa.Functions.rpLangString(4030u)+this.cWhileExp;
                        PririZa.Functions.ShowErrorDlg(oError,true);
                    }
                }
            }
        }
        /// <summary>
        /// Applies an order to the table's area. NIL arguments fall back to the stored tag and
        /// file. Errors are trapped and the method returns false. The previous area is selected
        /// again in every case.
        /// </summary>
        public virtual bool SetIndexTag(__Usual cTag,__Usual cFile){VulcanRTFuncs.Functions.Default(ref cTag,(__Usual)this.cNtxTag);VulcanRTFuncs.Functions.Default(ref cFile,(__Usual)this.cNtx);
            bool lOk=false;int nOldArea;
            nOldArea=(int)VulcanRTFuncs.Functions.VODBGetSelect();
            VulcanRTFuncs.Functions.VODBSetSelect(this.nArea);PririZa.Functions.IncErrorTrapCount();
            try{
                // With no tag, the area is reset to order 0 only when the order-info query returns
                // a non-NIL value greater than zero.
                if(VulcanRTFuncs.Functions.Empty(cTag)){if(!VulcanRTFuncs.Functions.IsNil(VulcanRTFuncs.Functions.DBOrderInfo(new __Usual[]{(__Usual)6})) && VulcanRTFuncs.Functions.DBOrderInfo(new __Usual[]{(__Usual)6})>(__Usual)0){VulcanRTFuncs.Functions.DBSetOrder(new __Usual[]{(__Usual)0,(__Usual)""});
                    }
                }else{VulcanRTFuncs.Functions.OrdNumber(new __Usual[]{cTag,cFile});VulcanRTFuncs.Functions.OrdSetFocus(new __Usual[]{cTag,cFile});
                    // The chosen tag and file are remembered only when the file differs from
                    // cTempNtx (case- and space-insensitive), so focusing the temporary sort index
                    // never overwrites the user's index settings.
                    if(VulcanRTFuncs.Functions.Upper(VulcanRTFuncs.Functions.AllTrim((string)cFile))!=VulcanRTFuncs.Functions.Upper(VulcanRTFuncs.Functions.AllTrim(this.cTempNtx))){this.cNtxTag=(string)cTag;
                        this.cNtx=(string)cFile;
                    }
                }
                lOk=true;
            }catch{}
            PririZa.Functions.DecErrorTrapCount();
            VulcanRTFuncs.Functions.VODBSetSelect(nOldArea);
            return lOk;
        }
        /// <summary>
        /// Opens a table for this node. When cTable is empty, a file dialog is shown and cancelling
        /// it returns false. The table is then opened shared and read-only with messages enabled.
        /// On success, the default index is applied and a display name is registered in aNames.
        /// </summary>
        public virtual bool SelectSource(CalvaVex.Classmate.cWindow oWindow,string cDriver,string cTable,string cName,__Array aNames){bool lResult;
            WindowContext oContext=new WindowContext();
            oContext.oWindow=oWindow;
            if(VulcanRTFuncs.Functions.Empty((__Usual)cTable)){
                rpOpenTableDlg oDlg=new rpOpenTableDlg(new __Usual[]{new __Usual((object)oContext.oWindow)});
                oDlg.Caption=PririZa.Functions.rpLangString(4707u);
                oDlg.InitialDirectory=PririZa.Functions.DefaultDataPath();
                // The ADSADT driver gets its own file filter; every other driver uses the
                // language-string filter pair.
                if(cDriver!="ADSADT"){
                    oDlg.Filters=new __Array(new __Usual[]{(__Usual)new __Array(new __Usual[]{(__Usual)PririZa.Functions.rpLangString(4017u),(__Usual)PririZa.Functions.rpLangString(4016u)}),(__Usual)new __Array(new __Usual[]{(__Usual)PririZa.Functions.rpLangString(4053u),(__Usual)"*.*"})});
                }else{oDlg.Filters=new __Array(new __Usual[]{(__Usual)new __Array(new __Usual[]{(__Usual)"Database Table (*.adt)",(__Usual)"*.adt"}),(__Usual)new __Array(new __Usual[]{(__Usual)PririZa.Functions.rpLangString(4053u),(__Usual)"*.*"})});
                }
                oDlg.CBValid=(__Usual)(Codeblock)new Codeblocks.OpenValidTableBlock(oContext);
                oDlg.Driver=cDriver;if(!oDlg.Show(1)){return false;
                }
                cDriver=oDlg.Driver;
                cTable=oDlg.File;
            }
            if(!this.Use((__Usual)cDriver,(__Usual)cTable,true,true,false)){lResult=false;
            }else{
                this.SetDfltIndex();
                // Without an explicit name, the file name without extension is used; cOrgName
                // keeps this name, while cAbsName gets whatever AddEntityName returns for aNames.
                if(cName==""){cName=CalvaVex_Classmate_Function.Functions.cmParseWoExt(cTable);
                }
                this.cOrgName=cName;
                this.cAbsName=PririZa.Functions.AddEntityName(aNames,cName);
                lResult=true;}
            return lResult;
        }
        /// <summary>
        /// Guesses the link to the parent by matching field names case-insensitively; the first
        /// match in this table's field order wins and true is returned. For example, child fields
        /// ID, CUSTID against parent fields CUSTID, NAME pair the two CUSTID fields. A root table
        /// returns true at once.
        /// </summary>
        public virtual bool AutoSelectRelation(){bool lFound;
            __Array aParentFields=__Array.__ArrayNew(0);
            __Array aFields=__Array.__ArrayNew(0);
            if(this.oParent==null){return true;
            }this.oParent.AddFields2List(aParentFields);
            this.AddFields2List(aFields);uint nParentFields=VulcanRTFuncs.Functions.ALen(aParentFields);
            uint nFields=VulcanRTFuncs.Functions.ALen(aFields);lFound=false;
            rpRDDField oField;rpRDDField oParentField;
            for(uint nField=1u;nField<=nFields;nField++){oField=(rpRDDField)__Usual.ToObject(aFields.__GetElement((int)nField-1));
                for(uint nParentField=1u;nParentField<=nParentFields;nParentField++){oParentField=(rpRDDField)__Usual.ToObject(aParentFields.__GetElement((int)nParentField-1));if(VulcanRTFuncs.Functions.Upper(oParentField.cName)==VulcanRTFuncs.Functions.Upper(oField.cName)){this.cRelationExp=oField.cAbsName;this.cParentExp=oParentField.cAbsName;
                        lFound=true;
                        break;}
                }if(lFound){break;
                }
            }if(!lFound){if(nParentFields!=0u && nFields!=0u){oField=(rpRDDField)__Usual.ToObject(aFields.__GetElement(0));
                    oParentField=(rpRDDField)__Usual.ToObject(aParentFields.__GetElement(0));
                    this.cRelationExp=oField.cAbsName;
                    this.cParentExp=oParentField.cAbsName;
                }else{this.cRelationExp="";
                    this.cParentExp="";
                }
            }return lFound;
        }
        /// <summary>
        /// Turns a list of sort orders into one index key expression made of this table's fields
        /// joined with "+". It returns "" for an empty list or as soon as any order's field cannot
        /// be found.
        /// </summary>
        public virtual string BuildOptimizedSort(__Array aOrder,bool lUnique){
            uint nOrders;
            ushort nLength,nDecimals;
            bool lDescending;
            __Array aFields=__Array.__ArrayNew(0);
            string cSort="";
            string cType="";
            nOrders=VulcanRTFuncs.Functions.ALen(aOrder);
            if(nOrders==0u){return "";
            }
            lDescending=PririZa.Functions.HasDescendingSort(aOrder);
            this.AddFields2List(aFields);
            for(uint nOrder=1u;nOrder<=nOrders;nOrder++){
                rpSortOrder oOrder=(rpSortOrder)__Usual.ToObject(aOrder.__GetElement((int)nOrder-1));
                rpRDDField oField=(rpRDDField)PririZa.Functions.FindSortField(oOrder,aFields);
                if(oField==null){return "";
                }
                cType=oField.FieldType;
                nLength=(ushort)oField.FieldLength;
                nDecimals=(ushort)oField.FieldDecimals;
                // If any order in the list is descending, every part is wrapped as _rpSKA(...) or
                // _rpSKD(...), for example NAME ascending then AMOUNT descending gives
                // "_rpSKA(a)+_rpSKD(b)", where a and b are the xFld2String results; otherwise the
                // parts are joined unwrapped.
                if(lDescending){
                    cSort+=!oOrder.lDescending?"_rpSKA":"_rpSKD";
                    cSort+="("+PririZa.Functions.xFld2String(oField.cName,cType,nLength,nDecimals)+")+";
                }else{
                    cSort+=PririZa.Functions.xFld2String(oField.cName,cType,nLength,nDecimals)+"+";
                }
            }
            // Removes the final "+" left by the loop.
            if(cSort.Length!=0){cSort=VulcanRTFuncs.Functions.Left(cSort,(uint)(cSort.Length-1));
            }
            return cSort;
        }
        /// <summary>
        /// Reads a value from the table's area without changing the caller's selection; field
        /// number 0 returns the record number instead of a field.
        /// </summary>
        public virtual __Usual FieldGet(int nFld){
            __Usual uValue=default(__Usual);
            if(nFld==0){VulcanRTFuncs.Functions.__pushWorkarea((__Usual)this.nArea);
                __Usual uRecNo=VulcanRTFuncs.Functions.VODBRecno();
                VulcanRTFuncs.Functions.__popWorkarea();
                return uRecNo;
            }else{VulcanRTFuncs.Functions.__pushWorkarea((__Usual)this.nArea);
                VulcanRTFuncs.Functions.VODBFieldGet((uint)nFld,ref uValue);
                VulcanRTFuncs.Functions.__popWorkarea();
                return uValue;
            }
        }
        public override __Array Children {
            get {
                return this.aChildTables;
            }
        }
        /// <summary>
        /// cName is compared against the upper-cased display name, so callers must pass it in upper
        /// case; the search is depth first and returns the first table that matches, or null.
        /// </summary>
        public virtual rpRDDTable FindTable(string cName){
            if(cName==VulcanRTFuncs.Functions.Upper(this.cAbsName)){return this;
            }
            uint nCount=VulcanRTFuncs.Functions.ALen(this.aChildTables);
            for(uint nChild=1u;nChild<=nCount;nChild++){
                rpRDDTable oChild=(rpRDDTable)__Usual.ToObject(this.aChildTables.__GetElement((int)nChild-1));
                rpRDDTable oFound=oChild.FindTable(cName);
                if(oFound!=null){return oFound;
                }
            }
            return null;
        }
        /// <summary>
        /// Readies this table and its subtree for a run, always removing any previous temporary
        /// index first. Sample mode just clears the filter and goes to the top. A full run builds
        /// the sort index (root) or the relationship index (child) and then installs the filter.
        /// The filter step is skipped when the environment was saved.
        /// </summary>
        public virtual bool PrepareData(bool lSample,string cSort,bool lUnique){this.DeleteTempNtx();
            if(lSample){
                if(!this.lEnvSaved){VulcanRTFuncs.Functions.__pushWorkarea((__Usual)this.nArea);
                    VulcanRTFuncs.Functions.VODBClearFilter();
                    VulcanRTFuncs.Functions.__popWorkarea();
                }
                VulcanRTFuncs.Functions.__pushWorkarea((__Usual)this.nArea);
                VulcanRTFuncs.Functions.VODBGoTop();
                VulcanRTFuncs.Functions.__popWorkarea();
            }else{if(this.oParent==null){this.CreateSortNTX(cSort,lUnique);
                }else{this.CreateRelationshipNTX();
                }
                if(!this.lEnvSaved){if(VulcanRTFuncs.Functions.Empty((__Usual)this.cFilterExp)){
                        VulcanRTFuncs.Functions.__pushWorkarea((__Usual)this.nArea);
                        VulcanRTFuncs.Functions.VODBClearFilter();
                        VulcanRTFuncs.Functions.__popWorkarea();
                    }else{
                        VulcanRTFuncs.Functions.__pushWorkarea((__Usual)this.nArea);
                        // An RDD setting derived from lBinCollation is passed before the filter is
                        // set, so it reflects the index just built above.
                        VulcanRTFuncs.Functions.RDDInfo(new __Usual[]{(__Usual)111,(__Usual)(!this.lBinCollation)});
                        VulcanRTFuncs.Functions.__popWorkarea();
                        VulcanRTFuncs.Functions.__pushWorkarea((__Usual)this.nArea);
                        // The filter text is compiled as a "{||...}" code block and also handed
                        // over as text.
                        VulcanRTFuncs.Functions.VODBSetFilter((Codeblock)VulcanRTFuncs.Functions.Evaluate("{||"+this.cFilterExp+"}"),this.cFilterExp);
                        VulcanRTFuncs.Functions.__popWorkarea();
                    }
                }
            }
            // The child count is frozen here; the navigation loops use this value, and every child
            // is prepared with no sort so children rely on their relationship indexes.
            this.nLastRec=0;rpRDDTable oChild;
            this.nChildTables=VulcanRTFuncs.Functions.ALen(this.aChildTables);
            for(uint nChild=1u;nChild<=this.nChildTables;nChild++){
                oChild=(rpRDDTable)__Usual.ToObject(this.aChildTables.__GetElement((int)nChild-1));
                oChild.PrepareData(lSample,"",false);
            }
            return true;
        }
        /// <summary>
        /// Returns true when any child reports a refresh; this table itself adds nothing here, so
        /// the result comes only from descendants.
        /// </summary>
        public virtual bool RefreshDataOnTrigger(string cSort,bool lUnique){
            bool lRefreshed=false;rpRDDTable oChild;
            for(uint nChild=1u;nChild<=this.nChildTables;nChild++){
                oChild=(rpRDDTable)__Usual.ToObject(this.aChildTables.__GetElement((int)nChild-1));
                if(oChild.RefreshDataOnTrigger("",false)){
                    lRefreshed=true;
                }
            }
            return lRefreshed;
        }
        [ClipperCallingConvention(new string[]{"oWindow","aNames"})]
        public virtual void Menu_AddTable(params __Usual[] args){
            __Usual oWindow=default(__Usual);__Usual aNames=default(__Usual);
            if(args!=null&&args.Length>0){oWindow=args[0];if(args.Length>1)aNames=args[1];}
            // The data source creates the table with this node as parent; when the calling window
            // is a section configuration dialog, the new node is also added to its tree.
            rpRDDTable oNewTable=this.oDataSource.AddTable((CalvaVex.Classmate.cWindow)__Usual.ToObject(oWindow),this.cDriver,this,(__Array)aNames);
            if(oNewTable!=null){if(VulcanRTFuncs.Functions.IsInstanceOf(__Usual.ToObject(oWindow),"RPBASESECTIONCFGDLG")){rpBaseSectionCFGDlg oCfgDlg=(rpBaseSectionCFGDlg)__Usual.ToObject(oWindow);
                    oCfgDlg.AddChild((rpBaseDataSourceItem)this,(rpBaseDataSourceItem)oNewTable,-1,false);
                }
            }
        }
        [ClipperCallingConvention(new string[]{"oWindow","aNames"})]
        public virtual void Menu_Delete(params __Usual[] args){
            __Usual oWindow=default(__Usual);__Usual aNames=default(__Usual);
            if(args!=null&&args.Length>0){oWindow=args[0];if(args.Length>1)aNames=args[1];}
            this.oDataSource.DeleteItem((CalvaVex.Classmate.cWindow)__Usual.ToObject(oWindow),this,(__Array)aNames);
        }
        [ClipperCallingConvention(new string[]{"oWindow","aNames"})]
        public virtual void Menu_SetTable(params __Usual[] args){UsualWindowContext oContext=new UsualWindowContext();
            __Usual aNames;if(args!=null&&args.Length>0){oContext.oWindow=args[0];if(args.Length>1)aNames=args[1];}
            string cDataDict="";
            string cNewDriver="";
            string cNewTable="";
            string cNewName="";
            string cAlias="";
            cDataDict=this.oDataSource.cDataDict;
            if(cDataDict==""){
                cNewDriver=this.cDriver;
                rpOpenTableDlg oOpenDlg=new rpOpenTableDlg(new __Usual[]{oContext.oWindow});
                oOpenDlg.Caption=PririZa.Functions.rpLangString(4707u);
                oOpenDlg.InitialDirectory=PririZa.Functions.DefaultDataPath();
                oOpenDlg.Filters=new __Array(new __Usual[]{(__Usual)new __Array(new __Usual[]{(__Usual)PririZa.Functions.rpLangString(4017u),(__Usual)PririZa.Functions.rpLangString(4016u)}),(__Usual)new __Array(new __Usual[]{(__Usual)PririZa.Functions.rpLangString(4053u),(__Usual)"*.*"})});
                oOpenDlg.CBValid=(__Usual)(Codeblock)new Codeblocks.OpenCastWindowTableBlock(oContext);
                oOpenDlg.Driver=cNewDriver;if(!oOpenDlg.Show(1)){
                    return ;
                }
                cNewDriver=oOpenDlg.Driver;
                cNewTable=oOpenDlg.File;
                cNewName=CalvaVex_Classmate_Function.Functions.cmParseWoExt(cNewTable);
            }else{rpDDTableSelectDlg oSelectDlg=new rpDDTableSelectDlg(new __Usual[]{oContext.oWindow});
                if(!oSelectDlg.InitParams(cDataDict,"","RDD")){
                    return ;
                }
                cNewDriver=oSelectDlg.Driver;
                cNewTable=oSelectDlg.Table;
                cNewName=oSelectDlg.TableName;
            }
            // The alias is read before the area is closed so that both the new table and the
            // fallback reopen under the same alias.
            cAlias=VulcanRTFuncs.Functions.Alias(new __Usual[]{(__Usual)this.nArea});
            int nOldArea=(int)VulcanRTFuncs.Functions.VODBGetSelect();
            VulcanRTFuncs.Functions.__pushWorkarea((__Usual)this.nArea);
            VulcanRTFuncs.Functions.VODBCloseArea();
            VulcanRTFuncs.Functions.__popWorkarea();
            VulcanRTFuncs.Functions.VODBSetSelect(this.nArea);
            // When the new table opens, the fields take its values and the default index and tag
            // are applied; otherwise the old table is reopened with an error message, and a
            // different message is shown if even that fails.
            if(PririZa.Functions.OpenRDDTable(false,cNewDriver,cNewTable,cAlias,true,true,false)!=0u){
                this.cDriver=cNewDriver;
                this.cTable=cNewTable;
                this.cOrgName=cNewName;
                this.SetDfltIndex();
                this.SetIndexTag(__Usual._NIL,__Usual._NIL);
            }else{
                if(PririZa.Functions.OpenRDDTable(false,this.cDriver,this.cTable,cAlias,true,true,false)!=0u){
                    PririZa.Functions.ErrorMsg(oContext.oWindow,VulcanRTFuncs.Functions.Proper(PririZa.Functions.rpLangString(4054u)),PririZa.Functions.rpLangString(4754u));
                    this.SetDfltIndex();
                    this.SetIndexTag(__Usual._NIL,__Usual._NIL);
                }else{PririZa.Functions.ErrorMsg(oContext.oWindow,VulcanRTFuncs.Functions.Proper(PririZa.Functions.rpLangString(4054u)),PririZa.Functions.rpLangString(4756u));
                }
            }
            // The caller's area is selected again and the table list is rebuilt, so names and
            // fields reflect the change before the dialog refreshes.
            VulcanRTFuncs.Functions.VODBSetSelect(nOldArea);
            this.oDataSource.RebuildTableList();if(VulcanRTFuncs.Functions.IsInstanceOf(__Usual.ToObject(oContext.oWindow),"RPBASESECTIONCFGDLG")){
                rpBaseSectionCFGDlg oCfgDlg=(rpBaseSectionCFGDlg)__Usual.ToObject(oContext.oWindow);
                oCfgDlg.Refresh();
            }
        }
        [ClipperCallingConvention(new string[]{"oWindow","aNames"})]
        public virtual void Menu_SetPrimaryIndex(params __Usual[] args){
            __Usual oWindow=default(__Usual);__Usual aNames;
            if(args!=null&&args.Length>0){oWindow=args[0];if(args.Length>1)aNames=args[1];}
            string cDataDict="";
            cDataDict=this.oDataSource.cDataDict;
            if(cDataDict==""){rpIndexChangeDlg oIndexDlg=new rpIndexChangeDlg(new __Usual[]{oWindow});
                if(oIndexDlg.InitParams(this)){this.cNtx=oIndexDlg.Index;this.cNtxTag=oIndexDlg.Tag;
                }
            }else{rpDDIndexSelectDlg oSelectDlg=new rpDDIndexSelectDlg(new __Usual[]{oWindow});
                if(oSelectDlg.InitParams(cDataDict,this.cOrgName)){this.cNtx=oSelectDlg.Index;this.cNtxTag=oSelectDlg.Tag;
                }
            }
            this.UseIndex(__Usual._NIL,false);
            this.SetIndexTag(__Usual._NIL,__Usual._NIL);
        }
        [ClipperCallingConvention(new string[]{"oWindow","aNames"})]
        public virtual void Menu_SetRelationship(params __Usual[] args){
            __Usual oWindow=default(__Usual);__Usual aNames;
            if(args!=null&&args.Length>0){oWindow=args[0];if(args.Length>1)aNames=args[1];}
            rpRDDRelationshipDlg oRelDlg=new rpRDDRelationshipDlg(new __Usual[]{oWindow});
            if(oRelDlg.InitParams(this.oDataSource.oSection,this.oParent,this,true)){
                this.cNtx=oRelDlg.Index;
                this.cNtxTag=oRelDlg.Tag;
                this.cRelationExp=oRelDlg.ChildRelationExpression;
                this.cParentExp=oRelDlg.ParentRelationExpression;
                this.cJoinType=oRelDlg.RelationType;
            }
            this.UseIndex(__Usual._NIL,false);this.SetIndexTag(__Usual._NIL,__Usual._NIL);
        }
        [ClipperCallingConvention(new string[]{"oWindow","aNames"})]
        public virtual void Menu_SetSeek(params __Usual[] args){
            __Usual oWindow=default(__Usual);__Usual aNames;
            if(args!=null&&args.Length>0){oWindow=args[0];if(args.Length>1)aNames=args[1];}
            rpBaseSection oSection=this.oDataSource.oSection;
            // The table list is rebuilt with this subtree excluded so that the tables and fields
            // offered to the builder omit it, then rebuilt again with it included.
            this.lRejectAddInfo2List=true;
            this.oDataSource.RebuildTableList();
            __Array aTables=oSection.Tables;
            __Array aFields=oSection.Fields;
            this.lRejectAddInfo2List=false;
            this.oDataSource.RebuildTableList();
            rpExpBuilderDlg oExpDlg=new rpExpBuilderDlg(new __Usual[]{oWindow});
            if(oExpDlg.InitParams(PririZa.Functions.rpLangString(4651u),oSection,this.cSeekExp,true,true,0,true,aTables,aFields,PririZa.Functions.GenFunctions(),oSection.Variables,(__Array)null,true)){
                this.SeekExpression=oExpDlg.Expression;
            }
        }
        [ClipperCallingConvention(new string[]{"oWindow","aNames"})]
        public virtual bool Menu_SetWhile(params __Usual[] args){
            __Usual oWindow=default(__Usual);__Usual aNames;
            if(args!=null&&args.Length>0){oWindow=args[0];if(args.Length>1)aNames=args[1];}
            rpBaseSection oSection=this.oDataSource.oSection;
            rpExpBuilderDlg oExpDlg=new rpExpBuilderDlg(new __Usual[]{oWindow});
            if(oExpDlg.InitParams(PririZa.Functions.rpLangString(4652u),oSection,this.cWhileExp,true,true,1,true,oSection.Tables,oSection.Fields,PririZa.Functions.GenFunctions(),oSection.Variables,(__Array)null,true)){
                this.WhileExpression=oExpDlg.Expression;
                return true;
            }else{
                return false;
            }
        }
        [ClipperCallingConvention(new string[]{"oWindow","aNames"})]
        public virtual void Menu_SetRDD(params __Usual[] args){
            __Usual oWindow=default(__Usual);__Usual aNames;
            if(args!=null&&args.Length>0){oWindow=args[0];if(args.Length>1)aNames=args[1];}
            rpDBDriverDlg oDriverDlg;
            string cNewDriver="";
            string cAlias="";
            oDriverDlg=new rpDBDriverDlg(new __Usual[]{oWindow});
            if(oDriverDlg.InitParams(this.cDriver,PririZa.Functions.oDataSourceList)){
                cNewDriver=oDriverDlg.Driver;
                cAlias=VulcanRTFuncs.Functions.Alias(new __Usual[]{(__Usual)this.nArea});
                int nOldArea=(int)VulcanRTFuncs.Functions.VODBGetSelect();
                VulcanRTFuncs.Functions.__pushWorkarea((__Usual)this.nArea);
                VulcanRTFuncs.Functions.VODBCloseArea();
                VulcanRTFuncs.Functions.__popWorkarea();
                VulcanRTFuncs.Functions.VODBSetSelect(this.nArea);
                if(PririZa.Functions.OpenRDDTable(false,cNewDriver,this.cTable,cAlias,true,true,false)!=0u){
                    this.cDriver=cNewDriver;
                }else{
                    if(PririZa.Functions.OpenRDDTable(false,this.cDriver,this.cTable,cAlias,true,true,false)!=0u){
                        PririZa.Functions.ErrorMsg(oWindow,VulcanRTFuncs.Functions.Proper(PririZa.Functions.rpLangString(4054u)),PririZa.Functions.rpLangString(4754u));
                    }else{
                        PririZa.Functions.ErrorMsg(oWindow,VulcanRTFuncs.Functions.Proper(PririZa.Functions.rpLangString(4054u)),PririZa.Functions.rpLangString(4756u));
                    }
                }
                // The default index and tag are reapplied whichever driver ended up in use.
                this.SetDfltIndex();
                this.SetIndexTag(__Usual._NIL,__Usual._NIL);
                VulcanRTFuncs.Functions.VODBSetSelect(nOldArea);
            }
        }
        /// <summary>
        /// Builds the context menu; each entry holds a caption, this object, the method symbol to
        /// call and a flag, and NIL entries sit between groups. Root tables get index, seek and
        /// while entries, whose flag is true when that setting is non-empty, while child tables get
        /// a relationship entry instead.
        /// </summary>
        public override __Array MenuOptions {
            get {
                __Array aOptions=__Array.__ArrayNew(0);
                VulcanRTFuncs.Functions.AAdd(aOptions,(__Usual)new __Array(new __Usual[]{(__Usual)PririZa.Functions.rpLangString(4773u),new __Usual((object)this),(__Usual)new __Symbol("MENU_ADDTABLE"),(__Usual)false}));
                VulcanRTFuncs.Functions.AAdd(aOptions,__Usual._NIL);if(this.oParent==null){
                    VulcanRTFuncs.Functions.AAdd(aOptions,(__Usual)new __Array(new __Usual[]{(__Usual)PririZa.Functions.rpLangString(4775u),new __Usual((object)this),(__Usual)new __Symbol("MENU_SETPRIMARYINDEX"),(__Usual)(!VulcanRTFuncs.Functions.Empty((__Usual)this.cNtx))}));
                    VulcanRTFuncs.Functions.AAdd(aOptions,(__Usual)new __Array(new __Usual[]{(__Usual)PririZa.Functions.rpLangString(4778u),new __Usual((object)this),(__Usual)new __Symbol("MENU_SETSEEK"),(__Usual)(!VulcanRTFuncs.Functions.Empty((__Usual)this.cSeekExp))}));
                    VulcanRTFuncs.Functions.AAdd(aOptions,(__Usual)new __Array(new __Usual[]{(__Usual)PririZa.Functions.rpLangString(4779u),new __Usual((object)this),(__Usual)new __Symbol("MENU_SETWHILE"),(__Usual)(!VulcanRTFuncs.Functions.Empty((__Usual)this.cWhileExp))}));
                }else{
                    VulcanRTFuncs.Functions.AAdd(aOptions,(__Usual)new __Array(new __Usual[]{(__Usual)PririZa.Functions.rpLangString(4776u),new __Usual((object)this),(__Usual)new __Symbol("MENU_SETRELATIONSHIP"),(__Usual)false}));
                }
                // The driver entry appears only when the data source has no data dictionary.
                if(this.oDataSource.cDataDict==""){
                    VulcanRTFuncs.Functions.AAdd(aOptions,(__Usual)new __Array(new __Usual[]{(__Usual)PririZa.Functions.rpLangString(4777u),new __Usual((object)this),(__Usual)new __Symbol("MENU_SETRDD"),(__Usual)false}));
                }
                VulcanRTFuncs.Functions.AAdd(aOptions,(__Usual)new __Array(new __Usual[]{(__Usual)PririZa.Functions.rpLangString(5072u),new __Usual((object)this),(__Usual)new __Symbol("MENU_SETTABLE"),(__Usual)false}));
                VulcanRTFuncs.Functions.AAdd(aOptions,__Usual._NIL);
                VulcanRTFuncs.Functions.AAdd(aOptions,(__Usual)new __Array(new __Usual[]{(__Usual)PririZa.Functions.rpLangString(4774u),new __Usual((object)this),(__Usual)new __Symbol("MENU_DELETE"),(__Usual)false}));return aOptions;
            }
        }
        /// <summary>
        /// An empty sort means no temporary index: the binary flag is cleared and the stored tag is
        /// focused again. Otherwise a temporary file with the area's bag extension is created, the
        /// sort index is built in it, and lBinCollation records the builder's result.
        /// </summary>
        public virtual bool CreateSortNTX(string cSort,bool lUnique){PririZa.Functions.SetReportProState(4115u);
            if(VulcanRTFuncs.Functions.Empty((__Usual)cSort)){this.cTempNtx="";
                this.lBinCollation=false;this.SetIndexTag(__Usual._NIL,__Usual._NIL);
            }else{
                VulcanRTFuncs.Functions.__pushWorkarea((__Usual)this.nArea);
                __Usual uBagExt=VulcanRTFuncs.Functions.DBOrderInfo(new __Usual[]{(__Usual)8});
                VulcanRTFuncs.Functions.__popWorkarea();
                this.cTempNtx=PririZa.Functions.TempFile((string)uBagExt);
                this.lBinCollation=PririZa.Functions.rpCreateBinaryIndex(this.nArea,this.cTempNtx,cSort,lUnique);
            }
            return true;
        }
        /// <summary>
        /// Moves this table and every child back to the record saved in nLastRec; neither the
        /// relationship nor EOF is checked here.
        /// </summary>
        public virtual bool SkipPrior(){
            bool lOldDict=false,lOldAnsi=false;
            if(this.lBinCollation){
                lOldDict=VulcanRTFuncs.Functions._SetDict(false);
                lOldAnsi=VulcanRTFuncs.Functions.SetAnsi(false);
            }
            VulcanRTFuncs.Functions.__pushWorkarea((__Usual)this.nArea);
            VulcanRTFuncs.Functions.VODBGoTo((__Usual)this.nLastRec);
            VulcanRTFuncs.Functions.__popWorkarea();
            if(this.lBinCollation){
                VulcanRTFuncs.Functions._SetDict(lOldDict);
                VulcanRTFuncs.Functions.SetAnsi(lOldAnsi);
            }
            uint nCount=VulcanRTFuncs.Functions.ALen(this.aChildTables);
            for(uint nChild=1u;nChild<=nCount;nChild++){
                rpRDDTable oChild=(rpRDDTable)__Usual.ToObject(this.aChildTables.__GetElement((int)nChild-1));
                oChild.SkipPrior();
            }
            return true;
        }
        /// <summary>
        /// Adds this table, then each descendant in pre-order, to aList; an excluded table adds
        /// nothing for itself or its subtree but still returns true.
        /// </summary>
        public virtual bool AllAddTables2List(__Array aList){bool lResult;
            if(this.lRejectAddInfo2List){lResult=true;
            }else{
                VulcanRTFuncs.Functions.AAdd(aList,new __Usual((object)this));uint nCount=VulcanRTFuncs.Functions.ALen(this.aChildTables);
                for(uint nChild=1u;nChild<=nCount;nChild++){rpRDDTable oChild=(rpRDDTable)__Usual.ToObject(this.aChildTables.__GetElement((int)nChild-1));
                    oChild.AllAddTables2List(aList);
                }
                lResult=true;}
            return lResult;
        }
        /// <summary>
        /// Adds this table's fields, then each descendant's, in pre-order; exclusion works as in
        /// AllAddTables2List.
        /// </summary>
        public virtual bool AllAddFields2List(__Array aList){
            if(this.lRejectAddInfo2List){return true;
            }else{this.AddFields2List(aList);uint nCount=VulcanRTFuncs.Functions.ALen(this.aChildTables);
                for(uint nChild=1u;nChild<=nCount;nChild++){rpRDDTable oChild=(rpRDDTable)__Usual.ToObject(this.aChildTables.__GetElement((int)nChild-1));
                    oChild.AllAddFields2List(aList);
                }
                return true;}
        }
        public virtual rpRDDTable ResultSetTable {
            get {
                return this;
            }
        }
        public virtual bool ExportCfg(rpFileIO oFileIO){string cData="";
            cData="rpRDDTable";
            oFileIO.Write(VulcanRTFuncs.Functions.Str(new __Usual[]{(__Usual)(uint)cData.Length,(__Usual)5,(__Usual)0}));
            oFileIO.Write(cData);
            cData=this.cDriver+"\u0001";
            cData+=this.cTable+"\u0001";
            cData+=this.cAbsName+"\u0001";
            cData+=this.cOrgName+"\u0001";
            cData+=this.cNtx+"\u0001";
            cData+=this.cNtxTag+"\u0001";
            // The start record is written as a fixed-width text number.
            cData+=VulcanRTFuncs.Functions.Str(new __Usual[]{(__Usual)this.nStartRec,(__Usual)10,(__Usual)0})+"\u0001";
            cData+=this.cSeekExp+"\u0001";
            cData+=this.cWhileExp+"\u0001";
            cData+=this.cFilterExp+"\u0001";
            cData+=this.cRelationExp+"\u0001";
            cData+=this.cParentExp+"\u0001";
            cData+=this.cJoinType+"\u0001";
            oFileIO.Write("02");
            oFileIO.Write(VulcanRTFuncs.Functions.Str(new __Usual[]{(__Usual)VulcanRTFuncs.Functions.Len(cData),(__Usual)10,(__Usual)0}));
            oFileIO.Write(cData);rpRDDTable oChild;
            uint nCount=VulcanRTFuncs.Functions.ALen(this.aChildTables);
            oFileIO.Write(VulcanRTFuncs.Functions.Str(new __Usual[]{(__Usual)nCount,(__Usual)5,(__Usual)0}));
            for(uint nChild=1u;nChild<=nCount;nChild++){
                oChild=(rpRDDTable)__Usual.ToObject(this.aChildTables.__GetElement((int)nChild-1));
                oChild.ExportCfg(oFileIO);
            }
            return true;
        }
        /// <summary>
        /// Reads the settings from attributes, using "" (or 0 for StartRec) when one is missing.
        /// Only the expression text is restored; the blocks are compiled later by the setters or
        /// InitExpressions.
        /// </summary>
        public virtual bool ImportCfgFromXml(XElement oXml){bool lResult;
            List<XElement> aElements;
            XElement oElement;
            int nElements;int nElement;
            string cClassName="";
            this.cDriver=oXml.Attribute((XName)"Driver")==null?"":oXml.Attribute((XName)"Driver").Value;
            this.cTable=oXml.Attribute((XName)"Table")==null?"":oXml.Attribute((XName)"Table").Value;
            this.cAbsName=oXml.Attribute((XName)"AbsName")==null?"":oXml.Attribute((XName)"AbsName").Value;
            this.cOrgName=oXml.Attribute((XName)"OrgName")==null?"":oXml.Attribute((XName)"OrgName").Value;
            this.cNtx=oXml.Attribute((XName)"Ntx")==null?"":oXml.Attribute((XName)"Ntx").Value;
            this.cNtxTag=oXml.Attribute((XName)"NtxTag")==null?"":oXml.Attribute((XName)"NtxTag").Value;
            this.nStartRec=(int)VulcanRTFuncs.Functions.Val(oXml.Attribute((XName)"StartRec")==null?"0":oXml.Attribute((XName)"StartRec").Value);
            this.cSeekExp=oXml.Attribute((XName)"SeekExp")==null?"":oXml.Attribute((XName)"SeekExp").Value;
            this.cWhileExp=oXml.Attribute((XName)"WhileExp")==null?"":oXml.Attribute((XName)"WhileExp").Value;
            this.cFilterExp=oXml.Attribute((XName)"FilterExp")==null?"":oXml.Attribute((XName)"FilterExp").Value;
            this.cRelationExp=oXml.Attribute((XName)"RelationExp")==null?"":oXml.Attribute((XName)"RelationExp").Value;
            this.cParentExp=oXml.Attribute((XName)"ParentExp")==null?"":oXml.Attribute((XName)"ParentExp").Value;
            this.cJoinType=oXml.Attribute((XName)"JoinType")==null?"":oXml.Attribute((XName)"JoinType").Value;
            aElements=new List<XElement>();
            // Each nested Table element becomes a child of the class named in its ClassName
            // attribute. The class's library is loaded first, then the instance is created in this
            // namespace with this table as parent. Children are appended after any existing ones.
            aElements.AddRange(oXml.Elements((XName)"Table"));
            nElements=aElements.Count;
            for(nElement=1;nElement<=nElements;nElement++){oElement=aElements[nElement-1];
                cClassName=oElement.Attribute((XName)"ClassName").Value;
                PririZa.Functions.LoadDataSourceClassDLL(cClassName);
                rpRDDTable oChild;
                try{oChild=(rpRDDTable)VulcanRTFuncs.Functions.CreateInstance(new __Usual[]{(__Usual)VulcanRTFuncs.Functions.String2Symbol("CalvaVex.ReportPro3."+cClassName),new __Usual((object)this.oDataSource),(__Usual)"",(__Usual)"",new __Usual((object)this)});
                }catch{Error oError=new Error();
                    oError.Description=PririZa.Functions.rpLangString(4035u)+cClassName;
                    throw oError;
                }
                oChild.ImportCfgFromXml(oElement);
                VulcanRTFuncs.Functions.AAdd(this.aChildTables,new __Usual((object)oChild));
            }
            lResult=true;
            return lResult;
        }
        /// <summary>
        /// Writes the same settings as ImportCfgFromXml reads, under the same attribute names, with
        /// each child nested as its own Table element, so import and export round-trip.
        /// </summary>
        public virtual XElement ExportCfg2Xml(){XElement oXml=new XElement((XName)"Table");
            oXml.Add((object)new XAttribute((XName)"ClassName",(object)"rpRDDTable"));
            oXml.Add((object)new XAttribute((XName)"Driver",(object)this.cDriver));
            oXml.Add((object)new XAttribute((XName)"Table",(object)this.cTable));
            oXml.Add((object)new XAttribute((XName)"AbsName",(object)this.cAbsName));
            oXml.Add((object)new XAttribute((XName)"OrgName",(object)this.cOrgName));
            oXml.Add((object)new XAttribute((XName)"Ntx",(object)this.cNtx));
            oXml.Add((object)new XAttribute((XName)"NtxTag",(object)this.cNtxTag));
            oXml.Add((object) new XAttribute((XName)"StartRec",this.nStartRec.ToString()));
            oXml.Add((object)new XAttribute((XName)"SeekExp",(object)this.cSeekExp));oXml.Add((object)new XAttribute((XName)"WhileExp",(object)this.cWhileExp));oXml.Add((object)new XAttribute((XName)"FilterExp",(object)this.cFilterExp));oXml.Add((object)new XAttribute((XName)"RelationExp",(object)this.cRelationExp));oXml.Add((object)new XAttribute((XName)"ParentExp",(object)this.cParentExp));oXml.Add((object)new XAttribute((XName)"JoinType",(object)this.cJoinType));
            rpRDDTable oChild;
            uint nCount=VulcanRTFuncs.Functions.ALen(this.aChildTables);
            for(uint nChild=1u;nChild<=nCount;nChild++){
                oChild=(rpRDDTable)__Usual.ToObject(this.aChildTables.__GetElement((int)nChild-1));
                oXml.Add((object)oChild.ExportCfg2Xml());
            }
            return oXml;
        }
        /// <summary>
        /// Positions at the first row with this priority: a start record if set, else a soft seek
        /// with the seek block when one exists and order 1 has a key, else the top. Children are
        /// then seeked to match, and the result is !EOF, so a failing while block also gives false.
        /// </summary>
        public virtual bool GoTop(){bool lOldDict=false,lOldAnsi=false;
            if(this.lBinCollation){lOldDict=VulcanRTFuncs.Functions._SetDict(false);
                lOldAnsi=VulcanRTFuncs.Functions.SetAnsi(false);
            }
            if(this.nStartRec>0){VulcanRTFuncs.Functions.__pushWorkarea((__Usual)this.nArea);VulcanRTFuncs.Functions.VODBGoTo((__Usual)this.nStartRec);
                VulcanRTFuncs.Functions.__popWorkarea();
            }else{
                bool lSeek;
                if(this.bSeekBlk!=__Usual._NIL){VulcanRTFuncs.Functions.__pushWorkarea((__Usual)this.nArea);
                    __Usual uIndexKey=VulcanRTFuncs.Functions.IndexKey(new __Usual[]{(__Usual)1});
                    VulcanRTFuncs.Functions.__popWorkarea();
                    lSeek=!VulcanRTFuncs.Functions.Empty(uIndexKey);
                }else lSeek=false;
                if(lSeek){VulcanRTFuncs.Functions.__pushWorkarea((__Usual)this.nArea);VulcanRTFuncs.Functions.VODBSeek(PririZa.Functions.ExecuteCodeBlock(this.bSeekBlk),true);
                    VulcanRTFuncs.Functions.__popWorkarea();
                }else{
                    VulcanRTFuncs.Functions.__pushWorkarea((__Usual)this.nArea);VulcanRTFuncs.Functions.VODBGoTop();
                    VulcanRTFuncs.Functions.__popWorkarea();
                }
            }
            if(this.lBinCollation){VulcanRTFuncs.Functions._SetDict(lOldDict);
                VulcanRTFuncs.Functions.SetAnsi(lOldAnsi);
            }
            this.UpdateChildPos();
            return !this.EOF;
        }
        /// <summary>
        /// Moves only this table's area; children are not repositioned, and the result is the work
        /// area's own success flag.
        /// </summary>
        public virtual bool GoTo(int nRecNo){bool lOldDict=false,lOldAnsi=false;
            if(this.lBinCollation){lOldDict=VulcanRTFuncs.Functions._SetDict(false);
                lOldAnsi=VulcanRTFuncs.Functions.SetAnsi(false);
            }
            VulcanRTFuncs.Functions.__pushWorkarea((__Usual)this.nArea);
            bool lResult=VulcanRTFuncs.Functions.VODBGoTo((__Usual)nRecNo);
            VulcanRTFuncs.Functions.__popWorkarea();
            if(this.lBinCollation){VulcanRTFuncs.Functions._SetDict(lOldDict);
                VulcanRTFuncs.Functions.SetAnsi(lOldAnsi);
            }
            return lResult;
        }
        /// <summary>
        /// Goes to the bottom and skips one past it, leaving the area at end of file; every
        /// descendant is moved the same way, so the whole subtree reads as exhausted.
        /// </summary>
        public virtual bool GotoGhostRecord(){bool lOldDict=false,lOldAnsi=false;
            if(this.lBinCollation){lOldDict=VulcanRTFuncs.Functions._SetDict(false);
                lOldAnsi=VulcanRTFuncs.Functions.SetAnsi(false);
            }
            VulcanRTFuncs.Functions.__pushWorkarea((__Usual)this.nArea);VulcanRTFuncs.Functions.VODBGoBottom();VulcanRTFuncs.Functions.__popWorkarea();
            VulcanRTFuncs.Functions.__pushWorkarea((__Usual)this.nArea);VulcanRTFuncs.Functions.VODBSkip(1);VulcanRTFuncs.Functions.__popWorkarea();
            if(this.lBinCollation){VulcanRTFuncs.Functions._SetDict(lOldDict);
                VulcanRTFuncs.Functions.SetAnsi(lOldAnsi);
            }
            uint nCount=VulcanRTFuncs.Functions.ALen(this.aChildTables);
            for(uint nChild=1u;nChild<=nCount;nChild++){rpRDDTable oChild=(rpRDDTable)__Usual.ToObject(this.aChildTables.__GetElement((int)nChild-1));
                oChild.GotoGhostRecord();
            }
            return true;
        }
        /// <summary>
        /// Seeks in this table's area, then repositions the children against the new row; returns
        /// false when EOF reports the end, which includes a failing while block.
        /// </summary>
        public virtual bool Seek(__Usual xSeek,bool lSoftSeek){bool lOldDict=false,lOldAnsi=false;
            if(this.lBinCollation){lOldDict=VulcanRTFuncs.Functions._SetDict(false);
                lOldAnsi=VulcanRTFuncs.Functions.SetAnsi(false);
            }
            VulcanRTFuncs.Functions.__pushWorkarea((__Usual)this.nArea);
            VulcanRTFuncs.Functions.VODBSeek(xSeek,lSoftSeek);
            VulcanRTFuncs.Functions.__popWorkarea();
            if(this.lBinCollation){VulcanRTFuncs.Functions._SetDict(lOldDict);
                VulcanRTFuncs.Functions.SetAnsi(lOldAnsi);
            }
            this.UpdateChildPos();return !this.EOF;
        }
        /// <summary>
        /// Compiles the seek, while and relationship blocks against the given field and variable
        /// tables. Each failure shows an error dialog and the work goes on. The method recurses
        /// into every child and always returns true.
        /// </summary>
        public virtual bool InitExpressions(rpBaseSection oSection,__Array aFlds,uint nFlds,__Array aVars,uint nVars){
            Error oError;
            string cSeekKey="";
            string cRelEval="";
            // A failed seek compile assigns NIL to bSeekBlk, so GoTop falls back to going to the
            // top.
            if(!VulcanRTFuncs.Functions.Empty((__Usual)this.cSeekExp) && (this.bSeekBlk=oSection.ExpBlk(aFlds,nFlds,aVars,nVars,this.cSeekExp))==__Usual._NIL){
                oError=new Error();
                oError.Description=PririZa.Functions.rpLangString(4029u)+this.cSeekExp;
                PririZa.Functions.ShowErrorDlg(oError,true);
            }
            if(VulcanRTFuncs.Functions.Empty((__Usual)this.cWhileExp)){
                this.bWhileBlk=(__Usual)(Codeblock)new Codeblocks.TrueConditionBlock();
            }else{
                // The while block is run once here, against the current record, and is rejected
                // unless its result has the expected usual type; a rejected block is replaced with
                // a fallback block.
                if((this.bWhileBlk=oSection.ExpBlk(aFlds,nFlds,aVars,nVars,this.cWhileExp))==__Usual._NIL || VulcanRTFuncs.Functions.UsualType(PririZa.Functions.ExecuteCodeBlock(this.bWhileBlk))!=8u){
                    this.bWhileBlk=(__Usual)(Codeblock)new Codeblocks.TrueValueBlock();
                    oError=new Error();
                    oError.Description=PririZa.Functions.rpLangString(4030u)+this.cWhileExp;
                    PririZa.Functions.ShowErrorDlg(oError,true);
                }
            }
            if(this.oParent!=null){
                // For example, a parent expression P and child expression C give the seek key
                // "(P)" and the test "(C) = (P)"; the parentheses keep any operators inside each
                // side from mixing.
                cSeekKey="("+this.cParentExp+")";
                cRelEval="("+this.cRelationExp+") = ("+this.cParentExp+")";
                // If either block fails, both get fallback blocks, including when the seek key
                // fails and the relationship test was never compiled because of short-circuit
                // evaluation.
                if((this.bSeek=oSection.ExpBlk(aFlds,nFlds,aVars,nVars,cSeekKey))==__Usual._NIL || (this.bRelEval=oSection.ExpBlk(aFlds,nFlds,aVars,nVars,cRelEval))==__Usual._NIL){
                    this.bSeek=(__Usual)(Codeblock)new Codeblocks.NilResultBlock();
                    this.bRelEval=(__Usual)(Codeblock)new Codeblocks.TrueFlagBlock();
                    oError=new Error();
                    oError.Description=PririZa.Functions.rpLangString(4031u)+this.oParent.cAbsName+" "+PririZa.Functions.rpLangString(4001u)+" "+this.cAbsName;
                    PririZa.Functions.ShowErrorDlg(oError,true);
                }
            }
            uint nCount=VulcanRTFuncs.Functions.ALen(this.aChildTables);
            for(uint nChild=1u;nChild<=nCount;nChild++){
                rpRDDTable oChild=(rpRDDTable)__Usual.ToObject(this.aChildTables.__GetElement((int)nChild-1));
                oChild.InitExpressions(oSection,aFlds,nFlds,aVars,nVars);
            }
            return true;
        }
        /// <summary>
        /// Picks the structural index that matches the driver. "CDX" or "MDX" appearing in the
        /// driver name selects that extension; any other driver clears the index and tag. The
        /// caller's selected area is restored, and the result is always true.
        /// </summary>
        public virtual bool SetDfltIndex(){
            bool lResult;string cExt="";
            string cIndexFile="";
            lResult=true;
            cExt="";
            if(VulcanRTFuncs.Functions.InStr("CDX",this.cDriver))cExt="CDX";
            else if(VulcanRTFuncs.Functions.InStr("MDX",this.cDriver))cExt="MDX";
            if(VulcanRTFuncs.Functions.Empty((__Usual)cExt)){this.cNtx="";
                this.cNtxTag="";
            }else{int nOldArea;
                nOldArea=(int)VulcanRTFuncs.Functions.VODBGetSelect();
                VulcanRTFuncs.Functions.VODBSetSelect(this.nArea);
                cIndexFile=CalvaVex_Classmate_Function.Functions.cmParseAllWoExt(this.cTable)+"."+cExt;
                // The index is adopted only if a file named after the table with that extension
                // exists and the area's first order has a name; if the stored tag cannot be
                // applied, order 1 is focused and its name is stored Proper-cased.
                if(VulcanRTFuncs.Functions.File(cIndexFile)&& !VulcanRTFuncs.Functions.Empty((__Usual)VulcanRTFuncs.Functions.OrdName(new __Usual[]{(__Usual)1}))){this.cNtx=cIndexFile;
                    if(!this.SetIndexTag(__Usual._NIL,__Usual._NIL)){VulcanRTFuncs.Functions.OrdSetFocus(new __Usual[]{(__Usual)1});
                        this.cNtxTag=VulcanRTFuncs.Functions.Proper(VulcanRTFuncs.Functions.OrdName(new __Usual[]{(__Usual)1}));
                    }
                lResult=true;
                }else{
                    this.cNtx="";
                    this.cNtxTag="";
                }
                VulcanRTFuncs.Functions.VODBSetSelect(nOldArea);
            }
            return lResult;
        }
        /// <summary>
        /// Advances one row, letting children move first. When marking, the current record is
        /// stored in nLastRec. If a child still has rows for this parent, the parent stays put and
        /// true is returned. Otherwise this area skips and the result is checked against EOF and
        /// the relationship.
        /// </summary>
        public virtual bool SkipNext(bool lMarkLast){bool lOldDict=false,lOldAnsi=false;
            if(this.lBinCollation){lOldDict=VulcanRTFuncs.Functions._SetDict(false);
                lOldAnsi=VulcanRTFuncs.Functions.SetAnsi(false);
            }
            if(lMarkLast){
                VulcanRTFuncs.Functions.__pushWorkarea((__Usual)this.nArea);
                __Usual uRecNo=VulcanRTFuncs.Functions.VODBRecno();
                VulcanRTFuncs.Functions.__popWorkarea();
                this.nLastRec=(int)uRecNo;
            }
            if(this.nChildTables!=0u){
                // The caller's dictionary and ANSI settings are put back before the children run,
                // because each child switches them according to its own binary flag; they are
                // switched off again only if this table has to skip.
                if(this.lBinCollation){VulcanRTFuncs.Functions._SetDict(lOldDict);
                    VulcanRTFuncs.Functions.SetAnsi(lOldAnsi);
                }
                if(this.SkipChildren(lMarkLast)){return true;
                }
                if(this.lBinCollation){VulcanRTFuncs.Functions._SetDict(false);
                    VulcanRTFuncs.Functions.SetAnsi(false);
                }
            }
            VulcanRTFuncs.Functions.__pushWorkarea((__Usual)this.nArea);
            VulcanRTFuncs.Functions.VODBSkip(1);VulcanRTFuncs.Functions.__popWorkarea();
            if(this.lBinCollation){VulcanRTFuncs.Functions._SetDict(lOldDict);
                VulcanRTFuncs.Functions.SetAnsi(lOldAnsi);
            }
            if(this.EOF){return false;
            }else{
                if(this.oParent!=null && !PririZa.Functions.ExecuteCodeBlock(this.bRelEval)){
                    this.GotoGhostRecord();return false;
                }else{
                    if(this.nChildTables!=0u){
                        this.UpdateChildPos();
                    }
                    return true;
                }
            }
        }
        /// <summary>
        /// Seeks each child with the value of its bSeek block, evaluated on the parent's current
        /// row; each child's Seek in turn repositions its own children.
        /// </summary>
        public virtual bool UpdateChildPos(){
            for(uint nChild=1u;nChild<=this.nChildTables;nChild++){rpRDDTable oChild=(rpRDDTable)__Usual.ToObject(this.aChildTables.__GetElement((int)nChild-1));
                oChild.Seek(PririZa.Functions.ExecuteCodeBlock(oChild.bSeek),false);
            }
            return true;
        }
        /// <summary>
        /// Asks each joined ("0") child to advance, stopping at the first one that succeeds. Other
        /// join types do not move; when marking, they make this table save its own and all
        /// descendants' positions.
        /// </summary>
        public virtual bool SkipChildren(bool lMarkLast){
            for(uint nChild=1u;nChild<=this.nChildTables;nChild++){rpRDDTable oChild=(rpRDDTable)__Usual.ToObject(this.aChildTables.__GetElement((int)nChild-1));
                if(oChild.cJoinType=="0"){
                    if(oChild.SkipNext(lMarkLast)){return true;
                    }
                }else{
                    if(lMarkLast){this.SaveRecordPos();
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// Closes the temporary bag in the table's area, deletes its file and clears both the path
        /// and the binary flag; the caller's selection is restored, and with no temporary index
        /// nothing happens.
        /// </summary>
        public virtual bool DeleteTempNtx(){
            if(!VulcanRTFuncs.Functions.Empty((__Usual)this.cTempNtx)){
                int nOldArea;
                nOldArea=(int)VulcanRTFuncs.Functions.VODBGetSelect();
                VulcanRTFuncs.Functions.VODBSetSelect(this.nArea);
                VulcanRTFuncs.Functions.DBClearIndex(new __Usual[]{__Usual._NIL,(__Usual)this.cTempNtx});
                CalvaVex_Classmate_Function.Functions.cmDeleteFile(this.cTempNtx);
                this.cTempNtx="";
                this.lBinCollation=false;
                VulcanRTFuncs.Functions.VODBSetSelect(nOldArea);
            }
            return true;
        }
        /// <summary>
        /// Stores the current record of this table and each descendant in nLastRec, for SkipPrior
        /// to return to.
        /// </summary>
        public virtual bool SaveRecordPos(){bool lOldDict=false,lOldAnsi=false;
            if(this.lBinCollation){lOldDict=VulcanRTFuncs.Functions._SetDict(false);
                lOldAnsi=VulcanRTFuncs.Functions.SetAnsi(false);
            }
            VulcanRTFuncs.Functions.__pushWorkarea((__Usual)this.nArea);
            __Usual uRecNo=VulcanRTFuncs.Functions.VODBRecno();
            VulcanRTFuncs.Functions.__popWorkarea();
            this.nLastRec=(int)uRecNo;
            if(this.lBinCollation){VulcanRTFuncs.Functions._SetDict(lOldDict);
                VulcanRTFuncs.Functions.SetAnsi(lOldAnsi);
            }
            uint nCount=VulcanRTFuncs.Functions.ALen(this.aChildTables);
            for(uint nChild=1u;nChild<=nCount;nChild++){rpRDDTable oChild=(rpRDDTable)__Usual.ToObject(this.aChildTables.__GetElement((int)nChild-1));
                oChild.SaveRecordPos();
            }
            return true;
        }
        /// <summary>
        /// Releases this table: it unregisters the handle, drops the temporary index and either
        /// restores the saved environment or closes the area. The display name is then removed from
        /// aNames, and with lCloseChildren the whole subtree is closed too. References and blocks
        /// are cleared afterwards, so Connected is false and the object must not be used for
        /// navigation again.
        /// </summary>
        public virtual bool Close(__Array aNames,bool lCloseChildren){PririZa.Functions.UnRegisterObject(this.nID);
            this.DeleteTempNtx();
            if(this.lEnvSaved){this.RestTableEnv();
            }else{
                if(this.nArea!=0){VulcanRTFuncs.Functions.__pushWorkarea((__Usual)this.nArea);VulcanRTFuncs.Functions.VODBCloseArea();
                    VulcanRTFuncs.Functions.__popWorkarea();
                }
            }
            PririZa.Functions.DeleteEntityName(aNames,this.cAbsName);
            if(lCloseChildren){rpRDDTable oChild;
                uint nCount=VulcanRTFuncs.Functions.ALen(this.aChildTables);for(uint nChild=1u;nChild<=nCount;nChild++){
                    oChild=(rpRDDTable)__Usual.ToObject(this.aChildTables.__GetElement((int)nChild-1));
                    oChild.Close(aNames,true);
                }
            }
            this.nArea=0;
            this.oDataSource=null;
            this.oParent=null;
            this.bSeekBlk=__Usual._NIL;
            this.bWhileBlk=__Usual._NIL;
            this.bSeek=__Usual._NIL;
            this.bRelEval=__Usual._NIL;
            VulcanRTFuncs.Functions.ASize(this.aChildTables,0u);
            VulcanRTFuncs.Functions.ASize(this.aRel,0u);
            return true;
        }
        /// <summary>
        /// Closes the table and its subtree without a names list, then deletes the table file and
        /// the index file when their names are non-empty.
        /// </summary>
        public virtual bool DeleteTable(){
            this.Close((__Array)null,true);
            if(!VulcanRTFuncs.Functions.Empty((__Usual)this.cTable))CalvaVex_Classmate_Function.Functions.cmDeleteFile(this.cTable);
            if(!VulcanRTFuncs.Functions.Empty((__Usual)this.cNtx))CalvaVex_Classmate_Function.Functions.cmDeleteFile(this.cNtx);
            return true;
        }
        /// <summary>
        /// Evaluates the while block first and reports the end when it fails; only otherwise is the
        /// work area's own end flag read, with the binary settings applied around that read.
        /// </summary>
        public virtual bool EOF {
            get {bool lOldDict=false,lOldAnsi=false;
                if(!PririZa.Functions.ExecuteCodeBlock(this.bWhileBlk)){return true;
                }
                if(this.lBinCollation){lOldDict=VulcanRTFuncs.Functions._SetDict(false);
                    lOldAnsi=VulcanRTFuncs.Functions.SetAnsi(false);
                }
                VulcanRTFuncs.Functions.__pushWorkarea((__Usual)this.nArea);
                bool lEof=VulcanRTFuncs.Functions.VODBEof();VulcanRTFuncs.Functions.__popWorkarea();
                if(this.lBinCollation){VulcanRTFuncs.Functions._SetDict(lOldDict);
                    VulcanRTFuncs.Functions.SetAnsi(lOldAnsi);
                }
                return lEof;
            }
        }
        /// <summary>
        /// Opens the given or stored driver and file, shared and read-only as requested, and takes
        /// the returned area number. nArea is overwritten even on failure, while the driver and
        /// table names change only on success.
        /// </summary>
        public virtual bool Use(__Usual cRDD,__Usual cFile,bool lShared,bool lReadOnly,bool lNoMsg){
            VulcanRTFuncs.Functions.Default(ref cRDD,(__Usual)this.cDriver);
            VulcanRTFuncs.Functions.Default(ref cFile,(__Usual)this.cTable);
            uint nNewArea=PririZa.Functions.OpenRDDTable(true,(string)cRDD,(string)cFile,"",lShared,lReadOnly,!lNoMsg);
            this.nArea=(int)nNewArea;
            if((int)nNewArea>0){
                this.cDriver=(string)cRDD;
                this.cTable=(string)cFile;
            }
            return this.nArea>0;
        }
        /// <summary>
        /// Opens an index in the table's area, defaulting to the stored name. An empty name clears
        /// the order list and falls back to the default index. Errors are trapped and reported
        /// unless lNoMsg is set, and the method then returns false.
        /// </summary>
        public virtual bool UseIndex(__Usual cNtx,bool lNoMsg){
            VulcanRTFuncs.Functions.Default(ref cNtx,(__Usual)this.cNtx);
            bool lOk=true;
            uint nOldArea=0u;
            VulcanRTFuncs.Functions.VODBSelect((uint)(ushort)this.nArea,ref nOldArea);
            PririZa.Functions.IncErrorTrapCount();
            __Usual uOpenIndex=default(__Usual);
            try{
                if(VulcanRTFuncs.Functions.Empty(cNtx)){
                    VulcanRTFuncs.Functions.OrdListClear(new __Usual[0]);
                    this.SetDfltIndex();
                }else{
                    bool lSetIndex;
                    // The index is opened only when the order-info query fails, returns an empty
                    // value, or returns a name that differs from cNtx after upper-casing and
                    // trimming, so an index that is already open is not opened twice.
                    if(VulcanRTFuncs.Functions.VODBOrderInfo(20u,"",(__Usual)0,ref uOpenIndex)){
                        if(!VulcanRTFuncs.Functions.Empty(uOpenIndex)){
                            lSetIndex=CalvaVex_Classmate_Function.Functions.UpperTrim((string)uOpenIndex)!=CalvaVex_Classmate_Function.Functions.UpperTrim((string)cNtx);
                        }else{
                            lSetIndex=true;
                        }
                    }else{
                        lSetIndex=true;
                    }
                    if(lSetIndex){
                        VulcanRTFuncs.Functions.DBSetIndex(new __Usual[]{cNtx});
                    }
                    this.cNtx=(string)cNtx;
                }
            }catch{
                if(!lNoMsg){
                    PririZa.Functions.ErrorMsg(new __Usual((object)null),PririZa.Functions.rpLangString(4058u),(string)((__Usual)PririZa.Functions.rpLangString(4054u)+cNtx));
                }
                lOk=false;
            }
            PririZa.Functions.DecErrorTrapCount();
            // VODBSelect stored the previous area in nOldArea, and this call selects it again.
            VulcanRTFuncs.Functions.VODBSelect(nOldArea,ref nOldArea);
            return lOk;
        }
        /// <summary>
        /// Undoes temporary changes to the table's area. All relations are cleared and each saved
        /// one is rebuilt from its text as a "{||...}" block to its saved alias. The saved index
        /// order and record number are then restored.
        /// </summary>
        public virtual bool RestTableEnv(){int nOldArea;
            string cRelation="";
            string cAlias="";
            nOldArea=(int)VulcanRTFuncs.Functions.VODBGetSelect();
            VulcanRTFuncs.Functions.VODBSetSelect(this.nArea);
            VulcanRTFuncs.Functions.DBClearRelation();
            for(uint nRel=1u;nRel<=VulcanRTFuncs.Functions.ALen(this.aRel);nRel++){
                cRelation=(string)this.aRel.__GetElement(new int[]{(int)nRel-1,0});
                cAlias=(string)this.aRel.__GetElement(new int[]{(int)nRel-1,1});
                VulcanRTFuncs.Functions.DBSetRelation(new __Usual[]{(__Usual)cAlias,VulcanRTFuncs.Functions.Evaluate("{||"+cRelation+"}"),(__Usual)cRelation});
            }
            VulcanRTFuncs.Functions.OrdSetFocus(new __Usual[]{(__Usual)this.nIndexOrd});
            VulcanRTFuncs.Functions.VODBGoTo((__Usual)this.nRecNo);
            VulcanRTFuncs.Functions.VODBSetSelect(nOldArea);
            return true;
        }
        /// <summary>
        /// Snapshots the table's area: its record number, index order and every relation with its
        /// target alias. Relations are read from number 1 upward until DBRelation returns an empty
        /// value. lEnvSaved is then set, which changes how PrepareData and Close behave.
        /// </summary>
        public virtual bool SaveTableEnv(){int nOldArea=(int)VulcanRTFuncs.Functions.VODBGetSelect();
            VulcanRTFuncs.Functions.VODBSetSelect(this.nArea);
            this.nRecNo=(uint)VulcanRTFuncs.Functions.RecNo();this.nIndexOrd=(uint)VulcanRTFuncs.Functions.IndexOrd();
            VulcanRTFuncs.Functions.ASize(this.aRel,0u);
            for(uint nRel=1u;!VulcanRTFuncs.Functions.Empty((__Usual)VulcanRTFuncs.Functions.DBRelation(new __Usual[]{(__Usual)nRel}));nRel++){VulcanRTFuncs.Functions.AAdd(this.aRel,(__Usual)new __Array(new __Usual[]{(__Usual)VulcanRTFuncs.Functions.DBRelation(new __Usual[]{(__Usual)nRel}),(__Usual)VulcanRTFuncs.Functions.Alias(new __Usual[]{(__Usual)VulcanRTFuncs.Functions.DBRSelect(new __Usual[]{(__Usual)nRel})})}));
            }VulcanRTFuncs.Functions.VODBSetSelect(nOldArea);
            this.lEnvSaved=true;
            return true;
        }
    }
}
