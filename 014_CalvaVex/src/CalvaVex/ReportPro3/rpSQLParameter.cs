/*
 * Binds a report query parameter to an ODBC statement and reads its buffered value back as a
 * Vulcan usual. InitValue evaluates the code block and stores the result via SetValue, Bind hands
 * pData and pBytes to SQLBindParameter, and Value decodes those same buffers. ValueChanged re-runs
 * the code block and compares the result with Value.
 */
using System;
using Vulcan;
using VulcanRTFuncs;
using CalvaVex.ReportPro3;
using System.Runtime.InteropServices;
namespace CalvaVex.ReportPro3
{
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    public partial class rpSQLParameter : rpRDDParameter
    {

        public short IO;
        public int UsualType;
        public short CType;
        public short ODBCType;
        public int Precision;
        public short Scale;
        /// <summary>
        /// Raw value buffer, which Value reads according to UsualType.
        /// </summary>
        public unsafe void* pData;
        /// <summary>
        /// Length indicator: Value reads its first int, where -1 means NULL.
        /// </summary>
        public unsafe void* pBytes;
        public bool InternalParam = false;

        ~rpSQLParameter()
        {
            Destroy();
        }


        public virtual unsafe bool Bind(rpSQLStatement oStatement, uint nPos)
        {
            // Precision serves as both the column size and the buffer length, and SQLSuccess
            // reduces the ODBC return code to a bool.
            return BrariRo.Functions.SQLSuccess(VeltaTro.Functions.SQLBindParameter(oStatement.HStatement, (ushort)nPos, IO, CType, ODBCType, (uint)Precision, Scale, pData, Precision, (long*)pBytes));
        }
        public virtual void InitValue()
        {
            SetValue(PririZa.Functions.ExecuteCodeBlock(this.bBlk), 0);
        }

        public virtual unsafe Vulcan.__Usual Value
        {
            
            get
            {
                int nLength = *(int*)pBytes;
                // -1 is the ODBC null-data indicator, so the parameter yields NIL.
                if (nLength == -1)
                    return __Usual._NIL;
                if (UsualType == 7)
                    return VulcanRTFuncs.Functions.Mem2String(pData, (uint)nLength);
                else if (UsualType == 10)
                    return VulcanRTFuncs.Functions.String2Symbol(VulcanRTFuncs.Functions.Mem2String(pData, (uint)nLength));
                else if (UsualType == 1)
                    return *(int*)pData;
                else if (UsualType == 3)
                    return VulcanRTFuncs.Functions.Val(VulcanRTFuncs.Functions.Mem2String(pData, (uint)nLength));
                else if (UsualType == 16)
                    return *(double*)pData;
                else if (UsualType == 8)
                    return VulcanRTFuncs.Functions.InStr(VulcanRTFuncs.Functions.Mem2String(pData, 1), "YT1");
                else if (UsualType == 2)
                    return VulcanRTFuncs.Functions.CToDAnsi(VulcanRTFuncs.Functions.Mem2String(pData, 11));
                
                // Any unrecognised UsualType returns the raw buffer address.
                return (IntPtr)pData;
                    
            }

        }

        public virtual bool ValueChanged 
        {
            
            get
            {
                
                __Usual vNewValue = PririZa.Functions.ExecuteCodeBlock(this.bBlk);
                // A type mismatch counts as a change before any comparison, so values of different
                // types are never compared.
                if (UsualType != VulcanRTFuncs.Functions.UsualType(vNewValue))
                    return true;
                if (!(Value == vNewValue))
                    return true;
                return false;

            }

    }
    }
}
