using System;

namespace Vulcan.Runtime
{
    /// <summary>
    /// Interface for a DateTime usual thing
    /// </summary>
    public interface IDate
    {
        /// <summary>
        /// The Value
        /// </summary>
        DateTime Value { get; set; }
        /// <summary>
        /// Is it the default (EmptyDate) - used to increase performance when Set* methods are sending in a DateTime value
        /// </summary>
        Boolean IsEmpty { get; }

    }
}
