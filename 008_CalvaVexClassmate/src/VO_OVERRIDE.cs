using System;

namespace CalvaVex.Classmate
{
	///<summary>Marks a member that overrides a member of the OLE base classes (a marker only: it changes nothing
	///in what the member does)</summary>
	[AttributeUsage(AttributeTargets.Method | AttributeTargets.Property, Inherited = false)]
	public sealed class VO_OVERRIDEAttribute : Attribute
	{
	}
}
