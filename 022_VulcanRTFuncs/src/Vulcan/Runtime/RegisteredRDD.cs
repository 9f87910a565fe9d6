/*
 * Keeps one process-wide table of table drivers, keyed by upper-cased name. Each entry names an
 * assembly and a type that are resolved only when first needed. The static constructor seeds the
 * built-in names, Find looks an entry up regardless of case, and Load fills in the assembly and
 * type afterwards. An entry built from a Type is already resolved, while one built from names
 * stays unresolved until Load runs.
 */
using System;
using System.Collections;
using System.Reflection;
using System.Reflection.Emit;
using System.Runtime.InteropServices;
using VulcanRTFuncs;
using String=System.String;
using CodeBlock=Vulcan.Codeblock;

namespace Vulcan.Runtime
{
	[StructLayout(LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
	class RegisteredRDD
	{

		
		public String AssemblyName;
		public Assembly Assembly;
		
		
		public String RddName;
		public String TypeName;
		
		
		public Type RddType;
		
		public static Hashtable RDDs;
		
		public RegisteredRDD(String cRddName, Type oType)
		{
			this.AssemblyName = "";
			this.RddName = "";
			
			this.TypeName = "";
			this.RddName = cRddName;
			this.RddType = oType;
			this.TypeName = oType.Name;
			this.Assembly = oType.Assembly;
			this.AssemblyName = oType.Assembly.GetName().Name;
		}
		
		/// <summary>
		/// Builds an unresolved entry: Assembly and RddType stay null until Load resolves them from
		/// the two names.
		/// </summary>
		public RegisteredRDD(String _AssemblyName, __Usual _RddName, String _TypeName)
		{
			this.AssemblyName = "";
			this.RddName = "";
			
			this.TypeName = "";
			this.AssemblyName = _AssemblyName;
			this.RddName = (String) _RddName;
			this.TypeName = _TypeName;
		}
		
		static RegisteredRDD()
		{
			// Hashtable containing the known RDDs in the system
				RDDs = new Hashtable();
				
			// Several names may share one type, e.g. "DBF" and "CAVODBF" both point at
			// "Vulcan.RDD.DBF". Each name is still a separate entry with its own cached type.
			RegisteredRDD.Add(new RegisteredRDD("VulcanRDD", (__Usual)"DBF", "Vulcan.RDD.DBF"));
			RegisteredRDD.Add(new RegisteredRDD("VulcanRDD", (__Usual)"CAVODBF", "Vulcan.RDD.DBF"));
			RegisteredRDD.Add(new RegisteredRDD("VulcanRDD", (__Usual)"DBFNTX", "Vulcan.RDD.DBFNTX"));
			RegisteredRDD.Add(new RegisteredRDD("VulcanRDD", (__Usual)"DBFBLOB", "Vulcan.RDD.DBFBLOB"));
			RegisteredRDD.Add(new RegisteredRDD("VulcanRDD", (__Usual)"DBFMEMO", "Vulcan.RDD.DBFMEMO"));
			RegisteredRDD.Add(new RegisteredRDD("VulcanDBFCDX", (__Usual)"_DBFCDX", "Vulcan.RDD._DBFCDX"));
			RegisteredRDD.Add(new RegisteredRDD("VulcanDBFFPT", (__Usual)"DBFCDX", "Vulcan.RDD.DBFCDX"));
		}
		/// <summary>
		/// Upper-cases the name first, so "dbfntx" finds the entry stored under "DBFNTX". Returns
		/// null when no entry exists. A null name throws on ToUpperInvariant.
		/// </summary>
		public static RegisteredRDD Find(String cRddName)
		{
			cRddName = cRddName.ToUpperInvariant();
			
			if (RegisteredRDD.RDDs.ContainsKey(cRddName))
				return (RegisteredRDD) RegisteredRDD.RDDs[cRddName];
			
			return null;
		}
		/// <summary>
		/// Returns false and leaves the table unchanged when the upper-cased name is already
		/// present, so the first registration of a name wins.
		/// </summary>
		public static bool Add(RegisteredRDD oRDD)
		{
			string upperCaseName;
			upperCaseName = oRDD.RddName.ToUpperInvariant();
			if (RegisteredRDD.RDDs.ContainsKey(upperCaseName))
			{
				// RDD already known
				return false;
			}
			else
			{
				RegisteredRDD.RDDs.Add(upperCaseName, oRDD);
				return true;
				
			}
		}
		
		public void  Load()
		{
			// Load the assembly and get type
			if (this.RddType == null)
			{
				if (this.Assembly == null)
				{
					try
					{
						// Assembly is not in memory. Load it.
						// use the version and public key of this assembly
						string nameFind = typeof( RegisteredRDD ).Assembly.FullName;
						
							// Joins the entry's assembly name with the tail of this assembly's
							// full name, taken by SubStr2 from the comma position At reports. The
							// driver assembly is then requested with the same trailing name parts.
							nameFind = this.AssemblyName + Functions.SubStr2(nameFind, Functions.At(",", nameFind));
						
						this.Assembly = System.Reflection.Assembly.Load(nameFind);

					}
					catch (System.Exception e)
					{
						// A load failure is swallowed, so Assembly stays null, the type lookup
						// below is skipped and RddType remains null.
						this.RddType = null;
					}
				}
				
				if (this.Assembly != null)
				{
					// Assembly.GetType returns null for an unknown type name, so callers must
					// check RddType after Load.
					this.RddType = this.Assembly.GetType(this.TypeName);
				}
			}
		}
	}
}
