/*
 * Declares internal delegate signatures that produce a __Usual from an object, plus the UsualType
 * enum of numeric type codes.
 */
using System;
using Vulcan;
using Vulcan.Internal;


internal delegate __Usual __SendClipConvDelegate(object obj, __Usual[] args, Type returntype);
internal delegate __Usual __SendAsUsualDelegate(object obj);
internal delegate __Usual __IVarGetDelegate(object inst, Type type);

namespace Vulcan
{
	/// <summary>
	/// Every code is set explicitly and the numbers skip values, so reordering members never
	/// changes them.
	/// </summary>
	internal enum UsualType
	{
		NIL = 0,
		INT = 1,
		DATE = 2,
		FLOAT = 3,
		ARRAY = 5,
		OBJECT = 6,
		LOGIC = 8,
		STRING = 7,
		CODEBLOCK = 9,
		SYMBOL = 10, 
		PSZ = 17,
		PTR = 18,
		INT64 = 22
	}


}
