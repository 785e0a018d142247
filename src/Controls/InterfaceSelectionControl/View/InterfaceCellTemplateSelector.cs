using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using torneTec.PlatformObjects.Controls.InterfaceSelectionControl.ViewModel;

namespace torneTec.PlatformObjects.Controls.InterfaceSelectionControl.View
{
    /// <summary>
    /// Chooses the template of a row's interfaces cell: configurable items and offline
    /// configurations get the one with a configure button.
    /// </summary>
    [ComVisible(false)]
    public class InterfaceCellTemplateSelector : DataTemplateSelector
    {
        public DataTemplate ItemTemplate { get; set; }

        public DataTemplate OfflineConfigurationTemplate { get; set; }

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            return item is InterfaceSelectionItem selectionItem && (selectionItem.IsConfigurable || selectionItem.IsOfflineConfigurable) ? this.OfflineConfigurationTemplate : this.ItemTemplate;
        }
    }
}
