/*
 * Wraps the legend of an rpGraph. The constructor reads the legend handle from the graph's hGraph
 * through oAccess instead of creating one, then stores a GCHandle pointer and the error callback
 * on it. Each property or method then reads or writes one legend setting through oAccess and
 * oAssign. The position is a single setting holding one of five codes; the OnXxx methods write it
 * and the IsOnXxx methods test it for an exact match.
 */
using System;
using System.Runtime.InteropServices;
using CalvaVex.Classmate;
using Vulcan;
using DesignerFunctions = WelnoRix.Functions;
using RTFunctions = VulcanRTFuncs.Functions;

namespace CalvaVex.ReportPro3
{
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    public class rpGraphLegend
    {
        /// <summary>
        /// Selectors for oAccess and oAssign: oping_legend is read from the graph handle, and the
        /// others apply to hLegend.
        /// </summary>
        private const uint oping_legend = 33620368u;
        private const uint oping_prgErrorCallback = 66305u;
        private const uint oping_userFieldPtr = 66561u;
        private const uint oping_color_outline = 33882144u;
        private const uint oping_color_back = 33882145u;
        private const uint oping_position = 33882142u;
        private const uint oping_display = 33882132u;

        /// <summary>
        /// Codes stored under oping_position. Only one is stored at a time, so at most one IsOnXxx
        /// returns true.
        /// </summary>
        private const uint oping_pos_left = 1u;
        private const uint oping_pos_top = 2u;
        private const uint oping_pos_right = 3u;
        private const uint oping_pos_bottom = 4u;
        private const uint oping_pos_best = 5u;

        /// <exclude/>
        protected GCHandle SelfHandle;
        /// <exclude/>
        public rpGraph oGraph;
        /// <exclude/>
        public uint hLegend;

        /// <summary>
        /// oGraph is the only positional argument and must expose hGraph through IVarGet; the
        /// legend handle is read from that graph.
        /// </summary>
        [Vulcan.Internal.ClipperCallingConvention(new string[] { "oGraph" })]
        public rpGraphLegend(params __Usual[] args)
        {
            __Usual oGraphArg = default(__Usual);
            if (args != null && args.Length > 0)
            {
                oGraphArg = args[0];
            }

            this.SelfHandle = GCHandle.Alloc(this);
            this.oGraph = (rpGraph)__Usual.ToObject(oGraphArg);
            this.hLegend = DesignerFunctions.oAccess((uint)RTFunctions.IVarGet(__Usual.ToObject(oGraphArg), "hGraph"), oping_legend, 0u);
            DesignerFunctions.oAssign(this.hLegend, oping_userFieldPtr, (uint)(int)GCHandle.ToIntPtr(this.SelfHandle), 0u);
            DesignerFunctions.oAssign(this.hLegend, oping_prgErrorCallback, (uint)(int)Marshal.GetFunctionPointerForDelegate((Delegate)DesignerFunctions.ptrLLBCallBackError), 0u);
        }

        /// <summary>
        /// Frees only the GCHandle and issues no oDel, since hLegend was read from the graph rather
        /// than made with oNew. A second call throws from GCHandle.Free.
        /// </summary>
        public virtual bool Destroy()
        {
            this.SelfHandle.Free();
            return true;
        }

        /// <summary>
        /// Colours cross the engine as RGB integers through Color2Rgb and Rgb2Color.
        /// </summary>
        public virtual cColor ColorOutLine
        {
            get
            {
                return DesignerFunctions.Rgb2Color((int)DesignerFunctions.oAccess(this.hLegend, oping_color_outline, 0u));
            }
            set
            {
                DesignerFunctions.oAssign(this.hLegend, oping_color_outline, (uint)DesignerFunctions.Color2Rgb(value), 0u);
            }
        }

        public virtual cColor ColorBack
        {
            get
            {
                return DesignerFunctions.Rgb2Color((int)DesignerFunctions.oAccess(this.hLegend, oping_color_back, 0u));
            }
            set
            {
                DesignerFunctions.oAssign(this.hLegend, oping_color_back, (uint)DesignerFunctions.Color2Rgb(value), 0u);
            }
        }

        public virtual bool IsOnBottom()
        {
            return DesignerFunctions.oAccess(this.hLegend, oping_position, 0u) == oping_pos_bottom;
        }

        public virtual bool IsOnBest()
        {
            return DesignerFunctions.oAccess(this.hLegend, oping_position, 0u) == oping_pos_best;
        }

        public virtual bool IsOnLeft()
        {
            return DesignerFunctions.oAccess(this.hLegend, oping_position, 0u) == oping_pos_left;
        }

        public virtual bool IsOnRight()
        {
            return DesignerFunctions.oAccess(this.hLegend, oping_position, 0u) == oping_pos_right;
        }

        public virtual bool IsOnTop()
        {
            return DesignerFunctions.oAccess(this.hLegend, oping_position, 0u) == oping_pos_top;
        }

        public virtual void OnBest()
        {
            DesignerFunctions.oAssign(this.hLegend, oping_position, oping_pos_best, 0u);
        }

        public virtual void OnBottom()
        {
            DesignerFunctions.oAssign(this.hLegend, oping_position, oping_pos_bottom, 0u);
        }

        public virtual void OnLeft()
        {
            DesignerFunctions.oAssign(this.hLegend, oping_position, oping_pos_left, 0u);
        }

        public virtual void OnRight()
        {
            DesignerFunctions.oAssign(this.hLegend, oping_position, oping_pos_right, 0u);
        }

        public virtual void OnTop()
        {
            DesignerFunctions.oAssign(this.hLegend, oping_position, oping_pos_top, 0u);
        }

        /// <summary>
        /// Stored as 1 or 0; any non-zero value reads as true.
        /// </summary>
        public virtual bool Visible
        {
            get
            {
                return DesignerFunctions.oAccess(this.hLegend, oping_display, 0u) != 0u;
            }
            set
            {
                DesignerFunctions.oAssign(this.hLegend, oping_display, value ? 0x01u : 0x00u, 0u);
            }
        }
    }
}
