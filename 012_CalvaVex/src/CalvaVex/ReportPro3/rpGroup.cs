/*
 * Holds one report group's name and grouping expression and saves them either as a length-prefixed
 * text record or as an XML element, and reads the name and expression back from XML.
 * InitExpressions must run before PrintInit, because PrintInit evaluates the block that
 * InitExpressions compiles to get the group's starting value. PrintInit also resets the member
 * count, marks the header band as pending and clears the footer's pending flag.
 */
using Vulcan;
using static PririZa.Functions;
using System.Xml.Linq;
using System;
using Codeblocks;

namespace CalvaVex.ReportPro3
{
    using __Usual  = Vulcan.__Usual;
    using __Array  = Vulcan.__Array;

    public class rpGroup
    {
        public string cName, cOldName, cExp;
        public __Usual ValueBlock;
        public __Symbol symName;
        public rpBand oHeader, oFooter;
        public __Usual xValue;
        public int nMembers;

        /// <summary>The group's value block (the callers' name for ValueBlock).</summary>
        public __Usual bBlk
        {
            get { return ValueBlock; }
            set { ValueBlock = value; }
        }

        public rpGroup()
        {
            cName = cOldName = cExp = "";
        }

        public static implicit operator __Usual( rpGroup o ) { return __Usual.op_Implicit( (object) o ); }
        public virtual void TagUsedFields( __Array aFlds, uint nFlds )
        {
            PririZa.Functions.TagUsedFields( aFlds, nFlds, cExp );
        }
        public virtual object Clone()
        {
            object oClone;
            // MemberwiseClone makes a shallow copy, so the clone shares oHeader, oFooter and
            // ValueBlock with the original.
            oClone = this.MemberwiseClone();
            return oClone;
        }
        public virtual bool ImportCfgFromXml( XElement oXml )
        {
            SetReportProState( 4121u );
            cName = oXml.Attribute( "Name" ).Value;
            cExp  = oXml.Element( "Exp" ) != null ? oXml.Element( "Exp" ).Value : oXml.Attribute( "Exp" ).Value;
            return true;
        }
        public virtual bool ExportCfg( rpFileIO oFileIO )
        {
            string cRet;

            cRet = "";
            cRet = cName + "\u0001";
            cRet += cExp + "\u0001";
            oFileIO.Write( "00" );
            // The length is formatted 10 characters wide with no decimals, which gives a
            // fixed-width prefix in front of the record.
            oFileIO.Write( VulcanRTFuncs.Functions.Str( (uint) cRet.Length, 10, 0 ) );
            oFileIO.Write( cRet );
            return true;
        }
        /// <summary>Reads back the record that ExportCfg writes.</summary>
        public virtual bool ImportCfg( rpFileIO oFileIO )
        {
            SetReportProState( 4121u );
            oFileIO.Read( 2 );
            string[] aParts = oFileIO.Read( (int) VulcanRTFuncs.Functions.Val( oFileIO.Read( 10 ) ) ).Split( '\u0001' );
            cName = aParts[0];
            cExp  = aParts.Length > 1 ? aParts[1] : "";
            return true;
        }
        public virtual bool InitExpressions( rpBaseSection oSection, __Array aFlds, uint nFlds, __Array aVars, uint nVars )
        {
            Error oError;

            SetReportProState( 4135u );
            if ((ValueBlock = oSection.ExpBlk(aFlds, nFlds, aVars, nVars, cExp)) == __Usual._NIL)
            {
                ValueBlock = new AlwaysTrueBlock3();
                oError = new Error();
                oError.Description = rpLangString( 4026u ) + cExp;
                ShowErrorDlg( oError, true );
                return false;
            }
            return true;
        }
        public virtual bool PrintInit()
        {
            xValue = ExecuteCodeBlock( ValueBlock );
            nMembers = 0;
            oHeader.lPrintPending = true;
            oFooter.lPrintPending = false;
            return true;
        }
        public virtual XElement ExportCfg2Xml()
        {
            XElement oXml;

            oXml = new XElement( "Group" );
            oXml.Add( new XAttribute( "Name", cName ) );
            oXml.Add( new XElement( "Exp", cExp ) );
            return oXml;
        }
    }
}
