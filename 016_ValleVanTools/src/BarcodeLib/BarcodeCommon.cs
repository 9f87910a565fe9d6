using System;
using System.Collections.Generic;

namespace ValleVan.Tools.BarcodeLib
{
    /// <summary>
    /// Contains common properties and methods required by barcode types.
    /// </summary>
    abstract class BarcodeCommon
    {
        /// <summary>
        /// Raw data that was used to generate the barcode.
        /// </summary>
        public string RawData { get { return Raw_Data; } }

        protected string Raw_Data = "";
        protected List<string> _Errors = new List<string>();
        /// <summary>
        /// Error information that may have occurred during the generation of a barcode.
        /// </summary>
        public List<string> Errors { get { return _Errors; } }

        /// <summary>
        /// Logs an error while using the class
        /// </summary>
        public void Error(string ErrorMessage)
        {
            _Errors.Add(ErrorMessage);
            throw new Exception(ErrorMessage);
        }

        internal static bool CheckNumericOnly(string Data)
        {
            long tempNum;
            if (Data != null)
            {
                if (long.TryParse(Data, out tempNum))
                    return true;
            }
            else
            {
                return false;
            }

            const int unitLength = 18;

            string sourceStr = Data;

            int num = sourceStr.Length / unitLength + ((sourceStr.Length % unitLength == 0) ? 0 : 1);

            string[] subStr = new string[num];

            for (int i = 0; i < num; )
            {
                if (sourceStr.Length >= unitLength)
                {
                    subStr[i++] = sourceStr.Substring(0, unitLength);
                    sourceStr = sourceStr.Substring(unitLength);
                }
                else
                {
                    subStr[i++] = sourceStr.Substring(0);
                }
            }

            foreach (var s in subStr)
            {
                if (!long.TryParse(s, out tempNum))
                    return false;
            }


            return true;
        }
    }
}
