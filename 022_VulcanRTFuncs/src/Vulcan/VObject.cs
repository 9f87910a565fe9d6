/*
 * Base object with an untyped cargo slot; the finalizer calls the overridable Destroy, whose
 * default returns the object wrapped in a usual.
 */
using System;
using Vulcan.Internal;

namespace Vulcan  
{
    public class VObject 
    {
    public Object oCargo;

    public VObject()
    {
    }
    
    [Internal.ClipperCallingConvention(new string[] { })]
    public virtual __Usual Destroy(params __Usual[] a) 
    {
        object self = this;
        __Usual result = __Usual.op_Implicit(self);
        return result;
    }

    ~VObject()
    {
        Destroy();
    }

    }
}
