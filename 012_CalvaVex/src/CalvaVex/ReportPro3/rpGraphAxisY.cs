/*
 * Wraps one Y axis of a graph held by an engine handle. The constructor finds the axis handle
 * through the owning graph, gives the engine a handle to this object and two callback pointers,
 * and builds three font wrappers from the same axis handle. Each property then reads or writes one
 * engine attribute through oAccess and oAssign, converting booleans, colours, strings and doubles
 * on the way. Only cPicture lives on the managed side, and the Cfg and XML import and export
 * methods save and restore just that string. Destroy releases the GCHandle taken in the
 * constructor.
 */
namespace CalvaVex.ReportPro3
{
    using System.Runtime.InteropServices;
    using System.Xml.Linq;


    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    public class rpGraphAxisY
    {
        /// <summary>
        /// Normal GCHandle to this object. It is allocated in the constructor and released only by
        /// Destroy, and while it is held the object cannot be collected.
        /// </summary>
        protected GCHandle gch;

        public rpGraph oGraph;

        /// <summary>
        /// Engine handle of this axis. Every property below addresses the engine through it.
        /// </summary>
        public uint hAxis;

        public rpGraphFont oTitleFont;

        public rpGraphFont oHeaderFont;

        public rpGraphFont oLabelFont;

        /// <summary>
        /// Picture string kept only in managed state. It is the single value that ExportCfg,
        /// ImportCfg and the XML methods persist.
        /// </summary>
        public string cPicture;

        [Vulcan.Internal.ClipperCallingConvention(new string[] {
                "oGraph",
                "lLeftAxis"})]
        public rpGraphAxisY(params Vulcan.__Usual[] args)
        {
            // Arguments arrive as a Clipper-style array. A null or short array leaves the missing
            // values as default usuals.
            Vulcan.__Usual uGraph = default(Vulcan.__Usual), uLeftAxis = default(Vulcan.__Usual);
            if (((args != null)
                        && (args.Length > 0)))
            {
                uGraph = args[0];
                if ((args.Length > 1))
                    uLeftAxis = args[1];
            }
            this.cPicture = "";
            this.gch = GCHandle.Alloc(this);
            // The first argument must be an rpGraph. Its hGraph field is read late-bound by name
            // to reach the engine graph that owns the axis.
            this.oGraph = ((rpGraph)(Vulcan.__Usual.ToObject(uGraph)));
            // A true second argument reads one axis property id from the graph, and any other
            // value reads the other id.
            if ((bool)(uLeftAxis))
            {
                this.hAxis = WelnoRix.Functions.oAccess(((uint)(VulcanRTFuncs.Functions.IVarGet(Vulcan.__Usual.ToObject(uGraph), "hGraph"))), ((uint)(33620478)), ((uint)(0)));
            }
            else
            {
                this.hAxis = WelnoRix.Functions.oAccess(((uint)(VulcanRTFuncs.Functions.IVarGet(Vulcan.__Usual.ToObject(uGraph), "hGraph"))), ((uint)(33620488)), ((uint)(0)));
            }
            // These assignments need hAxis to be set first. The engine receives this object's
            // GCHandle as a 32-bit value, then the error callback pointer, then the Y-axis format
            // callback pointer.
            WelnoRix.Functions.oAssign(this.hAxis, ((uint)(66561)), ((uint)(int)GCHandle.ToIntPtr(this.gch)), ((uint)(0)));
            WelnoRix.Functions.oAssign(this.hAxis, ((uint)(66305)), ((uint)(int)Marshal.GetFunctionPointerForDelegate(WelnoRix.Functions.ptrLLBCallBackError)), ((uint)(0)));
            WelnoRix.Functions.oAssign(this.hAxis, ((uint)(33816686)), ((uint)(int)Marshal.GetFunctionPointerForDelegate(WelnoRix.Functions.ptrLLBCallBackYAxisFmt)), ((uint)(0)));
            // The fonts come last because each one reads its own font handle from hAxis with a
            // distinct property id.
            this.oTitleFont = new rpGraphFont(new Vulcan.__Usual[] {
                        ((Vulcan.__Usual)(this.hAxis)),
                        ((Vulcan.__Usual)(33817186u))});
            this.oHeaderFont = new rpGraphFont(new Vulcan.__Usual[] {
                        ((Vulcan.__Usual)(this.hAxis)),
                        ((Vulcan.__Usual)(33817086u))});
            this.oLabelFont = new rpGraphFont(new Vulcan.__Usual[] {
                        ((Vulcan.__Usual)(this.hAxis)),
                        ((Vulcan.__Usual)(33817276u))});
        }

        /// <summary>
        /// Any non-zero engine value reads as true, and the setter writes 1 or 0.
        /// </summary>
        public virtual bool AutoStep
        {
            get
            {
                return (WelnoRix.Functions.oAccess(this.hAxis, 33816976, 0) != 0);
            }
            set
            {
                WelnoRix.Functions.oAssign(this.hAxis, 33816976, ((uint)(value ? 1 : 0)), 0);
            }
        }

        /// <summary>
        /// Frees the constructor's GCHandle so the object can be collected. Call it only once,
        /// because freeing an already freed GCHandle throws.
        /// </summary>
        public virtual bool Destroy()
        {
            this.gch.Free();
            return true;
        }

        public virtual XElement ExportCfg2Xml()
        {
            XElement pXml;

            // Only the picture goes into the XML, as a Picture attribute on a GraphAxisY element.
            // Engine-side settings such as colours, scale and steps are not written.
            pXml = new XElement(((XName)("GraphAxisY")));
            pXml.Add(new XAttribute(((XName)("Picture")), this.cPicture));
            return pXml;
        }

        public virtual bool AutoSize
        {
            get
            {
                return (WelnoRix.Functions.oAccess(this.hAxis, 33816876, 0) != 0);
            }
            set
            {
                WelnoRix.Functions.oAssign(this.hAxis, 33816876, ((uint)(value ? 1 : 0)), 0);
            }
        }

        /// <summary>
        /// Colours travel as integer RGB values and are converted with Rgb2Color and Color2Rgb.
        /// </summary>
        public virtual CalvaVex.Classmate.cColor Color
        {
            get
            {
                return WelnoRix.Functions.Rgb2Color(((int)(WelnoRix.Functions.oAccess(this.hAxis, 33816776, 0))));
            }
            set
            {
                WelnoRix.Functions.oAssign(this.hAxis, 33816776, ((uint)(WelnoRix.Functions.Color2Rgb(value))), 0);
            }
        }

        public virtual bool ExportCfg(rpFileIO oFileIO)
        {
            string cBuff;

            oFileIO.Write("01");
            cBuff = (this.cPicture + "\u0001");
            oFileIO.Write(VulcanRTFuncs.Functions.Str(new Vulcan.__Usual[] {
                        ((Vulcan.__Usual)((uint)(cBuff.Length))),
                        ((Vulcan.__Usual)(10)),
                        ((Vulcan.__Usual)(0))}));
            oFileIO.Write(cBuff);
            return true;
        }

        /// <summary>
        /// The getter copies the engine's zero-terminated string into a managed string. The setter
        /// allocates a temporary copy, passes its address and frees it as soon as oAssign returns,
        /// so the engine must take its own copy during that call.
        /// </summary>
        public virtual string Header
        {
            get
            {
                unsafe
                {
                    Vulcan.__Psz cRes;

                    cRes = ((Vulcan.__Psz)(WelnoRix.Functions.oAccess(this.hAxis, 33817076, 0)));
                    return VulcanRTFuncs.Functions.Psz2String(cRes);
                }
            }
            set
            {
                unsafe
                {
                    Vulcan.__Psz cRes;

                    cRes = VulcanRTFuncs.Functions.StringAlloc(value);
                    WelnoRix.Functions.oAssign(this.hAxis, 33817076, ((uint)(cRes)), 0);
                    VulcanRTFuncs.Functions.MemFree((void*)(cRes));
                }
            }
        }

        /// <summary>
        /// Major and minor step colours use the same RGB conversion as Color, each with its own
        /// property id.
        /// </summary>
        public virtual CalvaVex.Classmate.cColor StepMajorColor
        {
            get
            {
                return WelnoRix.Functions.Rgb2Color(((int)(WelnoRix.Functions.oAccess(this.hAxis, 33817006, 0))));
            }
            set
            {
                WelnoRix.Functions.oAssign(this.hAxis, 33817006, ((uint)(WelnoRix.Functions.Color2Rgb(value))), 0);
            }
        }

        public virtual CalvaVex.Classmate.cColor StepMinorColor
        {
            get
            {
                return WelnoRix.Functions.Rgb2Color(((int)(WelnoRix.Functions.oAccess(this.hAxis, 33817036, 0))));
            }
            set
            {
                WelnoRix.Functions.oAssign(this.hAxis, 33817036, ((uint)(WelnoRix.Functions.Color2Rgb(value))), 0);
            }
        }

        /// <summary>
        /// Only the Picture attribute is read, and the section, scale, path and load-state
        /// parameters go unused. The attribute must be present, since reading Value from a missing
        /// attribute throws.
        /// </summary>
        public virtual bool ImportCfgFromXml(XElement oXml, rpBaseSection oSection, Vulcan.__VOFloat nXScale, Vulcan.__VOFloat nYScale, string cDfltPath, string cRptPath, [Vulcan.Internal.DefaultParameterValue(0, 0)] int nLoadState)
        {
            this.cPicture = oXml.Attribute(((XName)("Picture"))).Value;
            return true;
        }

        /// <summary>
        /// Uses the same temporary-buffer string handling as Header, on a separate property id.
        /// </summary>
        public virtual string Title
        {
            get
            {
                unsafe
                {
                    Vulcan.__Psz cTitle;

                    cTitle = ((Vulcan.__Psz)(WelnoRix.Functions.oAccess(this.hAxis, 33817176, 0)));
                    return VulcanRTFuncs.Functions.Psz2String(cTitle);
                }
            }
            set
            {
                unsafe
                {
                    Vulcan.__Psz cTitle;

                    cTitle = VulcanRTFuncs.Functions.StringAlloc(value);
                    WelnoRix.Functions.oAssign(this.hAxis, 33817176, ((uint)(cTitle)), 0);
                    VulcanRTFuncs.Functions.MemFree((void*)(cTitle));
                }
            }
        }

        // The scale of the axis: the engine takes and gives a REAL8 through its address.
        protected virtual unsafe double GetReal8(uint nProperty)
        {
            // The engine returns the address of the value rather than the value itself. A null
            // address yields 0.0 instead of being dereferenced.
            double* pValue = (double*)(System.IntPtr)(long)WelnoRix.Functions.oAccess(this.hAxis, nProperty, 0);
            return pValue == null ? 0.0 : *pValue;
        }

        protected virtual unsafe void SetReal8(uint nProperty, double nValue)
        {
            // Passes the address of the parameter's local copy, which stays valid only while this
            // call runs.
            WelnoRix.Functions.oAssign(this.hAxis, nProperty, (uint)(ulong)&nValue, 0);
        }

        /// <summary>
        /// All five scale values go through GetReal8 and SetReal8, each with one fixed property id.
        /// </summary>
        public virtual double Min // GQ_YMIN
        {
            get { return this.GetReal8(33816896u); }
            set { this.SetReal8(33816896u, value); }
        }

        public virtual double Max // GQ_YMAX
        {
            get { return this.GetReal8(33816906u); }
            set { this.SetReal8(33816906u, value); }
        }

        public virtual double Base // GQ_YBASE
        {
            get { return this.GetReal8(33816916u); }
            set { this.SetReal8(33816916u, value); }
        }

        public virtual double StepMajor // GQ_YSTEPMAJOR
        {
            get { return this.GetReal8(33816996u); }
            set { this.SetReal8(33816996u, value); }
        }

        public virtual double StepMinor // GQ_YSTEPMINOR
        {
            get { return this.GetReal8(33817026u); }
            set { this.SetReal8(33817026u, value); }
        }

        /// <summary>Reads back what ExportCfg writes.</summary>
        public virtual bool ImportCfg(rpFileIO oFileIO)
        {
            // A wrong tag returns false after consuming two characters and leaves cPicture
            // unchanged.
            if (oFileIO.Read(2) != "01")
            {
                return false;
            }
            this.cPicture = oFileIO.Read((int)VulcanRTFuncs.Functions.Val(oFileIO.Read(10))).Split('\u0001')[0];
            return true;
        }
    }
}
