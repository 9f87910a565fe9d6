using System;
using System.Windows.Forms;

namespace ValleVan.Tools.Wrapper.XML
{
    /// <summary>
    /// Type of the MergeAction.
    /// </summary>
    public enum MergeTypeEnum { Delete = 1, Insert = 2, Replace = 4, All = 7 }

    /// <summary>
    /// The returnvalue of any XML.Merge(..) function.
    /// </summary>
    public enum MergeReturnEnum { MergeSuccessful = 0, InvalidArgument = -1, MissingNameAttributeInMerge = -2, MergeItemInMasterNotFound = -3 }
}
