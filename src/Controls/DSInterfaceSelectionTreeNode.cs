namespace torneTec.PlatformObjects.Controls
{
  //******************************************************************************
  //  Defines the TreeNode used by the InteraceSelectionTreeView
  //******************************************************************************
  using System.Windows.Forms;

  /// <summary>
  ///   The nodes belonging to the <see cref="InterfaceSelectionTreeView"/>.
  /// </summary>
  public class DSInterfaceSelectionTreeNode : TreeNode
  {
    /// <overloads>
    ///   Initializes a new instance of the <see cref="DSInterfaceSelectionTreeNode"/> class.
    /// </overloads>
    /// <summary>
    ///   Initializes a new instance of the <see cref="DSInterfaceSelectionTreeNode"/> class.
    /// </summary>
    public DSInterfaceSelectionTreeNode()
    {
    }

    /// <summary>
    ///   Initializes a new instance of the <see cref="DSInterfaceSelectionTreeNode"/> class.
    /// </summary>
    /// <param name="HideCheckBox">Hide checkbox or not</param>
    public DSInterfaceSelectionTreeNode(bool HideCheckBox)
    {
      // Constructors without a HideCheckBox argument leave the checkbox visible, as the field
      // defaults to false.
      m_HideCheckBox = HideCheckBox;
    }

    /// <summary>
    ///   Initializes a new instance of the <see cref="DSInterfaceSelectionTreeNode"/> class.
    /// </summary>
    /// <param name="Text">The node text</param>
    public DSInterfaceSelectionTreeNode(string Text)
      : base(Text)
    {
    }

    /// <summary>
    ///   Initializes a new instance of the <see cref="DSInterfaceSelectionTreeNode"/> class.
    /// </summary>
    /// <param name="Text">The node text</param>
    /// <param name="HideCheckBox">Hide checkbox or not</param>
    public DSInterfaceSelectionTreeNode(string Text, bool HideCheckBox)
      : base(Text)
    {
      m_HideCheckBox = HideCheckBox;
    }

    /// <summary>
    ///   Initializes a new instance of the <see cref="DSInterfaceSelectionTreeNode"/> class.
    /// </summary>
    /// <param name="Text">The node text</param>
    /// <param name="SubNodes">The subnodes</param>
    public DSInterfaceSelectionTreeNode(string Text, DSInterfaceSelectionTreeNode[] SubNodes)
      : base(Text, SubNodes)
    {
    }

    /// <summary>
    ///   Initializes a new instance of the <see cref="DSInterfaceSelectionTreeNode"/> class.
    /// </summary>
    /// <param name="Text">The node text</param>
    /// <param name="SubNodes">The subnodes</param>
    /// <param name="HideCheckBox">Hide checkbox or not</param>
    public DSInterfaceSelectionTreeNode(string Text, DSInterfaceSelectionTreeNode[] SubNodes, bool HideCheckBox)
      : base(Text, SubNodes)
    {
      m_HideCheckBox = HideCheckBox;
    }

    /// <summary>
    ///   Initializes a new instance of the <see cref="DSInterfaceSelectionTreeNode"/> class.
    /// </summary>
    /// <param name="Text">The node text</param>
    /// <param name="ImageIndex">Index of the image</param>
    /// <param name="SelectedImageIndex">Index of the image when selected</param>
    public DSInterfaceSelectionTreeNode(string Text, int ImageIndex, int SelectedImageIndex)
      : base(Text, ImageIndex, SelectedImageIndex)
    {
    }

    /// <summary>
    ///   Initializes a new instance of the <see cref="DSInterfaceSelectionTreeNode"/> class.
    /// </summary>
    /// <param name="Text">The node text</param>
    /// <param name="ImageIndex">Index of the image</param>
    /// <param name="SelectedImageIndex">Index of the image when selected</param>
    /// <param name="HideCheckBox">Hide checkbox or not</param>
    public DSInterfaceSelectionTreeNode(string Text, int ImageIndex, int SelectedImageIndex, bool HideCheckBox)
      : base(Text, ImageIndex, SelectedImageIndex)
    {
      m_HideCheckBox = HideCheckBox;
    }

    /// <summary>
    ///   Initializes a new instance of the <see cref="DSInterfaceSelectionTreeNode"/> class.
    /// </summary>
    /// <param name="Text">The node text</param>
    /// <param name="ImageIndex">Index of the image</param>
    /// <param name="SelectedImageIndex">Index of the image when selected</param>
    /// <param name="SubNodes">The sub nodes</param>
    public DSInterfaceSelectionTreeNode(string Text, int ImageIndex, int SelectedImageIndex, DSInterfaceSelectionTreeNode[] SubNodes)
      : base(Text, ImageIndex, SelectedImageIndex, SubNodes)
    {
    }

    /// <summary>
    ///   Initializes a new instance of the <see cref="DSInterfaceSelectionTreeNode"/> class.
    /// </summary>
    /// <param name="Text">The node text</param>
    /// <param name="ImageIndex">Index of the image</param>
    /// <param name="SelectedImageIndex">Index of the image when selected</param>
    /// <param name="SubNodes">The sub nodes</param>
    /// <param name="HideCheckBox">Hide checkbox or not</param>
    public DSInterfaceSelectionTreeNode(string Text, int ImageIndex, int SelectedImageIndex, DSInterfaceSelectionTreeNode[] SubNodes, bool HideCheckBox)
      : base(Text, ImageIndex, SelectedImageIndex, SubNodes)
    {
      m_HideCheckBox = HideCheckBox;
    }

    /// <summary>
    ///   Gets or sets whether the checkbox of the node is hidden.
    /// </summary>
    public bool HideCheckBox
    {
      get
      {
        return m_HideCheckBox;
      }
      set
      {
        // Setting this only stores the flag; nothing here repaints the node, so the owning tree
        // view must read it while drawing.
        m_HideCheckBox = value;
      }
    }

    private bool m_HideCheckBox;
  }

}
