/*
 * Sends two list-box notify codes to the parent's item-drag handler as drag events. It also
 * records where a left or right button went down, and keeps that point until any button is
 * released.
 */
using System.Runtime.InteropServices;
using Vulcan;

namespace CalvaVex.Classmate
{
	[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
	public class cDragDropListBox : cListBox
	{
		private const int LBN_BEGINDRAG = 128;
		private const int LBN_MORESERVE = 129;

		/// <summary>
		/// Holds a point only between a left or right button press and the next button up, when it
		/// is reset to null.
		/// </summary>
		protected cPoint oDragPoint;

		/// <summary>oOwner, nID, oPoint, oDimension, cText, kStyle, kExStyle</summary>
		public cDragDropListBox(params __Usual[] args) : base(args)
		{
		}

		public override int _ProcessNotifyMsg(cControlNotifyEvent oEvent)
		{
			int iRet;
			int nCode = (int)oEvent.NotifyCode;

			if (nCode == LBN_BEGINDRAG || nCode == LBN_MORESERVE)
			{
				iRet = oParent.OnControlItemDrag((cControlItemDragEvent)new cListBoxDragEvent(new __Usual[] { oEvent }));
			}
			else
			{
				iRet = base._ProcessNotifyMsg(oEvent);
			}

			return iRet;
		}

		public override int OnMouseButtonDown(cMouseEvent oEvent)
		{
			if (oEvent.IsLeftButton || oEvent.IsRightButton)
			{
				oDragPoint = oEvent.Position;
			}

			return base.OnMouseButtonDown(oEvent);
		}

		public override int OnMouseButtonUp(cMouseEvent oEvent)
		{
			oDragPoint = null;

			return base.OnMouseButtonUp(oEvent);
		}
	}
}
