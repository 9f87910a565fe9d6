using System;
using System.ComponentModel;
using System.Globalization;
using System.Resources;
using System.Runtime.InteropServices;
using System.Threading;

[StructLayout(LayoutKind.Auto, CharSet=CharSet.Auto)]
internal sealed class SR
{
	internal const string ArgCannotBeZero = "ArgCannotBeZero";
	internal const string ArgIsNULL = "ArgIsNULL";
	internal const string ArgListing = "ArgListing";
	internal const string ArgNotCodeBlock = "ArgNotCodeBlock";
	internal const string ArgNotDate = "ArgNotDate";
	internal const string ArgNotInt32 = "ArgNotInt32";
	internal const string ArgNotInteger = "ArgNotInteger";
	internal const string ArgNotNumeric = "ArgNotNumeric";
	internal const string ArgNotString = "ArgNotString";
	internal const string ArgsIncompatible = "ArgsIncompatible";
	internal const string ArgsNotSameType = "ArgsNotSameType";
	internal const string Argument = "Argument";
	internal const string ArgumentType = "ArgumentType";
	internal const string ArgumentsHeading = "ArgumentsHeading";
	internal const string ArrayBounds = "ArrayBounds";
	internal const string ATranslate1 = "ATranslate1";
	internal const string CallStack = "CallStack";
	internal const string EmptyCallStack = "EmptyCallStack";
	internal const string DatatypeError = "DatatypeError";
	internal const string Date_Add = "Date_Add";
	internal const string Date_Subtract = "Date_Subtract";
	internal const string Description = "Description";
	internal const string ErrorCode = "ErrorCode";
	internal const string ErrorSubcode = "ErrorSubcode";
	internal const string Filename = "Filename";
	internal const string Function = "Function";
	internal const string InvalidArgType = "InvalidArgType";
	internal const string InvalidArgValue = "InvalidArgValue";
	internal const string OSVersion = "OSVersion";
	internal const string RequestedType = "RequestedType";
	internal const string RuntimeError = "RuntimeError";
	internal const string StringLenNE1 = "StringLenNE1";
	internal const string Subsystem = "Subsystem";
	internal const string UnknownRDD = "UnknownRDD";
	internal const string UsualBinaryOpErr = "UsualBinaryOpErr";
	internal const string UsualUnaryOpErr = "UsualUnaryOpErr";
	internal const string Version = "Version";
	internal const string WaitDialogText = "WaitDialogText";
	internal const string WaitDialogTitle = "WaitDialogTitle";
	internal const string WaitPrompt = "WaitPrompt";
	internal const string Operation = "Operation";
    internal const string NotAVulcanLib = "NotAVulcanLib";

	private static SR _loader;
	private static object _internalSyncObject;

	private System.Resources.ResourceManager rm;

	private static object InternalSyncObject
	{
		get
		{
			if (_internalSyncObject == null)
			{
				object obj1 = new object();
				Interlocked.CompareExchange(ref _internalSyncObject, obj1, null);
			}
			return _internalSyncObject;
		}
	}

	public static object GetObject(string name)
	{
		SR sys = GetLoader();
		if (sys == null)
		{
			return null;
		}
		return sys.rm.GetObject(name, Culture);
	}

	static SR()
	{
	}

	protected SR()
	{
		SR sys = this;
		this.rm = new System.Resources.ResourceManager("VulcanRT.Resources", sys.GetType().Assembly);
	}

	private static SR GetLoader()
	{
		if (_loader == null)
		{
			object obj1;
			Monitor.Enter(obj1 = InternalSyncObject);
			try
			{
				if (_loader == null)
				{
					_loader = new SR();
				}
			}
			finally
			{
				Monitor.Exit(obj1);
			}
		}
		return _loader;
	}

	public static ResourceManager Resources()
	{
		return GetLoader().rm;
	}

	public static string GetString(string name, params object[] args)
	{
		SR sys = GetLoader();
		string str = "";
		if (sys == null)
		{
			return null;
		}
		str = sys.rm.GetString(name, Culture);
		if ((args != null) && (args.Length > 0))
		{
			return string.Format( CultureInfo.CurrentCulture, str, args);
		}
		return str;
	}

	public static string GetString(string name)
	{
		SR sys = GetLoader();
		if (sys == null)
		{
			return null;
		}
		return sys.rm.GetString(name, Culture);
	}

	public static string GetString(string name, CultureInfo culture)
	{
		SR sys = GetLoader();
		if (sys == null)
		{
			return null;
		}
		return sys.rm.GetString(name, culture);
	}

	private static CultureInfo Culture
	{
		get
		{
			return null;
		}
	}
}
