/*
 * Internal contract that exposes a barcode's encoded value, raw data and error list.
 */
using System.Collections.Generic;

namespace ValleVan.Tools.BarcodeLib
{
    internal interface IBarcode
    {

        string Encoded_Value { get; }

        string RawData { get; }

        List<string> Errors { get; }

    }
}
