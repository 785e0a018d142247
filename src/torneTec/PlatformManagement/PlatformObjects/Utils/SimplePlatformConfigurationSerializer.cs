using System;
using System.IO;

namespace torneTec.PlatformManagement.PlatformObjects.Utils
{
    /// <summary>
    /// The direction a configuration stream is opened in.
    /// </summary>
    public enum StreamMode
    {
        StreamRead,
        StreamWrite,
    }

    /// <summary>
    /// Keeps a snapshot of a platform's configuration in memory, e.g. to apply it again at the next
    /// assignment.
    /// </summary>
    public sealed class SimplePlatformConfigurationSerializer : IDisposable
    {
        private readonly MemoryStream stream = new MemoryStream();

        /// <summary>
        /// Gets the stream holding the configuration.
        /// </summary>
        public object Stream
        {
            get { return this.stream; }
        }

        /// <summary>
        /// Writes the configuration of the platform into the snapshot.
        /// </summary>
        /// <param name="platform">The platform.</param>
        /// <returns>True if the platform wrote its configuration.</returns>
        public bool Serialize(BasePlatform platform)
        {
            this.stream.SetLength(0);
            return platform.Serialize(this.stream);
        }

        /// <summary>
        /// Opens the snapshot for reading from its start or for writing it anew.
        /// </summary>
        /// <param name="mode">The direction.</param>
        /// <returns>True if the snapshot can be read (it holds a configuration) or written.</returns>
        public bool OpenDeviceSection(StreamMode mode)
        {
            if (mode == StreamMode.StreamWrite)
            {
                this.stream.SetLength(0);
                return true;
            }

            this.stream.Position = 0;
            return this.stream.Length > 0;
        }

        /// <summary>
        /// Releases the snapshot.
        /// </summary>
        public void Dispose()
        {
            this.stream.Dispose();
        }
    }
}
