/*
 * Module startup hook that forwards to CalvaVex_Classmate_Base.Functions.__InitAll.
 */
#pragma warning disable 1591

using System.Runtime.CompilerServices;
using Vulcan;

internal class Module
{
    [SpecialName]
    public static void RunInitProcs()
    {
        CalvaVex_Classmate_Base.Functions.__InitAll();
    }
}
