/*
 * Holds a reflected MethodInfo together with the lClipper flag given at construction. The
 * constructor leaves the public oDelegate field null.
 */
using System.Reflection;
using Vulcan;
using System.Runtime.InteropServices;


[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
internal class __SendMethodInfo {
	// Methodinfo
	public System.Reflection.MethodInfo oMethodInfo ;
	public bool lClipper ;
	public object oDelegate;

	public __SendMethodInfo(System.Reflection.MethodInfo _oMethodInfo, bool _lClipper)
	{
		this.oMethodInfo = _oMethodInfo ;
		this.lClipper = _lClipper;
	}
}
