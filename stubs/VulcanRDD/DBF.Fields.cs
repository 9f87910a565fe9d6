/*
 * Stand-in for the runtime's DBF driver (see DBF.cs): field values read from and written to
 * the record buffer, type by type (C, N, F, D, L, M and the FoxPro I, B, Y, T).
 */
using System;
using System.Globalization;
using Vulcan.Runtime;

namespace Vulcan.RDD
{
    public partial class DBF
    {
        static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

        static bool IsBinary(DBFFIELD.FieldType type)
        {
            return type == DBFFIELD.FieldType.FoxInteger || type == DBFFIELD.FieldType.FoxDouble
                || type == DBFFIELD.FieldType.FoxCurrency || type == DBFFIELD.FieldType.FoxDateTime;
        }

        protected static bool IsNumber(object value)
        {
            return value is IFloat || value is int || value is long || value is double || value is decimal || value is float
                || value is short || value is ushort || value is uint || value is ulong || value is byte || value is sbyte;
        }

        protected static double ToDouble(object value)
        {
            return value is IFloat ? ((IFloat)value).Value : Convert.ToDouble(value, Inv);
        }

        object ReadField(uint index)
        {
            DBFFIELD f = m_fields[index];
            int offset = (int)m_fieldOffsets[index];
            int len = (int)f.fieldLength;
            switch (f.fieldType)
            {
                case DBFFIELD.FieldType.Number:
                case DBFFIELD.FieldType.FoxFloat:
                    {
                        string text = Ansi.GetString(m_record, offset, len).Trim();
                        double value;
                        if (!double.TryParse(text, NumberStyles.Float, Inv, out value))
                            value = 0;
                        if (f.fieldDecimals == 0 && len < 10)
                            return (int)value;
                        return new DBFloat(value, len, (int)f.fieldDecimals);
                    }
                case DBFFIELD.FieldType.Date:
                    {
                        DateTime date;
                        string text = Ansi.GetString(m_record, offset, 8);
                        return DateTime.TryParseExact(text, "yyyyMMdd", Inv, DateTimeStyles.None, out date) ? date : DateTime.MinValue;
                    }
                case DBFFIELD.FieldType.Logic:
                    return "TtYy".IndexOf((char)m_record[offset]) >= 0;
                case DBFFIELD.FieldType.Memo:
                    return ReadMemo(BlockOf(index));
                case DBFFIELD.FieldType.FoxInteger:
                    return BitConverter.ToInt32(m_record, offset);
                case DBFFIELD.FieldType.FoxDouble:
                    return new DBFloat(BitConverter.ToDouble(m_record, offset), 20, (int)f.fieldDecimals);
                case DBFFIELD.FieldType.FoxCurrency:
                    return new DBFloat(BitConverter.ToInt64(m_record, offset) / 10000.0, 20, 4);
                case DBFFIELD.FieldType.FoxDateTime:
                    {
                        int julian = BitConverter.ToInt32(m_record, offset);
                        if (julian == 0)
                            return DateTime.MinValue;
                        return new DateTime(1, 1, 1).AddDays(julian - 1721426).AddMilliseconds(BitConverter.ToInt32(m_record, offset + 4));
                    }
                default:
                    return Ansi.GetString(m_record, offset, len);
            }
        }

        bool WriteField(uint index, object value)
        {
            DBFFIELD f = m_fields[index];
            int offset = (int)m_fieldOffsets[index];
            int len = (int)f.fieldLength;
            byte[] bytes;
            switch (f.fieldType)
            {
                case DBFFIELD.FieldType.Character:
                    if (!(value is string))
                        return DataTypeError(value, typeof(string));
                    bytes = Ansi.GetBytes((string)value);
                    break;
                case DBFFIELD.FieldType.Number:
                case DBFFIELD.FieldType.FoxFloat:
                    {
                        if (!IsNumber(value))
                            return DataTypeError(value, typeof(double));
                        double number = Math.Round(ToDouble(value), (int)f.fieldDecimals, MidpointRounding.AwayFromZero);
                        string text = number.ToString("F" + f.fieldDecimals, Inv);
                        if (text.Length > len)
                        {
                            PostError(GenCodes.EG_DATAWIDTH, SubCodes.ERDD_DATAWIDTH);
                            return false;
                        }
                        bytes = Ansi.GetBytes(text.PadLeft(len));
                        break;
                    }
                case DBFFIELD.FieldType.Date:
                    if (value is IDate)
                        value = ((IDate)value).IsEmpty ? DateTime.MinValue : ((IDate)value).Value;
                    if (!(value is DateTime))
                        return DataTypeError(value, typeof(DateTime));
                    bytes = Ansi.GetBytes((DateTime)value == DateTime.MinValue ? "        " : ((DateTime)value).ToString("yyyyMMdd", Inv));
                    break;
                case DBFFIELD.FieldType.Logic:
                    if (!(value is bool))
                        return DataTypeError(value, typeof(bool));
                    bytes = new byte[] { (byte)((bool)value ? 'T' : 'F') };
                    break;
                case DBFFIELD.FieldType.Memo:
                    if (!(value is string))
                        return DataTypeError(value, typeof(string));
                    {
                        uint block = ((string)value).Length == 0 ? 0 : WriteMemo(BlockOf(index), (string)value);
                        bytes = Ansi.GetBytes(block == 0 ? "" : block.ToString(Inv).PadLeft(len));
                        break;
                    }
                case DBFFIELD.FieldType.FoxInteger:
                    if (!IsNumber(value))
                        return DataTypeError(value, typeof(int));
                    bytes = BitConverter.GetBytes((int)Math.Round(ToDouble(value)));
                    break;
                case DBFFIELD.FieldType.FoxDouble:
                    if (!IsNumber(value))
                        return DataTypeError(value, typeof(double));
                    bytes = BitConverter.GetBytes(ToDouble(value));
                    break;
                case DBFFIELD.FieldType.FoxCurrency:
                    if (!IsNumber(value))
                        return DataTypeError(value, typeof(decimal));
                    bytes = BitConverter.GetBytes((long)Math.Round(ToDouble(value) * 10000));
                    break;
                case DBFFIELD.FieldType.FoxDateTime:
                    {
                        if (value is IDate)
                            value = ((IDate)value).IsEmpty ? DateTime.MinValue : ((IDate)value).Value;
                        if (!(value is DateTime))
                            return DataTypeError(value, typeof(DateTime));
                        DateTime time = (DateTime)value;
                        bytes = new byte[8];
                        if (time != DateTime.MinValue)
                        {
                            BitConverter.GetBytes((int)(time.Date - new DateTime(1, 1, 1)).TotalDays + 1721426).CopyTo(bytes, 0);
                            BitConverter.GetBytes((int)time.TimeOfDay.TotalMilliseconds).CopyTo(bytes, 4);
                        }
                        break;
                    }
                default:
                    return Unsupported();
            }
            int count = Math.Min(bytes.Length, len);
            Array.Copy(bytes, 0, m_record, offset, count);
            for (int i = count; i < len; i++)
                m_record[offset + i] = (byte)' ';
            return true;
        }

        bool DataTypeError(object value, Type required)
        {
            PostDatatypeError(SubCodes.ERDD_DATATYPE, value == null ? typeof(object) : value.GetType(), required);
            return false;
        }

        /// <summary>The memo block number that a memo field of the current record points at (0 for none).</summary>
        uint BlockOf(uint index)
        {
            uint block;
            string text = Ansi.GetString(m_record, (int)m_fieldOffsets[index], (int)m_fields[index].fieldLength).Trim();
            return uint.TryParse(text, NumberStyles.Integer, Inv, out block) ? block : 0;
        }
    }
}
