/*
 * Report sections hold an optional data source, child sections and variables, and pass most
 * requests on to that data source. For fields and tables they also merge in a parent section's
 * results. rpBaseDataSourceItem supplies empty defaults that rpBaseSection overrides. Each section
 * is registered when built, and its data source gets its own ID when SelectSource or an import
 * method creates it; Destroy closes and unregisters both. AdsConnections keeps a single
 * process-wide list of connection handles keyed by symbol name.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using Vulcan;
using CalvaVex.Classmate;
using static VulcanRTFuncs.Functions;
using static PririZa.Functions;

namespace CalvaVex.ReportPro3
{
    public partial class rpBaseDataSourceItem
    {
        /// <summary>
        /// Base type whose getters return an empty string or null until a subclass overrides them.
        /// </summary>
        public rpBaseDataSourceItem()
        {
        }

        #region "Get Functions"
        public virtual string AbstractName
        {
            get
            {
                return "";
            }
        }

        public virtual __Array Attributes
        {
            get
            {
                return null;
            }
        }

        public virtual __Array Children
        {
            get
            {
                return null;
            }
        }

        public virtual __Array MenuOptions
        {
            get
            {
                return null;
            }
        }

        public virtual string StatusInfo
        {
            get
            {
                return "";
            }
        }
        #endregion
    }

    public partial class rpBaseSection : rpBaseDataSourceItem
    {
        /// <summary>
        /// Numeric identifiers passed to rpLangString for text or to SetReportProState before a
        /// step runs.
        /// </summary>
        private const uint SEC_REPORT_SECTION = 4933;
        private const uint SEC_ERROR_DS_OBJECT = 4022;
        private const uint RP_STATE_CONNECTING = 4106;
        private const uint RP_STATE_PREPARINGDATA = 4109;
        private const uint RP_STATE_READINGDATASOURCECLASS = 4118;
        private const uint RP_STATE_PARSINGINITIALIZATIONEXPRESSIONS = 4132;

        /// <summary>
        /// Null until SelectSource, ImportCfg or ImportCfgFromXml creates one; most members treat
        /// null as having no data of their own and fall back to defaults or the parent.
        /// </summary>
        public rpDataSource oDataSource;
        /// <summary>
        /// ID returned by RegisterObject for this section, released in Destroy.
        /// </summary>
        public uint nID;
        /// <summary>
        /// Registration ID of the current data source; only meaningful while oDataSource is not
        /// null.
        /// </summary>
        public uint nDSID;
        /// <summary>
        /// Taken from the first constructor argument and null for a top-level section; Fields and
        /// Tables merge in its results.
        /// </summary>
        public rpBaseSection oParSection;
        /// <summary>
        /// Child sections, walked by InitExpressions, Variables and TagUsedFields; each element is
        /// cast to rpBaseSection.
        /// </summary>
        public __Array aSections;
        /// <summary>
        /// Variables owned by this section; each element is cast to rpVariable.
        /// </summary>
        public __Array aVars;

        /// <summary>
        /// A first argument, if given, must convert to rpBaseSection. The object is registered only
        /// after its arrays and parent are set.
        /// </summary>
        public rpBaseSection(params __Usual[] args)
        {
            aSections = __Array.__ArrayNew(0);
            aVars = __Array.__ArrayNew(0);
            if (args != null && args.Length > 0)
            {
                oParSection = (rpBaseSection)__Usual.ToObject(args[0]);
            }
            else
            {
                oParSection = null;
            }
            this.oDataSource = null;
            this.nID = RegisterObject(this);
        }

        #region "GET - Functions"

        public override string AbstractName
        {
            get
            {
                return rpLangString(SEC_REPORT_SECTION);
            }
        }

        /// <summary>
        /// Returns a new empty array rather than null when there is no data source, unlike the base
        /// getter.
        /// </summary>
        public override __Array Attributes
        {
            get
            {
                if (oDataSource == null)
                {
                    return new __Array(new __Usual[0]);
                }
                else
                {
                    return oDataSource.Children;
                }
            }
        }

        public virtual bool Embedded
        {
            get
            {
                return false;
            }
        }

        #endregion

        /// <summary>
        /// With no data source there is nothing to connect, so it reports success; otherwise it
        /// sets the state before delegating.
        /// </summary>
        public virtual bool Connect2Source(cWindow oWindow, string cDataPath, string cRptPath, __Array aNames)
        {
            if (this.oDataSource == null)
            {
                return true;
            }
            else
            {
                SetReportProState(RP_STATE_CONNECTING);
                return this.oDataSource.Connect2Source(oWindow, cDataPath, cRptPath, aNames);
            }
        }

        /// <summary>
        /// Always returns true. It closes and unregisters the data source, then empties aVars in
        /// place and unregisters this section's ID; sections in aSections are left as they are.
        /// </summary>
        public virtual bool Destroy(__Array aNames)
        {
            if (oDataSource != null)
            {
                oDataSource.Close(aNames);
                UnRegisterObject(nDSID);
            }

            this.oDataSource = null;
            ASize(this.aVars, 0u);
            UnRegisterObject(nID);

            return true;
        }

        #region "Export Functions"
        /// <summary>
        /// Returns a BaseSection element that holds the data source's rpDataSource element when one
        /// exists, and is empty otherwise.
        /// </summary>
        public virtual XElement ExportCfg2Xml(string cClassName = "")
        {
            XElement oRetVal;
            oRetVal = new XElement("BaseSection");
            if (oDataSource != null)
            {
                oRetVal.Add(oDataSource.ExportCfg2Xml("rpDataSource"));
            }
            return oRetVal;
        }

        /// <summary>
        /// Writes a one-character flag, Y when data source data follows and N when not; ImportCfg
        /// reads the same flag back.
        /// </summary>
        public virtual bool ExportCfg(rpFileIO oFileIO, string cClassName = "")
        {
            if (this.oDataSource == null)
            {
                oFileIO.Write("N");
            }
            else
            {
                oFileIO.Write("Y");
                oDataSource.ExportCfg(oFileIO, "rpDataSource");
            }
            return true;
        }
        #endregion

        public virtual rpRDDTable FindTable(string cName)
        {
            if (oDataSource != null)
            {
                return oDataSource.FindTable(cName);
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// The section's own data source fields come first, then the parent's, and the parent call
        /// recurses up the chain. For example, own fields A and B with parent field C give A, B, C.
        /// With no own source the parent's array is returned as is, and with neither an empty
        /// array.
        /// </summary>
        public virtual __Array Fields
        {
            get
            {
                __Array aRetVal = __Array.__ArrayNew(0);
                if (oDataSource == null)
                {
                    if (oParSection == null)
                    {
                        return new __Array(new __Usual[0]);
                    }
                    else
                    {
                        return oParSection.Fields;
                    }
                }
                else
                {
                    if (oParSection == null)
                    {
                        return oDataSource.Fields;
                    }
                    else
                    {
                        AddArrayItems(oDataSource.Fields, aRetVal);
                        AddArrayItems(oParSection.Fields, aRetVal);
                        return aRetVal;
                    }
                }
            }
        }

        /// <summary>
        /// Returns false when there is no data source, where PrepareData returns true.
        /// </summary>
        public virtual bool RefreshDataOnTrigger(cPrinter oPrinter)
        {
            if (oDataSource == null)
            {
                return false;
            }
            else
            {
                SetReportProState(RP_STATE_PREPARINGDATA);
                return oDataSource.RefreshDataOnTrigger(oPrinter);
            }
        }

        /// <summary>
        /// Reads the layout that ExportCfg writes: a one-character flag, then on Y a five-character
        /// length and a class name of that length, then the data source's own data. For example,
        /// "Y", "   12" and a 12-character name. The class is created by name in
        /// CalvaVex.ReportPro3 with this section and cDataDict as arguments. Any failure is
        /// rethrown as an Error whose description is the localized text followed by the class name.
        /// </summary>
        public virtual bool ImportCfg(rpFileIO oFileIO, __VOFloat nXScale, __VOFloat nYScale, string cDfltPath, string cRptPath, string cDataDict)
        {
            bool lRetVal;
            uint nLen;
            string cClassName = "";

            if (oFileIO.Read(1) == "Y")
            {
                SetReportProState(RP_STATE_READINGDATASOURCECLASS);
                nLen = (uint)Val(oFileIO.Read(5));
                cClassName = oFileIO.Read((int)nLen);
                try
                {
                    this.oDataSource = (rpDataSource)CreateInstance(String2Symbol("CalvaVex.ReportPro3." + cClassName), this, cDataDict);
                }
                catch (Exception)
                {
                    Error oErr;
                    oErr = new Error();
                    oErr.Description = rpLangString(SEC_ERROR_DS_OBJECT) + cClassName;
                    throw oErr;
                }
                // The ID is registered only after creation succeeds, so nDSID always refers to a
                // real object.
                nDSID = RegisterObject(oDataSource);
                oDataSource.ImportCfg(oFileIO);
            }
            lRetVal = true;

            return lRetVal;
        }

        /// <summary>
        /// Children are initialized first, each with its own Fields and Variables rather than the
        /// arrays passed in. The section's own variables are then initialized twice with the
        /// caller's arrays: once with error suppression on, and again after the data source has
        /// parsed its expressions. Always returns true.
        /// </summary>
        public virtual bool InitExpressions(__Array aFlds, uint nFlds, __Array aVars, uint nVars)
        {
            uint nSecCount;
            uint nIndex;
            rpBaseSection oSec;
            __Array aSecFlds;
            uint nSecFlds;
            __Array aSecVars;
            uint nSecVars;
            rpVariable oVar;
            bool lErrorSup;
            uint nOwnVars;

            nSecCount = ALen(aSections);
            for (nIndex = 1; nIndex <= nSecCount; nIndex++)
            {
                oSec = (rpBaseSection)__Usual.ToObject(aSections.__GetElement((int)nIndex - 1));
                aSecFlds = oSec.Fields;
                nSecFlds = ALen(aSecFlds);
                aSecVars = oSec.Variables;
                nSecVars = ALen(aSecVars);
                oSec.InitExpressions(aSecFlds, nSecFlds, aSecVars, nSecVars);
            }

            // Keeps the previous suppression setting so it can be restored after the first pass
            // over the variables.
            lErrorSup = SetReportProErrorSuppression(true);

            nOwnVars = ALen(this.aVars);
            for (nIndex = 1; nIndex <= nOwnVars; nIndex++)
            {
                oVar = (rpVariable)__Usual.ToObject(this.aVars.__GetElement((int)nIndex - 1));
                oVar.InitExpressions(this, aFlds, nFlds, aVars, nVars);
            }

            SetReportProErrorSuppression(lErrorSup);

            if (this.oDataSource != null)
            {
                SetReportProState(RP_STATE_PARSINGINITIALIZATIONEXPRESSIONS);
                this.oDataSource.InitExpressions(this, aFlds, nFlds, aVars, nVars);
            }

            nOwnVars = ALen(this.aVars);
            for (nIndex = 1; nIndex <= nOwnVars; nIndex++)
            {
                oVar = (rpVariable)__Usual.ToObject(this.aVars.__GetElement((int)nIndex - 1));
                oVar.InitExpressions(this, aFlds, nFlds, aVars, nVars);
            }

            return true;
        }

        public override __Array MenuOptions
        {
            get
            {
                if (this.oDataSource == null)
                {
                    return new __Array(new __Usual[0]);
                }
                else
                {
                    return oDataSource.MenuOptions;
                }
            }
        }

        /// <summary>
        /// With no data source there is nothing to prepare, so it reports success.
        /// </summary>
        public virtual bool PrepareData(bool lSample, cPrinter oPrinter)
        {
            if (this.oDataSource == null)
            {
                return true;
            }
            else
            {
                SetReportProState(RP_STATE_PREPARINGDATA);
                return this.oDataSource.PrepareData(lSample, oPrinter);
            }
        }

        /// <summary>
        /// Own variables come first, then each child's Variables in order, recursing down the tree;
        /// for example, own V1 and a child holding V2 give V1, V2.
        /// </summary>
        public virtual __Array Variables
        {
            get
            {
                __Array aRetVal = __Array.__ArrayNew(0);
                rpBaseSection oSec;
                uint nSec;
                uint x;

                AddArrayItems(aVars, aRetVal);
                nSec = ALen(aSections);
                if (nSec == 0)
                {
                    return aRetVal;
                }

                for (x = 1; x <= nSec; x++)
                {
                    oSec = (rpBaseSection)__Usual.ToObject(aSections.__GetElement((int)x - 1));
                    AddArrayItems(oSec.Variables, aRetVal);
                }

                return aRetVal;
            }
        }

        /// <summary>
        /// Any existing data source is closed and unregistered before a new rpDataSource replaces
        /// it. The result is whatever the new source's SelectSource returns, and the new source
        /// stays attached even when that is false.
        /// </summary>
        public virtual bool SelectSource(cWindow oWindow, string cDataDict, __Array aNames, bool lPrompt)
        {
            if (oDataSource != null)
            {
                oDataSource.Close(aNames);
                UnRegisterObject(nDSID);
            }
            this.oDataSource = new rpDataSource(this, cDataDict);
            nDSID = RegisterObject(oDataSource);
            return this.oDataSource.SelectSource(oWindow, aNames);
        }

        /// <summary>
        /// Collects cAbsName from each entry of Tables, so parent-chain tables are included in the
        /// same order.
        /// </summary>
        public virtual __Array TableNames
        {
            get
            {
                __Array aNames = __Array.__ArrayNew(0);
                __Array aTables;
                rpRDDTable oTable;
                uint nTables;
                uint nTable;
                aTables = Tables;
                nTables = ALen(aTables);
                for (nTable = 1; nTable <= nTables; nTable++)
                {
                    oTable = (rpRDDTable)__Usual.ToObject(aTables.__GetElement((int)nTable - 1));
                    AAdd(aNames, oTable.cAbsName);
                }
                return aNames;
            }
        }

        /// <summary>
        /// Works like Fields: own tables come first, then the parent's. When only one side exists,
        /// its array is returned directly.
        /// </summary>
        public virtual __Array Tables
        {
            get
            {
                __Array aRetVal = __Array.__ArrayNew(0);
                __Array aOwnTbls;
                __Array aParTbls;

                if (oParSection == null)
                {
                    if (oDataSource == null)
                    {
                        return new __Array(new __Usual[0]);
                    }
                    else
                    {
                        return oDataSource.Tables;
                    }
                }
                else
                {
                    aParTbls = oParSection.Tables;
                    if (oDataSource == null)
                    {
                        return aParTbls;
                    }
                    else
                    {
                        aOwnTbls = oDataSource.Tables;
                        AddArrayItems(aOwnTbls, aRetVal);
                        AddArrayItems(aParTbls, aRetVal);
                        return aRetVal;
                    }
                }
            }
        }

        /// <summary>
        /// The data source and the section's own variables are tagged against the given fields,
        /// while each child section gets its own Fields instead. Reassigning the parameters does
        /// not affect the caller.
        /// </summary>
        public virtual void TagUsedFields(__Array aFlds, uint nFlds)
        {
            rpVariable oVar;
            uint nVars;
            uint x;
            rpBaseSection oSec;
            uint nSecs;

            if (oDataSource != null)
            {
                oDataSource.TagUsedFields(aFlds, nFlds);
            }

            nVars = ALen(aVars);
            for (x = 1; x <= nVars; x++)
            {
                oVar = (rpVariable)__Usual.ToObject(aVars.__GetElement((int)x - 1));
                oVar.TagUsedFields(aFlds, nFlds);
            }

            nSecs = ALen(aSections);
            for (x = 1; x <= nSecs; x++)
            {
                oSec = (rpBaseSection)__Usual.ToObject(aSections.__GetElement((int)x - 1));
                aFlds = oSec.Fields;
                nFlds = ALen(aFlds);
                oSec.TagUsedFields(aFlds, nFlds);
            }
        }

        /// <summary>
        /// XML form of ImportCfg: the DataSource child element is optional, and when present its
        /// ClassName attribute names the class to create, with the same error wrapping.
        /// </summary>
        public virtual bool ImportCfgFromXml(XElement oXml, __VOFloat nXScale, __VOFloat nYScale, string cDfltPath, string cRptPath, string cDataDict)
        {
            bool lRetVal;
            XElement oDSXml;
            string cClassName = "";

            oDSXml = oXml.Element("DataSource");
            if (oDSXml != null)
            {
                SetReportProState(RP_STATE_READINGDATASOURCECLASS);
                cClassName = oDSXml.Attribute("ClassName").Value;
                try
                {
                    this.oDataSource = (rpDataSource)CreateInstance(String2Symbol("CalvaVex.ReportPro3." + cClassName), this, cDataDict);
                }
                catch (Exception)
                {
                    Error oErr;
                    oErr = new Error();
                    oErr.Description = rpLangString(SEC_ERROR_DS_OBJECT) + cClassName;
                    throw oErr;
                }
                nDSID = RegisterObject(oDataSource);
                oDataSource.ImportCfgFromXml(oDSXml);
            }
            lRetVal = true;

            return lRetVal;
        }
    }
}

/// <summary>
/// GetInst creates the single instance on its first call. The list is created on the first
/// AddConnection, so the getters treat a null list as empty.
/// </summary>
public class AdsConnections
{
    private static AdsConnections Inst = null;
    private List<AdsConnectionItem> oConnections;

    /// <summary>
    /// Private, so the only way to get an instance is GetInst.
    /// </summary>
    private AdsConnections()
    {
        AdsConnections.Inst = this;
    }

    public static AdsConnections GetInst()
    {
        if (AdsConnections.Inst == null)
        {
            AdsConnections.Inst = new AdsConnections();
        }

        return AdsConnections.Inst;
    }

    /// <summary>
    /// Symbol names match ignoring case under the current culture. A match replaces only the stored
    /// handle and keeps the original path; otherwise a new item with all three values is appended.
    /// For example, adding "Sales" and then "SALES" leaves one item holding the second handle.
    /// </summary>
    public virtual void AddConnection(IntPtr hConnect, string sPath, string sSymbolName)
    {
        AdsConnectionItem oCurr;
        AdsConnectionItem oConn = null;
        if (oConnections == null)
        {
            oConnections = new List<AdsConnectionItem>();
        }

        for (int nInd = 0; nInd <= oConnections.Count - 1; nInd++)
        {
            oCurr = oConnections[nInd];
            if (string.Equals(oCurr.SymbolName, sSymbolName, StringComparison.CurrentCultureIgnoreCase))
            {
                oConn = oCurr;
                break;
            }
        }

        if (oConn != null)
        {
            oConn.Connection = hConnect;
        }
        else
        {
            oConn = new AdsConnectionItem();
            oConn.Connection = hConnect;
            oConn.ConnectionPath = sPath;
            oConn.SymbolName = sSymbolName;
            oConnections.Add(oConn);
        }
    }

    /// <summary>
    /// Replaces the list with an empty one rather than null; ConnectionCount then counts that empty
    /// list and returns 0.
    /// </summary>
    public virtual void Clear()
    {
        oConnections = new List<AdsConnectionItem>();
    }

    public virtual uint ConnectionCount
    {
        get
        {
            if (oConnections == null)
            {
                return 0;
            }
            else
            {
                return (uint)oConnections.Count;
            }
        }
    }

    /// <summary>
    /// Returns IntPtr.Zero when nothing has been added or the index is at or past Count.
    /// </summary>
    public virtual IntPtr GetConnection(uint nZeroBasedItemNo)
    {
        if (oConnections == null)
        {
            return IntPtr.Zero;
        }
        else
        {
            if (nZeroBasedItemNo < (uint)oConnections.Count)
            {
                return oConnections[(int)nZeroBasedItemNo].Connection;
            }
            else
            {
                return IntPtr.Zero;
            }
        }
    }

    /// <summary>
    /// Matches by upper-casing both names, and the first match wins. IntPtr.Zero means either no
    /// match or no list yet.
    /// </summary>
    public virtual IntPtr GetConnection(string sSymbolName)
    {
        AdsConnectionItem oRetVal = null;
        AdsConnectionItem oCurr;
        if (oConnections == null)
        {
            return IntPtr.Zero;
        }
        for (uint nInd = 0; nInd < (uint)oConnections.Count; nInd++)
        {
            oCurr = oConnections[(int)nInd];
            if (oCurr.SymbolName.ToUpper() == sSymbolName.ToUpper())
            {
                oRetVal = oCurr;
                break;
            }
        }

        if (oRetVal != null)
        {
            return oRetVal.Connection;
        }
        else
        {
            return IntPtr.Zero;
        }
    }
}

/// <summary>
/// One stored connection; the path and symbol name start as empty strings rather than null.
/// </summary>
public class AdsConnectionItem
{
    public IntPtr Connection;
    public string ConnectionPath;
    public string SymbolName;

    public AdsConnectionItem()
    {
        this.ConnectionPath = "";
        this.SymbolName = "";
    }
}
