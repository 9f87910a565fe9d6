/*
 * Keeps a status bar's message, key-state and clock parts current. A temporary message reverts to
 * the permanent one after a countdown driven by OnTimer.
 */
using RT = VulcanRTFuncs.Functions;

namespace CalvaVex.Classmate
{
	public partial class cStatusBar : cControl
	{
		private const uint WM_SIZE = 0x0005;

		protected string cPermanentMsg;
		protected string cTemporaryMsg;

		protected bool lShowKeys;
		protected bool lShowTime;
		protected bool lSizeBox;

		protected int nTimeOut;
		protected int nTime;
		protected int nTimeInc;

		public override bool _AutoAlign(cBoundingBox oCanvasArea)
		{
			// WM_SIZE with zero arguments makes the bar resize itself to its parent before the
			// parts are rebuilt.
			SendMessage(WM_SIZE, 0, 0);
			_BuildStatusBar();
			_UpdateKeyStates();
			_UpdateTime();
			UpdateWindow();

			return true;
		}

		public virtual bool _UpdateTime()
		{
			string cMsg = "";

			cMsg = RT.Time() + "\0";

			// The clock goes in part 4 when key states are shown, otherwise in part 1.
			uint nPart = (uint)(!lShowKeys ? 1 : 4);
			_SetMessage(cMsg, nPart);

			return true;
		}

		public override int OnTimer(cEvent oEvent)
		{
			if (cTemporaryMsg != "")
			{
				// Example: TimeOut 3000 and nTimeInc 1000 count 3000, 2000, 1000, 0, -1000, so the
				// permanent text returns on the fourth tick; TemporaryText restarts the count.
				nTime = nTime - nTimeInc;
				if (nTime < 0)
				{
					_SetMessage(cPermanentMsg, 0u);
					cTemporaryMsg = "";
				}
			}

			if (lShowKeys)
			{
				_UpdateKeyStates();
			}

			if (lShowTime)
			{
				_UpdateTime();
			}

			return _Default(oEvent);
		}

		public virtual string PermanentText
		{
			set
			{
				cPermanentMsg = value;
				_SetMessage(value, 0u);
			}
		}

		public virtual string TemporaryText
		{
			set
			{
				cTemporaryMsg = value;
				_SetMessage(value, 0u);
				nTime = nTimeOut;
			}
		}

		public virtual uint TimeOut
		{
			set
			{
				nTimeOut = (int)value;
			}
		}
	}
}
