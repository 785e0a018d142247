/*
 * Builds a platform tree from a navigator-node source and keeps it in step with the platform. The
 * constructor finds the INavigatorNodes2 source and subscribes to the platform's recreate event.
 * Refresh rebuilds the tree only while the recreate flag is set: CreateTree adds each root node
 * and InsertNode recurses into sub nodes. Every node gets callbacks (text, icons, property object,
 * expansion, context menu, tooltip, visibility, platform name) that query the navigator each time
 * the tree asks. The icon and menu callbacks use fields that only Create sets, and Dispose makes
 * most callbacks return defaults through the isDisposed check.
 */
using torneTec.Common.Foundation.BasicDataStructureInterfaces;
using torneTec.Common.Foundation.FundamentalTypes;
using torneTec.Common.InterfaceDefinitions.DeviceInterfacesEnums;
using torneTec.Common.InterfaceDefinitions.DeviceInterfacesLib;
using torneTec.InterfaceDefinitions.PlatformManagement;
using torneTec.InterfaceDefinitions.PlatformManagement.Internal;
using torneTec.PlatformManagement.Automation;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace torneTec.PlatformManagement.Foundation.PlatformNodes
{
  /// <summary>
  /// Builds a tree of INavigator nodes.
  /// </summary>
  public sealed class NavigatorNodesForestBuilder : IDisposable
  {
    #region Members
    /// <summary>
    /// tuple to define a tree which consists of PlatformNodes
    /// </summary>
    private PlatformTree<INavigatorNodes2> tree = null;
    
    /// <summary>
    /// Taken only by Refresh, so two threads cannot run CreateTree at the same time.
    /// </summary>
    private readonly object syncRoot = new object();
    /// <summary>
    /// Starts true so the first Refresh builds the tree. The recreate event sets it again and
    /// CreateTree clears it.
    /// </summary>
    private bool recreate = true;
    private bool isDisposed = false;
    private IBasePlatform basePlatform = null;
    private IFeatureManager featureManager = null;
    private IPlatformIconProvider iconProvider = null;
    /// <summary>
    /// INavigatorNodes2 Object is necessary for filling the tree
    /// </summary>
    private INavigatorNodes2 navNodes = null;
    /// <summary>
    /// menu item type of a separator entry
    /// </summary>
    private const int MenuTypeSeparator = 2;
    #endregion

    #region Constructor

    /// <summary>
    /// Ctor -> initialize navigator nodes for building the tree
    /// </summary>
    public NavigatorNodesForestBuilder(object source)
    {
      // May end up null when the source is not an IBasePlatform. The tree is still created with
      // that value.
      basePlatform = source as IBasePlatform;
      tree = new PlatformTree<INavigatorNodes2>(basePlatform);

      // The source may be the navigator itself. Otherwise the navigator is looked up through the
      // platform object's internal interfaces, and only in that case does the tree get the
      // system-root callback.
      navNodes = source as INavigatorNodes2;
      if (navNodes == null)
      {
        IPlatformObject pObj = source as IPlatformObject;
        if (pObj != null)
        {
          navNodes = pObj.PoInternalInterfaces as INavigatorNodes2;
          tree.SetSystemRootFunctor(GetSystemRoot);
        }
      }
      // Both lookups failed, so the builder would have nothing to enumerate.
      if (navNodes == null)
      {
        throw new NotSupportedException("Failed to get INavigatorNodes2 interface from source object");
      }
      // Has no effect unless the base platform implements IPlatformObjectEvents.
      RegisterPlatformEvents(true);
    }

    #endregion

    #region Recursive function to get default System node of expansion

    /// <summary>
    /// Depth-first, pre-order search for the first node whose Type is "Device", returning null if
    /// there is none. For example, under root "Bus" with children "Module" (no device below it) and
    /// "Device", the Module subtree returns null and then the Device child is returned.
    /// </summary>
    private IPlatformNode FilterChildren(IPlatformNode root)
    {
      IPlatformNode retNode = null;
      IPlatformNode node = root as IPlatformNode;
      if (node.Type == "Device")
      {
        return node;
      }
      else
      {
        retNode = null;
        foreach (IPlatformNode item in node.Children)
        {
          retNode = FilterChildren(item);
          if (retNode != null)
          {
            break;
          }
        }
      }
      return retNode;
    }

    /// <summary>
    /// The tree calls this to find its system root: the first Device node across all roots.
    /// </summary>
    private object GetSystemRoot()
    {
      object retNode = null;

      foreach (IPlatformNode item in tree.RootNodes)
      {
        // Roots are searched in order, and the first Device found under any root is kept.
        retNode = FilterChildren(item);
        if (retNode != null)
        {
          break;
        }
      }
      if (retNode != null)
      {
        return retNode;
      }
      // No Device exists anywhere, so the whole forest serves as the root.
      return tree.Forest;
    }
    #endregion

    #region IDisposable Members

    /// <summary>
    /// Releases the tree and unregisters the platform events.
    /// </summary>
    public void Dispose()
    {
      Dispose(true);
    }

    /// <summary>
    /// Disposable function for deleting created.
    /// </summary>
    /// <param name="disposing"> dispose state may be TRUE or FALSE</param>
    private void Dispose(bool disposing)
    {
      // A second Dispose call does nothing.
      if (isDisposed == true)
      {
        return;
      }

      // Set before teardown, so callbacks that run afterwards see the disposed state through
      // CheckValid.
      isDisposed = true;
      if (disposing)
      {
        if (tree != null)
        {
          tree.Dispose();
          tree = null;
        }
        if (basePlatform != null)
        {
          // Has to run before basePlatform is cleared, because RegisterPlatformEvents finds the
          // event source through that field.
          RegisterPlatformEvents(false);
        }
        basePlatform = null;
      }
    }
    #endregion

    #region IPlatformNodeProvider Members

    /// <summary>
    /// Returns an instance of the IPlatformTree interface.
    /// </summary>
    public IPlatformTree PlatformTree
    {
      get
      {
        // Null after Dispose.
        return tree;
      }
    }

    /// <summary>
    /// Refresh the tree if necessary
    /// </summary>
    /// <returns>tree is refreshed?</returns>
    public bool Refresh()
    {
      bool ret;
      // The flag is read outside the lock and read again by CreateTree inside it. If two callers
      // race, the second one finds it cleared, builds nothing, and still returns true.
      if (Recreate == true)
      {
        lock (syncRoot)
        {
          CreateTree();
          ret = true;
        }
      }
      else
      {
        return false;
      }
      return ret;
    }

    /// <summary>
    /// Enables or disables Tree refresh.
    /// </summary>
    private bool Recreate
    {
      // Writes are ignored unless the platform raises recreate events. Without events the flag
      // stays true, CreateTree cannot clear it, and every Refresh rebuilds the whole tree.
      set
      {
        if (basePlatform is IPlatformObjectEvents)
        {
          recreate = value;
        }
      }

      get
      {
        return recreate;
      }
    }
    #endregion

    #region Tree Constructor
    
    /// <summary>
    /// Create the tree
    /// </summary>
    /// <param name="featureManager"> provides the platform features.</param>
    /// <returns>true if the icon provider is available</returns>
    public bool Create(IFeatureManager featureManager)
    {
      // A null manager returns false and leaves the stored fields unchanged.
      if (featureManager == null)
      {
        return false;
      }

      this.featureManager = featureManager;
      // When the "PlatformIcons" feature is missing, false is returned but the feature manager is
      // already stored. The icon callbacks then dereference a null provider.
      iconProvider = featureManager.GetFeature("PlatformIcons") as IPlatformIconProvider;
      if (iconProvider == null)
      {
        return false;
      }
      return true;
    }

    /// <summary>
    /// method to fill the tree with data.
    /// </summary>
    private void CreateTree()
    {
      long id;
      string nodeType = null;
      // Checked again here because this runs under the lock after Refresh's unlocked check.
      if (Recreate == true)
      {
        Recreate = false;
        // Clearing first means a rebuild never leaves nodes from the previous build behind.
        tree.Clear();
        id = 0;
        if (navNodes != null)
        {
          // The navigator keeps its enumeration position in id, and an id of -1 means there are no
          // more roots.
          navNodes.GetFirstRootNode(ref id, ref nodeType);
          if (-1 != id && !string.IsNullOrEmpty(nodeType))
          {
            IPlatformNode<INavigatorNodes2> node = tree.Add(nodeType, navNodes);
            InsertNode(node);

            // A root with an empty type is skipped, but the loop goes on until the navigator
            // returns -1.
            while (-1 != id)
            {
              navNodes.GetNextRootNode(ref id, ref nodeType);
              if (-1 != id && !string.IsNullOrEmpty(nodeType))
              {
                IPlatformNode<INavigatorNodes2> node2 = tree.Add(nodeType, navNodes);
                InsertNode(node2);
              }
            }
          }
        }

      }
    }

    /// <summary>
    /// fetch the platform name from navigator node.
    /// </summary>
    /// <param name="navNodes">navigator node object</param>
    /// <param name="node"> platform tree node</param>
    /// <returns>string</returns>
    private string GetPlatformName(INavigatorNodes2 navNodes, IPlatformNode node)
    {
      // Both parameters are ignored. Every node reports the base platform's PoName, or an empty
      // string when the platform is not an IPlatformObject or has no name.
      IPlatformObject pObject = basePlatform as IPlatformObject;
      if (pObject != null && pObject.PoName != null)
      {
        return pObject.PoName as string;
      }
      return string.Empty;
    }

    /// <summary>
    /// recursively insert nodes into the tree
    /// </summary>
    /// <param name="newNode">node to be inserted</param>
    private void InsertNode(IPlatformNode<INavigatorNodes2> newNode)
    {
      // Callbacks are attached before the children are added, so each node is fully set up before
      // the recursion goes deeper.
      SetNewNodeFunctors(newNode);
      long childID;
      string childType;
      // Assumes the tree hands out PlatformNode instances. Any other IPlatformNode implementation
      // would fail this cast.
      INavigatorNodes2 navNode = ((PlatformNode<INavigatorNodes2>)newNode).GetSource();
      if (navNode != null)
      {

        // Sub nodes are looked up by the parent's Type string, which acts as the key into the
        // navigator.
        navNode.GetFirstSubNode(newNode.Type, out childID, out childType);
        if (-1 != childID && childType.Length > 0)
        {
          IPlatformNode<INavigatorNodes2> childNode = newNode.Add(childType, navNode);
          InsertNode(childNode);
        }
        // The do-while calls GetNextSubNode at least once, continuing from childID. It adds
        // siblings until the navigator returns -1.
        long id = childID;
        do
        {
          navNode.GetNextSubNode(newNode.Type, ref id, ref childType);
          if (-1 != id && childType.Length > 0)
          {
            IPlatformNode<INavigatorNodes2> childNode = newNode.Add(childType, navNode);
            InsertNode(childNode);
          }

        } while (-1 != id);
        navNode = null;
      }

    }

    /// <summary>
    /// Enables the calling of functor methods for creating tree node items
    /// </summary>
    /// <param name="newNode" >tree node where the new sub items added</param>
    private void SetNewNodeFunctors(IPlatformNode<INavigatorNodes2> newNode)
    {
      if (newNode != null)
      {
        // These are stored as callbacks and run later, each time the tree needs the value, so the
        // results follow the navigator's current state.
        newNode.SetDisplayText(GetNodeDisplayText);
        newNode.SetIcons(GetNodeImage);
        newNode.SetPropertyObject(GetNodePropertyObject);
        newNode.SetIsExpanded(GetNodeExpandedState);
        newNode.SetContextMenu(GetNodeContextMenu);
        newNode.SetToolTip(GetNodeToolTip);
        newNode.SetVisible(GetNodeVisibleState);
        newNode.SetPlatformName(GetPlatformName);
      }
    }

    #endregion

    #region Private helper methods for context menu creation

    /// <summary>
    /// Create a context menu for navigator nodes.
    /// </summary>
    /// <param name="menu"> pointer to ContextMenu</param>
    /// <param name="iMenuID"> id identifies to context menu</param>
    /// <param name="node"> navigator tree node</param>
    private void CreateContextMenu(PlatformContextMenu<INavigatorNodes2> menu, int iMenuID, PlatformNode<INavigatorNodes2> node, PlatformMenuItem<INavigatorNodes2> parent)
    {
      // Builds one item, then its first sub item with this item as parent, then the next sibling
      // under the same parent. An id of -1 ends each branch.
      if (-1 != iMenuID)
      {
        object menuType;
        // The type attribute's string form is the key passed to Add, and its integer value decides
        // whether the item is a separator.
        node.GetSource().GetMenuItemAttribute(node.Type, iMenuID, (int)NAVMenuItemAttrs.attrType, out menuType);
        PlatformMenuItem<INavigatorNodes2> item;
        if (parent == null)
        {
          item = menu.Add(menuType.ToString());
        }
        else
        {
          item = parent.Add(menuType.ToString());
        }
        // A separator only gets an enabled callback that always returns true. It has no command,
        // text, image or handler.
        if (MenuTypeSeparator == (int)menuType)
        {
          item.SetEnabled((INavigatorNodes2 navNode) => { return true; });
        }
        else
        {
          // Each callback captures node and iMenuID and reads the attribute again on every call,
          // not once at build time.
          item.SetCommandId((INavigatorNodes2 navNode) =>
          {
            object command;
            node.GetSource().GetMenuItemAttribute(node.Type, iMenuID, (int)NAVMenuItemAttrs.attrCommand, out command);
            return (int)command;
          });

          item.SetDisplayText((INavigatorNodes2 navNode) =>
          {
            object text;
            node.GetSource().GetMenuItemAttribute(node.Type, iMenuID, (int)NAVMenuItemAttrs.attrText, out text);
            return text as string;
          });

          item.SetMenuImage((INavigatorNodes2 navNode) =>
          {
            object icon;
            node.GetSource().GetMenuItemAttribute(node.Type, iMenuID, (int)NAVMenuItemAttrs.attrImageIndex, out icon);
            // Only a non-negative int index becomes a menu icon. Anything else gives no image.
            if (icon != null && icon.GetType() == typeof(int) && (int)icon >= 0)
            {
              return iconProvider.GetMenuIcon(icon);
            }
            return null;
          });

          item.SetEnabled((INavigatorNodes2 navNode) =>
          {
            bool result = false;
            // When the context menu provider feature exists it decides enablement. Otherwise
            // attrFlags does: 0 means disabled and any other int means enabled.
            IContextMenuInvoke contextMenuInvoke = featureManager.GetFeature(PlatformManagementConstants.s_FeatureProviderContextmenuProvider) as IContextMenuInvoke;
            if (contextMenuInvoke != null)
            {
              object command = null;
              node.GetSource().GetMenuItemAttribute(node.Type, iMenuID, (int)NAVMenuItemAttrs.attrCommand, out command);
              // A command that is not an int is passed on as -1.
              if (command.GetType() != typeof(int))
              {
                command = -1;
              }
              result = contextMenuInvoke.GetMenuItemEnabled(node.GetSource(), node.Type, node.PlatformName, (int)command, iMenuID);
            }
            else
            {
              object isEnabled;
              node.GetSource().GetMenuItemAttribute(node.Type, iMenuID, (int)NAVMenuItemAttrs.attrFlags, out isEnabled);
              if (0 == (int)isEnabled)
              {
                result = false;
              }
              else
              {
                result = true;
              }
            }
            return result;
          });
          // Commands go only to the context menu provider, and nothing happens without it. The
          // return value is always null.
          item.InvokeMenuHandler = (PlatformMenuItem<INavigatorNodes2> menuItem, object obj) =>
          {
            IContextMenuInvoke contextMenuInvoke = featureManager.GetFeature(PlatformManagementConstants.s_FeatureProviderContextmenuProvider) as IContextMenuInvoke;
            if (contextMenuInvoke != null)
            {
              object command = null;
              menuItem.GetSource(menuItem).GetMenuItemAttribute(node.Type, iMenuID, (int)NAVMenuItemAttrs.attrCommand, out command);
              if (command.GetType() != typeof(int))
              {
                command = -1;
              }
              contextMenuInvoke.InvokeMenuCommand(node.Type, node.PlatformName, (int)command, iMenuID);
            }
            return null;
          };
        }

        // Sub items hang under the item just created, which makes them its children.
        int SubMenuID = -1;
        node.GetSource().GetFirstSubMenuItem(node.Type, iMenuID, out SubMenuID);
        if (SubMenuID != -1)
        {
          CreateContextMenu(menu, SubMenuID, node, item);
        }
        int nextMenuId = iMenuID;
        // The next sibling is built with the same parent, so siblings stay at the level of the
        // current item.
        node.GetSource().GetNextMenuItem(node.Type, ref nextMenuId);
        if (-1 != nextMenuId)
        {
          CreateContextMenu(menu, nextMenuId, node, parent);
        }
      }
    }
    #endregion

    /// <summary>
    /// A node is visible unless a requested filter flag finds a failing state. A missing (null)
    /// state counts as failing, flags combine, and an invalid or disposed navigator counts as
    /// visible.
    /// </summary>
    private bool GetNodeVisibleState(INavigatorNodes2 navNode, IPlatformNode node, ActiveFilter filter)
    {
      if (CheckValid(navNode))
      {
        if (filter != ActiveFilter.None)
        {
          if ((0 != (filter & ActiveFilter.DeviceState)))
          {
            // The DeviceState check is skipped when the platform does not expose properties.
            IPlatformProperties pp = basePlatform as IPlatformProperties;
            if (pp != null)
            {
              object state;
              pp.GetProperty(PlatformProperty.propState, out state);
              if (state != null)
              {
                if (typeof(int) == state.GetType())
                {
                  int devState = (int)state;
                  // Only states 1 and 2 pass; for example 0 or 3 hides the node. A state that is
                  // not an int does not hide it.
                  if (devState == 0 || devState > 2)
                  {
                    return false;
                  }
                }
              }
              else
              {
                return false;
              }
            }
          }
          if ((0 != (filter & ActiveFilter.ConnectionState)) && basePlatform != null)
          {
            object conState = basePlatform.GetPlatformState(PlatformStates.PSconnectionState);
            if (conState != null)
            {
              if (((ConnectionState)conState) == ConnectionState.ConnDisconnected)
              {
                return false;
              }
            }
            else
            {
              return false;
            }
          }
          if ((0 != (filter & ActiveFilter.CalibrationState)) && basePlatform != null)
          {
            object calibState = basePlatform.GetPlatformState(PlatformStates.PScalibrationState);
            if (calibState != null)
            {
              if (((PlatformCalibrationState)calibState) == PlatformCalibrationState.PlatformUncalibrated)
              {
                return false;
              }
            }
            else
            {
              return false;
            }
          }
          if ((0 != (filter & ActiveFilter.MeasurementState)) && basePlatform != null)
          {
            object measState = basePlatform.GetPlatformState(PlatformStates.PSmeasurementState);
            if (measState != null)
            {
              if (((MeasurementState)measState) == MeasurementState.MeasurementStopped)
              {
                return false;
              }
            }
            else
            {
              return false;
            }
          }
        }
      }
      return true;
    }

    private string GetNodeDisplayText(INavigatorNodes2 navNode, IPlatformNode node)
    {
      object text = null;
      if (CheckValid(navNode))
      {
        // Null when disposed or when the attribute is not a string.
        navNode.GetNodeAttribute(node.Type, (int)NAVNodeAttributes.attrText, out text);
      }
      return text as string;
    }

    /// <summary>
    /// Default and Overlay return a single icon. Suffix returns a pair of a membership icon and a
    /// name.
    /// </summary>
    private object GetNodeImage(INavigatorNodes2 navNode, IPlatformNode node, IconPurpose purpose)
    {
      if (CheckValid(navNode))
      {
        int imgindex;
        switch (purpose)
        {
          case IconPurpose.Default:
            {
              navNode.GetNodeTreeIcon(node.Type, out imgindex);
              // A negative index breaks out of the switch to the blank icon below.
              if (imgindex >= 0)
              {
                return iconProvider.GetIcon(imgindex);
              }
            }
            break;
          case IconPurpose.Overlay:
            {
              navNode.GetNodeStateOverlay(node.Type, out imgindex);
              if (imgindex >= 0)
              {
                return iconProvider.GetStateIcon(imgindex);
              }
            }
            break;
          case IconPurpose.Suffix:
            {
              if (node.Type == "Device")
              {
                IPlatformProperties pp = basePlatform as IPlatformProperties;
                if (pp != null)
                {
                  object propState;
                  pp.GetProperty(PlatformProperty.propState, out propState);
                  if ((propState != null) && (typeof(int) == propState.GetType()))
                  {
                    // State 0 shows "---". Any other int state, for example 2, shows the
                    // platform's display name next to the membership icon for that state.
                    string name = "---";
                    if (0 != (int)propState)
                    {
                      name = ((IPlatformObject)basePlatform).PoDisplayName;
                    }
                    return new Pair<Image, string>(iconProvider.GetMembershipIcon(propState), name);
                  }
                }
              }
              // Nodes other than Device, or a Device whose state is unavailable, get a blank
              // suffix pair.
              return new Pair<Image, string>(iconProvider.GetIcon("Blank"), string.Empty);
            }
        }
      }
      // Also returned when disposed or the navigator is null, so even then this callback still
      // uses the icon provider.
      return iconProvider.GetIcon("Blank");
    }

    private object GetNodePropertyObject(INavigatorNodes2 navNode, IPlatformNode node)
    {
      object retObj = null;
      if (CheckValid(navNode))
      {
        string text;
        // passing the display text e.g "Device Bus  #0 : Online" we need to remove the state to get the correct name.
        navNode.GetNodeText(node.Type, out text);
        if (string.IsNullOrEmpty(text) == false)
        {
          // Keeps the text up to the first space. For example "Can1 : Online" becomes "Can1", the
          // name then used to look up the platform object.
          string[] textSplit = text.Split(' ');
          if (textSplit != null && textSplit.Length > 0)
          {
            text = textSplit[0];
          }

          if (basePlatform != null)
          {
            // getting platform object which wrap the navigator node interface. 
            retObj = basePlatform.GetPlatformObjectByName(text, node.Type);
          }
        }
      }
      return retObj;
    }
    /// <summary>
    /// property for expanding the Tree node this method gets invoked when ever the tree comes accross a 
    /// new device node type.
    /// </summary>
    /// <param name="navNode">associated navigator node object to the newly created platform node </param>
    /// <param name="node">newly created node platform node</param>
    private bool? GetNodeExpandedState(INavigatorNodes2 navNode, IPlatformNode node)
    {
      if (CheckValid(navNode))
      {
        // Some sub-device types always open expanded, whatever the attrExpanded attribute says.
        object platformObject = GetNodePropertyObject(navNode, node);
        if (platformObject is _SubDevice)
        {
          int subdeviceType = (platformObject as _SubDevice).GetSubDeviceType(node.Type);
          if ((int)SubDeviceType.subdevTypeAutomationApplication == subdeviceType || (int)SubDeviceType.subdevTypeExperimentGUIExt == subdeviceType
            || (int)SubDeviceType.subdevTypeDevicePanelConfigDescriptionSet == subdeviceType)
          {
            return true;
          }
        }
        object expanded;
        // Accepts a bool, an int (nonzero means true) or a string parsed as an int. For example
        // "1" gives true, and "yes" fails to parse, stays 0 and gives false.
        navNode.GetNodeAttribute(node.Type, (int)NAVNodeAttributes.attrExpanded, out expanded);
        if (expanded != null)
        {
          if (typeof(bool) == expanded.GetType())
          {
            return (bool)expanded;
          }
          else if (typeof(int) == expanded.GetType())
          {
            return 0 != (int)expanded;
          }
          else if (typeof(string) == expanded.GetType())
          {
            int res;
            Int32.TryParse(expanded as string, out res);
            return 0 != res;
          }
        }
      }
      // Null when the navigator is invalid, or the attribute is missing or of another type.
      return null;
    }

    /// <summary>
    /// Method to get the context menu for each navigtor tree node.
    /// </summary>
    private IContextMenu GetNodeContextMenu(INavigatorNodes2 navNode, IPlatformNode node)
    {
      if (CheckValid(navNode))
      {
        PlatformNode< INavigatorNodes2 > navNodes = node as PlatformNode< INavigatorNodes2 >;
        // A new menu is built on every call, so it shows the navigator's current items.
        PlatformContextMenu<INavigatorNodes2> menu = new PlatformContextMenu<INavigatorNodes2>(navNodes);

        int firstMenu = -1;
        navNode.GetFirstMenuItem(node.Type, out firstMenu);
        // A negative first id gives back an empty menu rather than null.
        if (firstMenu >= 0)
        {
          CreateContextMenu(menu, firstMenu, navNodes, null);
        }
        return menu;
      }
      return null;
    }

    private string GetNodeToolTip(INavigatorNodes2 navNode, IPlatformNode node, ToolTipPurpose purpose)
    {

      // Same test as CheckValid, but it returns an empty string instead of null.
      if (navNode == null || isDisposed == true)
      {
        return string.Empty;
      }
      object tooltip;
      navNode.GetNodeAttribute(node.Type, (int)NAVNodeAttributes.attrToolTip, out tooltip);
      string message = tooltip as string;
      if (message == null)
      {
        message = string.Empty;
      }

      return message;
    }

    private bool CheckValid(INavigatorNodes2 navNode)
    {
      // Used by the callbacks so that nothing queries the navigator once Dispose has run.
      return !isDisposed && (navNode != null);
    }

    private void RegisterPlatformEvents(bool register)
    {
      // Does nothing when the platform raises no events, including after Dispose has cleared
      // basePlatform.
      IPlatformObjectEvents events = basePlatform as IPlatformObjectEvents;
      if (events != null)
      {
        if (register == true)
        {
          events.OnRecreate += platformEvents_OnRecreate;
        }
        else
        {
          events.OnRecreate -= platformEvents_OnRecreate;
        }
      }
    }

    private void platformEvents_OnRecreate(object sender, EventArgs e)
    {
      // Only raises the flag. The rebuild waits for the next Refresh, and the Recreate setter
      // accepts the write because this handler exists only for platforms that raise events.
      Recreate = true;
    }
  }
}
