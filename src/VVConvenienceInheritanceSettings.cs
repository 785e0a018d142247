/*
 * Inheritance settings exposed to COM, with IPmInheritanceSettings as the default interface. The
 * only change to the base is that ApplicationProcess is shown in the property browser.
 */
using torneTec.PlatformManagement.Automation;
using torneTec.PlatformManagement.PlatformObjects;
using torneTec.PlatformObjects.Common.Inheritance.Settings;
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace torneTec.PlatformObjects
{
    [Guid("3BDBDF3E-752E-4D29-A1B2-9BB0B6C610BC")]
    [ComVisible(true)]
    [ComDefaultInterface(typeof(IPmInheritanceSettings))]


    public class VVConvenienceInheritanceSettings : InheritanceSettings
    {
        public VVConvenienceInheritanceSettings(BasePlatform platform, Common.Inheritance.Settings.IInheritanceFeature inheritanceFeature) : base(platform, inheritanceFeature)
        {

        }

        /// <summary>
        /// Both accessors only forward to the base; the override exists to carry the Browsable
        /// attribute.
        /// </summary>
        [Browsable(true)]
        public override string ApplicationProcess { get => base.ApplicationProcess; set => base.ApplicationProcess = value; }
    }
}
