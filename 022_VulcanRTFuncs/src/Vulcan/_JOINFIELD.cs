namespace Vulcan
{
#pragma warning disable 1591

    /// <summary>One field of a join: the source work area and the field position in it.</summary>
    public struct _JOINFIELD
    {
        public uint uiSrcSel;
        public uint uiSrcPos;
    }

#pragma warning restore 1591
}
