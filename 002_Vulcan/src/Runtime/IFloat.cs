using System;

namespace Vulcan.Runtime
{
    /// <summary>
    /// Interface for a Float value
    /// </summary>
    public interface IFloat
    {
        /// <summary>
        /// The value
        /// </summary> 
        Double Value { get; set; }
        /// <summary>
        /// The number of significant digits or integial digits
        /// </summary>
        Int32 Digits { get; set; }
        /// <summary>
        /// The number of decimal digits
        /// </summary>
        Int32 Decimals { get; set; }

    }
}
