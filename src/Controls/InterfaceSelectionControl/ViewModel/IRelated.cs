using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace torneTec.PlatformObjects.Controls.InterfaceSelectionControl.ViewModel
{
    /// <summary>
    /// IRelated 
    /// </summary>
    [ComVisible(false)]
    public interface IRelated
    {

        /// <summary>
        /// Parent node
        /// </summary>
        IRelated Parent { get; }


        /// <summary>
        /// Children nodes
        /// </summary>
        IList<IRelated> Children { get; }
    }
}
