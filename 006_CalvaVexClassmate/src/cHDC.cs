namespace CalvaVex.Classmate
{
	using System;
	using System.Runtime.InteropServices;
	using Vulcan;
	using Vulcan.VO;

	/// <summary>A device context to draw on: a window's while it paints (BeginPaint/EndPaint, GetDC/ReleaseDC),
	/// or a printer's (cPrinter). Coordinates are in its unit of measure; the pens and brushes it creates
	/// are its own and go when the next one is created or the context is released.</summary>
	[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
	public unsafe class cHDC
	{
		// units of measure: logical units per inch, or device pixels
		public const int UNIT_LOMETRIC = 1;      // 1/10 mm
		public const int UNIT_HIMETRIC = 2;      // 1/100 mm
		public const int UNIT_PIXEL = 3;         // device pixels
		public const int UNIT_LOENGLISH = 4;     // 1/100 inch
		public const int UNIT_TWIPS = 5;         // 1/1440 inch
		public const int UNIT_HIENGLISH = 6;     // 1/1000 inch

		private const int LOGPIXELSX = 88;
		private const int LOGPIXELSY = 90;
		private const int MM_TEXT = 1;
		private const int MM_ANISOTROPIC = 8;

		protected void* _hDC;
		protected int nUnitofMeasure;
		protected double nXScale;
		protected double nYScale;
		protected void* hPen;
		protected void* hBrush;
		protected _winPAINTSTRUCT* sPS;

		/// <summary>Logical units that one device pixel covers (at least 1).</summary>
		public int nLogPixelPerDevPixelX;
		public int nLogPixelPerDevPixelY;

		public cHDC(params __Usual[] args)
		{
			nUnitofMeasure = UNIT_PIXEL;
			nXScale = 1;
			nYScale = 1;
			nLogPixelPerDevPixelX = 1;
			nLogPixelPerDevPixelY = 1;
		}

		/// <summary>The Windows device context.</summary>
		public virtual void* hDC
		{
			get { return _hDC; }
			set { _hDC = value; }
		}

		public virtual int DevicePixelsPerInchX
		{
			get { return _hDC == null ? 0 : VeltaTro.Functions.GetDeviceCaps(_hDC, LOGPIXELSX); }
		}

		public virtual int DevicePixelsPerInchY
		{
			get { return _hDC == null ? 0 : VeltaTro.Functions.GetDeviceCaps(_hDC, LOGPIXELSY); }
		}

		/// <summary>The pixels per inch that the drawing is laid out for: the device's own.</summary>
		public virtual int LogicalPixelsPerInchX
		{
			get { return DevicePixelsPerInchX; }
		}

		public virtual int LogicalPixelsPerInchY
		{
			get { return DevicePixelsPerInchY; }
		}

		/// <summary>Logical units per inch of a unit of measure; 0 for device pixels.</summary>
		public static int UnitsPerInch(int nUnit)
		{
			switch (nUnit)
			{
				case UNIT_LOMETRIC: return 254;
				case UNIT_HIMETRIC: return 2540;
				case UNIT_LOENGLISH: return 100;
				case UNIT_TWIPS: return 1440;
				case UNIT_HIENGLISH: return 1000;
			}
			return 0;
		}

		public virtual int UnitOfMeasure
		{
			get { return nUnitofMeasure; }
			set
			{
				nUnitofMeasure = value;
				_SetMapping();
			}
		}

		/// <summary>Scales the drawing: device units = logical units * factor (on top of the unit of measure).</summary>
		public virtual bool SetScaling(__VOFloat nXFactor, __VOFloat nYFactor)
		{
			nXScale = (double)nXFactor;
			nYScale = (double)nYFactor;
			return _SetMapping();
		}

		/// <summary>Puts the logical origin at the offset (in logical units) from the device's origin.</summary>
		public virtual bool SetOriginOffset(__VOFloat nXOffset, __VOFloat nYOffset)
		{
			if (_hDC == null)
			{
				return false;
			}
			return VeltaTro.Functions.SetWindowOrgEx(_hDC, -(int)(double)nXOffset, -(int)(double)nYOffset, null);
		}

		/// <summary>Sets the mapping of the device context from the unit of measure and the scaling.</summary>
		public virtual bool _SetMapping()
		{
			int nUPI = UnitsPerInch(nUnitofMeasure);
			int nDX = Math.Max(1, DevicePixelsPerInchX);
			int nDY = Math.Max(1, DevicePixelsPerInchY);
			nLogPixelPerDevPixelX = nUPI == 0 ? 1 : Math.Max(1, (int)(nUPI / (nDX * nXScale)));
			nLogPixelPerDevPixelY = nUPI == 0 ? 1 : Math.Max(1, (int)(nUPI / (nDY * nYScale)));
			if (_hDC == null)
			{
				return false;
			}
			if (nUPI == 0 && nXScale == 1 && nYScale == 1)
			{
				VeltaTro.Functions.SetMapMode(_hDC, MM_TEXT);
				return true;
			}
			VeltaTro.Functions.SetMapMode(_hDC, MM_ANISOTROPIC);
			if (nUPI == 0)
			{
				VeltaTro.Functions.SetWindowExtEx(_hDC, 1000, 1000, null);
				VeltaTro.Functions.SetViewportExtEx(_hDC, (int)(1000 * nXScale), (int)(1000 * nYScale), null);
			}
			else
			{
				VeltaTro.Functions.SetWindowExtEx(_hDC, nUPI, nUPI, null);
				VeltaTro.Functions.SetViewportExtEx(_hDC, (int)(nDX * nXScale), (int)(nDY * nYScale), null);
			}
			return true;
		}

		public virtual int SetROP2(int nMode)
		{
			return _hDC == null ? 0 : VeltaTro.Functions.SetROP2(_hDC, nMode);
		}

		public virtual void* SelectStockObject(int nObject)
		{
			return _hDC == null ? null : VeltaTro.Functions.SelectObject(_hDC, VeltaTro.Functions.GetStockObject(nObject));
		}

		/// <summary>Creates a pen (style PS_*, width in logical units, RGB colour) and selects it.</summary>
		public virtual bool _CreatePen(int nStyle, int nThickness, uint nColor)
		{
			void* hNew = VeltaTro.Functions.CreatePen(nStyle, nThickness, nColor);
			if (hNew == null || _hDC == null)
			{
				return false;
			}
			VeltaTro.Functions.SelectObject(_hDC, hNew);
			if (hPen != null)
			{
				VeltaTro.Functions.DeleteObject(hPen);
			}
			hPen = hNew;
			return true;
		}

		/// <summary>Creates a brush and selects it: a solid one for a negative style, else the hatch style HS_*.</summary>
		public virtual bool _CreateBrush(int nStyle, uint nColor)
		{
			void* hNew = nStyle < 0 ? VeltaTro.Functions.CreateSolidBrush(nColor) : VeltaTro.Functions.CreateHatchBrush(nStyle, nColor);
			if (hNew == null || _hDC == null)
			{
				return false;
			}
			VeltaTro.Functions.SelectObject(_hDC, hNew);
			if (hBrush != null)
			{
				VeltaTro.Functions.DeleteObject(hBrush);
			}
			hBrush = hNew;
			return true;
		}

		public virtual uint _SetTextColor(uint nColor)
		{
			return _hDC == null ? 0u : VeltaTro.Functions.SetTextColor(_hDC, nColor);
		}

		/// <summary>Releases the pens and brushes this context created (the stock ones are selected first).</summary>
		public virtual void _ReleaseObjects()
		{
			if (_hDC != null)
			{
				VeltaTro.Functions.SelectObject(_hDC, VeltaTro.Functions.GetStockObject(7));   // BLACK_PEN
				VeltaTro.Functions.SelectObject(_hDC, VeltaTro.Functions.GetStockObject(0));   // WHITE_BRUSH
			}
			if (hPen != null)
			{
				VeltaTro.Functions.DeleteObject(hPen);
				hPen = null;
			}
			if (hBrush != null)
			{
				VeltaTro.Functions.DeleteObject(hBrush);
				hBrush = null;
			}
		}

		public virtual bool BeginPaint(cWindow oWindow)
		{
			if (sPS == null)
			{
				sPS = (_winPAINTSTRUCT*)Marshal.AllocHGlobal(sizeof(_winPAINTSTRUCT));
			}
			_hDC = VeltaTro.Functions.BeginPaint((void*)oWindow.Handle(), sPS);
			_SetMapping();
			return _hDC != null;
		}

		public virtual bool EndPaint(cWindow oWindow)
		{
			_ReleaseObjects();
			bool lOk = sPS != null && VeltaTro.Functions.EndPaint((void*)oWindow.Handle(), sPS);
			if (sPS != null)
			{
				Marshal.FreeHGlobal((IntPtr)sPS);
				sPS = null;
			}
			_hDC = null;
			return lOk;
		}

		public virtual bool GetDC(cWindow oWindow)
		{
			_hDC = VeltaTro.Functions.GetDC((void*)oWindow.Handle());
			_SetMapping();
			return _hDC != null;
		}

		public virtual bool ReleaseDC(cWindow oWindow)
		{
			_ReleaseObjects();
			bool lOk = VeltaTro.Functions.ReleaseDC((void*)oWindow.Handle(), _hDC) != 0;
			_hDC = null;
			return lOk;
		}
	}
}
