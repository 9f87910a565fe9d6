/*
 * Produces an ordered list of RDD names. One constructor takes them from an __Array and
 * upper-cases them. The other derives them from an RDD object's class hierarchy, base-most class
 * first.
 */
namespace Vulcan
{
	using System;
	using System.Linq;
	using System.Runtime.InteropServices;
	using System.Collections;
	using Vulcan;
	using Vulcan.RDD;

#pragma warning disable 1591

	[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
	public struct _RDDLIST
	{
		public string[] atomRddName;

		public _RDDLIST(RDDBase rdd)
		{
			ArrayList raRddList = new ArrayList();
			Type targetClassType; 
			string sRDDPart = "";
			
			targetClassType = rdd.GetType();
			// The walk climbs from the concrete type and stops before RDDBase. A class named DBF
			// is recorded as CAVODBF, and Self, WorkArea, Table and TableIndex are left out. For a
			// chain MyRdd : DBF : Table : RDDBase, the walk collects MyRdd, CAVODBF and then
			// reverses them.
			while ( targetClassType != typeof(RDDBase))
			{
				sRDDPart = targetClassType.Name;
				if (sRDDPart == "DBF")
				{
					raRddList.Add("CAVODBF");	
				}
				else if (sRDDPart != "Self" &&
						 sRDDPart != "WorkArea" &&
						 sRDDPart != "Table" &&
						 sRDDPart != "TableIndex")
				{
					raRddList.Add(targetClassType.Name);
				}
				targetClassType = targetClassType.BaseType;
			}
			// Reversing puts the base-most name first, so the example above yields
			// ["CAVODBF","MYRDD"] minus the case change, i.e. ["CAVODBF","MyRdd"].
			raRddList.Reverse();

			this.atomRddName = (string[]) raRddList.ToArray(typeof(string));
		}

		 // Public constructor
		public _RDDLIST(__Array aStru)
		{
			int size = aStru.Length;
			this.atomRddName = new string[size];
			for (int i = 1; i <= size; i++)
			{
				this.atomRddName[i-1] = ((string)aStru.__GetElement(i-1)).ToUpperInvariant();
			}
		}

		public uint uiRddCount
		{
			get
			{
				return (uint)this.atomRddName.Length;
			}
		}
	}
#pragma warning restore 1591
}
