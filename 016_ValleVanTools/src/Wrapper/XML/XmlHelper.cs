/*
 * Gives COM callers access to XmlMerge through XmlElement wrappers.
 */
using System;
using System.Runtime.InteropServices;

namespace ValleVan.Tools.Wrapper.XML
{
    /// <summary>
    /// <para>XML-Helper</para>
    /// <para>- merge</para>
    /// </summary>
    [ComVisible(true),
    ClassInterface(ClassInterfaceType.None),
    Guid("A83BF7F1-E9A0-4BB9-A6D7-FA183D5A71E0")]
    public class XmlHelper
    {
        public XmlHelper()
        { }

        public int Merge(XmlElement master, XmlElement merge, int mergeType)
        {
            // It returns -1 if either wrapper is null or has no element; otherwise it passes on
            // XmlMerge's result, which is 0.
            if (master == null) return -1;
            if (master.InternalElement == null) return -1;
            if (merge == null) return -1;
            if (merge.InternalElement == null) return -1;

            XmlMerge xMerge = new XmlMerge();
            return xMerge.Merge(master.InternalElement, merge.InternalElement, mergeType);
        }
    }
}
