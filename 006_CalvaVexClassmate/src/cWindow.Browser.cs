namespace CalvaVex.Classmate
{
	// The handlers through which a data browser asks its owner (cDataBrowser._FireEvent). By default the
	// owner lets the browser go ahead: an edit begins (EVENT_PROCEED, 0), an edit that is not cancelled
	// is saved (EVENT_SAVE, 1); rows are appended and deleted, column clicks and keys are handled (nonzero).
	public partial class cWindow
	{
		public virtual int OnDataBrowserCellSelectionChange(cDataBrowserCellSelectionChangeEvent oEvent) { return 0; }

		public virtual int OnDataBrowserCellEdit(cDataBrowserCellEditEvent oEvent)
		{
			return oEvent.EditEnding && !oEvent.EditCanceled ? 1 : 0;
		}

		public virtual int OnDataBrowserRowAppend(cDataBrowserAppendEvent oEvent) { return 1; }

		public virtual int OnDataBrowserRowDelete(cDataBrowserDeleteEvent oEvent) { return 1; }

		public virtual int OnDataBrowserColumnClick(cHeaderControlItemClickEvent oEvent) { return 1; }

		public virtual int OnDataBrowserKeyDown(cDataBrowserKeyEvent oEvent) { return 1; }

		/// <summary>An item of a header control (a data browser's column) was resized or moved.</summary>
		public virtual int OnHeaderControlItemChange(cHeaderControlItemChangeEvent oEvent) { return 0; }
	}
}
