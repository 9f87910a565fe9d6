using System.Runtime.InteropServices;
using System.Diagnostics.CodeAnalysis;

namespace CalvaVex.Classmate { 
	[Guid("00038C83-DE95-4347-9BB3-DEC9C17CC28A"),
	InterfaceType(ComInterfaceType.InterfaceIsIDispatch),
	ComImport]
	public interface IWPViewPDFXEvents 
	{
		[DispId(202)]
		void OnChangeViewPage(int PageNr);
	}

	#region Documented OLE Object Related Interfaces

	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown),
	SuppressMessage("Microsoft.Interoperability", "CA1415:DeclarePInvokesCorrectly")]
	public interface xIEnumXXXX
	{
		[PreserveSig] 
		unsafe int NextItem(
			uint nCount, 
			void *pResult, 
			uint *pReturned);

		[PreserveSig] int Skip(uint nSkip);

		[PreserveSig] int Reset();

		[PreserveSig] unsafe
		int Clone(void **pEnum);

	}

	[Guid("0000010e-0000-0000-C000-000000000046"),
	InterfaceType(ComInterfaceType.InterfaceIsIUnknown),
	ComImport,
	SuppressMessage("Microsoft.Interoperability", "CA1415:DeclarePInvokesCorrectly")]
	public interface xIDataObject
	{
		// HRESULT GetData( LPFORMATETC pFormatetcIn, LPSTGMEDIUM pmedium );
		[PreserveSig] unsafe
		int GetData(
			void *pFormatetc, 
			void *pmedium);

		// HRESULT GetDataHere( LPFORMATETC pFormatetc, LPSTGMEDIUM pmedium );
		[PreserveSig] unsafe
		int GetDataHere(
			void *pFormatetc, 
			void *pmedium);

		// HRESULT QueryGetData( LPFORMATETC pFormatetc );
		[PreserveSig] unsafe
		int QueryGetData(
			void *pFormatetc);

		// HRESULT GetCanonicalFormatEtc( LPFORMATETC pFormatetcIn, LPFORMATETC pFormatetcOut );
		[PreserveSig] unsafe
		int GetCanonicalFormatEtc(
			void *pFormatetcIn, 
			void *pFormatetcOut);

		// HRESULT SetData( LPFORMATETC pFormatetc, LPSTGMEDIUM pmedium, BOOL bRelease );
		[PreserveSig] unsafe
		int SetData(
			void *pFormatetc, 
			void *pmedium, 
			bool bRelease);

		// HRESULT EnumFormatEtc( DWORD dwDirection,	IEnumFORMATETC** ppenumFormatEtc );
		[PreserveSig] unsafe
		int EnumFormatEtc(
			uint dwDirection, 
			void **ppEnumFormatetc);

		// HRESULT DAdvise( LPFORMATETC pFormatetc, DWORD advf, LPADVISESINK pAdvSink,	DWORD *pdwConnection );
		[PreserveSig] unsafe
		int DAdvise(
			void *pFormatEtc, 
			uint advf, 
			void *pADvSink, 
			uint *pdwConnection);

		// HRESULT DUnadvise( DWORD dwConnection ) = 0;
		[PreserveSig] 
		int DUnadvise(
			uint dwConnection);

		// HRESULT EnumDAdvise( LPENUMSTATDATA* ppenumAdvise) = 0;
		[PreserveSig] unsafe
		int EnumDAdvise(
			void **ppenumAdvise);
	}

	[Guid("0000010f-0000-0000-C000-000000000046"),
	InterfaceType(ComInterfaceType.InterfaceIsIUnknown),
	ComImport,
	SuppressMessage("Microsoft.Interoperability", "CA1415:DeclarePInvokesCorrectly")]
	public interface xIAdviseSink
	{
		// void OnDataChange(FORMATETC *pFormatetc, STGMEDIUM *pStgmed);
		[PreserveSig] unsafe
		void OnDataChange(
			void *pFormatetc, 
			void *pStgmed);

		// void OnViewChange(DWORD dwAspect, LONG lindex);
		[PreserveSig] 
		void OnViewChange(
			uint		dwAspect, 
			int			lindex);

		// void OnRename(IMoniker *pmk);
		[PreserveSig] unsafe
		void OnRename(
			void *pmk);

		// void OnSave();
		[PreserveSig] 
		void OnSave();

		// void OnClose();
		[PreserveSig] 
		void OnClose();

	}

	[Guid("00000110-0000-0000-C000-000000000046"),
	InterfaceType(ComInterfaceType.InterfaceIsIUnknown),
	ComImport,
	SuppressMessage("Microsoft.Interoperability", "CA1415:DeclarePInvokesCorrectly")]
	public interface xIDataAdviseHolder
	{

		// HRESULT Adv(LPDATAOBJECT pDataObject, LPFORMATETC pFetc, DWORD advf, IAdviseSink* pAdvSink,DWORD FAR *pdwConnection);
		[PreserveSig] unsafe
		int Advise(
			void *pDataObject, 
			void *pFormatetc, 
			uint advf, 
			void *pAdvSink, 
			uint	*pdwConnection);

		// HRESULT UnAdv( DWORD dwConnection );
		[PreserveSig] 
		int Unadvise(
			uint dwConnection);

		// HRESULT EnumAdv( IEnumSTATDATA * * );
		[PreserveSig] unsafe
		int EnumAdvise(
			void **ppenumAdvise);

		// HRESULT SendOnDataChange( IDataObject *, DWORD, DWORD );
		[PreserveSig] unsafe
		int SendOnDataChange(
			void *pDataObject, 
			uint dwReserved, 
			uint advf);
	}

	[Guid("00000122-0000-0000-C000-000000000046"),
	InterfaceType(ComInterfaceType.InterfaceIsIUnknown),
	ComImport,
	SuppressMessage("Microsoft.Interoperability", "CA1415:DeclarePInvokesCorrectly")]
	public interface xIDropTarget
	{
		[PreserveSig] unsafe
		int DragEnter(
			void *pDataObject, 
			uint grfKeyState, 
			Vulcan.VO._winPOINT pt, 
			uint *pdwEffect);

		[PreserveSig] unsafe
		int DragOver(
			uint grfKeyState, 
			Vulcan.VO._winPOINT pt, 
			uint *pdwEffect);

		[PreserveSig] unsafe
		int DragLeave();

		[PreserveSig] unsafe
		int Drop(
			void *pDataObject, 
			uint grfKeyState, 
			Vulcan.VO._winPOINT pt, 
			uint *pdwEffect);
	}

	[Guid("00000121-0000-0000-C000-000000000046"),
	InterfaceType(ComInterfaceType.InterfaceIsIUnknown),
	ComImport,
	SuppressMessage("Microsoft.Interoperability", "CA1415:DeclarePInvokesCorrectly")]
	public interface xIDropSource
	{
	
		[PreserveSig] 
		int QueryContinueDrag(
			bool fEscapePressed, 
			uint grfKeyState);

		[PreserveSig] 
		int GiveFeedback(
			uint dwEffect);
	}


	[Guid("00020400-0000-0000-C000-000000000046"),
	InterfaceType(ComInterfaceType.InterfaceIsIUnknown),
	ComImport,
	SuppressMessage("Microsoft.Interoperability", "CA1415:DeclarePInvokesCorrectly")]
	public interface xIDispatch
	{
		[PreserveSig] unsafe
		int GetTypeInfoCount(
			int *pnInfo);

		[PreserveSig] unsafe
		int GetTypeInfo(
			uint nInfo, 
			uint nLCID, 
			void **poITypeInfo);

		// Notes that pNames is an array of arbitrary size.
		[PreserveSig] unsafe
		int GetIDsOfNames(
			void *pRefID,
			void *pNames,
			uint nNames,
			uint nLCID,
			int *pDispID);

		[PreserveSig] unsafe
		int Invoke(
			int nDispID, 
			void *riid, 
			uint nLCID, 
			ushort wFlags, 
			void *sDispParams, 
			void *sVarResult, 
			void *sExcepInfo, 
			uint *pArgErr);
	}

	[Guid("00000002-0000-0000-C000-000000000046"),
	InterfaceType(ComInterfaceType.InterfaceIsIUnknown),
	ComImport]
	public interface xIMalloc
	{
		[PreserveSig] unsafe
		void *Alloc(
			uint cb);

		[PreserveSig] unsafe
		void *Realloc(
			void *pv, 
			uint cb);

		[PreserveSig] unsafe
		void Free(
			void *pv);

		[PreserveSig] unsafe
		uint GetSize(
			void *pv);

		[PreserveSig] unsafe
		short DidAlloc(
			void *pv);

		[PreserveSig] 
		void HeapMinimize();
	}

	#endregion

	#region Undocumented OLE Object Related Interfaces

	[Guid("B196B284-BAB4-101A-B69C-00AA00341D07"),
	InterfaceType(ComInterfaceType.InterfaceIsIUnknown),
	ComImport,
	SuppressMessage("Microsoft.Interoperability", "CA1415:DeclarePInvokesCorrectly")]
	public interface xIConnectionPointContainer
	{
		//HRESULT  EnumConnectionPoints (IEnumConnectionPoints **ppEnum);
		[PreserveSig] unsafe
		int EnumConnectionPoints(
			void **ppEnum);

		//HRESULT  FindConnectionPoint (REFIID riid, IConnectionPoint **ppCP);
		[PreserveSig] unsafe
		int FindConnectionPoint(
			void *riid, 
			void **ppCP);

	}

	[Guid("B196B286-BAB4-101A-B69C-00AA00341D07"),
	InterfaceType(ComInterfaceType.InterfaceIsIUnknown),
	ComImport,
	SuppressMessage("Microsoft.Interoperability", "CA1415:DeclarePInvokesCorrectly")]
	public interface xIConnectionPoint
	{
		//HRESULT  GetConnectionInterface (IID *pIID);
		[PreserveSig] unsafe
		int GetConnectionInterface(
			void *pIID);

		//HRESULT  GetConnectionPointContainer (IConnectionPointContainer **ppCPC);
		[PreserveSig] unsafe
		int GetConnectionPointContainer(
			void **ppCPC);

		//HRESULT  Advise (IUnknown *pUnk, DWORD *pdwCookie);	
		[PreserveSig] unsafe
		int Advise(
			void *pUnk, 
			uint	*pdwCookie);

		//HRESULT  Unadvise (DWORD pdwCookie);
		[PreserveSig] 
		int Unadvise(
			uint pdwCookie);

		//HRESULT  EnumConnections (IEnumConnections **ppEnum);
		[PreserveSig] unsafe
		int IEnumConnections(
			void **ppEnum);

	}

	[Guid("00000125-0000-0000-C000-000000000046"),
	InterfaceType(ComInterfaceType.InterfaceIsIUnknown),
	ComImport,
	SuppressMessage("Microsoft.Interoperability", "CA1415:DeclarePInvokesCorrectly")]
	public interface xIAdviseSink2
	{
		// void  OnDataChange (FORMATETC *pFormatetc, STGMEDIUM *pStgmed);
		[PreserveSig] unsafe
		void OnDataChange(
			void *pFormatetc, 
			void *pStgmed);

		// void  OnViewChange (DWORD dwAspect,	LONG lindex);
		[PreserveSig] 
		void OnViewChange(
			uint dwAspect, 
			int  lindex);

		// void  OnRename (IMoniker *pmk);
		[PreserveSig] unsafe
		void OnRename(
			void *pmk);

		// void  OnSave ();
		[PreserveSig] 
		void OnSave();

		// void  OnClose ();
		[PreserveSig] 
		void OnClose();

		// void  OnLinkSrcChange (IMoniker *pmk);
		[PreserveSig] unsafe
		void OnLinkSrcChange(
			void *pmk);

	}

	[Guid("0000000e-0000-0000-C000-000000000046"),
	InterfaceType(ComInterfaceType.InterfaceIsIUnknown),
	ComImport,
	SuppressMessage("Microsoft.Interoperability", "CA1415:DeclarePInvokesCorrectly")]
	public interface xIBindCtx
	{
	
		// HRESULT RegisterObjectBound( IUnknown* punk );
		[PreserveSig] unsafe
		int RegisterObjectBound(
			void *punk);
			
		// HRESULT RevokeObjectBound( IUnknown* punk );
		[PreserveSig] unsafe
		int RevokeObjectBound(
			void *punk);

		// HRESULT ReleaseBoundObjects( void );
		[PreserveSig] 
		int ReleaseBoundObjects();

		// HRESULT SetBindOptions( BIND_OPTS2* pbindopts )
		[PreserveSig] unsafe
		int SetBindOptions(
			void *pbindopts);

		// HRESULT GetBindOptions( BIND_OPTS2* pbindopts )
		[PreserveSig] unsafe
		int GetBindOptions(
			void *pbindopts);

		// HRESULT GetRunningObjectTable (IRunningObjectTable** pprot);
		[PreserveSig] unsafe
		int GetRunningObjectTable(
			void **pprot);

		// HRESULT RegisterObjectParam( LPOLESTR pszKey, IUnknown* punk );
		[PreserveSig] unsafe
		int RegisterObjectParam(
			void *pszKey, 
			void *punk);

		// HRESULT GetObjectParam ( LPOLESTR pszKey, IUnknown * * pPunk );
		[PreserveSig] unsafe
		int GetObjectParam(
			void *pszKey, 
			void **punk);


		// HRESULT EnumObjectParam ( IEnumString * * pPenum );
		[PreserveSig] unsafe
		int EnumObjectParam(
			void **ppenum);

		// HRESULT RevokeObjectParam ( LPOLESTR pszKey );
		[PreserveSig] unsafe
		int RevokeObjectParam(
			void *pszKey);

	}

	[Guid("00000001-0000-0000-C000-000000000046"),
	InterfaceType(ComInterfaceType.InterfaceIsIUnknown),
	ComImport,
	SuppressMessage("Microsoft.Interoperability", "CA1415:DeclarePInvokesCorrectly")]
	public interface xIClassFactory
	{
		//HRESULT CreateInstance(LPUNKNOWN pUnkOuter, REFIID riid, LPVOID FAR *ppvObject) = 0;
		[PreserveSig] unsafe
		int CreateInstance(
			void *pUnkOuter, 
			void *riid, 
			void **ppvObject);

		//STDMETHOD(LockServer)(BOOL fLock) = 0;
		[PreserveSig] 
		int LockServer(
			bool fLock);
	}

	[Guid("B196B28F-BAB4-101A-B69C-00AA00341D07"),
	InterfaceType(ComInterfaceType.InterfaceIsIUnknown),
	ComImport,
	SuppressMessage("Microsoft.Interoperability", "CA1415:DeclarePInvokesCorrectly")]
	public interface xIClassFactory2
	{
		//HRESULT CreateInstance(LPUNKNOWN pUnkOuter, REFIID riid, LPVOID FAR *ppvObject) = 0;
		[PreserveSig] unsafe
		int CreateInstance(
			void *pUnkOuter, 
			void *riid, 
			void **ppvObject);

		//STDMETHOD(LockServer)(BOOL fLock) = 0;
		[PreserveSig] 
		int LockServer(
			bool fLock);

		//STDMETHOD(GetLicInfo)(LPLICINFO pLicInfo) = 0;
		[PreserveSig] unsafe
		int GetLicInfo(
			void *pLicInfo);

		//STDMETHOD(RequestLicKey)(DWORD dwReserved, BSTR FAR * pbstrKey) = 0;
		[PreserveSig] unsafe
		int RequestLicKey(
			uint dwReserved, 
			void **pbstrKey);

		//STDMETHOD(CreateInstanceLic)(IUnknown FAR* pUnkOuter,
		//IUnknown FAR* pUnkReserved, REFIID riid, BSTR bstrKey,
		//PVOID FAR* ppvObject) = 0;
		[PreserveSig] unsafe
		int CreateInstanceLic(
			void *pUnkOuter, 
			void *pUnkReserved, 
			void *riid, 
			void *bstrKey, 
			void **ppvObject);
	}

	#endregion
}
