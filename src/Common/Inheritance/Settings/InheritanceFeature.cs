using torneTec.InterfaceDefinitions.CDNGPlatformManagement;

namespace torneTec.PlatformObjects.Common.Inheritance.Settings
{
    
    /// <summary>
    /// Implementation of feature set describing the options of the platform.
    /// </summary>
    public class InheritanceFeature : IInheritanceFeature
    {
        /// <summary>
        /// Indicates in which cases inheritance on sim time group is possible
        /// </summary>
        public bool SupportSimulationTimeGroup { get; set; } = true;
        
        /// <summary>
        /// Indicates in which cases inheritance on executed in real time is possible
        /// </summary>
        public bool SupportModelIsExecutedInRealTime { get; set; } = true;
        
        /// <summary>
        /// Indicates in which cases inheritance on ip address is possible
        /// </summary>
        public bool SupportIPAddress { get; set; } = true;
    }
}
