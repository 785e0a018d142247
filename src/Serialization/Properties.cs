using torneTec.ControlDesk.Devices.Properties;
using torneTec.MessageHandlerWrapper.Interfaces;

namespace torneTec.PlatformObjects.Serialization
{
    /// <summary>
    /// .NET Adapter for IDeviceProperties
    /// </summary>
    public class Properties
    {
        /// <summary>
        /// DeviceProperties ICD object.
        /// </summary>
        private readonly IDeviceProperties deviceProperties;

        /// <summary>
        /// Message handler wrapper.
        /// </summary>
        private readonly IMessageHandlerWrapper messageHandlerWrapper;

        /// <summary>
        /// Constructor of C# Properties class
        /// </summary>
        /// <param name="deviceProperties">COM based DeviceProperites object which should be used for C# Properties</param>
        /// <param name="messageHandlerWrapper">Provides access to services for sending messages to the message handler.</param>
        public Properties(IDeviceProperties deviceProperties, IMessageHandlerWrapper messageHandlerWrapper)
        {
            this.deviceProperties = deviceProperties;
            this.messageHandlerWrapper = messageHandlerWrapper;
        }

        /// <summary>
        /// Reads a property value.
        /// </summary>
        /// <typeparam name="T">Value type of property.</typeparam>
        /// <param name="name">Name of property to read.</param>
        /// <returns>Property value or null if property with the specified name was not found.</returns>
        public T GetPropertyValue<T>(string name)
        {
            T value;
            // An unknown name returns default(T) instead of throwing, so callers cannot tell an
            // absent property from one holding the default.
            if (deviceProperties.IsProperty(name))
            {
                try
                {
                    value = deviceProperties.GetProperty<T>(name);
                }
                catch (DevicePropertyException exp)
                {
                    // The library error is rethrown as PropertyException with the property name,
                    // and the original text is appended.
                    throw new PropertyException(string.Format(torneTec.PlatformObjects.Properties.Resources.GetPropertyValueFailed, name) + exp.Message);
                }
            }
            else
            {
                return default(T);
            }

            return value;
        }

        /// <summary>
        /// Sets a property value.
        /// </summary>
        /// <typeparam name="T">Value type of property.</typeparam>
        /// <param name="name">Name of property to write.</param>
        /// <param name="value">Value to set in property. If it is null and the property is already part of the Property list, it will be removed.</param>
        public void SetPropertyValue<T>(string name, T value)
        {
            if (deviceProperties.IsProperty(name))
            {
                // Null on an existing property removes it, as the parameter doc describes.
                if (value != null)
                {
                    try
                    {
                        deviceProperties.SetProperty<T>(name, value);
                    }
                    catch (DevicePropertyException exp)
                    {
                        throw new PropertyException(string.Format(torneTec.PlatformObjects.Properties.Resources.SetPropertyValueFailed, name) + exp.Message);
                    }
                }
                else
                {
                    // Removes and sets dirty flag
                    try
                    {
                        deviceProperties.RemoveProperty(name);
                    }
                    catch (DevicePropertyException exp)
                    {
                        throw new PropertyException(string.Format(torneTec.PlatformObjects.Properties.Resources.RemovePropertyValueFailed, name) + exp.Message);
                    }
                }
            }
            else
            {
                // Add a new property
                if (value != null)
                {
                    try
                    {
                        deviceProperties.AddProperty(name, value);
                    }
                    catch (DevicePropertyException exp)
                    {
                        throw new PropertyException(string.Format(torneTec.PlatformObjects.Properties.Resources.AddPropertyValueFailed, name) + exp.Message);
                    }
                }
            }
            // Reached on every path that does not throw, including the no-op, so any call marks
            // the properties as modified.
            deviceProperties.SetDirty();
        }
    }

    /// <summary>
    /// PropertyException
    /// </summary>
    public class PropertyException : System.Exception
    {
        /// <summary>
        /// PropertyException constructor
        /// </summary>
        /// <param name="message">The message</param>
        public PropertyException(string message) : base(message)
        {
        }
    }
}
