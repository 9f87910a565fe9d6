using System.Runtime.InteropServices;
using Vulcan;

namespace CalvaVex.ReportPro3
{
    /// <summary>The left value axis of a graph (rpGraphAxisY on the engine's left Y axis).</summary>
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    public class rpGraphAxisYLeft : rpGraphAxisY
    {
        public rpGraphAxisYLeft(params __Usual[] args) : base(args != null && args.Length > 0 ? args[0] : __Usual._NIL, (__Usual)true)
        {
        }
    }

    /// <summary>The right value axis of a graph (rpGraphAxisY on the engine's right Y axis).</summary>
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    public class rpGraphAxisYRight : rpGraphAxisY
    {
        public rpGraphAxisYRight(params __Usual[] args) : base(args != null && args.Length > 0 ? args[0] : __Usual._NIL, (__Usual)false)
        {
        }
    }
}
