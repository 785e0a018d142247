using System;
using System.ComponentModel;

namespace torneTec.PlatformObjects.UITypeEditors
{
    /// <summary>
    /// Converter for drop box
    /// </summary>
    class XCPInstanceListStandardValuesConverter : TypeConverter
    {
        /// <summary>
        /// Retrieves the available instance names to populate the drop-down list in the Properties window.
        /// </summary>
        /// <param name="context">An ITypeDescriptorContext that provides a format context. You can use this parameter to extract additional information about the environment from which this converter is invoked. This parameter or properties of this parameter can be a null reference (Nothing in Visual Basic).</param>
        public override TypeConverter.StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            // Assumes the edited instance is an XCPInstanceSelection; a null context or any other
            // instance type throws.
            return new TypeConverter.StandardValuesCollection(((torneTec.PlatformObjects.XCP.XCPInstanceSelection)context.Instance).AvailableInstancesNames);
        }
 
        /// <summary>
        /// Standard Values of the drop box is exclusive
        /// </summary>
        /// <param name="context">An ITypeDescriptorContext that provides a format context. You can use this parameter to extract additional information about the environment from which this converter is invoked. This parameter or properties of this parameter can be a null reference (Nothing in Visual Basic).</param>
        public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
        {
            // Exclusive means the grid only accepts names from the list and blocks free text.
            return true;
        }
 
        /// <summary>
        /// Standard Values of the drop box is supported
        /// </summary>
        /// <param name="context">An ITypeDescriptorContext that provides a format context. You can use this parameter to extract additional information about the environment from which this converter is invoked. This parameter or properties of this parameter can be a null reference (Nothing in Visual Basic).</param>
        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            return true;
        }
    }
}
