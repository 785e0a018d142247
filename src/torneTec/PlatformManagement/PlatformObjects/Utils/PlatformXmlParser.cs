using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

namespace torneTec.PlatformManagement.PlatformObjects.Utils
{
    /// <summary>
    /// A property of a platform type that goes into the support information.
    /// </summary>
    public class SupportInfoProperty
    {
        /// <summary>
        /// Gets or sets the name of the property, which is also the name of its element.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the composite format the value is written with, e.g. "{0}".
        /// </summary>
        public string Format { get; set; }
    }

    /// <summary>
    /// Reads the support information description: which properties of which platform type go into
    /// the support information.
    /// </summary>
    public class PlatformXmlParser
    {
        private readonly XmlDocument document = new XmlDocument { XmlResolver = null };

        /// <summary>
        /// Initializes a new instance of the <see cref="PlatformXmlParser"/> class.
        /// </summary>
        /// <param name="xml">The support information description.</param>
        public PlatformXmlParser(string xml)
        {
            this.document.LoadXml(xml);
        }

        /// <summary>
        /// Gets the support information properties of the platform type.
        /// </summary>
        /// <param name="platformType">The platform type, e.g. "SCALEXIO".</param>
        /// <returns>The properties in the order of the description, or null if the platform type is not described.</returns>
        public IEnumerable<SupportInfoProperty> GetSupportInfoProperties(string platformType)
        {
            XmlElement platform = this.document.DocumentElement.ChildNodes.OfType<XmlElement>()
                .FirstOrDefault(e => string.Equals(e.GetAttribute("Type"), platformType, StringComparison.OrdinalIgnoreCase));

            return platform?.ChildNodes.OfType<XmlElement>()
                .Select(e => new SupportInfoProperty { Name = e.GetAttribute("Name"), Format = e.HasAttribute("Format") ? e.GetAttribute("Format") : "{0}" })
                .ToList();
        }
    }
}
