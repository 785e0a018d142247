/*
 * Creates a new PmDoIPEntitySelection over the given Ethernet interface informations on each call.
 */
namespace torneTec.PlatformObjects.DoIP
{
  public abstract class EthernetInterfaceSelectionFactory
  {
    public static IEthernetInterfaceSelectionAccess CreateInterfaceSelectionInstance(IEthernetInterfaceInformations informations)
    {
      return new PmDoIPEntitySelection(informations);
    }
  }
}
