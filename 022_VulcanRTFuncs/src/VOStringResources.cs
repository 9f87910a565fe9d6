namespace Vulcan
{
    /// <summary>
    /// Ids of the runtime's string resources; each name is a key of VulcanRT.VOStringResources or
    /// VulcanRT.Resources (read by __CavoStr). The literals follow RT_MSG_LITERAL in SetLiteral's order.
    /// </summary>
    public enum VOStringResources : uint
    {
        RT_MSG_LITERAL = 100,
        RT_MSG_SHORT_TRUE,
        RT_MSG_SHORT_FALSE,
        RT_MSG_LONG_TRUE,
        RT_MSG_LONG_FALSE,
        RT_MSG_SHORT_YES,
        RT_MSG_SHORT_NO,
        RT_MSG_LONG_YES,
        RT_MSG_LONG_NO,
    }
}
