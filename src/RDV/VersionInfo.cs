using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Xml;
using torneTec.InterfaceDefinitions.PlatformManagement;
using torneTec.Visualization;
using torneTec.PlatformObjects.RDV;
using torneTec.Visualization.PropertyGrid;
using System.Reflection;
using System.ComponentModel;
using torneTec.Common.DataTypes;
using torneTec.Common.InterfaceDefinitions.DeviceInterfacesLib;
using torneTec.PlatformObjects.RDV.Resources;

namespace torneTec.PlatformObjects.RDV
{
    /// <summary>
    /// Represents a version info
    /// </summary>
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class VersionInfo : CustomTypeDescriptor, INotifyPropertyChanged
    {
        #region private variables

        private static string m_keyName = "Name";

        private static string m_keyVersion = "Version";

        private static string m_keyStatus = "Status";

        private static string m_keyTypName = "TypName";

        /// <summary>
        /// This is compared with property names to hide the Typ row; it must match that property's
        /// name, ignoring case.
        /// </summary>
        private static string m_Typ = "Typ";

        /// <summary>
        /// Children keep document order, which becomes their row order after the reflected
        /// properties.
        /// </summary>
        private List<VersionInfo> m_childList = new List<VersionInfo>();
        #endregion

        #region Private event handler

        private PropertyChangedEventHandler propertyChanged;

        #endregion

        #region ObjectPropertyDescriptor Class

        /// <summary>
        /// Overrides the property descriptor class to add the parent node in dynamic property collection 
        /// </summary>
        internal class ObjectPropertyDescriptor : PropertyDescriptor
        {

            #region private memebers

            private object m_value;
            private string name;
            private string displayName;
            #endregion

            /// <summary>
            /// Constructor for property descriptor
            /// </summary>
            /// <param name="value"></param>
            public ObjectPropertyDescriptor(object value)
                : base(value.ToString(), null)
            {
                this.m_value = value;
                // Appending the hash code keeps two children with the same module name apart in
                // the collection, while DisplayName below still shows the plain name.
                this.name = base.Name + value.GetHashCode();

                this.displayName = base.Name;
                Attribute[] attributeArr = AttributeArray;

                Attribute[] newArr = new Attribute[attributeArr.Length + 1];
                Array.Copy(attributeArr, newArr, attributeArr.Length);
                newArr[attributeArr.Length] = new DisplayNameAttribute(base.Name);
                AttributeArray = newArr;
            }
            /// <summary>
            /// Overrides the CanRestValue method
            /// </summary>
            /// <param name="component">Component to test for the ability</param>
            /// <returns>True if component supports the reset</returns>
            public override bool CanResetValue(object component)
            {
                // Reset is reported as possible, but ResetValue below does nothing.
                return true;
            }

            /// <summary>
            /// Overrides the ComponentType property
            /// </summary>
            public override Type ComponentType
            {
                // Null, since this member is not bound to a component.
                // In case of a bound member, this should be the type of the object.
                get { return null; }
            }

            /// <summary>
            /// Overrides the GetValue method
            /// </summary>
            /// <param name="component">The component to get value</param>
            /// <returns>The string value of the component</returns>
            public override object GetValue(object component)
            {
                // Just return the underlying value.
                return m_value;
            }

            /// <summary>
            /// Overrides the IsReadOnly property
            /// </summary>
            public override bool IsReadOnly
            {
                // Child rows cannot be edited; SetValue ignores any value.
                get { return true; }
            }

            /// <summary>
            /// Overrides the PropertyType property.
            /// </summary>
            public override Type PropertyType
            {
                // The property type is just the value type.
                get { return m_value.GetType(); }
            }

            /// <summary>
            /// Overrides the ResetValue method.
            /// </summary>
            /// <param name="component">The component to reset</param>
            public override void ResetValue(object component) { }

            /// <summary>
            /// Overrides the SetValue method.
            /// </summary>
            /// <param name="component">The component to set</param>
            /// <param name="value">The value to set</param>
            public override void SetValue(object component, object value)
            {
            }

            /// <summary>
            /// Overrides the ShouldSerializeValue method.
            /// </summary>
            /// <param name="component">The component </param>
            /// <returns>False always</returns>
            public override bool ShouldSerializeValue(object component)
            {
                // No serializable.
                return false;
            }

            /// <summary>
            /// Overrides the Name property
            /// </summary>
            public override string Name
            {
                get
                {
                    return name;
                }
            }

            /// <summary>
            /// Overrides the DisplayName property
            /// </summary>
            public override string DisplayName
            {
                get
                {
                    return this.displayName;
                }
            }
        }
        #endregion

        #region Public properties

        /// <summary>
        /// Gets the name 
        /// </summary>
        [Browsable(false)]
        public string Name
        {
            get
            {
                return m_name;
            }
        }

        /// <summary>
        /// Gets the version
        /// </summary>
        [SortOrder(30), LocalizableDescription("IDS_DESCRIPTION_VCM_VERSION", @"torneTec.PlatformObjects.RDV.Resources.RDVResources", @"torneTec.PlatformBase"), LocalizableDisplayName("IDS_DISPLAY_NAME_VCM_VERSION", @"torneTec.PlatformObjects.RDV.Resources.RDVResources", @"torneTec.PlatformBase"), HelpIDAttribute(50343943)]
        public string Version
        {
            get
            {
                return m_version;
            }
        }

        /// <summary>
        /// Gets the status
        /// </summary>
        [LocalizableDisplayName("IDS_DISPLAY_NAME_VCM_STATUS", @"torneTec.PlatformObjects.RDV.Resources.RDVResources", @"torneTec.PlatformBase"), LocalizableDescription("IDS_DESCRIPTION_VCM_STATUS", @"torneTec.PlatformObjects.RDV.Resources.RDVResources", @"torneTec.PlatformBase"), SortOrder(20), HelpIDAttribute(50343944)]
        public string Status
        {
            get
            {
                int vcmState = 0;
                // A numeric status of 1 reads as initialized and any other integer as
                // uninitialized. Non-numeric text, such as the default value, is returned
                // unchanged.
                if (int.TryParse(m_status, out vcmState))
                {
                    if (1 == vcmState)
                        return "initialized";
                    else
                        return "uninitialized";

                }
                return m_status;

            }
        }

        /// <summary>
        /// Gets the FPGA type.
        /// </summary>
        [SortOrder(10), LocalizableDisplayName("IDS_DISPLAY_NAME_FPGATYPE", @"torneTec.PlatformObjects.RDV.Resources.RDVResources", @"torneTec.PlatformBase"), HelpIDAttribute(50344073), LocalizableDescription("IDS_DESCRIPTION_FPGATYPE", @"torneTec.PlatformObjects.RDV.Resources.RDVResources", @"torneTec.PlatformBase")]
        public string Typ
        {
            get
            {
                return m_typ;
            }
        }
        #endregion

        #region private methods

        /// <summary>
        /// Constructor for VCM version info
        /// </summary>
        private VersionInfo()
        {
        }
        /// <summary>
        /// Implements the VersionInfo from stream
        /// </summary>
        /// <param name="stream"></param>
        /// <returns></returns>
        [SuppressMessage("Microsoft.Usage", "CA1806:DoNotIgnoreMethodResults", MessageId = "PlatformBase.RDV.VersionInfo.ParseVersionInformation(System.Collections.Generic.List`1<System.String>)")]
        public static VersionInfo CreateFromStream(IDeviceVersionStream stream)
        {
            // Parse the string -> provide some string array
            string vcmversionInfo = string.Empty;
            // This is the unnamed root; all parsed modules hang below it.
            VersionInfo ret = new VersionInfo();
            try
            {

                IStrings strings = stream.VersionStream as IStrings;
                if (strings != null)
                {
                    // Only the last entry of the stream is parsed as XML; earlier entries are
                    // ignored.
                    vcmversionInfo = strings[strings.Count - 1];
                    XmlDocument doc = new XmlDocument();
                    // With no resolver, external resources referenced by the document are not
                    // fetched while loading.
                    doc.XmlResolver = null;
                    doc.LoadXml(vcmversionInfo);
                    XmlElement root = doc.DocumentElement;
                    // The document element gets no entry of its own; each of its children becomes
                    // a top-level module under the unnamed root.
                    foreach (XmlNode node in root.ChildNodes)
                    {
                        ret.CreateInventoryInformationForGrid(node, ret);
                    }

                }
                else
                {
                    // Without string data the root gets the default text as version and status but
                    // no name and no children, so the grid shows those two rows and hides Typ.
                    ret.ApplyPropertiesFromXml(VersionInfo.m_keyVersion, RDVResources.IDS_DEFAULT_VALUE);
                    ret.ApplyPropertiesFromXml(VersionInfo.m_keyStatus, RDVResources.IDS_DEFAULT_VALUE);
                }

            }
            catch (System.Runtime.InteropServices.ExternalException)
            {
            }

            // After an ExternalException, ret still holds the children that were added before it
            // was thrown.
            return ret;
        }

        /// <summary>
        /// Creates Hierarchical VCM information for grid
        /// </summary>
        /// <param name="node">VCM inventory child node</param>
        /// <param name="parent">XML Node parent of type VCM Version node</param>
        private void CreateInventoryInformationForGrid(XmlNode node, VersionInfo parent)
        {
            try
            {
                // Nodes that are not elements or lack a Name, Version or Status attribute are
                // skipped, together with anything nested below them.
                if (node.NodeType != XmlNodeType.Element || node.Attributes[m_keyName] == null || node.Attributes[m_keyVersion] == null || node.Attributes[m_keyStatus] == null)
                    return;
                string name = node.Attributes[m_keyName].Value.ToString();
                // An empty Version or Status attribute is replaced by the default text, so these
                // fields are never stored as empty strings.
                string version = node.Attributes[m_keyVersion].Value.ToString() != string.Empty ? node.Attributes[m_keyVersion].Value.ToString() : RDVResources.IDS_DEFAULT_VALUE;
                string status = node.Attributes[m_keyStatus].Value.ToString() != string.Empty ? node.Attributes[m_keyStatus].Value.ToString() : RDVResources.IDS_DEFAULT_VALUE;
                string typName = String.Empty;

                // Add the FPGA type if CM is the parent
                XmlElement element = (XmlElement)node;
                // GetAttribute returns an empty string when TypName is absent, so a missing or
                // empty TypName leaves m_typ null and hides the Typ row for that module.
                string attr = element.GetAttribute(m_keyTypName);
                if (!String.IsNullOrEmpty(attr))
                {
                    typName = node.Attributes[m_keyTypName].Value.ToString();
                }

                if (null != name && null != version && null != status)
                {
                    // Create the child node
                    VersionInfo child = new VersionInfo();
                    child.ApplyPropertiesFromXml(m_keyName, name);
                    child.ApplyPropertiesFromXml(m_keyVersion, version);
                    child.ApplyPropertiesFromXml(m_keyStatus, status);
                    if (String.Empty != typName)
                        child.ApplyPropertiesFromXml(m_keyTypName, typName);
                    // Add the child node to the parent node
                    parent.AddChild(child);

                    // Check if the current node has any child, add them recursively
                    if (node.HasChildNodes)
                    {
                        foreach (XmlNode chNode in node.ChildNodes)
                        {
                            // Recursion depth follows the nesting depth of the XML.
                            CreateInventoryInformationForGrid(chNode, child);
                        }
                    }
                }
            }
            catch (System.Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// Apply properties the property value from XML
        /// </summary>
        /// <param name="key"></param>
        /// <param name="tagValue"></param>
        private void ApplyPropertiesFromXml(string key, string tagValue)
        {
            object val = null;
            val = tagValue;
            // A null value leaves the field unchanged. A key that matches none of the names below
            // is ignored.
            if (null != val)
            {
                // These keys double as the XML attribute names read during parsing.
                if (VersionInfo.m_keyName == key)
                {
                    this.m_name = (string)val;
                }
                if (VersionInfo.m_keyVersion == key)
                {
                    this.m_version = (string)val;
                }
                if (VersionInfo.m_keyStatus == key)
                {
                    this.m_status = (string)val;
                }
                if (VersionInfo.m_keyTypName == key)
                {
                    this.m_typ = (string)val;
                }
            }
        }
        #endregion

        #region private variables
        private string m_name;
        private string m_version;
        private string m_status;
        private string m_typ;
        #endregion

        #region Public methods
        /// <summary>
        /// Adds Child to the version info
        /// </summary>
        /// <param name="child">chid VersionInfo to be added to the current parent node</param>
        public void AddChild(VersionInfo child)
        {
            m_childList.Add(child);
        }

        /// <summary>
        /// Occurs when a property value changes.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged
        {
            add
            {
                PropertyChangedEventHandler removal;
                PropertyChangedEventHandler value2 = this.propertyChanged;
                // This retries until the swap succeeds against an unchanged field, so handlers
                // added or removed at the same time on other threads are not lost.
                do
                {
                    removal = value2;
                    PropertyChangedEventHandler value3 = (PropertyChangedEventHandler)System.Delegate.Combine(removal, value);
                    value2 = System.Threading.Interlocked.CompareExchange<PropertyChangedEventHandler>(ref this.propertyChanged, value3, removal);
                }
                while (value2 != removal);
            }

            remove
            {
                PropertyChangedEventHandler removal;
                PropertyChangedEventHandler value2 = this.propertyChanged;
                do
                {
                    removal = value2;
                    PropertyChangedEventHandler value3 = (PropertyChangedEventHandler)System.Delegate.Remove(removal, value);
                    value2 = System.Threading.Interlocked.CompareExchange<PropertyChangedEventHandler>(ref this.propertyChanged, value3, removal);
                }
                while (value2 != removal);
            }
        }

        /// <summary>
        /// Updates the grid property
        /// this method may called from any thread
        /// </summary>
        /// <param name="propertyName">Name of the property whose default value  raises the <see cref="PropertyChanged" /> event.</param>
        public void UpdateGridProperty(string propertyName)
        {
            if (this.propertyChanged != null)
            {

                this.propertyChanged(this, new PropertyChangedEventArgs(propertyName));

            }
        }

        /// <summary>
        /// Overrides the Tostring method and returns the pdc name.
        /// </summary>
        /// <returns>Name as string</returns>
        public override string ToString()
        {
            // This is null for the root and for any object built without a name.
            return this.m_name;
        }

        /// <summary>
        /// Overrides the GetProperties method.
        /// </summary>
        /// <param name="attributes">PropertyTabAttributes properties</param>
        /// <returns>Property descriptor collection</returns>
        public override PropertyDescriptorCollection GetProperties(Attribute[] attributes)
        {

            // Passing true skips this type's own descriptor, so reflection supplies the declared
            // properties and this override is not called again.
            PropertyDescriptorCollection rawCollection = TypeDescriptor.GetProperties(this, attributes, true);
            PropertyDescriptorCollection collection = new PropertyDescriptorCollection(null);
            for (int i = 0; i < rawCollection.Count; i++)
            {
                string propName = rawCollection[i].Name != null ? rawCollection[i].Name : string.Empty;
                if (AddToDynamicProperties(propName))
                    collection.Add(rawCollection[i]);
            }

            for (int i = 0; i < m_childList.Count; i++)
            {
                // Each child becomes a read-only row labelled with its name. Its value is a
                // VersionInfo, which the ExpandableObjectConverter lets the grid expand by calling
                // GetProperties on the child. Nesting in the XML therefore turns into nested rows.
                collection.Add(new ObjectPropertyDescriptor(m_childList[i]));
            }
            return collection;
        }
        /// <summary>
        /// Default grid property
        /// </summary>
        /// <returns></returns>
        public override PropertyDescriptorCollection GetProperties()
        {

            PropertyDescriptorCollection rawCollection = TypeDescriptor.GetProperties(this, true);
            PropertyDescriptorCollection collection = new PropertyDescriptorCollection(null);
            for (int i = 0; i < rawCollection.Count; i++)
            {
                string propName = rawCollection[i].Name != null ? rawCollection[i].Name : string.Empty;
                if (AddToDynamicProperties(propName))
                    collection.Add(rawCollection[i]);
            }

            for (int i = 0; i < m_childList.Count; i++)
            {
                collection.Add(new ObjectPropertyDescriptor(m_childList[i]));
            }
            return collection;
        }

        /// <summary>
        /// With version and status set, every reflected property is shown except the Typ row, which
        /// is hidden, matched case-insensitively, while m_typ is null. If version or status is
        /// null, no reflected property is shown and only the child rows remain, as on the unnamed
        /// root.
        /// </summary>
        private bool AddToDynamicProperties(string sName)
        {
            bool retVal = false;
            if (null != m_status && null != m_version && m_typ != null)
                retVal = true;
            else if (null != m_status && null != m_version && null == m_typ)
            {
                if (string.Empty != sName && m_Typ.ToUpper() == sName.ToUpper())
                    retVal = false;
                else
                    retVal = true;
            }
            return retVal;
        }
        /// <summary>
        /// Overrides the GetPropertyOwner method.
        /// </summary>
        /// <param name="pd">PropertyDescriptor object</param>
        /// <returns>PropertyDescriptor object of the control</returns>
        public override object GetPropertyOwner(PropertyDescriptor pd)
        {
            // The grid reads and writes every descriptor, including the child rows, against this
            // object.
            return this;
        }
        #endregion

    }//End of class definition

}//End of namespace
