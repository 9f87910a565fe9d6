/*
 * Builds an upper-cased array of names from an __Array. When isMultiDim is true, each row's first
 * column is read; otherwise each element is read directly. For example, rows {"id",…},{"Name",…}
 * give ["ID","NAME"]. uiFieldCount reports how many names there are.
 */
namespace Vulcan
{
	using System;
	using System.Runtime.InteropServices;
#pragma warning disable 1591

    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
	public struct _FIELDNAMES
	{
		public string[] lpbName;

		public _FIELDNAMES(__Array aStru, bool isMultiDim)
		{
			int size = aStru.Length;
			this.lpbName = new string[size];
			// The loop counter i runs 1-based while the storage is 0-based, hence every i-1; an
			// empty source gives a zero-length array.
			for (int i = 1; i <= size; i++)
			{
                if (isMultiDim)
				    this.lpbName[ i - 1 ] = ((string)aStru.__GetElement(i-1,0)).ToUpperInvariant();
                else
				    this.lpbName[ i - 1 ] = ((string)aStru.__GetElement(i-1)).ToUpperInvariant();
            }
		}
        // Property
        public uint uiFieldCount
        {
            get
            {
                return (uint)this.lpbName.Length;
            }
        }
	}

#pragma warning restore 1591
}
