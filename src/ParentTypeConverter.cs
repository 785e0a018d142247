/*
 * Shows a stored parent platform id as that platform's display name, for example in a property
 * grid. A value equal to the no-platform text, an id that no experiment platform resolves, or a
 * target type other than string all give the no-platform text.
 */
using System.ComponentModel;
using System.Globalization;
using torneTec.PlatformObjects.Common.Inheritance.Settings;
using torneTec.PlatformObjects.Common.Inheritance;

namespace torneTec.PlatformObjects
{    
    public class ParentTypeConverter : TypeConverter
    {
        public override bool CanConvertTo(ITypeDescriptorContext context, System.Type destinationType)
        {
            return typeof(string) == destinationType;
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, System.Type destinationType)
        {
            object platformName = InheritanceHelpers.NoPlatformAssigned;

            if (CanConvertTo(context, destinationType)
                && (value as string != InheritanceHelpers.NoPlatformAssigned))
            {
                // The cast throws if the value is a non-string object, because only the
                // no-platform text check is done before it.
                torneTec.InterfaceDefinitions.PlatformManagement.IPlatformObject platformObject = InheritanceHelpers.GetPlatformObjectFromID((string)value);

                if (platformObject != null)
                {
                    platformName = platformObject.PoDisplayName;
                }
            }

            return platformName;
        }
    }
}
