// Stand-in for the host's property-grid change notification (torneTec.Visualization): the interface and event
// handler type of an object that tells the grid it has changed; declarations only.
using System;

namespace torneTec.Visualization
{
    public delegate void ObjectChangedEventHandler(object sender, EventArgs e);

    public interface INotifyObjectChanged
    {
        event ObjectChangedEventHandler ObjectChanged;
    }
}
