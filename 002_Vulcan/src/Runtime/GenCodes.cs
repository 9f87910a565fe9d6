using System;
using System.Collections.Generic;

namespace Vulcan.Runtime
{
    /// <summary>
    /// VO-compatible Generic Code Enum
    /// </summary>
    /// <remarks>
    ///	no error exists 	\n
    ///	non-specific type	\n
    /// messed up binding	
    /// </remarks>
    public enum GenCodes : uint
    {
        /// <summary>
        ///	no error exists 	
        ///	</summary>
        EG_UNKNOWN      = 0,

        /// <summary>
        /// non-specific type 
        /// </summary>
        EG_ARG          = 1,

        /// <summary>
        /// messed up binding
        /// </summary>
        EG_BOUND        = 2,

        ///<summary>
        /// Overflow exception while converting to a string type
        /// </summary>
        EG_STROVERFLOW  = 3,

        /// <summary>
        /// num overflow	
        /// </summary>
        EG_NUMOVERFLOW  = 4,

        /// <summary>
        /// Zero divide
        /// </summary>
        EG_ZERODIV      = 5,

        /// <summary>
        /// Overflow/underflow exception 
        /// </summary>
        EG_NUMERR       = 6,

        /// <summary>
        /// Macro syntax error detected
        /// </summary>
        EG_SYNTAX       = 7,

        /// <summary>
        /// Macro too complex to execute
        /// </summary>
        EG_COMPLEXITY   = 8,

        /// <summary>
        /// Memory overflow exception
        /// </summary>
        EG_MEMOVERFLOW  = 9,

        /// <summary>
        /// Begin/End sequence error
        /// </summary>
        EG_SEQUENCE     = 10,

        /// <summary>
        /// Out of memory exception
        /// </summary>
        EG_MEM          = 11,

        /// <summary>
        /// Undefined function 
        /// </summary>
        EG_NOFUNC       = 12,

        /// <summary>
        /// Undefined object and message
        /// </summary>
        EG_NOMETHOD     = 13,

        /// <summary>
        /// Undefined variable
        /// </summary>
        EG_NOVAR        = 14,

        /// <summary>
        /// Undefined alias
        /// </summary>
        EG_NOALIAS      = 15,

        /// <summary>
        /// Not an object/array
        /// </summary>
        EG_NOVARMETHOD  = 16,

        /// <summary>
        /// Invalid alias name
        /// </summary>
        EG_BADALIAS     = 17,

        /// <summary>
        /// Alias already used
        /// </summary>
        EG_DUPALIAS     = 18,

        /// <summary>
        /// Null variable
        /// </summary>
        EG_NULLVAR      = 19,

        /// <summary>
        /// Create error on file create
        /// </summary>
        EG_CREATE       = 20,

        /// <summary>
        /// Open error on file open
        /// </summary>
        EG_OPEN         = 21,

        /// <summary>
        /// Close error on database file close
        /// </summary>
        EG_CLOSE        = 22,

        /// <summary>
        /// Read error on database read 
        /// </summary>
        EG_READ         = 23,

        /// <summary>
        /// Write error on database write
        /// </summary>
        EG_WRITE        = 24,

        /// <summary>
        /// Unsupported printer operation
        /// </summary>
        EG_PRINT        = 25,

        /// <summary>
        /// Undefined atom name
        /// </summary>
        EG_NOATOM       = 26,

        /// <summary>
        /// Undefined class name
        /// </summary>
        EG_NOCLASS      = 27,

        /// <summary>
        /// Wrong class type for conversion
        /// </summary>
        EG_WRONGCLASS   = 28,

        /// <summary>
        /// Invalid reference operator
        /// </summary>
        EG_REFERENCE    = 29,

        /// <summary>
        /// Not supported action exception
        /// </summary>
        EG_UNSUPPORTED  = 30,

        /// <summary>
        /// Too many objects
        /// </summary>
        EG_LIMIT        = 31,

        /// <summary>
        /// Corruption of database files detected
        /// </summary>
        EG_CORRUPTION   = 32,

        /// <summary>
        /// Wrong field type
        /// </summary>
        EG_DATATYPE     = 33,

        /// <summary>
        /// Wrong field width
        /// </summary>
        EG_DATAWIDTH    = 34,

        /// <summary>
        /// Works area not used
        /// </summary>
        EG_NOTABLE      = 35,

        /// <summary>
        /// Works area has no order
        /// </summary>
        EG_NOORDER      = 36,

        /// <summary>
        /// Exclusive use required
        /// </summary>
        EG_SHARED       = 37,

        /// <summary>
        /// No file lock
        /// </summary>
        EG_UNLOCKED     = 38,

        /// <summary>
        /// Update of read-only file not allowed
        /// </summary>
        EG_READONLY     = 39,

        /// <summary>
        /// Implicit append lock failed
        /// </summary>
        EG_APPENDLOCK   = 40,

        /// <summary>
        /// Lock exception 
        /// </summary>
        EG_LOCK         = 41,

        EG_LOCK_ERROR   = 45,
        EG_LOCK_TIMEOUT = 46,

        /// <summary>
        /// Stack overflow exception
        /// </summary>
        EG_STACK        = 47,

        /// <summary>
        /// Stack overflow exception
        /// </summary>
        EG_EVALSTACK    = 48,

        /// <summary>
        /// An error occurred while in the error block
        /// </summary>
        EG_ERRORBLOCK   = 49,

        /// <summary>
        /// Cannot access a protected object field
        /// </summary>
        EG_PROTECTION   = 50,

        /// <summary>
        /// The pointer is is either NULL or invalid
        /// </summary>
        EG_BADPTR       = 51,

        /// <summary>
        /// GP or Access Violation caught (under Windows)
        /// </summary>
        EG_BADPAGEFAULT = 52,

        /// <summary>
        /// Constructor was called before object was initialized
        /// </summary>
        EG_ERRORBUILD   = 53,

        /// <summary>
        /// Dynamic call to unlinked routine detected
        /// </summary>
        EG_DYNPTR       = 54,

        /// <summary>
        /// Method is PROTECTED or HIDDEN and is not visible to current code location
        /// </summary>
        EG_INACCESSIBLETYPE = 55,

        /// <summary>
        /// Ambiguous method detected, either the method is not unique in the inheritance hierarchy or the object is of type INDEPENDENT
        /// </summary>
        EG_AMBIGUOUSMETHOD = 56,

		/// <summary>
		/// Missing parameter
		/// </summary>
		EG_SEND_MISSINGARG = 57 ,

		/// <summary>
		/// Too many parameters
		/// </summary>
		EG_SEND_TOOMANYARGS = 58 ,

        /// <summary>
        /// .NET Exception was thrown
        /// </summary>
        EG_EXCEPTION = 59 ,

        /// <summary>
        /// Total # of EG_ codes
        /// </summary>
        EG_MAX = 59 			//Keep this as last
    }
}
