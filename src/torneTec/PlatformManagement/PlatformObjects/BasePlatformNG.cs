using System;
using torneTec.Common.MessageHandler;
using torneTec.InterfaceDefinitions.PlatformManagement;

namespace torneTec.PlatformManagement.PlatformObjects
{
    /// <summary>
    /// Base of the platforms that a device extension is assigned to (assignment NG): they report being
    /// unplugged and have their navigator node updated.
    /// </summary>
    public abstract class BasePlatformNG : IConnectionEvents
    {
        /// <summary>
        /// Occurs when the platform's hardware is unplugged.
        /// </summary>
        public event EventHandler<EventArgs> PlatformUnplugged;

        /// <summary>
        /// Occurs when the platform is connected, disconnected or plugged.
        /// </summary>
        public event EventHandler<EventArgs> PlatformConnected, PlatformDisconnected, PlatformPlugged;

        /// <summary>
        /// Occurs when the navigator node of the platform is to be updated.
        /// </summary>
        public event EventHandler<UpdatePlatformEventArgs> OnUpdateNode;

        /// <summary>
        /// Gets or sets the extension this platform is assigned to, null if it is not assigned.
        /// </summary>
        public BasePlatform AssociatedExtension { get; set; }

        /// <summary>
        /// Has the navigator node of the platform updated.
        /// </summary>
        public void UpdatePlatformNode(object node)
        {
            OnUpdateNode?.Invoke(this, new UpdatePlatformEventArgs());
        }

        /// <summary>
        /// Gives the message the module name (the platform's name) it is shown with.
        /// </summary>
        public static BaseMessage NewMessageWithModuleName(BaseMessage message, string moduleName)
        {
            message.ModuleName = moduleName;
            return message;
        }
    }
}
