using System.ComponentModel;

namespace torneTec.PlatformObjects.Common.Inheritance.Settings
{
    /// <summary>
    /// Defines inheritance capabilities specific to a concrete interface implementation.
    /// </summary>
    public interface IInheritanceFeature
    {
        /// <summary>
        /// Gets a value indicating whether the <see cref="IInheritanceSimulationTime.InheritSimulationTimeGroup"/> method is supported.
        /// </summary>
        bool SupportSimulationTimeGroup { get; }

        /// <summary>
        /// Gets a value indicating whether the <see cref="IInheritanceModelIsExecutedInRealTime.InheritModelIsExecutedInRealTime"/> method is supported.
        /// </summary>
        bool SupportModelIsExecutedInRealTime { get; }

        /// <summary>
        /// Gets a value indicating whether the <see cref="IInheritanceIPAddress.InheritIPAddress"/> method is supported.
        /// </summary>
        bool SupportIPAddress { get; }
    }
}
