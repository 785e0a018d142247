// Stand-in device: calibration (memory images, upload and download, the calibration concept) and measurement.
using System.Collections.Generic;
using torneTec.Common.InterfaceDefinitions.DeviceInterfacesEnums;
using torneTec.Common.InterfaceDefinitions.DeviceInterfacesLib;
using StateGroup = torneTec.Common.InterfaceDefinitions.InternalDeviceEnumsLib.StateFlagsLib.StateFlagGroups;

namespace torneTec.StandIn
{
    public partial class StandInDevice : IDeviceCalibration, IDeviceCalibration2, IDeviceCalibration3, IDeviceMeasurement2
    {
        private int m_LastImageId;

        /// <summary>The memory images by id, each with its attributes by number.</summary>
        public Dictionary<int, Dictionary<int, object>> MemoryImages { get; } = new Dictionary<int, Dictionary<int, object>>();

        private readonly Dictionary<int, MemoryImageType> m_ImageTypes = new Dictionary<int, MemoryImageType>();

        /// <summary>The id of the active memory image, -1 if there is none.</summary>
        public int ActiveMemoryImage { get; set; } = -1;

        public int Upload() { return Call("Upload"); }
        public int Download() { return Call("Download"); }

        public int GetActiveMemoryImage(out int imageId)
        {
            imageId = ActiveMemoryImage;
            return imageId < 0 ? Error("There is no active memory image.") : 0;
        }

        public int AddMemoryImage(MemoryImageType imageType, int sourceImage, out int imageId)
        {
            imageId = ++m_LastImageId;
            MemoryImages[imageId] = sourceImage > 0 && MemoryImages.TryGetValue(sourceImage, out var source) ? new Dictionary<int, object>(source) : new Dictionary<int, object>();
            m_ImageTypes[imageId] = imageType;
            return Call("AddMemoryImage " + imageType);
        }

        public int GetMemoryImageId(int imageType, out int imageId)
        {
            imageId = -1;
            foreach (var image in m_ImageTypes)
            {
                if ((int)image.Value == imageType)
                {
                    imageId = image.Key;
                    return 0;
                }
            }

            return Error($"There is no memory image of type {(MemoryImageType)imageType}.");
        }

        public int GetMemoryImageAttribute(int imageId, int attribute, out object value)
        {
            value = null;
            return MemoryImages.TryGetValue(imageId, out var attributes) && attributes.TryGetValue(attribute, out value) ? 0 : Error($"The memory image {imageId} has no attribute {attribute}.");
        }

        public int RemoveMemoryImage(int imageId)
        {
            m_ImageTypes.Remove(imageId);
            return MemoryImages.Remove(imageId) ? Call("RemoveMemoryImage " + imageId) : Error($"There is no memory image {imageId}.");
        }

        public int LoadMemoryImage(int imageId, string pathName, int fileFormat)
        {
            return MemoryImages.ContainsKey(imageId) ? Call($"LoadMemoryImage {imageId} {pathName}") : Error($"There is no memory image {imageId}.");
        }

        public int ExportMemoryImage(int imageId, string pathName, int fileFormat)
        {
            return MemoryImages.ContainsKey(imageId) ? Call($"ExportMemoryImage {imageId} {pathName}") : Error($"There is no memory image {imageId}.");
        }

        public int ActivateCalibrationConcept()
        {
            m_States[(int)StateGroup.stfStateFlagGroupCalibration] = (int)DeviceCalibrationStateValues.DevStateActivatedC;
            return Call("ActivateCalibrationConcept");
        }

        public int DeactivateCalibrationConcept()
        {
            m_States[(int)StateGroup.stfStateFlagGroupCalibration] = (int)DeviceCalibrationStateValues.DevStateNotActivatedC;
            return Call("DeactivateCalibrationConcept");
        }

        public int StartMeasurement(string rasterName)
        {
            m_States[(int)StateGroup.stfStateFlagGroupMeasurement] = (int)DeviceMeasurementStateValues.DevStateMeasurementIsRunning;
            return Call("StartMeasurement " + rasterName);
        }

        public int StopMeasurement(string rasterName)
        {
            m_States[(int)StateGroup.stfStateFlagGroupMeasurement] = (int)DeviceMeasurementStateValues.DevStateMeasurementIsStopped;
            return Call("StopMeasurement " + rasterName);
        }

        public int PreStartMeasurement(string rasterName) { return Call("PreStartMeasurement " + rasterName); }
        public int PostStartMeasurement(object startTime, string rasterName) { return Call("PostStartMeasurement " + rasterName); }
        public int FetchData() { return Call("FetchData"); }
        public int Synchronize() { return Call("Synchronize"); }
    }
}
