using System;

namespace torneTec.PlatformObjects.Controls.InterfaceSelectionControl.View
{
    /// <summary>
    /// Defines a Layout dirty event delegate
    /// </summary>
    public delegate void LayoutDirtyHandler(object sender, EventArgs e);
}
