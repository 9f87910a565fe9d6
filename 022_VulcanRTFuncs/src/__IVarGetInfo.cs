/*
 * Pairs an __IVarGetDelegate with a Type in two public fields.
 */
using System;
using System.Runtime.InteropServices;
using Vulcan;

#pragma warning disable 1591


[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
internal class __IVarGetInfo {

	public __IVarGetDelegate oDelegate ;

	public Type oRetType ;


}

#pragma warning restore 1591
