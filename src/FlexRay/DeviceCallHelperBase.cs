/*
 * Wraps the FlexRay calibration-protocol parameter calls so callers get a C# list or an exception
 * instead of a status code. Both methods read m_BasePlatform.Device, do nothing when it does not
 * implement IFlexRayPlatformBase, and hand the device's status to m_BasePlatform.HandleStack,
 * which decides whether to raise.
 */
using System.Collections.Generic;
using torneTec.Common.InterfaceDefinitions.DeviceInterfacesLib;
using torneTec.Common.InterfaceDefinitions.DeviceInterfacesLib.XCP;
using torneTec.PlatformManagement.PlatformObjects;

namespace torneTec.PlatformObjects.FlexRay
{
    public class DeviceCallHelperBase
    {
        /// <summary>
        /// Supplies both the device and the status handling; it is set once by the constructor.
        /// </summary>
        protected DeviceExtensionBase m_BasePlatform;
        public DeviceCallHelperBase(DeviceExtensionBase basePlatform)
        {
            m_BasePlatform = basePlatform;
        }

        /// <summary>
        /// Set common calibration protocol parameter.
        /// </summary>
        /// <param name="parameterName">parameter name</param>
        /// <param name="parameterValue">parameter value</param>
        /// <exception cref="PlatformManagement.PlatformObjects.Exceptions.PlatformOperationException">interface command unsuccessful</exception>
        public void SetCCParameter(string parameterName, string parameterValue)
        {
            // A device without the FlexRay interface makes this method return silently, without
            // setting anything and without any error.
            IFlexRayPlatformBase ccInterface = m_BasePlatform.Device as IFlexRayPlatformBase;
            if (ccInterface != null)
            {
                int stackHandling = 0;
                stackHandling = ccInterface.SetCCParameter(parameterName, parameterValue);
                if (stackHandling != 0)
                {
                    // raise exception
                    m_BasePlatform.HandleStack(stackHandling);
                }
                else
                {
                    // throw warnings only
                    m_BasePlatform.HandleStack(stackHandling);
                }
            }
        }

        /// <summary>
        /// Get the list of all common calibration protocol parameters.
        /// </summary>
        /// <param name="parameterList">parameter list</param>
        /// <exception cref="PlatformManagement.PlatformObjects.Exceptions.PlatformOperationException">interface command unsuccessful</exception>
        public void GetCCParameterList(out List<ParameterListEntry> parameterList)
        {
            // The list is created before the interface check, so the caller always receives a
            // non-null list, which stays empty when the device lacks the FlexRay interface.
            parameterList = new List<ParameterListEntry>();
            IFlexRayPlatformBase ccInterface = m_BasePlatform.Device as IFlexRayPlatformBase;
            if (ccInterface != null)
            {
                string[] paramNames;
                string[] paramValues;
                int stackHandling = 0;
                stackHandling = ccInterface.GetCCParameters(out paramNames, out paramValues);
                if (stackHandling == 0)
                {
                    // Names and values are paired by index, so paramValues must hold at least as
                    // many entries as paramNames; for example, names {"A","B"} with values
                    // {"1","2"} give the entries A=1 and B=2.
                    for (int i = 0; i < paramNames.Length; i++)
                    {
                        // ParameterListEntry is a value type, so each iteration fills a new local,
                        // and adding it to the list stores a copy that later iterations do not
                        // alias.
                        ParameterListEntry entry;
                        entry.Name = paramNames[i];
                        entry.Value = paramValues[i];
                        parameterList.Add(entry);
                    }
                }
                else
                {
                    // raise exception
                    m_BasePlatform.HandleStack(stackHandling);
                }
            }
        }
    }
}
