using System;
using System.Runtime.InteropServices;

namespace CalvaVex.Classmate
{
	/// <summary>The drop target of a window that EnableDragDrop made one; it carries the image dragged
	/// over the window (the window's OnIDropTarget_* handlers show and hide it).</summary>
	[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
	public partial class cIDropTarget
	{
		protected cWindow oWindow;

		/// <summary>The image shown while something is dragged over the window.</summary>
		public cImageList DragImage;

		public cIDropTarget(cWindow oWindow)
		{
			this.oWindow = oWindow;
		}
	}
}
