// Stand-in for the host's property-grid change notification (torneTec.Visualization): an object tells the
// grid that it has changed.
using System;

namespace torneTec.Visualization
{
    public delegate void ObjectChangedEventHandler(object sender, EventArgs e);

    public interface INotifyObjectChanged
    {
        event ObjectChangedEventHandler ObjectChanged;
    }
}
