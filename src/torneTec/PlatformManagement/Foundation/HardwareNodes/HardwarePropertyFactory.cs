using System;
using System.Collections;
using System.Globalization;
using System.Linq;

namespace torneTec.PlatformManagement.Foundation.HardwareNodes
{
    /// <summary>
    /// A hardware property value as it is written into the support information.
    /// </summary>
    public interface IHardwareProperty : IFormattable
    {
        /// <summary>
        /// Gets the format provider the value is written with.
        /// </summary>
        IFormatProvider FormatProvider { get; }
    }

    /// <summary>
    /// Creates the hardware property of a device property value.
    /// </summary>
    public static class HardwarePropertyFactory
    {
        /// <summary>
        /// Gets a hardware property for the value.
        /// </summary>
        /// <param name="value">The device property value.</param>
        /// <returns>The hardware property.</returns>
        public static IHardwareProperty GetNew(object value)
        {
            return new HardwareProperty(value);
        }

        /// <summary>
        /// Formats a value with the format of its item; a list gives its formatted items separated by
        /// commas.
        /// </summary>
        private sealed class HardwareProperty : IHardwareProperty
        {
            private readonly object value;

            public HardwareProperty(object value)
            {
                this.value = value;
            }

            public IFormatProvider FormatProvider
            {
                get { return CultureInfo.InvariantCulture; }
            }

            public string ToString(string format, IFormatProvider formatProvider)
            {
                if (this.value is IEnumerable items && !(this.value is string))
                {
                    return string.Join(", ", items.Cast<object>().Select(item => Format(item, format, formatProvider)));
                }

                return Format(this.value, format, formatProvider);
            }

            public override string ToString()
            {
                return this.ToString(null, this.FormatProvider);
            }

            private static string Format(object item, string format, IFormatProvider formatProvider)
            {
                return item is IFormattable formattable ? formattable.ToString(format, formatProvider) : Convert.ToString(item, formatProvider);
            }
        }
    }
}
