namespace torneTec.PlatformManagement.PlatformObjects.Properties
{
    /// <summary>
    /// Texts and descriptions of the platform objects.
    /// </summary>
    internal static class Resources
    {
        /// <summary>
        /// Gets the text of the error raised when a released platform is used.
        /// </summary>
        internal static string Invalidobject
        {
            get { return "The platform object is invalid: its device has been released."; }
        }

        /// <summary>
        /// Gets the support information description: per platform type the device properties written
        /// into the support information, each with the format of its value.
        /// </summary>
        internal static string SupportInfoFile
        {
            get
            {
                return @"<SupportInfo>
  <Platform Type=""SCALEXIO"">
    <Property Name=""DeviceType"" />
    <Property Name=""SerialNumber"" />
    <Property Name=""NetworkClient"" />
    <Property Name=""ConnectionType"" />
    <Property Name=""FirmwareVersion"" />
    <Property Name=""PeripheryBoardCount"" />
    <Property Name=""VCM"" />
  </Platform>
  <Platform Type=""DS1401"">
    <Property Name=""DeviceType"" />
    <Property Name=""SerialNumber"" />
    <Property Name=""ConnectionType"" />
    <Property Name=""FirmwareVersion"" />
    <Property Name=""VCM"" />
  </Platform>
  <Platform Type=""MPSYSTEM"">
    <Property Name=""DeviceType"" />
    <Property Name=""NetworkClient"" />
    <Property Name=""ConnectionType"" />
  </Platform>
</SupportInfo>";
            }
        }
    }
}
