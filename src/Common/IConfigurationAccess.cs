using System.Runtime.InteropServices;

namespace torneTec.PlatformObjects.Common
{
    /// <summary>
    /// Defines access to access to some general common services.
    /// </summary>
    /// <remarks>
    /// Usually, concrete services can be gotten via <see cref="torneTec.Common.Services.BranchedServicesAccess"/>
    /// (e.g. <see cref="torneTec.Common.Services.IServiceConfigurationAccess"/> service was previously registered
    /// under the branch <see cref="torneTec.Common.Services.BranchedServiceProvider.BranchConfigurationManagement"/>).
    /// </remarks>
    [ComVisible(false)]
    public interface IConfigurationAccess
    {
        /// <summary>
        /// Adjusts the initial property values for a platform object.
        /// </summary>
        /// <param name="platform">Platform object.</param>
        void AdjustInitialPropertyValues(DeviceExtensionBase platform);

        /// <summary>
        /// Clears a setting using specified keys section and name.
        /// </summary>
        /// <param name="section">Section for reading setting using specified key.</param>
        /// <param name="name">Key for setting you are storing.</param>
        void ClearSetting(string section, string name);

        /// <summary>
        /// Gets the full path for application settings folder.
        /// </summary>
        /// <returns>The full path for application settings folder.</returns>
        string GetApplicationSettingsPath();

        /// <summary>
        /// Gets the full path for common application settings folder.
        /// </summary>
        /// <returns>The full path for common application settings folder.</returns>
        string GetCommonApplicationSettingsPath();

        /// <summary>
        /// Gets the full path for buffered settings file.
        /// </summary>
        /// <returns>The full path for buffered settings file.</returns>
        string GetCommonGlobalSettingsPath();

        /// <summary>
        /// Gets the name of the executable.
        /// </summary>
        /// <returns>File name part of the executable. (w/o its extension)</returns>
        string GetExecutableName();

        /// <summary>
        /// Gets the path of the executable.
        /// </summary>
        /// <returns>Directory part (w/o trailing backslash) of the full path to the executable.</returns>
        string GetExecutablePath();
        /// <summary>
        /// Gets the full path for installation set folder.
        /// </summary>
        /// <returns>Full path for installation set folder.</returns>
        string GetInstallationSetPath();

        /// <summary>
        /// Gets the name of calling prduct.
        /// </summary>
        /// <returns>Name of calling product.</returns>
        string GetProductName();

        /// <summary>
        /// Gets the full path for the product temporary folder, under which a product can have own temporary files.
        /// </summary>
        /// <returns>Temporary folder name for product.</returns>
        string GetTempPath();

        /// <summary>
        /// Checks, if setting is already existing.
        /// </summary>
        /// <param name="section">Section name.</param>
        /// <param name="name">Value name.</param>
        /// <returns><c>true</c>, if there is already a stored setting for specified section and name; otherwise <c>false</c>.</returns>
        bool IsSet(string section, string name);

        /// <summary>
        /// Reads a single precision floating point setting from the specified section and name.
        /// </summary>
        /// <param name="section">Section name.</param>
        /// <param name="name">Value name.</param>
        /// <param name="valueDefault">Default return value, if there is currently no stored setting for specified section and name.</param>
        /// <returns>Stored setting or the specified default value, if there is not existing setting.</returns>
        float ReadFloat32(string section, string name, float valueDefault);

        /// <summary>
        /// Reads a double precision floating point setting from the specified section and name.
        /// </summary>
        /// <param name="section">Section name.</param>
        /// <param name="name">Value name.</param>
        /// <param name="valueDefault">Default return value, if there is currently no stored setting for specified section and name.</param>
        /// <returns>Stored setting or the specified default value, if there is not existing setting.</returns>
        double ReadFloat64(string section, string name, double valueDefault);

        /// <summary>
        /// Reads an integer setting with signed 32 bit from the specified section and name.
        /// </summary>
        /// <param name="section">Section name.</param>
        /// <param name="name">Value name.</param>
        /// <param name="valueDefault">Default return value, if there is currently no stored setting for specified section and name.</param>
        /// <returns>Stored setting or the specified default value, if there is not existing setting.</returns>
        int ReadInt32(string section, string name, int valueDefault);

        /// <summary>
        /// Reads an integer setting with signed 64 bit from the specified section and name.
        /// </summary>
        /// <param name="section">Section name.</param>
        /// <param name="name">Value name.</param>
        /// <param name="valueDefault">Default return value, if there is currently no stored setting for specified section and name.</param>
        /// <returns>Stored setting or the specified default value, if there is not existing setting.</returns>
        long ReadInt64(string section, string name, long valueDefault);

        /// <summary>
        /// Reads a string setting from the specified section and name.
        /// </summary>
        /// <param name="section">Section name.</param>
        /// <param name="name">Value name.</param>
        /// <param name="valueDefault">Default return value, if there is currently no stored setting for specified section and name.</param>
        /// <returns>Stored setting or the specified default value, if there is not existing setting.</returns>
        string ReadString(string section, string name, string valueDefault);

        /// <summary>
        /// Reads an integer setting with unsigned 32 bit from the specified section and name.
        /// </summary>
        /// <param name="section">Section name.</param>
        /// <param name="name">Value name.</param>
        /// <param name="valueDefault">Default return value, if there is currently no stored setting for specified section and name.</param>
        /// <returns>Stored setting or the specified default value, if there is not existing setting.</returns>
        uint ReadUInt32(string section, string name, uint valueDefault);

        /// <summary>
        /// Reads an integer setting with unsigned 64 bit from the specified section and name.
        /// </summary>
        /// <param name="section">Section name.</param>
        /// <param name="name">Value name.</param>
        /// <param name="valueDefault">Default return value, if there is currently no stored setting for specified section and name.</param>
        /// <returns>Stored setting or the specified default value, if there is not existing setting.</returns>
        ulong ReadUInt64(string section, string name, ulong valueDefault);

        /// <summary>
        /// Stores a single precision floating point value using specified keys and values.
        /// </summary>
        /// <param name="section">Section for storing the setting using specified key.</param>
        /// <param name="name">Key for setting you are storing.</param>
        /// <param name="value">Value you want to store.</param>
        void WriteFloat32(string section, string name, float value);

        /// <summary>
        /// Stores a double precision floating point value using specified keys and values.
        /// </summary>
        /// <param name="section">Section for storing the setting using specified key.</param>
        /// <param name="name">Key for setting you are storing.</param>
        /// <param name="value">Value you want to store.</param>
        void WriteFloat64(string section, string name, double value);

        /// <summary>
        /// Stores an integer value with signed 32 bit, using specified keys and values.
        /// </summary>
        /// <param name="section">Section for storing the setting using specified key.</param>
        /// <param name="name">Key for setting you are storing.</param>
        /// <param name="value">Value you want to store.</param>
        void WriteInt32(string section, string name, int value);

        /// <summary>
        /// Stores an integer value with signed 64 bit, using specified keys and values.
        /// </summary>
        /// <param name="section">Section for storing the setting using specified key.</param>
        /// <param name="name">Key for setting you are storing.</param>
        /// <param name="value">Value you want to store.</param>
        void WriteInt64(string section, string name, long value);

        /// <summary>
        /// Stores a string value using specified keys and values.
        /// </summary>
        /// <param name="section">Section for storing the setting using specified key.</param>
        /// <param name="name">Key for setting you are storing.</param>
        /// <param name="value">Value you want to store.</param>
        void WriteString(string section, string name, string value);

        /// <summary>
        /// Stores an integer value with unsigned 32 bit, using specified keys and values.
        /// </summary>
        /// <param name="section">Section for storing the setting using specified key.</param>
        /// <param name="name">Key for setting you are storing.</param>
        /// <param name="value">Value you want to store.</param>
        void WriteUInt32(string section, string name, uint value);

        /// <summary>
        /// Stores an integer value with unsigned 64 bit, using specified keys and values.
        /// </summary>
        /// <param name="section">Section for storing the setting using specified key.</param>
        /// <param name="name">Key for setting you are storing.</param>
        /// <param name="value">Value you want to store.</param>
        void WriteUInt64(string section, string name, ulong value);
    }
}
