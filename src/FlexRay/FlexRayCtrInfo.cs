namespace torneTec.PlatformObjects.FlexRay
{
    using System;
    using torneTec.PlatformManagement.Automation;

    /// <summary>
    /// This struct provides interface channel information.
    /// </summary>
    public struct FlexRayCtrInfo
    {
        /// <summary>
        /// Controller index of the channel
        /// </summary>
        public int CtrIndex;

        /// <summary>
        /// Interface name of the channel
        /// </summary>
        public string InterfaceName;

        /// <summary>
        /// Serial number of the channel
        /// </summary>
        public string InterfaceSerialNumber;

        /// <summary>
        /// Vendor name of the channel
        /// </summary>
        public string VendorName;

        /// <summary>
        /// User ID of the interface of this channel
        /// </summary>
        public string InterfaceUserID;

        /// <summary>
        /// Flag that indicates whether interface supports user ID
        /// </summary>
        public bool InterfaceSupportsUserID;

        /// <summary>
        /// Override method.
        /// </summary>
        /// <returns>Hash value of this object</returns>
        public override int GetHashCode()
        {
            // The default struct hash is kept while Equals compares only four fields. Two values
            // that are equal but differ in InterfaceUserID or InterfaceSupportsUserID can
            // therefore get different hashes, which matters when this type is used as a dictionary
            // key.
            return base.GetHashCode();
        }

        /// <summary>
        /// Compared with another object and determines whether they are same
        /// </summary>
        /// <param name="obj">object needed to be compared</param>
        /// <returns>true or false</returns>
        public override bool Equals(object obj)
        {
            TypeCode code = Convert.GetTypeCode(obj);

            // A null obj gives TypeCode.Empty, so it returns false without calling GetType.
            if ((TypeCode.Object == code) && (typeof(FlexRayCtrInfo) == obj.GetType()))
            {
                FlexRayCtrInfo other = (FlexRayCtrInfo)obj;

                // The user ID fields are left out, so the same channel counts as equal after its
                // user identifier changes.
                if ((this.InterfaceName == other.InterfaceName)
                 && (this.VendorName == other.VendorName)
                 && (this.CtrIndex == other.CtrIndex)
                 && (this.InterfaceSerialNumber == other.InterfaceSerialNumber))
                {
                    return true;
                }
            }

            return false;
        }
    }
}
