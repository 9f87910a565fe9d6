/*
 * Models one report band: its type code, height, padding, options, the text of its eject and print
 * conditions, and an ordered list of rpRectangle draw objects it owns. In the designer, selection,
 * deletion, moves between bands and front or back ordering all work on that list, and several of
 * them return a joined bounding box of the objects they touched. DisplayMenu builds a context menu
 * of band commands, and the Menu_ methods flip options or open dialogs and then notify the
 * section's designer. The band saves itself in two formats, a delimited record through rpFileIO
 * and an XML element, in each case writing its own data before its objects; import rebuilds the
 * objects with CreateRpDrawObject. Before printing, InitExpressions compiles the condition texts
 * into blocks that OK2Print evaluates, and PrintInit and PrintEnd pass the start and end of a run
 * to every object.
 */
#pragma warning disable 1591

namespace CalvaVex.ReportPro3
{
    using System.Xml.Linq;
    using CalvaVex.Classmate;

    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
    public class rpBand
    {
        /// <summary>
        /// Band type codes stored in nBandType. IsGroupHeaderType treats the codes between
        /// kBandTypeHeading and kBandTypeCover, both excluded, as group header bands, and
        /// ImportCfgFromXml replaces the caption of each of these five types with a localized
        /// string.
        /// </summary>
        private const int kBandTypeTitle = -100;
        private const int kBandTypeHeading = -1;
        private const int kBandTypeCover = 500;
        private const int kBandTypePadding = 1001;
        private const int kBandTypeDetail = 1002;

        /// <summary>
        /// Base menu ID. DisplayMenu adds one before each string entry, so the first entry gets
        /// 803, the next 804 and so on.
        /// </summary>
        private const uint MENU_ID_BAND = 802u;
        /// <summary>
        /// State and type values set on the single cMenuItem that DisplayMenu reuses: enabled or
        /// checked, and string entry or separator.
        /// </summary>
        private const uint MFS_ENABLED = 0u;
        private const uint MFS_CHECKED = 8u;
        private const uint MF_SEPARATOR = 2048u;
        private const uint MF_STRING = 0u;

        /// <summary>
        /// Values handed to SetReportProState: RPSTATE_INTERNAL_BAND before and during
        /// configuration import, RPSTATE_INTERNAL3 while expressions are compiled.
        /// </summary>
        private const uint RPSTATE_INTERNAL3 = 4131u;
        private const uint RPSTATE_INTERNAL_BAND = 4117u;

        /// <summary>
        /// Usual type code that a compiled condition must return when run; InitExpressions rejects
        /// any block whose result has another type.
        /// </summary>
        private const uint LOGIC = 8u;

        /// <summary>
        /// Owning section, used for its designer window, data source, field and variable lists, and
        /// its shared selection array. The menu handlers and ImportCfgFromXml use it without a null
        /// check.
        /// </summary>
        public rpSection oSection;

        /// <summary>
        /// Returned by AbstractName. ImportCfgFromXml overwrites it for the five known band types.
        /// </summary>
        public string cCaption = "";

        /// <summary>
        /// One of the kBandType codes or a group header code from 0 to 499; it decides which
        /// entries DisplayMenu shows.
        /// </summary>
        public int nBandType;

        /// <summary>
        /// Set by import, which maps it through a MapObjPixel…2DevicePixel function, or by
        /// Menu_SetSize. PrintInit compares it with the lowest object bottom.
        /// </summary>
        public int nBandHeight;

        /// <summary>
        /// Imported as written, with no scaling. DisplayMenu shows the padding entry checked when
        /// this is above zero.
        /// </summary>
        public int nBandPadding;

        /// <summary>
        /// Draw objects owned by this band, each an rpRectangle whose Owner is this band. ALen,
        /// ADel, AIns and AScan use 1-based positions, while __GetElement and __SetElement use
        /// 0-based indexes, hence the nObj - 1 throughout. Order matters: HitTestObject checks from
        /// the end, and Send2Front and Send2Back move objects to the end or the start.
        /// </summary>
        public Vulcan.__Array aObjList;

        /// <summary>
        /// Window control of the band; Destroy closes it and drops the reference.
        /// </summary>
        public rpBandControl oControl;

        public int nDevicePosition;

        public int nDeviceHeight;

        /// <summary>
        /// Toggled by Menu_FixedSize. Like lForceEject, lSkipIfEmpty and lPrintEveryPage, it is
        /// written by ExportCfg as Y or N and by ExportCfg2Xml only when true.
        /// </summary>
        public bool lFixedSize;

        public bool lForceEject;

        /// <summary>
        /// Source text of the eject condition. Menu_ForceEjectWhen and InitExpressions compile it
        /// into bEjectWhenBlk; the imports set only the text.
        /// </summary>
        protected string cEjectWhen = "";

        /// <summary>
        /// NIL when there is no usable eject condition.
        /// </summary>
        public Vulcan.__Usual bEjectWhenBlk;

        /// <summary>
        /// Source text of the print condition, compiled into bPrintWhenBlk. OK2Print lets the band
        /// print whenever that block is NIL.
        /// </summary>
        protected string cPrintWhen = "";

        public Vulcan.__Usual bPrintWhenBlk;

        public bool lSkipIfEmpty;

        public bool lPrintEveryPage;

        /// <summary>
        /// Per-run print state. PrintInit resets this field, lPrintPending, nPrintedOnRec and
        /// lRePrint before each run.
        /// </summary>
        public bool lBackedUp;

        public bool lPrintPending;

        public int nPrintedOnRec;

        public bool lRePrint;

        /// <summary>
        /// Space between the lowest object bottom and the band height, never below zero; computed
        /// by PrintInit.
        /// </summary>
        public int nWhiteSpace;

        /// <summary>
        /// Conversions to and from the runtime's variant type. The explicit one unwraps the held
        /// object and casts it, so a usual holding another class fails the cast.
        /// </summary>
        public static implicit operator Vulcan.__Usual(rpBand o) { return Vulcan.__Usual.op_Implicit((object)o); }
        public static explicit operator rpBand(Vulcan.__Usual u) { return (rpBand)Vulcan.__Usual.ToObject(u); }

        /// <summary>
        /// The ctor
        /// </summary>
        [Vulcan.Internal.ClipperCallingConvention(new string[] { "oSection", "nBandType", "cCaption", "nHeight" })]
        public rpBand(params Vulcan.__Usual[] args)
        {
            // Arguments are positional, in the order named by the attribute above. Any that are
            // not passed stay default and are still cast below.
            Vulcan.__Usual uSection = default(Vulcan.__Usual);
            Vulcan.__Usual uBandType = default(Vulcan.__Usual);
            Vulcan.__Usual uCaption = default(Vulcan.__Usual);
            Vulcan.__Usual uHeight = default(Vulcan.__Usual);
            if (args != null)
            {
                if (args.Length > 0) uSection = args[0];
                if (args.Length > 1) uBandType = args[1];
                if (args.Length > 2) uCaption = args[2];
                if (args.Length > 3) uHeight = args[3];
            }
            oSection = (rpSection)Vulcan.__Usual.ToObject(uSection);
            cCaption = (string)uCaption;
            nBandType = (int)uBandType;
            nBandHeight = (int)uHeight;
            // The band starts with no draw objects. nBandPadding is not set here and keeps its
            // default of 0.
            aObjList = new Vulcan.__Array(new Vulcan.__Usual[0]);
            oControl = null;
            nDevicePosition = 0;
            nDeviceHeight = 0;
            lFixedSize = false;
            lForceEject = false;
            this.cEjectWhen = "";
            bEjectWhenBlk = Vulcan.__Usual._NIL;
            this.cPrintWhen = "";
            bPrintWhenBlk = Vulcan.__Usual._NIL;
            lSkipIfEmpty = false;
            lPrintEveryPage = false;
            lBackedUp = false;
            lPrintPending = false;
            nPrintedOnRec = 0;
            lRePrint = false;
            nWhiteSpace = 0;
        }

        /// <summary>
        /// The AbstractName property
        /// </summary>
        public virtual string AbstractName
        {
            get
            {
                return cCaption;
            }
        }

        /// <summary>
        /// The SelectedObjectList property
        /// </summary>
        public virtual Vulcan.__Array SelectedObjectList
        {
            get
            {
                // Builds a new array of the selected objects in list order. The band's own list is
                // left as it is, and an empty band gives an empty array.
                Vulcan.__Array aList = Vulcan.__Array.__ArrayNew(0);
                uint ui = VulcanRTFuncs.Functions.ALen(aObjList);
                for (uint nObj = 1; nObj <= ui; nObj++)
                {
                    rpRectangle oObj = (rpRectangle)Vulcan.__Usual.ToObject(aObjList.__GetElement((int)nObj - 1));
                    if (oObj.Selected)
                    {
                        VulcanRTFuncs.Functions.AAdd(aList, new Vulcan.__Usual((object)oObj));
                    }
                }
                return aList;
            }
        }

        /// <summary>
        /// The AdjustObjectPos method
        /// </summary>
        public virtual bool AdjustObjectPos(int nDeltaX, int nDeltaY)
        {
            // Moves every object by the same offset and shifts all four edges, so each object
            // keeps its size. For example, a delta of (0, -20) moves an object from Top 50, Bottom
            // 80 to Top 30, Bottom 60. The method always returns true.
            uint u = VulcanRTFuncs.Functions.ALen(aObjList);
            for (uint nObj = 1; nObj <= u; nObj++)
            {
                rpRectangle oObject = (rpRectangle)Vulcan.__Usual.ToObject(aObjList.__GetElement((int)nObj - 1));
                oObject.Left = oObject.Left + nDeltaX;
                oObject.Right = oObject.Right + nDeltaX;
                oObject.Top = oObject.Top + nDeltaY;
                oObject.Bottom = oObject.Bottom + nDeltaY;
            }
            return true;
        }

        /// <summary>
        /// The AddDrawObject method
        /// </summary>
        public virtual bool AddDrawObject(rpRectangle oObj)
        {
            // Appends the object at the end of the list, so HitTestObject finds it first, and
            // makes this band its owner.
            VulcanRTFuncs.Functions.AAdd(aObjList, new Vulcan.__Usual((object)oObj));
            oObj.Owner = this;
            return true;
        }

        /// <summary>
        /// The DeleteSelectedObjects method
        /// </summary>
        public virtual cBoundingBox DeleteSelectedObjects(int nAction, Vulcan.__Array aSelected)
        {
            // Removes each selected object that accepts the edit action nAction. Returns the
            // joined bounding box of the removed objects, or null when none was removed. Selected
            // objects that refuse the action are appended to aSelected and stay in the band.
            cBoundingBox oBB;
            cBoundingBox oThisBB = null;
            // ALen is read again on every pass because the list shrinks as objects are removed.
            for (uint nObj = 1; nObj <= VulcanRTFuncs.Functions.ALen(aObjList); nObj++)
            {
                rpRectangle oObj = (rpRectangle)Vulcan.__Usual.ToObject(aObjList.__GetElement((int)nObj - 1));
                if (oObj.Selected)
                {
                    if (oObj.CanPerformEditAction(nAction))
                    {
                        if (oThisBB == null)
                        {
                            oThisBB = oObj.FullBoundingBox;
                        }
                        else
                        {
                            oThisBB.Join(oObj.FullBoundingBox);
                        }
                        // The object is destroyed before it leaves the list. ADel shifts the later
                        // elements left, and ASize drops the freed last slot.
                        oObj.Destroy();
                        VulcanRTFuncs.Functions.ADel(aObjList, nObj);
                        VulcanRTFuncs.Functions.ASize(aObjList, VulcanRTFuncs.Functions.ALen(aObjList) - 1u);
                        // Stepping back makes the next pass look at the element that moved into
                        // this slot. Trace for [A, B, C] with A and B deleted: A goes at position
                        // 1, nObj drops to 0 and returns to 1, B (now at 1) goes, and C is checked
                        // last.
                        --nObj;
                    }
                    else
                    {
                        VulcanRTFuncs.Functions.AAdd(aSelected, new Vulcan.__Usual((object)oObj));
                    }
                }
            }
            oBB = oThisBB;
            return oBB;
        }

        /// <summary>
        /// The PrintInit method
        /// </summary>
        public virtual bool PrintInit(cPrinter oPrinter)
        {
            // Resets the per-run state, then works out the free space below the lowest object. A
            // band 300 high whose lowest object bottom is 220 gets 80; one with objects reaching
            // 350 gets 0 instead of -50.
            nPrintedOnRec = 0;
            lPrintPending = false;
            lBackedUp = false;
            lRePrint = false;
            nWhiteSpace = (int)VulcanRTFuncs.Functions.Max((Vulcan.__Usual)0, (Vulcan.__Usual)(nBandHeight - MaxObjectPositionY));
            uint u = VulcanRTFuncs.Functions.ALen(aObjList);
            for (uint nObj = 1; nObj <= u; nObj++)
            {
                rpRectangle oObject = (rpRectangle)Vulcan.__Usual.ToObject(aObjList.__GetElement((int)nObj - 1));
                // Each object prepares itself with the same printer, in list order.
                oObject.PrintInit(oPrinter);
            }
            return true;
        }

        /// <summary>
        /// The Destroy method
        /// </summary>
        public virtual bool Destroy()
        {
            // Destroys every child object, then closes the control window if there is one.
            // Clearing oControl makes a second call skip EndWindow.
            uint u = VulcanRTFuncs.Functions.ALen(aObjList);
            for (uint nObj = 1; nObj <= u; nObj++)
            {
                rpRectangle oObject = (rpRectangle)Vulcan.__Usual.ToObject(aObjList.__GetElement((int)nObj - 1));
                oObject.Destroy();
            }
            if (oControl != null)
            {
                oControl.EndWindow();
                oControl = null;
            }
            return true;
        }

        /// <summary>
        /// The ExportCfg2Xml method
        /// </summary>
        public virtual XElement ExportCfg2Xml()
        {
            // Builds a Band element. Type, height and padding are always attributes, the four
            // options appear only when true, and the caption and both condition texts go into
            // child elements. ImportCfgFromXml reads a missing option as false and accepts the
            // texts either as attributes or as elements.
            bool lVal = true;
            XElement oXml = new XElement("Band");

            oXml.Add(new XAttribute("BandType", nBandType.ToString()));
            oXml.Add(new XAttribute("BandHeight", nBandHeight.ToString()));

            if (lFixedSize == lVal)
            {
                oXml.Add(new XAttribute("FixedSize", "true"));
            }
            if (lForceEject == lVal)
            {
                oXml.Add(new XAttribute("ForceEject", "true"));
            }
            if (lSkipIfEmpty == lVal)
            {
                oXml.Add(new XAttribute("SkipIfEmpty", "true"));
            }
            if (lPrintEveryPage == lVal)
            {
                oXml.Add(new XAttribute("PrintEveryPage", "true"));
            }
            oXml.Add(new XAttribute("BandPadding", nBandPadding.ToString()));

            // Store within the child elem
            oXml.Add(new XElement("Caption", cCaption));
            oXml.Add(new XElement("EjectWhen", cEjectWhen));
            oXml.Add(new XElement("PrintWhen", cPrintWhen));

            // Export children
            XElement oXmlItems = new XElement("Items");
            // Items is added even when it is empty. Each object adds its own element, in list
            // order.
            uint ui = VulcanRTFuncs.Functions.ALen(aObjList);
            for (uint nObj = 1; nObj <= ui; nObj++)
            {
                rpRectangle oObject = (rpRectangle)Vulcan.__Usual.ToObject(aObjList.__GetElement((int)nObj - 1));
                oXmlItems.Add(oObject.ExportCfg2Xml());
            }
            oXml.Add(oXmlItems);

            return oXml;
        }

        /// <summary>
        /// The DisplayMenu method
        /// </summary>
        public virtual void DisplayMenu(cPopupMenu oMenu)
        {
            // When the caller passes no menu, a popup bound to this band is created. One cMenuItem
            // object is changed and passed to AddItem for every entry, so a value set for one
            // entry, such as a checked State, stays until it is set again.
            if (oMenu == null)
            {
                oMenu = new cPopupMenu(new Vulcan.__Usual[] { new Vulcan.__Usual((object)this) });
            }
            cMenuItem oItem = new cMenuItem();
            oItem.State = MFS_ENABLED;
            oItem.MenuID = MENU_ID_BAND;
            oItem.InvokeOn = this;
            // Title bands, found by section class or by type code, get only Select All.
            if (VulcanRTFuncs.Functions.IsInstanceOf((object)oSection, "RPTITLESECTION") || nBandType == kBandTypeTitle)
            {
                oItem.MenuID = oItem.MenuID + 1u;
                oItem.Caption = PririZa.Functions.rpLangString(4526u);
                oItem.Description = PririZa.Functions.rpLangString(4527u);
                oItem.symCommand = new Vulcan.__Symbol("MENU_SELECTALL");
                ((cMenu)oMenu).AddItem(oItem);
            }
            else if (VulcanRTFuncs.Functions.IsInstanceOf((object)oSection, "RPSUMMARYSECTION"))
            {
                // Summary sections get Select All and Set Size.
                oItem.MenuID = oItem.MenuID + 1u;
                oItem.Caption = PririZa.Functions.rpLangString(4526u);
                oItem.Description = PririZa.Functions.rpLangString(4527u);
                oItem.symCommand = new Vulcan.__Symbol("MENU_SELECTALL");
                ((cMenu)oMenu).AddItem(oItem);
                oItem.MenuID = oItem.MenuID + 1u;
                oItem.Caption = PririZa.Functions.rpLangString(4522u);
                oItem.Description = PririZa.Functions.rpLangString(4523u);
                oItem.symCommand = new Vulcan.__Symbol("MENU_SETSIZE");
                ((cMenu)oMenu).AddItem(oItem);
            }
            else
            {
                // Heading and padding bands have no eject entries. All other bands get Force Page
                // Eject and Eject When, each checked when its flag is set or its expression is not
                // empty.
                if (nBandType != kBandTypeHeading && nBandType != kBandTypePadding)
                {
                    oItem.MenuID = oItem.MenuID + 1u;
                    oItem.Caption = PririZa.Functions.rpLangString(4512u);
                    oItem.Description = PririZa.Functions.rpLangString(4513u);
                    oItem.symCommand = new Vulcan.__Symbol("MENU_FORCEPAGEEJECT");
                    if (lForceEject)
                    {
                        oItem.State = MFS_CHECKED;
                    }
                    ((cMenu)oMenu).AddItem(oItem);
                    oItem.MenuID = oItem.MenuID + 1u;
                    // Set back to enabled so the check of the previous entry does not carry over.
                    oItem.State = MFS_ENABLED;
                    oItem.Caption = PririZa.Functions.rpLangString(4514u);
                    oItem.Description = PririZa.Functions.rpLangString(4515u);
                    oItem.symCommand = new Vulcan.__Symbol("MENU_FORCEEJECTWHEN");
                    if (!VulcanRTFuncs.Functions.Empty((Vulcan.__Usual)cEjectWhen))
                    {
                        oItem.State = MFS_CHECKED;
                    }
                    ((cMenu)oMenu).AddItem(oItem);
                }
                oItem.MenuID = oItem.MenuID + 1u;
                oItem.State = MFS_ENABLED;
                oItem.Caption = PririZa.Functions.rpLangString(4520u);
                oItem.Description = PririZa.Functions.rpLangString(4521u);
                oItem.symCommand = new Vulcan.__Symbol("MENU_PRINTWHEN");
                if (!VulcanRTFuncs.Functions.Empty((Vulcan.__Usual)cPrintWhen))
                {
                    oItem.State = MFS_CHECKED;
                }
                ((cMenu)oMenu).AddItem(oItem);
                // The separator reuses the same item. MenuID is not advanced for it, so it carries
                // the ID of the entry above.
                oItem.Type = MF_SEPARATOR;
                ((cMenu)oMenu).AddItem(oItem);
                oItem.MenuID = oItem.MenuID + 1u;
                // Back to a string entry after the separator.
                oItem.Type = MF_STRING;
                oItem.State = MFS_ENABLED;
                oItem.Caption = PririZa.Functions.rpLangString(4516u);
                oItem.Description = PririZa.Functions.rpLangString(4517u);
                oItem.symCommand = new Vulcan.__Symbol("MENU_FIXEDSIZE");
                if (lFixedSize)
                {
                    oItem.State = MFS_CHECKED;
                }
                ((cMenu)oMenu).AddItem(oItem);
                oItem.MenuID = oItem.MenuID + 1u;
                oItem.Type = MF_STRING;
                oItem.State = MFS_ENABLED;
                oItem.Caption = PririZa.Functions.rpLangString(4518u);
                oItem.Description = PririZa.Functions.rpLangString(4519u);
                oItem.symCommand = new Vulcan.__Symbol("MENU_SKIPBANDIFEMPTY");
                if (lSkipIfEmpty)
                {
                    oItem.State = MFS_CHECKED;
                }
                ((cMenu)oMenu).AddItem(oItem);
                // Print On Every Page is offered only for group header bands, type codes 0 to 499.
                if (this.IsGroupHeaderType)
                {
                    oItem.MenuID = oItem.MenuID + 1u;
                    oItem.Type = MF_STRING;
                    oItem.State = MFS_ENABLED;
                    oItem.Caption = PririZa.Functions.rpLangString(4524u);
                    oItem.Description = PririZa.Functions.rpLangString(4525u);
                    oItem.symCommand = new Vulcan.__Symbol("MENU_PRINTONEVERYPAGE");
                    if (lPrintEveryPage)
                    {
                        oItem.State = MFS_CHECKED;
                    }
                    ((cMenu)oMenu).AddItem(oItem);
                }
                oItem.Type = MF_SEPARATOR;
                ((cMenu)oMenu).AddItem(oItem);
                oItem.MenuID = oItem.MenuID + 1u;
                oItem.Type = MF_STRING;
                oItem.State = MFS_ENABLED;
                oItem.Caption = PririZa.Functions.rpLangString(4526u);
                oItem.Description = PririZa.Functions.rpLangString(4527u);
                oItem.symCommand = new Vulcan.__Symbol("MENU_SELECTALL");
                ((cMenu)oMenu).AddItem(oItem);
                oItem.MenuID = oItem.MenuID + 1u;
                oItem.State = MFS_ENABLED;
                oItem.Caption = PririZa.Functions.rpLangString(4522u);
                oItem.Description = PririZa.Functions.rpLangString(4523u);
                oItem.symCommand = new Vulcan.__Symbol("MENU_SETSIZE");
                ((cMenu)oMenu).AddItem(oItem);
                // The padding entry is added for all bands except heading and padding bands, and
                // is checked when nBandPadding is above zero. For a detail band (1002) the string
                // entries get IDs 803 to 810, with padding last; a group header band also gets
                // Print On Every Page and ends at 811.
                if (nBandType != kBandTypeHeading && nBandType != kBandTypePadding)
                {
                    oItem.MenuID = oItem.MenuID + 1u;
                    oItem.State = MFS_ENABLED;
                    if (nBandPadding > 0)
                    {
                        oItem.State = MFS_CHECKED;
                    }
                    else
                    {
                        oItem.State = MFS_ENABLED;
                    }
                    oItem.Caption = PririZa.Functions.rpLangString(5067u);
                    oItem.Description = PririZa.Functions.rpLangString(5068u);
                    oItem.symCommand = new Vulcan.__Symbol("MENU_SETPADDING");
                    ((cMenu)oMenu).AddItem(oItem);
                }
            }
            // Shows the menu over the section's designer and then destroys it, even when the
            // caller supplied it.
            oMenu.ShowAsPopup(oSection.oDesigner, (cPoint)null);
            ((cMenu)oMenu).Destroy();
        }

        /// <summary>
        /// The Menu_PrintOnEveryPage method
        /// </summary>
        public virtual Vulcan.__Usual Menu_PrintOnEveryPage()
        {
            // Flips the option and tells the designer the report changed.
            lPrintEveryPage = !lPrintEveryPage;
            oSection.oDesigner.ReportUpdated();
            return Vulcan.__Usual._NIL;
        }

        /// <summary>
        /// The ExportCfg method
        /// </summary>
        public virtual bool ExportCfg(rpFileIO oFileIO)
        {
            string cLine = "";
            cLine = VulcanRTFuncs.Functions.Str(nBandType, 5, 0) + "\u0001";
            cLine += VulcanRTFuncs.Functions.Str(nBandHeight, 10, 0) + "\u0001";
            cLine += (lFixedSize ? "Y" : "N") + "\u0001";
            cLine += cCaption + "\u0001";
            cLine += (lForceEject ? "Y" : "N") + "\u0001";
            cLine += cEjectWhen + "\u0001";
            cLine += (lSkipIfEmpty ? "Y" : "N") + "\u0001";
            cLine += cPrintWhen + "\u0001";
            cLine += (lPrintEveryPage ? "Y" : "N") + "\u0001";
            cLine += VulcanRTFuncs.Functions.Str(nBandPadding, 10, 0) + "\u0001";
            // Length example: the fixed-width parts and separators take 39 characters, so the
            // caption Detail with empty conditions gives 45, written as three spaces and 45.
            oFileIO.Write("05");
            oFileIO.Write(VulcanRTFuncs.Functions.Str(VulcanRTFuncs.Functions.Len(cLine), 5, 0));
            oFileIO.Write(cLine);
            // Next come the object count in 5 characters and, for each object, its ObjType in 5
            // characters followed by whatever the object writes for itself.
            uint nObj = VulcanRTFuncs.Functions.ALen(aObjList);
            oFileIO.Write(VulcanRTFuncs.Functions.Str(nObj, 5, 0));
            for (uint i = 1; i <= nObj; i++)
            {
                rpRectangle oObject = (rpRectangle)Vulcan.__Usual.ToObject(aObjList.__GetElement((int)i - 1));
                oFileIO.Write(VulcanRTFuncs.Functions.Str(oObject.ObjType, 5, 0));
                oObject.ExportCfg(oFileIO);
            }
            return true;
        }

        /// <summary>Reads back what ExportCfg writes: the band's record ("05", length 5), the number of objects
        /// (5) and each object (its type, 5, then its own records).</summary>
        public virtual bool ImportCfg(rpFileIO oFileIO, rpSection oSection, Vulcan.__VOFloat nXScale, Vulcan.__VOFloat nYScale, string cDfltPath, string cRptPath, string cDataDict)
        {
            // The state is set before reading and again after each child.
            PririZa.Functions.SetReportProState(RPSTATE_INTERNAL_BAND);
            // Any other tag returns false at once; the two characters have already been consumed.
            if (oFileIO.Read(2) != "05")
            {
                return false;
            }
            // Reads the length, then exactly that many characters, and splits them on the
            // separator; the trailing separator leaves an empty last element. f gives empty text
            // for any missing field, so a shorter record still loads, with empty or false values
            // for the fields it lacks.
            string[] a = oFileIO.Read((int)VulcanRTFuncs.Functions.Val(oFileIO.Read(5))).Split('\u0001');
            System.Func<int, string> f = i => i < a.Length ? a[i] : "";
            this.nBandType = (int)VulcanRTFuncs.Functions.Val(f(0));
            // The height is scaled by nYScale and rounded before mapping: 200 with a scale of 1.5
            // becomes 300 before MapObjPixelY2DevicePixel.
            this.nBandHeight = WelnoRix.Functions.MapObjPixelY2DevicePixel((int)System.Math.Round((double)VulcanRTFuncs.Functions.Val(f(1)) * (double)nYScale));
            this.lFixedSize = f(2) == "Y";
            this.cCaption = f(3);
            this.lForceEject = f(4) == "Y";
            this.cEjectWhen = f(5);
            this.lSkipIfEmpty = f(6) == "Y";
            this.cPrintWhen = f(7);
            this.lPrintEveryPage = f(8) == "Y";
            // Padding is taken as written, with no scale and no mapping.
            this.nBandPadding = (int)VulcanRTFuncs.Functions.Val(f(9));
            uint nObjs = (uint)VulcanRTFuncs.Functions.Val(oFileIO.Read(5));
            for (uint i = 1u; i <= nObjs; i++)
            {
                int nObjType = (int)VulcanRTFuncs.Functions.Val(oFileIO.Read(5));
                // Each child is created from its type code with this band as parent. The data
                // source comes from the oSection parameter, which hides the field of the same
                // name.
                rpRectangle oChild = (rpRectangle)WelnoRix.Functions.CreateRpDrawObject(nObjType, this, Vulcan.__Usual._NIL, Vulcan.__Usual._NIL, oSection.oDataSource);
                // An unknown type stops the import by throwing, so later records are left unread.
                if (oChild == null)
                {
                    Vulcan.Error oError = new Vulcan.Error();
                    oError.Description = PririZa.Functions.rpLangString(4061u);
                    throw oError;
                }
                // A child whose own import returns false is not added to the list.
                if (oChild.ImportCfg(oFileIO, oSection, nXScale, nYScale, cDfltPath, cRptPath, cDataDict, 0))
                {
                    VulcanRTFuncs.Functions.AAdd(aObjList, oChild);
                }
                PririZa.Functions.SetReportProState(RPSTATE_INTERNAL_BAND);
            }
            return true;
        }

        /// <summary>
        /// The HitTestObject method
        /// </summary>
        public virtual bool HitTestObject(cPoint oPoint, ref object oObj)
        {
            // Walks from the last object to the first, so where objects overlap, the one nearest
            // the end of the list wins. oObj is left unchanged when nothing is hit, and with an
            // empty list the loop body never runs.
            for (uint nObj = VulcanRTFuncs.Functions.ALen(aObjList); nObj >= 1; nObj--)
            {
                rpRectangle oObject = (rpRectangle)Vulcan.__Usual.ToObject(aObjList.__GetElement((int)nObj - 1));
                if (oObject.HitTest(oPoint))
                {
                    oObj = oObject;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// The InitExpressions method
        /// </summary>
        public virtual bool InitExpressions(rpSection oSection, Vulcan.__Array aFlds, uint nFlds, Vulcan.__Array aVars, uint nVars)
        {
            // Compiles each non-empty condition against the field and variable lists, then runs
            // the block once to check that it yields a logical value. A condition that fails to
            // compile or returns another type is set to NIL after an error dialog shows the
            // expression text, so OK2Print then treats the band as having no print condition. The
            // call still returns true.
            PririZa.Functions.SetReportProState(RPSTATE_INTERNAL3);
            Vulcan.Error oError;
            if (!VulcanRTFuncs.Functions.Empty((Vulcan.__Usual)cEjectWhen))
            {
                bEjectWhenBlk = oSection.ExpBlk(aFlds, nFlds, aVars, nVars, cEjectWhen);
                if (bEjectWhenBlk == Vulcan.__Usual._NIL || VulcanRTFuncs.Functions.UsualType(PririZa.Functions.ExecuteCodeBlock(bEjectWhenBlk)) != LOGIC)
                {
                    bEjectWhenBlk = Vulcan.__Usual._NIL;
                    oError = new Vulcan.Error();
                    oError.Description = PririZa.Functions.rpLangString(4024u) + cEjectWhen;
                    PririZa.Functions.ShowErrorDlg(oError, true);
                }
            }
            if (!VulcanRTFuncs.Functions.Empty((Vulcan.__Usual)cPrintWhen))
            {
                bPrintWhenBlk = oSection.ExpBlk(aFlds, nFlds, aVars, nVars, cPrintWhen);
                if (bPrintWhenBlk == Vulcan.__Usual._NIL || VulcanRTFuncs.Functions.UsualType(PririZa.Functions.ExecuteCodeBlock(bPrintWhenBlk)) != LOGIC)
                {
                    bPrintWhenBlk = Vulcan.__Usual._NIL;
                    oError = new Vulcan.Error();
                    oError.Description = PririZa.Functions.rpLangString(4028u) + cPrintWhen;
                    PririZa.Functions.ShowErrorDlg(oError, true);
                }
            }
            uint u = VulcanRTFuncs.Functions.ALen(aObjList);
            for (uint nObj = 1; nObj <= u; nObj++)
            {
                rpRectangle oObject = (rpRectangle)Vulcan.__Usual.ToObject(aObjList.__GetElement((int)nObj - 1));
                // Children compile their own expressions with the same lists.
                oObject.InitExpressions(oSection, aFlds, nFlds, aVars, nVars, 0);
            }
            return true;
        }

        /// <summary>
        /// The IsGroupHeaderType property
        /// </summary>
        public virtual bool IsGroupHeaderType
        {
            get
            {
                // True for codes 0 through 499. Heading (-1), cover (500), title (-100), padding
                // (1001) and detail (1002) all fall outside this range.
                return nBandType > -1 && nBandType < 500;
            }
        }

        /// <summary>
        /// The Menu_SetSize method
        /// </summary>
        public virtual Vulcan.__Usual Menu_SetSize()
        {
            // Opens the height dialog with the caption, the current height and the section's print
            // area height. Only when InitParams reports success is the new height taken and the
            // section told through OnBandSize.
            rpBandHeightDlg oDlg = new rpBandHeightDlg(new Vulcan.__Usual[] { new Vulcan.__Usual((object)oSection.oDesigner) });
            if (oDlg.InitParams(cCaption, nBandHeight, oSection.PrintAreaHeight))
            {
                nBandHeight = oDlg.BandHeight;
                oSection.OnBandSize();
            }
            return Vulcan.__Usual._NIL;
        }

        /// <summary>
        /// The MaxObjectPositionY property
        /// </summary>
        public virtual int MaxObjectPositionY
        {
            get
            {
                // Largest AbsBottom among the objects, starting from 0. An empty band, or one
                // whose objects all have bottoms at or below 0, gives 0.
                int nMaxY = 0;
                uint nObj = VulcanRTFuncs.Functions.ALen(aObjList);
                for (uint n = 1; n <= nObj; n++)
                {
                    rpRectangle oObject = (rpRectangle)Vulcan.__Usual.ToObject(aObjList.__GetElement((int)n - 1));
                    nMaxY = (int)VulcanRTFuncs.Functions.Max((Vulcan.__Usual)nMaxY, (Vulcan.__Usual)oObject.AbsBottom);
                }
                return nMaxY;
            }
        }

        /// <summary>
        /// The Menu_FixedSize method
        /// </summary>
        public virtual Vulcan.__Usual Menu_FixedSize()
        {
            // Flips the option and marks the report as changed.
            lFixedSize = !lFixedSize;
            oSection.oDesigner.ReportUpdated();
            return Vulcan.__Usual._NIL;
        }

        /// <summary>
        /// The Send2Front method
        /// </summary>
        public virtual cBoundingBox Send2Front()
        {
            // nObj is the current position and n only counts passes, so each original object is
            // checked once. A selected object is copied into an extra slot at the end, deleted
            // from its position (which shifts the rest left), and the array is cut back to its
            // size; nObj then stays put to examine the object that moved in. [A, B, C] with B
            // selected gives [A, C, B]; with B and C selected it gives [A, B, C], so moved objects
            // keep their order.
            uint nObj = 1;
            cBoundingBox oBB = null;
            uint nObjCount = VulcanRTFuncs.Functions.ALen(aObjList);
            for (uint n = 1; n <= nObjCount; n++)
            {
                rpRectangle oObject = (rpRectangle)Vulcan.__Usual.ToObject(aObjList.__GetElement((int)nObj - 1));
                if (oObject.Selected)
                {
                    if (oBB == null)
                    {
                        oBB = oObject.FullBoundingBox;
                    }
                    else
                    {
                        oBB.Join(oObject.FullBoundingBox);
                    }
                    VulcanRTFuncs.Functions.ASize(aObjList, nObjCount + 1u);
                    aObjList.__SetElement(aObjList.__GetElement((int)nObj - 1), (int)nObjCount);
                    VulcanRTFuncs.Functions.ADel(aObjList, nObj);
                    VulcanRTFuncs.Functions.ASize(aObjList, nObjCount);
                    --nObj;
                }
                ++nObj;
            }
            // Returns the joined bounding box of the moved objects, or null when none is selected.
            return oBB;
        }

        /// <summary>
        /// The Menu_ForceEjectWhen method
        /// </summary>
        public virtual Vulcan.__Usual Menu_ForceEjectWhen()
        {
            // Opens the expression builder on the current eject condition. On success the text is
            // stored and compiled here without field or variable arrays, and an empty text clears
            // the block. InitExpressions compiles it again with the report's lists.
            rpExpBuilderDlg oDlg = new rpExpBuilderDlg(new Vulcan.__Usual[] { new Vulcan.__Usual((object)oSection.oDesigner) });
            if (oDlg.InitParams(PririZa.Functions.rpLangString(4656u), oSection, cEjectWhen, true, true, 1, true, oSection.Tables, oSection.Fields, PririZa.Functions.GenFunctions(), oSection.Variables, (Vulcan.__Array)null, true))
            {
                cEjectWhen = oDlg.Expression;
                if (VulcanRTFuncs.Functions.Empty((Vulcan.__Usual)cEjectWhen))
                {
                    bEjectWhenBlk = Vulcan.__Usual._NIL;
                }
                else
                {
                    bEjectWhenBlk = oSection.ExpBlk((Vulcan.__Array)null, 0u, (Vulcan.__Array)null, 0u, cEjectWhen);
                }
                oSection.oDesigner.ReportUpdated();
            }
            return Vulcan.__Usual._NIL;
        }

        /// <summary>
        /// The Menu_ForcePageEject method
        /// </summary>
        public virtual Vulcan.__Usual Menu_ForcePageEject()
        {
            lForceEject = !lForceEject;
            oSection.oDesigner.ReportUpdated();
            return Vulcan.__Usual._NIL;
        }

        /// <summary>
        /// The Menu_PrintWhen method
        /// </summary>
        public virtual Vulcan.__Usual Menu_PrintWhen()
        {
            // Same flow as Menu_ForceEjectWhen, applied to the print condition.
            rpExpBuilderDlg oDlg = new rpExpBuilderDlg(new Vulcan.__Usual[] { new Vulcan.__Usual((object)oSection.oDesigner) });
            if (oDlg.InitParams(PririZa.Functions.rpLangString(4751u), oSection, cPrintWhen, true, true, 1, true, oSection.Tables, oSection.Fields, PririZa.Functions.GenFunctions(), oSection.Variables, (Vulcan.__Array)null, true))
            {
                cPrintWhen = oDlg.Expression;
                if (VulcanRTFuncs.Functions.Empty((Vulcan.__Usual)cPrintWhen))
                {
                    bPrintWhenBlk = Vulcan.__Usual._NIL;
                }
                else
                {
                    bPrintWhenBlk = oSection.ExpBlk((Vulcan.__Array)null, 0u, (Vulcan.__Array)null, 0u, cPrintWhen);
                }
                oSection.oDesigner.ReportUpdated();
            }
            return Vulcan.__Usual._NIL;
        }

        /// <summary>
        /// The Menu_SelectAll method
        /// </summary>
        public virtual Vulcan.__Usual Menu_SelectAll()
        {
            // When GetAsyncKeyState reports key 16 as down (bit 0x8000), the section's current
            // selection is cleared first. In either case this band's objects are then added to it.
            if ((VeltaTro.Functions.GetAsyncKeyState(16) & 0x8000) != 0)
            {
                oSection.DeselectAllObjects();
            }
            rpRectangle oObject = null;
            cBoundingBox oBB = null;
            uint u = VulcanRTFuncs.Functions.ALen(aObjList);
            if (u != 0)
            {
                for (uint n = 1; n <= u; n++)
                {
                    oObject = (rpRectangle)Vulcan.__Usual.ToObject(aObjList.__GetElement((int)n - 1));
                    // Select receives and returns the running bounding box, and AScan keeps
                    // oSection.aSelected free of duplicates.
                    oBB = oObject.Select(true, oBB);
                    if (VulcanRTFuncs.Functions.AScan((Vulcan.__Usual)oSection.aSelected, new Vulcan.__Usual((object)oObject)) == 0u)
                    {
                        VulcanRTFuncs.Functions.AAdd(oSection.aSelected, new Vulcan.__Usual((object)oObject));
                    }
                }
                if (oBB != null)
                {
                    oSection.oDesigner.RepaintBoundingBox(oSection.XlateObjBB2Device(this, oBB));
                }
                // LastSelected becomes the last object in the list.
                oSection.LastSelected = oObject;
            }
            // The repaint, menu refresh and position display run even for an empty band.
            oSection.oDesigner.ForcePaint();
            oSection.MenuInitialize(true, true);
            oSection.ShowObjectPosition();
            return Vulcan.__Usual._NIL;
        }

        /// <summary>
        /// The Menu_SetPadding method
        /// </summary>
        public virtual Vulcan.__Usual Menu_SetPadding()
        {
            // Same pattern as Menu_SetSize, applied to padding, except that the designer is
            // notified through ReportUpdated.
            rpBandPaddingDlg oDlg = new rpBandPaddingDlg(new Vulcan.__Usual[] { new Vulcan.__Usual((object)oSection.oDesigner) });
            if (oDlg.InitParams(cCaption, nBandPadding, oSection.PrintAreaHeight))
            {
                nBandPadding = oDlg.BandPadding;
                oSection.oDesigner.ReportUpdated();
            }
            return Vulcan.__Usual._NIL;
        }

        /// <summary>
        /// The PrintEnd method
        /// </summary>
        public virtual bool PrintEnd(rpPrinter oPrinter)
        {
            // Passes the end of printing to each object in list order.
            uint u = VulcanRTFuncs.Functions.ALen(aObjList);
            for (uint nObj = 1; nObj <= u; nObj++)
            {
                rpRectangle oObject = (rpRectangle)Vulcan.__Usual.ToObject(aObjList.__GetElement((int)nObj - 1));
                oObject.PrintEnd(oPrinter);
            }
            return true;
        }

        /// <summary>
        /// The SelectObjectsFromObjectArea method
        /// </summary>
        public virtual cBoundingBox SelectObjectsFromObjectArea(cBoundingBox oArea, Vulcan.__Array aObjs)
        {
            // Selects each object that intersects oArea, appends it to aObjs and returns their
            // joined bounding box, or null if none intersects. Objects outside the area keep their
            // current selection state, and aObjs is not checked for duplicates.
            cBoundingBox oBB;
            cBoundingBox oThisBB = null;
            uint u = VulcanRTFuncs.Functions.ALen(aObjList);
            for (uint n = 1; n <= u; n++)
            {
                rpRectangle oObject = (rpRectangle)Vulcan.__Usual.ToObject(aObjList.__GetElement((int)n - 1));
                if (oObject.IntersectsHitTestArea(oArea))
                {
                    oThisBB = oObject.Select(true, oThisBB);
                    VulcanRTFuncs.Functions.AAdd(aObjs, new Vulcan.__Usual((object)oObject));
                }
            }
            oBB = oThisBB;
            return oBB;
        }

        /// <summary>
        /// The Menu_SkipBandifEmpty method
        /// </summary>
        public virtual Vulcan.__Usual Menu_SkipBandifEmpty()
        {
            lSkipIfEmpty = !lSkipIfEmpty;
            oSection.oDesigner.ReportUpdated();
            return Vulcan.__Usual._NIL;
        }

        /// <summary>
        /// The OK2Print method
        /// </summary>
        public virtual bool OK2Print()
        {
            // With no compiled print condition the band prints; otherwise the block runs and its
            // result is cast to bool. A condition that was only loaded from a file has no block
            // until InitExpressions runs, so this returns true for it before then.
            return bPrintWhenBlk == Vulcan.__Usual._NIL || (bool)PririZa.Functions.ExecuteCodeBlock(bPrintWhenBlk);
        }

        /// <summary>
        /// The SelectAll method
        /// </summary>
        public virtual cBoundingBox SelectAll(Vulcan.__Array aSelected)
        {
            // Selects every object and appends each to aSelected without a duplicate check, unlike
            // Menu_SelectAll. Returns the joined bounding box, or null for an empty band.
            cBoundingBox oBB;
            cBoundingBox oThisBB = null;
            uint u = VulcanRTFuncs.Functions.ALen(aObjList);
            for (uint n = 1; n <= u; n++)
            {
                rpRectangle oObject = (rpRectangle)Vulcan.__Usual.ToObject(aObjList.__GetElement((int)n - 1));
                oThisBB = oObject.Select(true, oThisBB);
                VulcanRTFuncs.Functions.AAdd(aSelected, new Vulcan.__Usual((object)oObject));
            }
            oBB = oThisBB;
            return oBB;
        }

        /// <summary>
        /// The Send2Back method
        /// </summary>
        public virtual cBoundingBox Send2Back()
        {
            // Moves each selected object to the start. The array grows by one, AIns opens slot 1
            // and pushes everything right, the object (now at n + 1) is copied into slot 1, its
            // old copy is deleted, and the size is restored. The earlier objects end up one place
            // right, so n needs no adjustment. Several selected objects end up reversed: [A, B, C]
            // with B and C selected becomes [C, B, A].
            cBoundingBox oBB = null;
            uint nObjCount = VulcanRTFuncs.Functions.ALen(aObjList);
            for (uint n = 1; n <= nObjCount; n++)
            {
                rpRectangle oObject = (rpRectangle)Vulcan.__Usual.ToObject(aObjList.__GetElement((int)n - 1));
                if (oObject.Selected)
                {
                    if (oBB == null)
                    {
                        oBB = oObject.FullBoundingBox;
                    }
                    else
                    {
                        oBB.Join(oObject.FullBoundingBox);
                    }
                    VulcanRTFuncs.Functions.ASize(aObjList, nObjCount + 1u);
                    VulcanRTFuncs.Functions.AIns(aObjList, 1u);
                    aObjList.__SetElement(aObjList.__GetElement((int)n), 0);
                    VulcanRTFuncs.Functions.ADel(aObjList, n + 1u);
                    VulcanRTFuncs.Functions.ASize(aObjList, nObjCount);
                }
            }
            return oBB;
        }

        /// <summary>
        /// The TagUsedFields method
        /// </summary>
        public virtual void TagUsedFields(Vulcan.__Array aFlds, uint nFlds)
        {
            // Marks the fields used by both condition texts, then by each object.
            PririZa.Functions.TagUsedFields(aFlds, nFlds, this.cEjectWhen);
            PririZa.Functions.TagUsedFields(aFlds, nFlds, this.cPrintWhen);
            uint n = VulcanRTFuncs.Functions.ALen(aObjList);
            for (uint i = 1; i <= n; i++)
            {
                rpRectangle oObject = (rpRectangle)Vulcan.__Usual.ToObject(aObjList.__GetElement((int)i - 1));
                oObject.TagUsedFields(aFlds, nFlds);
            }
        }

        /// <summary>
        /// The TransferDrawObject method
        /// </summary>
        public virtual bool TransferDrawObject(rpRectangle oObj, rpBand oDestinationBand)
        {
            bool lRet;
            // AScan gives the 1-based position of oObj, or 0 if it is not in this band, in which
            // case nothing changes and false is returned. Otherwise the object is re-owned,
            // appended to the destination and removed here with the same ADel and ASize pair used
            // elsewhere.
            uint nRec = VulcanRTFuncs.Functions.AScan((Vulcan.__Usual)aObjList, new Vulcan.__Usual((object)oObj));
            if (nRec != 0u)
            {
                oObj.Owner = oDestinationBand;
                VulcanRTFuncs.Functions.AAdd(oDestinationBand.aObjList, new Vulcan.__Usual((object)oObj));
                VulcanRTFuncs.Functions.ADel(aObjList, nRec);
                VulcanRTFuncs.Functions.ASize(aObjList, VulcanRTFuncs.Functions.ALen(aObjList) - 1u);
                lRet = true;
            }
            else
            {
                lRet = false;
            }
            return lRet;
        }

        /// <summary>
        /// The ImportCfgFromXml method
        /// </summary>
        public virtual bool ImportCfgFromXml(XElement oXml, rpSection oSection, Vulcan.__VOFloat nXScale, Vulcan.__VOFloat nYScale, string cDfltPath, string cRptPath, string cDataDict)
        {
            // A null element leaves the band unchanged and still counts as success.
            if (oXml == null)
            {
                return true;
            }

            PririZa.Functions.SetReportProState(RPSTATE_INTERNAL_BAND);

            this.nBandType = (int)VulcanRTFuncs.Functions.Val(oXml.Attribute("BandType")?.Value ?? "0");
            // The height is mapped as read, with no nYScale applied.
            this.nBandHeight = WelnoRix.Functions.MapObjPixelX2DevicePixel((int)VulcanRTFuncs.Functions.Val(oXml.Attribute("BandHeight")?.Value ?? "0"));

            int nFix = 0;
            this.lFixedSize = (oXml.Attribute("FixedSize")?.Value ?? "false") == "true";

            // The caption and both conditions come from an attribute if one is present, otherwise
            // from a child element as ExportCfg2Xml writes them, otherwise they are empty.
            this.cCaption = oXml.Attribute("Caption")?.Value ?? oXml.Element("Caption")?.Value ?? "";
            this.lForceEject = (oXml.Attribute("ForceEject")?.Value ?? "false") == "true";
            this.cEjectWhen = oXml.Attribute("EjectWhen")?.Value ?? oXml.Element("EjectWhen")?.Value ?? "";
            this.lSkipIfEmpty = (oXml.Attribute("SkipIfEmpty")?.Value ?? "false") == "true";
            this.cPrintWhen = oXml.Attribute("PrintWhen")?.Value ?? oXml.Element("PrintWhen")?.Value ?? "";

            this.lPrintEveryPage = (oXml.Attribute("PrintEveryPage")?.Value ?? "false") == "true";
            this.nBandPadding = (int)VulcanRTFuncs.Functions.Val(oXml.Attribute("BandPadding")?.Value ?? "0");

            // For the five known band types the stored caption is replaced by a localized one;
            // other types, such as group headers, keep the saved caption.
            if (this.nBandType == kBandTypeHeading)
            {
                this.cCaption = PririZa.Functions.rpLangString(4716u);
            }
            else if (this.nBandType == kBandTypeCover)
            {
                this.cCaption = PririZa.Functions.rpLangString(4714u);
            }
            else if (this.nBandType == kBandTypePadding)
            {
                this.cCaption = PririZa.Functions.rpLangString(4715u);
            }
            else if (this.nBandType == kBandTypeDetail)
            {
                this.cCaption = PririZa.Functions.rpLangString(4502u);
            }
            else if (this.nBandType == kBandTypeTitle)
            {
                this.cCaption = PririZa.Functions.rpLangString(4501u);
            }

            // Import children
            if (oXml.Element("Items") != null && oXml.Element("Items").HasElements == true)
            {
                // Children are read in document order, and each ObjType attribute picks the class,
                // defaulting to 0 when it is missing. Unlike ImportCfg, the data source here comes
                // from the band's own oSection field.
                System.Collections.Generic.List<XElement> oBodyElements = new System.Collections.Generic.List<XElement>();
                XElement oChildXml;

                oBodyElements.AddRange(oXml.Element("Items").Elements());
                uint uiCount = (uint)oBodyElements.Count;
                for (uint nChild = 1; nChild <= uiCount; nChild++)
                {
                    oChildXml = oBodyElements[(int)nChild - 1];

                    uint uiObjType = (uint)VulcanRTFuncs.Functions.Val(oChildXml.Attribute("ObjType")?.Value ?? "0");
                    rpRectangle oChild = (rpRectangle)WelnoRix.Functions.CreateRpDrawObject((int)uiObjType, this, Vulcan.__Usual._NIL, Vulcan.__Usual._NIL, this.oSection.oDataSource);
                    // An unknown type shows an error dialog and the import goes on with the next
                    // child, where ImportCfg would throw instead.
                    if (oChild == null)
                    {
                        Vulcan.Error oError = new Vulcan.Error();
                        oError.Description = PririZa.Functions.rpLangString(4061u);
                        PririZa.Functions.ShowErrorDlg(oError, true);
                    }
                    else if (oChild.ImportCfgFromXml(oChildXml, oSection, nXScale, nYScale, cDfltPath, cRptPath, cDataDict, 0))
                    {
                        VulcanRTFuncs.Functions.AAdd(aObjList, new Vulcan.__Usual((object)oChild));
                    }

                    // The state is set again before the next child.
                    PririZa.Functions.SetReportProState(RPSTATE_INTERNAL_BAND);
                }
            }

            if (nFix > 0)
            {
                AdjustObjectPos(0, -nFix);
            }

            return true;
        }
    }
}
