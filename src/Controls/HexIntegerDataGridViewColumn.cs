using System;
using System.ComponentModel;
using System.Globalization;
using System.Windows.Forms;

namespace torneTec.PlatformObjects.Controls
{
    /// <summary>
    /// Column of integers that are shown and entered as hexadecimal numbers, e.g. 0x1000.
    /// </summary>
    public class HexIntegerDataGridViewColumn : DataGridViewTextBoxColumn
    {
        public HexIntegerDataGridViewColumn()
        {
            CellTemplate = new HexIntegerDataGridViewCell();
        }
    }

    /// <summary>
    /// Cell of an integer shown and entered as a hexadecimal number; the "0x" prefix is optional.
    /// Values from 0x80000000 up are stored as the negative integers of the same bits.
    /// </summary>
    public class HexIntegerDataGridViewCell : DataGridViewTextBoxCell
    {
        public override Type ValueType
        {
            get { return typeof(int); }
            set { }
        }

        protected override object GetFormattedValue(object value, int rowIndex, ref DataGridViewCellStyle cellStyle, TypeConverter valueTypeConverter,
            TypeConverter formattedValueTypeConverter, DataGridViewDataErrorContexts context)
        {
            return value is int number ? "0x" + number.ToString("X") : base.GetFormattedValue(value, rowIndex, ref cellStyle, valueTypeConverter, formattedValueTypeConverter, context);
        }

        public override object ParseFormattedValue(object formattedValue, DataGridViewCellStyle cellStyle, TypeConverter formattedValueTypeConverter, TypeConverter valueTypeConverter)
        {
            string text = ((string)formattedValue).Trim();
            if (text.StartsWith("0x", StringComparison.OrdinalIgnoreCase))
            {
                text = text.Substring(2);
            }
            return unchecked((int)uint.Parse(text, NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture));
        }
    }
}
