#pragma warning disable 1591

#region USINGS
using System;
using System.Runtime.InteropServices;
using Vulcan;
using Vulcan.Internal;
using static VulcanRTFuncs.Functions;
#endregion

namespace CalvaVex.Classmate
{
  //****  CLASS cIniFile
  /// <summary>An INI file (sections of key=value entries), read and written through the profile
  /// functions of Windows (GetPrivateProfileString / WritePrivateProfileString).</summary>
  [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
  public unsafe partial class cIniFile
  {
    protected string cFileName;

    [ClipperCallingConvention(new string[] { "cFileName" })]
    public cIniFile(params __Usual[] args)
    {
      cFileName = args != null && args.Length > 0 && IsString(args[0]) ? (string)args[0] : "";
    }

    /// <summary>The profile string: a value, or with a null key the section's keys, or with a null section
    /// the section names (each ending in a null, the list in one more).</summary>
    protected virtual string _Read(string cSection, string cEntry, string cDefault, int nSize)
    {
      byte[] a = new byte[nSize];
      uint n;
      fixed (byte* p = a)
      {
        n = VeltaTro.Functions.GetPrivateProfileString(cSection, cEntry, cDefault, p, (uint)nSize, cFileName);
      }
      return System.Text.Encoding.Default.GetString(a, 0, (int)n);
    }

    public virtual string GetString(string cSection, string cEntry, string cDefault)
    {
      return _Read(cSection, cEntry, cDefault ?? "", 4096);
    }

    public virtual string GetStringUpper(string cSection, string cEntry, string cDefault)
    {
      return Upper(GetString(cSection, cEntry, cDefault));
    }

    /// <summary>The entry as a whole number (its leading digits, as GetPrivateProfileInt reads it; 0 for
    /// text without); nDefault when the entry is missing.</summary>
    public virtual int GetInt(string cSection, string cEntry, int nDefault)
    {
      string c = _Read(cSection, cEntry, "\u0001", 4096).Trim();
      if (c == "\u0001")
      {
        return nDefault;
      }
      int i = 0, nSign = 1, nValue = 0;
      if (i < c.Length && (c[i] == '-' || c[i] == '+'))
      {
        nSign = c[i] == '-' ? -1 : 1;
        i++;
      }
      while (i < c.Length && char.IsDigit(c[i]))
      {
        nValue = nValue * 10 + (c[i] - '0');
        i++;
      }
      return nSign * nValue;
    }

    /// <summary>The entry as a logic: ON/TRUE/YES/.T./1 and OFF/FALSE/NO/.F./0 (any case);
    /// lDefault when the entry is missing or is none of these.</summary>
    public virtual bool GetLogic(string cSection, string cEntry, bool lDefault)
    {
      switch (GetString(cSection, cEntry, "").Trim().ToUpperInvariant())
      {
        case "ON": case "TRUE": case "YES": case ".T.": case "T": case "Y": case "1":
          return true;
        case "OFF": case "FALSE": case "NO": case ".F.": case "F": case "N": case "0":
          return false;
      }
      return lDefault;
    }

    public virtual bool WriteString(string cSection, string cEntry, string cValue)
    {
      return VeltaTro.Functions.WritePrivateProfileString(cSection, cEntry, cValue ?? "", cFileName);
    }

    /// <summary>The entries of a section: an array of {key, value} pairs, in the file's order.</summary>
    public virtual __Array GetSection(string cSection)
    {
      __Array aEntries = new __Array();
      foreach (string cKey in _Read(cSection, null, "", 32768).Split(new char[] { '\0' }, StringSplitOptions.RemoveEmptyEntries))
      {
        AAdd(aEntries, new __Array(new __Usual[] { cKey, GetString(cSection, cKey, "") }));
      }
      return aEntries;
    }

    /// <summary>Removes a section with all its entries.</summary>
    public virtual bool DeleteSection(string cSection)
    {
      return VeltaTro.Functions.WritePrivateProfileString(cSection, null, null, cFileName);
    }
  }
}
