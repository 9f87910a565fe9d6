using System;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;

namespace CalvaVex.Classmate
{
    //IMoniker
    #region IMoniker

    [ComImport, GuidAttribute("0000000f-0000-0000-C000-000000000046"),
    InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface xIMoniker
    {
        [PreserveSig]
        unsafe int GetClassID(void* pClassID);//Gets the object class identifier (CLSID) that is associated with the specified moniker.
        [PreserveSig]
        int IsDirty();//Determines whether any component of the moniker object has changed since the last serialization.
        [PreserveSig]
        unsafe int Load(void* pStm);//Initializes a moniker object from the specified stream.
        [PreserveSig]
        unsafe int Save(void* pStm, bool fClearDirty);//Saves a moniker object to the specified stream.
        [PreserveSig]
        unsafe int GetSizeMax(void* pcbSize);//Gets the size of the stream needed to save the moniker object.
        [PreserveSig]
        unsafe int BindToObject(void* pbc, void* pmkToLeft, void* riid, void** ppvResult);//Connects the moniker to its most recently bound object.
        [PreserveSig]
        unsafe int BindToStorage(void* pbc, void* pmkToLeft, void* riid, void** ppvObj);//Connects the moniker to the storage object from which it is obtained.
        [PreserveSig]
        unsafe int Reduce(void* pbc, uint dwReduceHowFar, void** ppmkToLeft, void** ppmkReduced);//Reduces the moniker to its simplest form.
        [PreserveSig]
        unsafe int ComposeWith(void* pmkRight, bool fOnlyIfNotGeneric, void** ppmComposite);//Generates new moniker from composition of two others.
        [PreserveSig]
        unsafe int Enum(bool fForward, void** ppenumMoniker);//Retrieves an enumerator object that can be used to enumerate the monikers composing this moniker (assuming that it was composed from other monikers).
        [PreserveSig]
        unsafe int IsEqual(void* pmkOtherMoniker);//Determines whether a given moniker is equal to this one.
        [PreserveSig]
        unsafe int Hash(uint* pdwHash);//Creates a hash value from the internal state of the moniker.
        [PreserveSig]
        unsafe int IsRunning(void* pbc, void* pmkToLeft, void* pmkNewlyRunning);//Determines whether an object is currently running
        [PreserveSig]
        unsafe int GetTimeOfLastChange(void* pbc, void* pmkToLeft, void* pFileTime);//Retrieves time that the object matching the moniker was last changed (saved)
        [PreserveSig]
        unsafe int Inverse(void** ppmk);//Retrieves the inverse of a moniker.
        [PreserveSig]
        unsafe int CommonPrefixWith(void* pmkOther, void** ppmPrefix);//Finds the longest common moniker prefix shared by this and another moniker
        [PreserveSig]
        unsafe int RelativePathTo(void* pmkOther, void** ppmRelPath);//Returns the path to another moniker from the referenced moniker
        [PreserveSig]
        unsafe int GetDisplayName(void* pbc, void* pmkToLeft, void* ppszDisplayName);//Returns the display name of the moniker.
        [PreserveSig]
        unsafe int ParseDisplayName(void* pbc, void* pmkToLeft, void* pszDisplayName, uint* pchEaten, void** ppmkOut);//Translates a moniker's display name into the moniker by parsing.
        [PreserveSig]
        unsafe int IsSystemMoniker(uint* pdwMkSys);//Determines whether a given moniker is of the specified system type.



    }

    #endregion
    //IOleAdvise - Unavailable In CSharp
    #region IOleAdviseHolder
    [ComImport, GuidAttribute("00000111-0000-0000-C000-000000000046"),
    InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface xIOleAdviseHolder
    {
        [PreserveSig]
        unsafe int Advise(void* pAdvise, uint* pdwConnection);//Creates a connection between this object and an advise sink.
        [PreserveSig]
        int Unadvise(uint dwConnection);//Destroys a connection previously created with IOleAdviseHolder::Advise
        [PreserveSig]
        unsafe int EnumAdvise(void** ppenumAdvise);//Retrieves an enumerator that can be used to list the active connections between this object and the advise sinks that registered for notifications.
        [PreserveSig]
        unsafe int SendOnRename(void* pmk);//Notifies registered advise sinks, if any, that an object's display name has changed.
        [PreserveSig]
        int SendOnSave();//Notifies registered advise sinks, if any, that an object has been saved.
        [PreserveSig]
        int SendOnClose();//Notifies registered advise sinks, if any, that an object has been closed, so the registrations can be revoked en masse.
    }
    #endregion
    #region IOleCache
    [ComImport, GuidAttribute("0000011e-0000-0000-C000-000000000046"),
    InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface xIOleCache
    {
        [PreserveSig]
        unsafe int Cache(void* pFormatetc, uint advf, uint* pdwConnection);
        [PreserveSig]
        int Uncache(uint dwConnection);
        [PreserveSig]
        unsafe int EnumCache(void** ppenumSTATDATA);
        [PreserveSig]
        unsafe int InitCache(void* pDataObject);
        [PreserveSig]
        unsafe int SetData(void* pFormatetc, void* pmedium, bool fRelease);
    }
    #endregion
    #region IOleClientSite
    [ComImport, GuidAttribute("00000118-0000-0000-C000-000000000046"),
    InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]

    public interface xIOleClientSite
    {

        [PreserveSig]
        int SaveObject();//Saves the embedded object.
        [PreserveSig]
        unsafe int GetMoniker(uint dwAssign, uint dwWhichMoniker, void** ppmk);//Returns the moniker for the container's client site, object, or container.
        [PreserveSig]
        unsafe int GetContainer(void** ppContainer);//Returns a pointer to the object's container.
        [PreserveSig]
        int ShowObject();//Gives the container a chance to show the object.
        [PreserveSig]
        int OnShowWindow(bool fShow);//Notifies the container when an embedded object's window is about to be shown or hidden.
        [PreserveSig]
        int RequestNewObjectLayout();//Not Implemented in OLE
    }
    #endregion
    #region IOleContainer
    [ComImport, GuidAttribute("0000011b-0000-0000-C000-000000000046"),
    InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface xIOleContainer
    {
        [PreserveSig]
        unsafe int ParseDisplayName(void* pbc, void* pszDisplayName, uint* pchEaten, void** ppmkOut);
        [PreserveSig]
        unsafe int EnumObjects(uint grfFlags, void** ppenum);
        [PreserveSig]
        int LockContainer(bool fLock);
    }
    #endregion
    #region IOleControl
    [ComImport, GuidAttribute("B196B288-BAB4-101A-B69C-00AA00341D07"),
    InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface xIOleControl
    {
        [PreserveSig]
        unsafe int GetControlInfo(void* pCI);
        [PreserveSig]
        unsafe int OnMnemonic(void* pMsg);
        [PreserveSig]
        int OnAmbientPropertyChange(uint dispID);
        [PreserveSig]
        int FreezeEvents(bool bFreeze);
    }
    #endregion
    #region IOleControlSite
    [ComImport, GuidAttribute("B196B289-BAB4-101A-B69C-00AA00341D07"),
    InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface xIOleControlSite
    {
        [PreserveSig]
        int OnControlInfoChanged();
        [PreserveSig]
        int LockInPlaceActive(bool fLock);
        [PreserveSig]
        unsafe int GetExtendedControl(void** ppDisp);
        [PreserveSig]
        unsafe int TransformCoords(void* pPtlHimetric, void* pPtfContainer, uint dwFlags);
        [PreserveSig]
        unsafe int TranslateAccelerator(void* pMsg, uint grfModifiers);
        [PreserveSig]
        int OnFocus(bool fGotFocus);
        [PreserveSig]
        int ShowPropertyFrame();
    }
    #endregion
    #region IOleInPlaceActiveObject
    [ComImport, GuidAttribute("00000117-0000-0000-C000-000000000046"),
    InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface xIOleInPlaceActiveObject
    {
        [PreserveSig]
        unsafe int GetWindow(void** phwnd);
        [PreserveSig]
        int ContextSensitiveHelp(bool fEnterMode);
        [PreserveSig]
        unsafe int TranslateAccelerator(void* lpmsg);
        [PreserveSig]
        int OnFrameWindowActivate(bool fActivate);
        [PreserveSig]
        int OnDocWindowActivate(bool fActivate);
        [PreserveSig]
        unsafe int ResizeBorder(void* prcBorder, void* pUIWindow, bool fFrameWindow);
        [PreserveSig]
        int EnableModeless(bool fEnable);
    }
    #endregion
    #region IOleInPlaceFrame
    [ComImport, GuidAttribute("00000116-0000-0000-C000-000000000046"),
    InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface xIOleInPlaceFrame
    {
        [PreserveSig]
        unsafe int GetWindow(void** phwnd);
        [PreserveSig]
        int ContextSensitiveHelp(bool fEnterMode);
        [PreserveSig]
        unsafe int GetBorder(void* plrectBorder);
        [PreserveSig]
        unsafe int RequestBorderSpace(void* pborderwidths);
        [PreserveSig]
        unsafe int SetBorderSpace(void* pborderwidths);
        [PreserveSig]
        unsafe int SetActiveObject(void* pActiveObject, void* pszObjName);
        [PreserveSig]
        unsafe int InsertMenus(void* hmenuShared, void* holemenu);
        [PreserveSig]
        unsafe int SetMenu(void* hmenuShared, void* holemenu, void* hwndActiveObject);
        [PreserveSig]
        unsafe int RemoveMenus(void* hmenuShared);
        [PreserveSig]
        unsafe int SetStatusText(void* pszStatusText);
        [PreserveSig]
        int EnableModeless(bool fEnable);
        [PreserveSig]
        unsafe int TranslateAccelerator(void* lpmsg, ushort wID);
    }
    #endregion
    #region IOleInPlaceObject
    [ComImport, GuidAttribute("00000113-0000-0000-C000-000000000046"),
    InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface xIOleInPlaceObject
    {
        [PreserveSig]
        unsafe int GetWindow(void** phwnd);
        [PreserveSig]
        int ContextSensitiveHelp(bool fEnterMode);
        [PreserveSig]
        int InPlaceDeactivate();
        [PreserveSig]
        int UIDeactivate();
        [PreserveSig]
        unsafe int SetObjectRects(void* lprcPosRect, void* lprcClipRect);
        [PreserveSig]
        int ReactivateAndUndo();
    }
    #endregion
    #region IOleInPlaceSite
    [ComImport, GuidAttribute("00000119-0000-0000-C000-000000000046"),
    InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface xIOleInPlaceSite
    {
        [PreserveSig]
        unsafe int GetWindow(void** phwnd);
        [PreserveSig]
        int ContextSensitiveHelp(bool fEnterMode);
        [PreserveSig]
        int CanInPlaceActivate();
        [PreserveSig]
        int OnInPlaceActivate();
        [PreserveSig]
        int OnUIActivate();
        [PreserveSig]
        unsafe int GetWindowContext(void** ppFrame, void** ppDoc, void* lprcPosRect, void* lprcClipRect, void* lpFrameInfo);
        [PreserveSig]
        unsafe int Scroll(void* scrollExtent);
        [PreserveSig]
        int OnUIDeactivate(bool fUndoable);
        [PreserveSig]
        int OnInPlaceDeactivate();
        [PreserveSig]
        int DiscardUndoState();
        [PreserveSig]
        int DeactivateAndUndo();
        [PreserveSig]
        unsafe int OnPosRectChange(void* lprcPosRect);
    }
    #endregion
    #region IOleInPlaceUIWindow
    [ComImport, GuidAttribute("00000115-0000-0000-C000-000000000046"),
    InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface xIOleInPlaceUIWindow
    {
        [PreserveSig]
        unsafe int GetWindow(void** phwnd);
        [PreserveSig]
        int ContextSensitiveHelp(bool fEnterMode);
        [PreserveSig]
        unsafe int GetBorder(void* plrectBorder);
        [PreserveSig]
        unsafe int RequestBorderSpace(void* pborderwidths);
        [PreserveSig]
        unsafe int SetBorderSpace(void* pborderwidths);
        [PreserveSig]
        unsafe int SetActiveObject(void* pActiveObject, void* pszObjName);
    }
    #endregion
    #region IOleItemContainer
    [ComImport, GuidAttribute("0000011c-0000-0000-C000-000000000046"),
    InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface xIOleItemContainer
    {
        [PreserveSig]
        int GetNextLink(uint dwLink);
        [PreserveSig]
        int SetLinkUpdate(uint dwConnection, uint dwUpdateOpt);
        [PreserveSig]
        unsafe int GetNextGetLinkUpdateOptionsLink(uint dwLink, uint* lpdwUpdateOpt);
        [PreserveSig]
        unsafe int SetLinkSource(uint dwLink, void* lpszDisplayName, uint* lenFileName, uint* pchEaten, bool fValidateSource);
        [PreserveSig]
        unsafe int GetLinkSource(uint dwLink,
                    void** lplpdzDisplayName, uint* lpLenFileName, void** lplpszFullLinkType,
                                void** lplpszShortLinkType, bool* lpfSourceAvailable,
                                bool* lpfIsSelected);

        [PreserveSig]
        int OpenLinkSource(uint dwLink);
        [PreserveSig]
        int UpdateLink(uint dwLink, uint fErrorMessage, uint fReserved);
        [PreserveSig]
        int CancelLink(uint dwLink);
        [PreserveSig]
        unsafe int GetObject(void* pszItem, void* pbc, void* riid, void** ppvStorage);
        [PreserveSig]
        unsafe int GetObjectStorage(void* pszItem, void* pbc, void* riid, void** ppvStorage);
        [PreserveSig]
        unsafe int IsRunning(void* pszItem);
    }
    #endregion
    #region IOleLink
    [ComImport, GuidAttribute("0000011d-0000-0000-C000-000000000046"),
    InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface xIOleLink
    {
        [PreserveSig]
        int SetUpdateOptions(uint dwUpdateOpt);
        [PreserveSig]
        unsafe int GetUpdateOptions(uint* pdwUpdateOpt);
        [PreserveSig]
        unsafe int SetSourceMoniker(void* pmk, void* rclsid);
        [PreserveSig]
        unsafe int GetSourceMoniker(void** Ppmk);
        [PreserveSig]
        unsafe int SetSourceDisplayName(void* pszStatusText);
        [PreserveSig]
        unsafe int GetSourceDisplayName(void** ppszStatusText);
        [PreserveSig]
        unsafe int BindToSource(uint bindflags, void* pbc);
        [PreserveSig]
        int BindIfRunning();
        [PreserveSig]
        unsafe int GetBoundSource(void** ppunk);
        [PreserveSig]
        int UnbindSource();
        [PreserveSig]
        unsafe int Update(void* pbc);
    }
    #endregion
    #region IOleObject
    [ComImport, GuidAttribute("00000112-0000-0000-C000-000000000046"),
    InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface xIOleObject
    {
        [PreserveSig]
        unsafe int SetClientSite(void* pClientSite);
        [PreserveSig]
        unsafe int GetClientSite(void** ppClientSite);
        [PreserveSig]
        unsafe int SetHostNames(void* szContainerApp, void* szContainerObj);
        [PreserveSig]
        int Close(uint dwSaveOption);
        [PreserveSig]
        unsafe int SetMoniker(uint dwWhichMoniker, void* pmk);
        [PreserveSig]
        unsafe int GetMoniker(uint dwAssign, uint dwWhichMoniker, void** ppmk);
        [PreserveSig]
        unsafe int InitFromData(void* pDataObject, bool fCreation, uint dwReserved);
        [PreserveSig]
        unsafe int GetClipboardData(uint dwReserved, void** ppDataObject);
        [PreserveSig]
        unsafe int DoVerb(int iVerb, void* lpmsg, void* pActiveSite, int lindex, void* hwndParent, void* lprcPosRect);
        [PreserveSig]
        unsafe int EnumVerbs(void** ppEnumOleVerbs);
        [PreserveSig]
        int Update();
        [PreserveSig]
        int IsUpToDate();
        [PreserveSig]
        unsafe int GetUserClassID(void* pCLSID);
        [PreserveSig]
        unsafe int GetUserType(uint dwFormType, void** pszUserType);
        [PreserveSig]
        unsafe int SetExtent(uint dwDrawAspect, void* psizel);
        [PreserveSig]
        unsafe int GetExtent(uint dwDrawAspect, void* psizel);
        [PreserveSig]
        unsafe int Advise(void* pAdvSink, uint* pdwConnection);
        [PreserveSig]
        int Unadvise(uint dwConnection);
        [PreserveSig]
        unsafe int EnumAdvise(void** ppenumAdvise);
        [PreserveSig]
        unsafe int GetMiscStatus(uint dwAspect, uint* pdwStatus);
        [PreserveSig]
        unsafe int SetColorScheme(void* pLogPal);
    }
    #endregion
}
