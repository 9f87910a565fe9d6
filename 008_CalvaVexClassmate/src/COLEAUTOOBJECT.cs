using System;
using System.Diagnostics;
using System.Reflection;
using System.Runtime.InteropServices;
using Vulcan;
using Vulcan.Internal;

namespace CalvaVex.Classmate
{
    //================================================================
    /// <summary>
    /// The cOleAutoObject class.
    /// </summary>
    //================================================================
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    [DebuggerDisplay("Type= {__ComObject}", Type = "cOleAutoObject")]
    public class cOleAutoObject
    {
        protected object oComObject;
        protected object oDoc;
        protected System.Type oType;
        protected bool lOk;
        protected int _liFuncs;
        protected int _liVars;
        protected bool lDateTimeAsDate;
        protected int nLCID;

        [ClipperCallingConvention(new string[] { "nLCID" })]
        public cOleAutoObject(params __Usual[] args)
        {
            __Usual uLCID = default(__Usual);
            if (args != null && args.Length > 0)
                uLCID = args[0];
            VulcanRTFuncs.Functions.Default(ref uLCID, 0);
            this.nLCID = (int)uLCID;
        }

        private void __Destroy()
        {
            oComObject = null;
            oType = null;
            oDoc = null;
            return;
        }

        /// <summary>
        /// Internal implementation method only.  DO NOT call.
        /// </summary>
        private void __Init()
        {
            _liVars = -1;
            _liFuncs = _liVars;
            lOk = false;
            oComObject = null;
            oType = null;
            lDateTimeAsDate = CalvaVex_Classmate_Ole.Functions.OleDateTimeAsDate();
            return;
        }

        /// <summary>
        /// Creates OLE Automation Object from Document File Name
        /// </summary>
        /// <param name="sFile" type="STRING">
        /// a full path to an existing document. e.g. "c:\test.doc"
        /// </param>
        /// <returns>
        /// <see cref="T:LOGIC">LOGIC</see>
        /// </returns>
        /// <remarks>
        ///   <para>This method can be used to create an automation object from an
        /// existing document.</para>
        ///   <para>e.g.   oWord: = OleAutoObject{}</para>
        ///   <para>oWord:CreateFromFile("c:\temp\mywordfile.doc")</para>
        /// </remarks>
        public virtual bool CreateFromFile(string sFile)
        {
            this.__Destroy();
            this.__Init();
            try
            {
                this.oDoc = System.Runtime.InteropServices.Marshal.BindToMoniker(sFile);
                this.oComObject = (System.MarshalByRefObject)this.oDoc;
                this.oType = this.oComObject.GetType();
                this.lOk = (this.oComObject != null);
            }
            catch
            {
                this.lOk = false;
            }
            return this.lOk;
        }

        /// <summary>
        /// Creates OLE Automation object from IDispatch pointer
        /// </summary>
        /// <param name="pIDispatch" type="System.IntPtr">
        /// IDispatch interface pointer
        /// </param>
        /// <returns>
        /// <see cref="T:LOGIC">LOGIC</see>
        /// </returns>
        public virtual bool CreateFromIDispatch(IntPtr pIDispatch)
        {
            this.__Destroy();
            this.__Init();
            try
            {
                this.oComObject = System.Runtime.InteropServices.Marshal.GetObjectForIUnknown(pIDispatch);
                this.lOk = (this.oComObject != null);
                if (this.lOk)
                {
                    this.oType = this.oComObject.GetType();
                }
            }
            catch
            {
                this.lOk = false;
            }
            return this.lOk;
        }

        /// <summary>
        /// Create OLE Automation Object from a Prog ID
        /// </summary>
        /// <param name="cProgId" type="STRING">
        /// Prog ID of OLE Automation Object
        /// </param>
        /// <returns>
        /// <see cref="T:LOGIC">LOGIC</see>
        /// </returns>
        /// <remarks>
        ///   <para>The following example creates an OLE Automation Object for Microsoft
        /// Excel using the CreateFromProgID method:</para>
        ///   <para>oExcel: = OleAutoObject{}</para>
        ///   <para>oExcel:CreateFromProgID("excel.application")</para>
        ///   <para>if oExcel:lOk</para>
        ///   <para>oWorkbook := oExcel:Workbooks:Add()</para>
        ///   <para>endif</para>
        /// </remarks>
        public virtual bool CreateFromProgID(string cProgId)
        {
            this.__Destroy();
            this.__Init();
            try
            {
                this.oComObject = OleCreateObject(cProgId);
                this.lOk = (this.oComObject != null);
                if (this.lOk)
                {
                    this.oType = this.oComObject.GetType();
                }
            }
            catch
            {
                this.lOk = false;
            }
            return this.lOk;
        }

        /// <summary>
        /// Create an OLE Automation object from a native CLR object.
        /// </summary>
        /// <param name="oObject" type="OBJECT">
        /// The object to create the automation object from.
        /// </param>
        /// <returns>
        /// <see cref="T:LOGIC">LOGIC</see>
        /// </returns>
        public virtual bool CreateFromNativeObject(object oObject)
        {
            this.__Destroy();
            this.__Init();
            try
            {
                this.oComObject = OleUnWrapObject(oObject);
                this.lOk = (this.oComObject != null);
                if (this.lOk)
                {
                    this.oType = this.oComObject.GetType();
                }
            }
            catch
            {
                this.lOk = false;
            }
            return this.lOk;
        }

        /// <summary>
        /// Create an OLE Automation object from a native CLR object.
        /// </summary>
        /// <param name="oObject" type="OBJECT">
        /// The object to create the automation object from.
        /// </param>
        /// <param name="oType" type="System.Type">
        /// The System.Type object that represents the declared type of the object
        /// </param>
        /// <returns>
        /// <see cref="T:LOGIC">LOGIC</see>
        /// </returns>
        public virtual bool CreateFromNativeObject(object oObject, System.Type oType)
        {
            this.__Destroy();
            this.__Init();
            try
            {
                this.oComObject = OleUnWrapObject(oObject, oType);
                this.oType = oType;
                this.lOk = (this.oComObject != null);
            }
            catch
            {
                this.lOk = false;
            }
            return this.lOk;
        }

        /// <summary>
        /// Create OLE Automation Object from native guid object
        /// </summary>
        /// <param name="sGUID" type="GUID">
        /// Guid of the CLSID of the OLE Automation Object
        /// </param>
        /// <returns>
        /// <see cref="T:LOGIC">LOGIC</see>
        /// </returns>
        public virtual bool CreateFromProgCLSID(System.Guid sGUID)
        {
            this.__Destroy();
            this.__Init();
            try
            {
                this.oComObject = OleCreateObject(sGUID);
                this.lOk = (this.oComObject != null);
                if (this.lOk)
                {
                    this.oType = this.oComObject.GetType();
                }
            }
            catch
            {
                this.lOk = false;
            }
            return this.lOk;
        }

        /// <summary>
        /// Handles the get accessor for instance variables that are not
        /// explicitly defined.
        /// </summary>
        /// <param name="args" type="USUAL[]">
        /// The name of the variable.
        /// </param>
        /// <returns>
        /// <see cref="T:USUAL">USUAL</see> - The value of the instance variable.
        /// </returns>
        [ClipperCallingConvention(new string[] { "cName" })]
        public virtual __Usual NoIVarGet(params __Usual[] args)
        {
            __Usual cName = default(__Usual);
            if (args != null && args.Length > 0)
                cName = args[0];
            return OleWrapObject(__OleIvarGet(this.oComObject, this.oType, (string)cName, null), this.lDateTimeAsDate);
        }

        /// <summary>
        /// Handles the set accessor for objects that are not explicitly
        /// defined.
        /// </summary>
        /// <param name="args" type="USUAL[]">
        /// The name of the variable and the value to assign to the member.
        /// </param>
        [ClipperCallingConvention(new string[] { "cName", "uValue" })]
        public virtual void NoIvarPut(params __Usual[] args)
        {
            __Usual cName = default(__Usual);
            __Usual uValue = default(__Usual);
            if (args != null && args.Length > 0)
            {
                cName = args[0];
                if (args.Length > 1)
                    uValue = args[1];
            }
            __OleIVarPut(this.oComObject, this.oType, (string)cName, uValue, null);
            return;
        }

        /// <summary>
        /// Handles method calls that are not explicitly defined.
        /// </summary>
        /// <param name="args" type="USUAL[]">
        /// An array that contains  all parameters to the callee.
        /// </param>
        /// <returns>
        /// <see cref="T:USUAL">USUAL</see> - The value returned by the method.
        /// </returns>
        [ClipperCallingConvention(new string[] { })]
        public virtual __Usual NoMethod(params __Usual[] args)
        {
            string cName = "";
            __Usual[] args2;
            int x;
            int nArgs = (args != null ? args.Length : 0);
            if (nArgs >= 1)
            {
                cName = (string)args[0];
                args2 = new __Usual[nArgs - 1];
                for (x = 2; x <= nArgs; x++)
                {
                    args2[x - 2] = args[x - 1];
                }
            }
            else
            {
                throw Error.VOError(5, "OleAutoObject:NoMethod", "Send", 0, (__Array)null);
            }
            return OleWrapObject(OleSend(this.oComObject, this.oType, cName, args2), this.lDateTimeAsDate);
        }

        /// <summary>
        /// See OleIVarGet
        /// </summary>
        public static object __OleIvarGet(object oComObject, System.Type oType, string cName, __Usual[] dims)
        {
            string sErrInfo;
            string symName;
            object oResult;
            System.Reflection.FieldInfo oField;
            System.Type otyp;
            bool lIsProperty;
            sErrInfo = "CALVAVEX.CLASSMATE.COLEAUTOOBJECT:__OLEIVARGET";
            if (oComObject == null)
            {
                throw Error.NullArgumentError(sErrInfo, "oComObject", 1);
            }
            symName = cName;
            lIsProperty = (dims != null);
            // Retrieve type object
            otyp = oType;
            oComObject = OleUnWrapObject(oComObject, otyp);
            BindingFlags bindFlags = BindingFlags.Instance | BindingFlags.IgnoreCase | BindingFlags.Public | BindingFlags.FlattenHierarchy | BindingFlags.GetField | BindingFlags.GetProperty;
            oField = otyp.GetField(symName, bindFlags);
            if (oField != null)
            {
                // It is a public type field
                if (!oField.IsPublic)
                {
                    throw Error.VOError(1, sErrInfo, "cName", 2, new __Array(new __Usual[] { cName }));
                }
                oResult = oField.GetValue(oComObject);
            }
            else
            {
                // Try a type property (or method with no args)
                if (lIsProperty)
                {
                    object[] myDims = new object[dims.Length];
                    int x;
                    for (x = 1; x <= dims.Length; x++)
                    {
                        myDims[x - 1] = OleUnWrapObject(__Usual.ToObject(dims[x - 1]));
                    }
                    oResult = oType.InvokeMember(symName, bindFlags, null, oComObject, myDims);
                }
                else
                {
                    oResult = oType.InvokeMember(symName, bindFlags, null, oComObject, null);
                }
            }
            return oResult;
        }

        /// <summary>
        /// Deprecated. Used internally by derived class.
        /// </summary>
        public virtual __Usual NoIVarGetCollection(string cName, __Usual[] dims)
        {
            return OleWrapObject(OleIvarGet(this.oComObject, cName, dims), this.lDateTimeAsDate);
        }

        /// <summary>
        /// Deprecated. Used internally by derived class.
        /// </summary>
        public virtual void NoIVarPutCollection(string cName, __Usual uValue, __Usual[] dims)
        {
            OleIVarPut(this.oComObject, cName, uValue, dims);
        }

        /// <summary>
        /// Used internally
        /// </summary>
        public static void __OleIVarPut(object oComObject, System.Type oType, string cName, __Usual uValue, __Usual[] dims)
        {
            string sErrInfo;
            string symName;
            System.Type otyp;
            System.Reflection.FieldInfo oField;
            bool lIsProperty;
            sErrInfo = "CALVAVEX.CLASSMATE.COLEAUTOOBJECT:__OLEIVARPUT";
            if (oComObject == null)
            {
                throw Error.NullArgumentError(sErrInfo, "oComObject", 1);
            }
            symName = cName;
            oComObject = OleUnWrapObject(oComObject, oType);
            uValue = __Usual.op_Implicit(OleUnWrapObject(__Usual.ToObject(uValue)));
            // Retrieve type object
            otyp = oType;
            lIsProperty = (dims != null);
            // First we will check for fields
            oField = otyp.GetField(symName, BindingFlags.Instance | BindingFlags.IgnoreCase | BindingFlags.Public);
            if (oField != null)
            {
                oField.SetValue(oComObject, __Usual.ToObject(uValue));
            }
            else
            {
                BindingFlags bind = BindingFlags.SetField | BindingFlags.SetProperty | BindingFlags.FlattenHierarchy | BindingFlags.IgnoreCase;
                // Now we try a type property (or method with no args)
                object[] myDims;
                if (lIsProperty)
                {
                    myDims = new object[dims.Length + 1];
                    int x;
                    for (x = 1; x <= dims.Length; x++)
                    {
                        myDims[x - 1] = OleUnWrapObject(__Usual.ToObject(dims[x - 1]));
                    }
                }
                else
                {
                    myDims = new object[1];
                }
                myDims[myDims.Length - 1] = __Usual.ToObject(uValue);
                try
                {
                    otyp.InvokeMember(symName, bind, null, oComObject, myDims);
                }
                catch (Exception e)
                {
                    throw e;
                }
            }
            return;
        }

        public virtual int dwFuncs
        {
            get
            {
                if (this.lOk)
                {
                    if (_liFuncs < 0)
                    {
                        System.Type otyp;
                        otyp = this.oComObject.GetType();
                        _liFuncs = otyp.GetMethods().Length;
                    }
                    return _liFuncs;
                }
                return 0;
            }
            set
            {
                _liFuncs = value;
            }
        }

        public virtual int dwVars
        {
            get
            {
                if (this.lOk)
                {
                    if (_liVars < 0)
                    {
                        System.Type otyp;
                        otyp = this.oComObject.GetType();
                        _liVars = otyp.GetProperties().Length;
                    }
                    return _liVars;
                }
                return 0;
            }
        }

        public virtual bool fInit
        {
            get
            {
                return lOk;
            }
        }

        public virtual object __ComObject
        {
            get
            {
                return this.oComObject;
            }
        }

        /// <summary>
        /// Helper method to create an OLE automation object from a COM ProgID.
        /// </summary>
        /// <param name="cProgId" type="STRING">
        /// The COM ProgID.
        /// </param>
        /// <returns>
        /// <see cref="T:OBJECT">OBJECT</see>
        /// </returns>
        public static object OleCreateObject(string cProgId)
        {
            object oOle = null;
            try
            {
                System.Type type;
                type = System.Type.GetTypeFromProgID(cProgId, false);
                if (type != null)
                {
                    oOle = System.Activator.CreateInstance(type);
                }
            }
            catch
            {
            }
            return oOle;
        }

        /// <summary>
        /// Helper method to create an OLE automation object from a Guid that references the CLSID of the OLE Automation Server
        /// </summary>
        /// <param name="sGuid" type="GUID">
        /// Guid object
        /// </param>
        /// <returns>
        /// <see cref="T:OBJECT">OBJECT</see>
        /// </returns>
        public static object OleCreateObject(System.Guid sGuid)
        {
            object oOle = null;
            try
            {
                System.Type type;
                type = System.Type.GetTypeFromCLSID(sGuid, false);
                if (type != null)
                {
                    oOle = System.Activator.CreateInstance(type);
                }
            }
            catch
            {
            }
            return oOle;
        }

        /// <summary>
        /// Helpermethod to return an OLE automation object from a COM ProgID.
        /// </summary>
        /// <param name="cProgId" type="STRING">
        /// The COM ProgID.
        /// </param>
        /// <returns>
        /// <see cref="T:OBJECT">OBJECT</see>
        /// </returns>
        public static object OleGetObject(string cProgId)
        {
            object oOle = null;
            try
            {
                oOle = System.Runtime.InteropServices.Marshal.GetActiveObject(cProgId);
            }
            catch (Exception)
            {
            }
            return oOle;
        }

        /// <summary>
        /// Wraps .net objects that can be sent to OLE in an OLE object
        /// </summary>
        /// <param name="oObject" type="OBJECT">
        /// Object to process
        /// </param>
        /// <param name="lDateTimeAsDate" type="LOGIC">
        /// Datetime as date
        /// </param>
        /// <returns>
        /// <see cref="T:USUAL">USUAL</see>
        /// </returns>
        public static __Usual OleWrapObject(object oObject, bool lDateTimeAsDate)
        {
            __Usual uObject = default(__Usual);
            if (oObject != null)
            {
                System.Type oType = oObject.GetType();
                TypeCode oTypeCode = System.Type.GetTypeCode(oType);
                if (oTypeCode == TypeCode.DateTime)
                {
                    if (lDateTimeAsDate)
                    {
                        System.DateTime dt = (System.DateTime)oObject;
                        uObject = new __VODate(dt);
                    }
                    else
                    {
                        OleDateTime vOleDateTime = new OleDateTime();
                        vOleDateTime.DateTime = (System.DateTime)oObject;
                        uObject = __Usual.op_Implicit(vOleDateTime);
                    }
                }
                else if (oType.IsCOMObject)
                {
                    uObject = __Usual.op_Implicit(new Vulcan.OleAutoObject(oObject, oType));
                }
                else
                {
                    uObject = __Usual.op_Implicit(oObject);
                }
            }
            return uObject;
        }

        /// <summary>
        /// Unwrap .net objects wrapped as OLE objects
        /// </summary>
        /// <param name="oObject" type="OBJECT">
        /// Object to unwrap
        /// </param>
        /// <returns>
        /// <see cref="T:OBJECT">OBJECT</see>
        /// </returns>
        public static object OleUnWrapObject(object oObject)
        {
            if (oObject == null)
            {
                return null;
            }
            return OleUnWrapObject(oObject, oObject.GetType());
        }

        /// <summary>
        /// Unwrap .net objects wrapped as OLE objects
        /// </summary>
        /// <remarks>
        ///   <para>Many commands only accept .net objects</para>
        ///   <para>This utility routine unwraps a wrapped object and if it is not an
        /// OLE object it just returns the original value. Therefore it is
        /// safe to use with either wrapped objects or straight .net
        /// objects</para>
        /// </remarks>
        /// <param name="oObject" type="OBJECT">
        /// Object to unwrap
        /// </param>
        /// <param name="t" type="System.Type">
        /// Type of object
        /// </param>
        /// <returns>
        /// <see cref="T:OBJECT">OBJECT</see>
        /// </returns>
        public static object OleUnWrapObject(object oObject, System.Type t)
        {
            if (oObject != null)
            {
                if (typeof(Vulcan.OleAutoObject).IsAssignableFrom(t))
                {
                    Vulcan.OleAutoObject oOle = (Vulcan.OleAutoObject)oObject;
                    oObject = oOle.__ComObject;
                }
            }
            return oObject;
        }

        /// <summary>
        /// Retrieves an public property or field of an OLE Automation or native .NET Object
        /// </summary>
        /// <param name="oObject" type="OBJECT">
        /// The object on which the property or field will be retrieved
        /// </param>
        /// <param name="strName" type="STRING">
        /// The name of the property or field
        /// </param>
        /// <returns>
        /// <see cref="T:OBJECT">OBJECT</see> - The value of the property or field
        /// </returns>
        public static object OleIvarGet(object oObject, string strName)
        {
            return __OleIvarGet(oObject, oObject.GetType(), strName, null);
        }

        /// <summary>
        /// Retrieves an public property or field of an OLE Automation or native .NET Object
        /// </summary>
        /// <param name="oObject" type="OBJECT">
        /// The object on which the property or field will be retrieved
        /// </param>
        /// <param name="symName" type="STRING">
        /// The name of the property or field
        /// </param>
        /// <param name="dims" type="USUAL[]">
        /// The arguments required by the property. Pass null for a property without arguments.
        /// </param>
        /// <returns>
        /// <see cref="T:OBJECT">OBJECT</see> - The value of the property or field
        /// </returns>
        public static object OleIvarGet(object oObject, string symName, __Usual[] dims)
        {
            return __OleIvarGet(oObject, oObject.GetType(), symName, dims);
        }

        /// <summary>
        /// Retrieves an public property or field of an OLE Automation or native .NET Object
        /// </summary>
        /// <param name="oObject" type="OBJECT">
        /// The object on which the property or field will be retrieved
        /// </param>
        /// <param name="symName" type="STRING">
        /// The name of the property or field
        /// </param>
        /// <param name="index" type="USUAL">
        /// The single index argument
        /// </param>
        /// <returns>
        /// <see cref="T:OBJECT">OBJECT</see>
        /// </returns>
        /// <remarks>
        /// Overload with single index, so program can define an array or use a list of arguments. 
        /// </remarks>
        public static object OleIvarGet(object oObject, string symName, __Usual index)
        {
            return __OleIvarGet(oObject, oObject.GetType(), symName, new __Usual[] { index });
        }

        /// <summary>
        /// Set an public property or field of an OLE Automation or native .NET Object
        /// </summary>
        /// <param name="oObject" type="OBJECT">
        /// The object on which the property or field will be set
        /// </param>
        /// <param name="symName" type="STRING">
        /// The name of the property or field
        /// </param>
        /// <param name="uValue" type="USUAL">
        /// The value to assign
        /// </param>
        public static void OleIVarPut(object oObject, string symName, __Usual uValue)
        {
            __OleIVarPut(oObject, oObject.GetType(), symName, uValue, null);
            return;
        }

        /// <summary>
        /// Set an public property or field of an OLE Automation or native .NET Object
        /// </summary>
        /// <param name="oObject" type="OBJECT">
        /// The object on which the property or field will be set
        /// </param>
        /// <param name="symName" type="STRING">
        /// The name of the property or field
        /// </param>
        /// <param name="uValue" type="USUAL">
        /// The value to assign
        /// </param>
        /// <param name="dims" type="USUAL[]">
        /// The arguments required by the property. Pass null for a property without arguments.
        /// </param>
        public static void OleIVarPut(object oObject, string symName, __Usual uValue, __Usual[] dims)
        {
            __OleIVarPut(oObject, oObject.GetType(), symName, uValue, dims);
        }

        /// <summary>
        /// Set an public property or field of an OLE Automation or native .NET Object
        /// </summary>
        /// <param name="oObject" type="OBJECT">
        /// The object on which the property or field will be set
        /// </param>
        /// <param name="symName" type="STRING">
        /// The name of the property or field
        /// </param>
        /// <param name="uValue" type="USUAL">
        /// The value to assign
        /// </param>
        /// <param name="index" type="USUAL">
        /// The single index argument
        /// </param>
        public static void OleIVarPut(object oObject, string symName, __Usual uValue, __Usual index)
        {
            __OleIVarPut(oObject, oObject.GetType(), symName, uValue, new __Usual[] { index });
        }

        /// <summary>
        /// execute a method to an OLE Automation or native .NET method
        /// </summary>
        /// <param name="oComObject" type="OBJECT">
        /// The object that has the defined method
        /// </param>
        /// <param name="oType" type="System.Type">
        /// The type of the object
        /// </param>
        /// <param name="cName" type="STRING">
        /// The name of the method
        /// </param>
        /// <param name="args" type="USUAL[]">
        /// The arguments required by the method.
        /// </param>
        /// <returns>
        /// <see cref="T:OBJECT">OBJECT</see> - ReturnValue from the method
        /// </returns>
        public static unsafe object OleSend(object oComObject, System.Type oType, string cName, __Usual[] args)
        {
            object oResult = null;
            string sErrInfo;
            sErrInfo = "CALVAVEX.CLASSMATE.COLEAUTOOBJECT:OLESEND";
            if (oComObject == null)
            {
                throw Error.NullArgumentError("CALVAVEX.CLASSMATE.COLEAUTOOBJECT:OLESEND", "oComObject", 1);
            }
            System.Type otyp;
            MethodInfo oMethod;
            otyp = oType;
            // Try to retrieve a type method first
            oComObject = OleUnWrapObject(oComObject, otyp);
            BindingFlags bindingFlags = BindingFlags.Instance | BindingFlags.IgnoreCase | BindingFlags.Public | BindingFlags.InvokeMethod | BindingFlags.FlattenHierarchy;
            try
            {
                oMethod = otyp.GetMethod(cName, bindingFlags);
                if (oMethod == null)
                {
                    // With late binds, the Reflection API doesn't know which overload to use
                    // if the method doesn't exists, so we try to invoke it anyway
                    oMethod = otyp.GetMethod(cName);
                }
                if (oMethod == null)
                {
                    try
                    {
                        object[] mArgs = new object[args.Length];
                        int i;
                        for (i = 1; i <= args.Length; i++)
                        {
                            mArgs[i - 1] = OleUnWrapObject(__Usual.ToObject(args[i - 1]));
                        }
                        oResult = otyp.InvokeMember(cName, bindingFlags, null, oComObject, mArgs);
                    }
                    catch (System.ArgumentException)
                    {
                        throw Error.VOError(2, sErrInfo, "args", 4, new __Array(args));
                    }
                    catch (System.Reflection.TargetException)
                    {
                        throw Error.VOError(2, sErrInfo, "args", 4, new __Array(args));
                    }
                    catch (System.MissingMethodException)
                    {
                        throw Error.VOError(3, sErrInfo, "cName", 2, new __Array(new __Usual[] { cName }));
                    }
                    catch (Exception)
                    {
                        throw;
                    }
                }
                else
                {
                    // Get the parameter descriptions for this method
                    // Call the method.
                    ParameterInfo[] aParamInfo = oMethod.GetParameters();
                    if (aParamInfo.Length == 1 && oMethod.IsDefined(typeof(ClipperCallingConventionAttribute), false))
                    {
                        object[] oCallArgs = new object[1];
                        oCallArgs[0] = args;
                        oResult = oMethod.Invoke(oComObject, oCallArgs);
                    }
                    else if (aParamInfo.Length == 0)
                    {
                        oResult = oMethod.Invoke(oComObject, null);
                    }
                    else
                    {
                        int nMaxTempArgs, nPositionalArgs, nArg, nReport;
                        int wParamCnt = aParamInfo.Length;
                        object[] oCallArgs = new object[wParamCnt];
                        string cArgName = "";
                        if (args != null)
                        {
                            nReport = args.Length;
                            nMaxTempArgs = Math.Min(nReport, wParamCnt);
                        }
                        else
                        {
                            nMaxTempArgs = 0;
                        }
                        nPositionalArgs = nMaxTempArgs;
                        for (nArg = 1; nArg <= nMaxTempArgs; nArg++)
                        {
                            object nArgItem = OleUnWrapObject(__Usual.ToObject(args[nArg - 1]));
                            System.Type nArgType = (nArgItem != null ? nArgItem.GetType() : null);
                            __Usual uArgItem = __Usual.op_Implicit(nArgItem);
                            bool lWasPtr = VulcanRTFuncs.Functions.IsPtr(uArgItem);
                            if (lWasPtr)
                            {
                                __Usual* pArg = (__Usual*)(IntPtr)uArgItem;
                                oCallArgs[nArg - 1] = __Usual.ToObject(*pArg);
                            }
                            else if (typeof(NamedArg).IsAssignableFrom(nArgType))
                            {
                                nPositionalArgs = Math.Min(nArg - 1, nPositionalArgs);
                                NamedArg oArg = (NamedArg)nArgItem;
                                cArgName = oArg.ArgName;
                                bool lFound = false;
                                for (nReport = 1; nReport <= wParamCnt; nReport++)
                                {
                                    ParameterInfo oParam = aParamInfo[nReport - 1];
                                    if (String.Compare(oParam.Name, cArgName, StringComparison.OrdinalIgnoreCase) == 0)
                                    {
                                        oCallArgs[nReport - 1] = __Usual.ToObject(oArg.Value);
                                        lFound = true;
                                        break;
                                    }
                                }
                                if (!lFound)
                                {
                                    throw Error.VOError(2, sErrInfo, cArgName, (uint)nArg, new __Array(new __Usual[] { __Usual.op_Implicit(oArg) }));
                                }
                            }
                            else
                            {
                                oCallArgs[nArg - 1] = nArgItem;
                            }
                        }
                        for (nArg = (nPositionalArgs + 1); nArg <= wParamCnt; nArg++)
                        {
                            if (oCallArgs[nArg - 1] == null)
                            {
                                ParameterInfo oParam = aParamInfo[nArg - 1];
                                oCallArgs[nArg - 1] = oParam.DefaultValue;
                            }
                        }
                        bool liSuccess = false;
                        try
                        {
                            oResult = oMethod.Invoke(oComObject, oCallArgs);
                            liSuccess = true;
                            for (nArg = 1; nArg <= nMaxTempArgs; nArg++)
                            {
                                ParameterInfo oParam = aParamInfo[nArg - 1];
                                if ((oParam.Attributes & ParameterAttributes.Out) != 0)
                                {
                                    if (VulcanRTFuncs.Functions.IsPtr(args[nArg - 1]))
                                    {
                                        __Usual* pArg = (__Usual*)(IntPtr)args[nArg - 1];
                                        *pArg = __Usual.op_Implicit(oCallArgs[nArg - 1]);
                                    }
                                }
                            }
                        }
                        catch (TargetInvocationException)
                        {
                            throw;
                        }
                        catch (Exception)
                        {
                            liSuccess = false;
                        }
                        if (!liSuccess)
                        {
                            try // Late binding has different parameters
                            {
                                oResult = otyp.InvokeMember(cName, bindingFlags, null, oComObject, oCallArgs);
                                liSuccess = true;
                            }
                            catch (System.ArgumentException)
                            {
                                throw Error.VOError(2, sErrInfo, sErrInfo, 1, new __Array(args));
                            }
                            catch (System.Reflection.TargetException)
                            {
                                throw Error.VOError(2, sErrInfo, sErrInfo, 1, new __Array(args));
                            }
                            catch (System.MissingMethodException)
                            {
                                throw Error.VOError(3, sErrInfo, "cName", 2, new __Array(new __Usual[] { cName }));
                            }
                            catch (Exception)
                            {
                                liSuccess = false;
                            }
                        }
                        if (!liSuccess)
                        {
                            throw Error.VOError(2, sErrInfo, sErrInfo, 1, new __Array(args));
                        }
                    }
                }
            }
            catch (System.Reflection.AmbiguousMatchException)
            {
                throw Error.VOError(4, sErrInfo, "cName", 2, new __Array(new __Usual[] { cName }));
            }
            return oResult;
        }
    }
}
