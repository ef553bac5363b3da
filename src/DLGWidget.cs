using System;
using System.Drawing;
using System.Windows.Forms;
using com.quavanex.alsavel.codegen.Dialog.Model.ComponentModel;
using com.quavanex.alsavel.codegen.Dialog.Interfaces;
using com.quavanex.alsavel.codegen.Infra.Interfaces;
using com.quavanex.alsavel.codegen.Infra.Interfaces.ComponentModel;
using System.Collections.Generic;

namespace com.quavanex.alsavel.codegen.Dialog.Model
{
  #region DLGWidget
  /// <summary>
  /// abstract mother class for all model classes
  /// </summary>
  public abstract class DLGWidget : VSDComponent
  {
    #region Fields

    private DLGDialogModel _dialogModel;
    private DLGDesignModel _designModel;
    private DLGGridLayoutData _layoutData;
    private DLGTabulationConstraint _tabLayoutConstraint;

    protected bool _isContainer = false;

    protected bool _isLayoutContainer = false;

    protected bool _isMenuContainer = false;

    protected DLGBehaviorType _behavior;

    private string _type;

    private String _id;

    private Size _minSize;

    protected DLGContainer _parentContainer;

    private String _version;
    #endregion

    #region Constructor(s)
    /// <summary>
    /// constructor for model class. Creates a non initialized model
    /// </summary>
    /// <param name="iDialogModel"> model of the current dialog</param>
    /// <param name="iComponentModel">description object for the widget</param>
    protected DLGWidget(DLGDialogModel iDialogModel, VSDComponentDescriptor iComponentModel)
      : base(iComponentModel)
    {
      // A direct cast is used here, so a descriptor of any other type throws right away.
      DLGComponentDescriptor lComponentModel = (DLGComponentDescriptor)iComponentModel;

      // Name is given a value without going through the Name setter, so the design model is not
      // yet asked to register a name at this point.
      ChangeValue("Name", "");
      _behavior = lComponentModel.Behavior.Model;
      _type = iComponentModel.ClassName;

      _version = lComponentModel.Version;

      _dialogModel = iDialogModel;
      if (iDialogModel != null)
      {
        _designModel = iDialogModel.DesignModel;
      }

      // The layout data gets a reference to this widget, and the anchor defaults below are written
      // into the constraint it owns.
      _layoutData = new DLGGridLayoutData(this);

      _tabLayoutConstraint = new DLGTabulationConstraint();


      // Every widget starts attached to the left and top; right and bottom come from the virtual
      // Create* properties, so containers stretch and menu containers do not.
      DLGAnchor lAnchor = _layoutData.LayoutConstraint.Anchor;
      lAnchor.AttachedToLeft = true;
      lAnchor.AttachedToTop = true;
      // These virtual getters are called during base construction, so an override must not depend
      // on fields that the subclass constructor sets.
      lAnchor.AttachedToRight = CreateAttachedToRight;
      lAnchor.AttachedToBottom = CreateAttachedToBottom;

      // The handler is attached last, so properties set earlier in the constructor do not raise
      // OnPropertyInitialized.
      PropertyInitialized += new VSDPropertyChangedHandler(OnPropertyInitialized);
    }

    /// <summary>
    /// When the property changes, sets the new value in this instance
    /// </summary>
    /// <param name="iPropertyName">Indicates which property was changed</param>
    protected virtual void OnPropertyInitialized(String iPropertyName)
    {
      OnWidgetPropertyChanged(iPropertyName);
    }
    /// <summary>
    /// When the property changes, sets the new value in this instance
    /// </summary>
    /// <param name="iPropertyName">Indicates which property was changed</param>
    protected virtual void OnPropertyChanged(String iPropertyName)
    {
      OnWidgetPropertyChanged(iPropertyName);
    }

    /// <summary>
    /// This routes a named property from the property store into the model state: Name goes through
    /// renaming, icon and title trigger a new minimal size, and the anchor flags are copied into
    /// the layout constraint.
    /// </summary>
    private void OnWidgetPropertyChanged(String iPropertyName)
    {
      if (iPropertyName == "Name")
      {
        NameChanged((String)GetValue(iPropertyName));
      }
      else if (iPropertyName == "IconNormal" || iPropertyName == "Title")
      {
        UpdateMinimalSize();
      }
      else if (iPropertyName == "AttachedToLeft")
      {
        LayoutConstraint.Anchor.AttachedToLeft = (Boolean)GetValue(iPropertyName);
      }
      else if (iPropertyName == "AttachedToRight")
      {
        LayoutConstraint.Anchor.AttachedToRight = (Boolean)GetValue(iPropertyName);
      }
      else if (iPropertyName == "AttachedToTop")
      {
        LayoutConstraint.Anchor.AttachedToTop = (Boolean)GetValue(iPropertyName);
      }
      else if (iPropertyName == "AttachedToBottom")
      {
        LayoutConstraint.Anchor.AttachedToBottom = (Boolean)GetValue(iPropertyName);
      }
      else if (iPropertyName == "ConstantWidth")
      {
        LayoutConstraint.Anchor.ConstantWidth = (Boolean)GetValue(iPropertyName);
      }
      else if (iPropertyName == "ConstantHeight")
      {
        LayoutConstraint.Anchor.ConstantHeight = (Boolean)GetValue(iPropertyName);
      }
    }

    #endregion

    #region Methods
    /// <summary>
    /// Notifies user changed the widget property value
    /// </summary>
    /// <param name="iPropertyName">Name of the changed property</param>
    /// <param name="iValue">The new value for the property</param>
    public override void UserChangedPropertyValue(string iPropertyName, object iValue)
    {
      // The old value is read before the command is issued, so the command carries both values and
      // the change can be undone.
      object lOldValue = GetValue(iPropertyName);

      DLGUserChangedPropertyArgs lArgs = new DLGUserChangedPropertyArgs(Name, iPropertyName, lOldValue, iValue);
      _dialogModel.ExecuteCommand(DLGCommandType.UserChangedProperty, lArgs);
    }
    /// <summary>
    /// Notifies user changed the widget callback value
    /// </summary>
    /// <param name="iCallbackName">Name of the changed callback</param>
    /// <param name="iValue">The new value for the callback</param>
    public override void UserChangedCallbackValue(string iCallbackName, object iValue)
    {
      object lOldValue = GetValue(iCallbackName);

      DLGUserChangedPropertyArgs lArgs = new DLGUserChangedPropertyArgs(Name, iCallbackName, lOldValue, iValue);
      _dialogModel.ExecuteCommand(DLGCommandType.UserChangedCallback, lArgs);
    }
    /// <summary>
    /// Updates the value of the given properyt
    /// </summary>
    /// <param name="iPropertyName">Name of the changed property</param>
    /// <param name="iValue">The new value for the property</param>
    public void UpdateModelValue(string iPropertyName, object iValue)
    {
      // For Name, NameChanged runs before the value is stored, so it still sees the old name and
      // can rename from it.
      if (iPropertyName == "Name")
      {
        ChangeValue(iPropertyName, NameChanged((string)iValue));
      }
      else
      {
        ChangeValue(iPropertyName, iValue);
        OnPropertyChanged(iPropertyName);
      }
    }

    /// <summary>
    /// Sets the miminum size of the widget
    /// </summary>
    /// <param name="iSize">new minimal size</param>
    public void SetMinimalSize(Size iSize)
    {
      // The minimal size also becomes the current size and the drawing size, so the widget is
      // drawn at that size until layout changes it.
      MinSize = iSize;
      CurrentSize = iSize;
      DrawingSize = iSize;
    }
    /// <summary>
    /// Instantiates java design member variables for the widget
    /// </summary>
    public virtual void OnCreate()
    {
    }

    /// <summary>
    /// Update the minimal size when widget has changed 
    /// </summary>
    public virtual void UpdateMinimalSize()
    {
    }

    /// <summary>
    /// This registers the six anchoring properties a widget shows as a child of a grid layout and
    /// seeds them from its current anchor; RemoveGridLayoutProperties must unregister the same
    /// names.
    /// </summary>
    public void CreateGridLayoutProperties()
    {
      VSDProperty lProperty = new VSDProperty("AttachedToLeft", typeof(Boolean));
      lProperty.SetCategory("Layout");
      lProperty.SetDefaultValue("false");
      lProperty.SetDescription("Sets whether the widget is attached to the left side of the grid cell");
      lProperty.Mergeable = true;
      RegisterFloatingProperty(lProperty);

      // The value is seeded from the anchor, so the property starts out matching the constraint
      // instead of the declared default of false.
      ChangeValue("AttachedToLeft", LayoutConstraint.Anchor.AttachedToLeft);

      lProperty = new VSDProperty("AttachedToRight", typeof(Boolean));
      lProperty.SetCategory("Layout");
      lProperty.SetDefaultValue("false");
      lProperty.SetDescription("Sets whether the widget is attached to the right side of the grid cell");
      lProperty.Mergeable = true;
      RegisterFloatingProperty(lProperty);
      ChangeValue("AttachedToRight", LayoutConstraint.Anchor.AttachedToRight);

      lProperty = new VSDProperty("AttachedToTop", typeof(Boolean));
      lProperty.SetCategory("Layout");
      lProperty.SetDefaultValue("false");
      lProperty.SetDescription("Sets whether the widget is attached to the top side of the grid cell");
      lProperty.Mergeable = true;
      RegisterFloatingProperty(lProperty);
      ChangeValue("AttachedToTop", LayoutConstraint.Anchor.AttachedToTop);

      lProperty = new VSDProperty("AttachedToBottom", typeof(Boolean));
      lProperty.SetCategory("Layout");
      lProperty.SetDefaultValue("false");
      lProperty.SetDescription("Sets whether the widget is attached to the bottom side of the grid cell");
      lProperty.Mergeable = true;
      RegisterFloatingProperty(lProperty);
      ChangeValue("AttachedToBottom", LayoutConstraint.Anchor.AttachedToBottom);

      lProperty = new VSDProperty("ConstantWidth", typeof(Boolean));
      lProperty.SetCategory("Layout");
      lProperty.SetDefaultValue("false");
      lProperty.SetDescription("Sets whether the widget has a constant width");
      lProperty.Mergeable = true;
      RegisterFloatingProperty(lProperty);
      ChangeValue("ConstantWidth", LayoutConstraint.Anchor.ConstantWidth);

      lProperty = new VSDProperty("ConstantHeight", typeof(Boolean));
      lProperty.SetCategory("Layout");
      lProperty.SetDefaultValue("false");
      lProperty.SetDescription("Sets whether the widget has a constant height");
      lProperty.Mergeable = true;
      RegisterFloatingProperty(lProperty);
      ChangeValue("ConstantHeight", LayoutConstraint.Anchor.ConstantHeight);
    }

    public void RemoveGridLayoutProperties()
    {
      UnregisterFloatingProperty("AttachedToLeft");
      UnregisterFloatingProperty("AttachedToRight");
      UnregisterFloatingProperty("AttachedToTop");
      UnregisterFloatingProperty("AttachedToBottom");
      UnregisterFloatingProperty("ConstantWidth");
      UnregisterFloatingProperty("ConstantHeight");
    }

    /// <summary>
    /// The tabulation layout uses only the four side attachments; ConstantWidth and ConstantHeight
    /// are not offered there.
    /// </summary>
    public void CreateTabLayoutProperties()
    {
      VSDProperty lProperty = new VSDProperty("AttachedToLeft", typeof(Boolean));
      lProperty.SetCategory("Layout");
      lProperty.SetDefaultValue("false");
      lProperty.SetDescription("Sets whether the widget is attached to the left side of the grid cell");
      lProperty.Mergeable = true;
      RegisterFloatingProperty(lProperty);

      ChangeValue("AttachedToLeft", LayoutConstraint.Anchor.AttachedToLeft);

      lProperty = new VSDProperty("AttachedToRight", typeof(Boolean));
      lProperty.SetCategory("Layout");
      lProperty.SetDefaultValue("false");
      lProperty.SetDescription("Sets whether the widget is attached to the right side of the grid cell");
      lProperty.Mergeable = true;
      RegisterFloatingProperty(lProperty);
      ChangeValue("AttachedToRight", LayoutConstraint.Anchor.AttachedToRight);

      lProperty = new VSDProperty("AttachedToTop", typeof(Boolean));
      lProperty.SetCategory("Layout");
      lProperty.SetDefaultValue("false");
      lProperty.SetDescription("Sets whether the widget is attached to the top side of the grid cell");
      lProperty.Mergeable = true;
      RegisterFloatingProperty(lProperty);
      ChangeValue("AttachedToTop", LayoutConstraint.Anchor.AttachedToTop);

      lProperty = new VSDProperty("AttachedToBottom", typeof(Boolean));
      lProperty.SetCategory("Layout");
      lProperty.SetDefaultValue("false");
      lProperty.SetDescription("Sets whether the widget is attached to the bottom side of the grid cell");
      lProperty.Mergeable = true;
      RegisterFloatingProperty(lProperty);
      ChangeValue("AttachedToBottom", LayoutConstraint.Anchor.AttachedToBottom);
    }

    public void RemoveTabLayoutProperties()
    {
      UnregisterFloatingProperty("AttachedToLeft");
      UnregisterFloatingProperty("AttachedToRight");
      UnregisterFloatingProperty("AttachedToTop");
      UnregisterFloatingProperty("AttachedToBottom");
    }

    /// <summary>
    /// Swaps horizontal and vertical attachments: left trades with top and right with bottom, so
    /// calling it twice restores the original anchor.
    /// </summary>
    protected void SwitchAttachments()
    {
      DLGAnchor lAnchor = LayoutConstraint.Anchor;
      bool bIsAttachedToLeft = lAnchor.AttachedToLeft;
      lAnchor.AttachedToLeft = lAnchor.AttachedToTop;
      lAnchor.AttachedToTop  = bIsAttachedToLeft;

      bool bIsAttachedToRight = lAnchor.AttachedToRight;
      lAnchor.AttachedToRight = lAnchor.AttachedToBottom;
      lAnchor.AttachedToBottom = bIsAttachedToRight;
    }



    #endregion

    #region Methods internal / Private

    internal bool IsRootWidget()
    {
      // This needs a design model; a widget built with a null dialog model, such as DLGVoidWidget,
      // would throw here.
      return this == _designModel.RootWidget;
    }

    #endregion

    #region Properties
    protected DLGDesignModel DesignModel
    {
      get { return _designModel; }
    }

    protected DLGDialogModel DialogModel
    {
      get { return _dialogModel; }
    }

    public override VSDDesignerController Controller
    {
      get { return _designModel.Controller; }
    }

    /// <summary>
    /// gives access to dialog callback controller
    /// </summary>
    public DLGCallbackController CallbackController
    {
      get { return _dialogModel.CallbackController; }
    }

    /// <summary>
    /// gives access to dialog ressource controller
    /// </summary>
    public DLGResourceController ResourceController
    {
      get { return _dialogModel.ResourceController; }
    }


    /// <summary>
    /// returns true if dialog is in read only mode (locked by the user)
    /// </summary>
    public bool ResourcesLocked
    {
      get { return _dialogModel.ResourceFilesController.ResourcesLocked; }
    }

    /// <summary>
    /// indicates if the widget is a container
    /// </summary>
    public Boolean IsContainer
    {
      get { return _isContainer; }
    }
    /// <summary>
    /// accesses content of a container widget
    /// return null otherwise
    /// </summary>
    public virtual List<DLGWidget> Children
    {
      get { return null; }
    }
    /// <summary>
    /// indicates if the widget is a layout container
    /// </summary>
    public Boolean IsLayoutContainer
    {
      get { return _isLayoutContainer; }
    }
    /// <summary>
    /// indicates if the widget is a menu container
    /// </summary>
    public Boolean IsMenuContainer
    {
      get { return _isMenuContainer; }
    }
    /// <summary>
    /// name of the widget
    /// </summary>
    public String Name
    {
      get { return (String)GetValue("Name"); }
      set
      {
        ChangeValue("Name", NameChanged(value));
      }
    }
    /// <summary>
    /// ID of the widget
    /// </summary>
    public String ID
    {
      get { return _id; }
      set { _id = value; }
    }
    /// <summary>
    /// provides the modal instance variable name to be used in ancestor container child initialization method
    /// </summary>
    public String InstanceName
    {
      get
      {
        // The root widget is named "this"; any other widget is named after its Name property with
        // an underscore in front.
        if (_parentContainer == null) return "this";
        else return "_" + (String)GetValue("Name");
      }
    }
    /// <summary>
    /// provides the modal instance variable name of the parent container
    /// </summary>
    public String ParentName
    {
      get
      {
        if (_parentContainer == null)
        {
          return "";
        }

        return _parentContainer.InstanceName;
      }
    }
    /// <summary>
    /// provides the model name of the dialog
    /// </summary>
    public String ClassName
    {
      get { return _designModel.ClassName; }
    }
    /// <summary>
    /// provides the class name of the resource class of the dislog
    /// </summary>
    public String HandleResources
    {
      get { return _designModel.HandleResources; }
    }
    /// <summary>
    /// provides the behavior id of the wigdget
    /// </summary>
    public DLGBehaviorType Behavior
    {
      get { return _behavior; }
    }

    /// <summary>
    /// provides the version of the wigdget
    /// </summary>
    public String Version
    {
      get { return _version; }
    }

    /// <summary>
    /// indicates is the widget should be enabled
    /// </summary>
    public Boolean Enabled
    {
      get
      {
        object lValue = GetValue("Enabled");
        // A widget with no Enabled value counts as enabled; the same holds for Visible below.
        if (lValue == null) return true;
        return (Boolean)lValue;
      }
    }
    /// <summary>
    /// indicates is the widget should be visible
    /// </summary>
    public Boolean Visible
    {
      get
      {
        object lValue = GetValue("Visible");
        if (lValue == null) return true;
        return (Boolean)lValue;
      }
    }

    /// <summary>
    /// title of the widget
    /// </summary>
    public String Title
    {
      get
      {
        object lValue = GetValue("Title");
        if (lValue == null) return "";
        return (String)lValue;
      }
      set
      {
        ChangeValue("Title", value);
        OnPropertyChanged("Title");
      }
    }
    /// <summary>
    /// icon of the widget
    /// </summary>
    public Image IconNormal
    {
      get
      {
        object lValue = GetValue("IconNormal");
        if (lValue == null) return null;

        String lValueStr = (String)lValue;

        // The stored value is a resource key, and the image is looked up through the design
        // model's resource handler.
        return _designModel.ResourceHandler.GetIcon(lValueStr);
      }
    }

    /// <summary>
    /// access to the layout data fo the widget
    /// </summary>
    public DLGGridLayoutData LayoutData
    {
      get { return _layoutData; }
    }

    /// <summary>
    /// Provides constraint to layout if widget is a children of orthogonal grid layout,
    /// returns null otherwise
    /// </summary>
    public DLGGridLayoutConstraint GridLayoutConstraint
    {
      get
      {
        // This is non-null only inside a layout container whose layout type is Grid; under a
        // tabulation layout it is null even though LayoutConstraint still exists.
        if (_parentContainer == null) return null;
        if (_parentContainer is DLGLayoutContainer == false) return null;

        DLGLayoutContainer lParent = (DLGLayoutContainer)_parentContainer;
        if (lParent.LayoutType == DlgLayoutType.Grid)
        {
          return _layoutData.LayoutConstraint;
        }

        return null;
      }
    }

    /// <summary>
    /// access to layout constraint
    /// </summary>
    public DLGGridLayoutConstraint LayoutConstraint
    {
      get { return _layoutData.LayoutConstraint; }
      set { _layoutData.LayoutConstraint = value; }
    }


    /// <summary>
    /// access to tabulation layout constraint
    /// </summary>
    public DLGTabulationConstraint TabulationLayoutPosition
    {
      get { return _tabLayoutConstraint; }
      set { _tabLayoutConstraint = value; }
    }

    /// <summary>
    /// MinSize: minimal size os the widget (useful for grid layout optimisation)
    /// </summary>
    public Size MinSize
    {
      get { return _minSize; }
      protected set { _minSize = value; }
    }

    /// <summary>
    /// indicates whether the widget should be attached to right, 
    /// this should be overriden in descendants concerned
    /// </summary>
    public virtual Boolean CreateAttachedToRight
    {
      get { return false; }
    }
    /// <summary>
    /// indicates whether the widget should be attached to bottom, 
    /// this should be overriden in descendants concerned
    /// </summary>
    public virtual Boolean CreateAttachedToBottom
    {
      get { return false; }
    }
    /// <summary>
    /// indicates whether the widget should be resizable horizontaly , 
    /// this should be overriden in descendants concerned
    /// </summary>
    public virtual Boolean CreateHorizontallyResizable
    {
      get { return false; }
    }
    /// <summary>
    /// indicates whether the widget should be resizable verticaly , 
    /// this should be overriden in descendants concerned
    /// </summary>
    public virtual Boolean CreateVerticallyResizable
    {
      get { return false; }
    }

    /// <summary>
    /// ParentContainer: access to the container the owns this child
    /// </summary>
    public DLGContainer ParentContainer
    {
      get { return _parentContainer; }
      set { _parentContainer = value; }
    }

    /// <summary>
    /// type of the widget
    /// </summary>
    public String WidgetType
    {
      get { return base.GetClassName(); }
    }

    /// <summary>
    /// class name of the widget's descriptor
    /// </summary>
    public String Type
    {
      get { return _type; }
    }

    /// <summary>
    /// Drawing Constraint : Grid Layout Constraint of the widget in editing mode
    /// </summary>
    public DLGGridLayoutConstraint DrawingConstraint
    {
      get { return _layoutData.DrawingConstraint; }
      set { _layoutData.DrawingConstraint = value; }
    }

    /// <summary>
    /// Current size
    /// </summary>
    public Size CurrentSize
    {
      get { return _layoutData.CurrentSize; }
      set { _layoutData.CurrentSize = value; }
    }

    /// <summary>
    /// Drawing size
    /// </summary>
    public Size DrawingSize
    {
      get { return _layoutData.DrawingSize; }
      set { _layoutData.DrawingSize = value; }
    }

    /// <summary>
    /// Current position
    /// </summary>
    public Rectangle CurrentPosition
    {
      get { return _layoutData.CurrentPosition; }
      set { _layoutData.CurrentPosition = value; }
    }

    /// <summary>
    /// Current relative position 
    /// </summary>
    public Rectangle RelativeCurrentPosition
    {
      get { return _layoutData.RelativeCurrentPosition; }
      set { _layoutData.RelativeCurrentPosition = value; }
    }

    /// <summary>
    /// Drawing relative position
    /// </summary>
    public Rectangle RelativeDrawingPosition
    {
      get { return _layoutData.RelativeDrawingPosition; }
      set { _layoutData.RelativeDrawingPosition = value; }
    }

    /// <summary>
    /// Drawing position
    /// </summary>
    public Rectangle DrawingPosition
    {
      get { return _layoutData.DrawingPosition; }
      set { _layoutData.DrawingPosition = value; }
    }

    /// <summary>
    /// Space needed to draw other widgets over it.
    /// </summary>
    public Rectangle FullDrawingPosition
    {
      get { return _layoutData.FullDrawingPosition; }
      set { _layoutData.FullDrawingPosition = value; }
    }

    /// <summary>
    /// Space needed to draw other widgets over it.
    /// </summary>
    public Rectangle FullPosition
    {
      get { return _layoutData.FullPosition; }
      set { _layoutData.FullPosition = value; }
    }

    /// <summary>
    /// resource handler of the design model
    /// </summary>
    public DLGDesignerResourceHandler ResourceHandler
    {
      get { return _designModel.ResourceHandler; }
    }

    #endregion

    #region Callbacks

    /// <summary>
    /// Callback of the Name property,
    /// lauches the command of name change
    /// </summary>
    /// <param name="iNewName"></param>
    /// <returns>the name the widget takes</returns>
    private String NameChanged(String iNewName)
    {
      // A widget without a name yet has one assigned by the design model, based on the requested
      // name and the widget type; the result is stored directly.
      String lOldName = Name;
      if (lOldName != null && lOldName != "")
      {
        // An existing name is changed through the design model, so the old and new names can be
        // tracked there.
        _designModel.ChangeWidgetName(this, lOldName, iNewName);
        lOldName = iNewName;
      }
      else
      {
        lOldName = _designModel.InitiateWidgetName(iNewName, _type);
        ChangeValue("Name", lOldName);
      }

      // The component site is kept in step with the name the model accepted.
      if (Site != null) Site.Name = lOldName;
      return lOldName;
    }
    #endregion
  }
  #endregion
  #region DLGComponent

  /// <summary>
  /// abstract class for all concrete components (non container) of the dialog
  /// </summary>
  public abstract class DLGComponent : DLGWidget
  {
    /// <summary>
    /// constructor for model class.
    /// </summary>
    /// <param name="iDialogModel"> model of the current dialog</param>
    /// <param name="iComponentModel">description object for the DSxDevIDD widget</param>
    protected DLGComponent(DLGDialogModel iDialogModel, VSDComponentDescriptor iComponentModel)
      : base(iDialogModel, iComponentModel)
    {
      _isContainer = false;
    }
  }
  #endregion

  #region DLGContainer
  /// <summary>
  /// abstract class for all concrete containers of the dialog
  /// </summary>
  public abstract class DLGContainer : DLGWidget
  {
    /// <summary>
    /// children widget list
    /// </summary>
    protected List<DLGWidget> _children;
    /// <summary>
    /// border size for container widget
    /// </summary>
    protected Rectangle _borderSize;
    /// <summary>
    /// _numRows : row num for the container
    /// </summary>
    protected int _numRows;
    /// <summary>
    /// _numCols : col num for the container
    /// </summary>
    protected int _numCols;
    /// <summary>
    /// _interRowSize
    /// </summary>
    protected int _interRowSize;
    /// <summary>
    /// _interColSize : col num for the container
    /// </summary>
    protected int _interColSize;
    /// <summary>
    /// _layoutManager layout manager handling container layout
    /// </summary>
    protected DLGGridLayoutManager _layoutManager;
    /// <summary>
    /// _tabLayoutManager layout manager handling tabulation layout
    /// </summary>
    protected DLGTabLayoutManager _tabLayoutManager;

    /// <summary>
    /// accesss to internal layout data
    /// </summary>
    public DLGGridLayoutManager LayoutManager
    {
      get { return _layoutManager; }
    }
    /// <summary>
    /// accesss to internal resizable layout data
    /// </summary>
    public DLGGridResizableModel GridResizableData
    {
      // While a tabulation manager exists, no grid resizable data is returned.
      get { if (_tabLayoutManager != null) return null; return _layoutManager.GridResizableModel; }
    }

    /// <summary>
    /// accesss to internal tabulation layout data
    /// </summary>
    public DLGTabLayoutManager TabulationLayoutData
    {
      get { return _tabLayoutManager; }
    }
    /// <summary>
    /// accesss to internal layout data
    /// </summary>
    [System.ComponentModel.Browsable(false)]
    public int NumRows
    {
      get { return _numRows; }
    }
    /// <summary>
    /// accesss to internal layout data
    /// </summary>
    [System.ComponentModel.Browsable(false)]
    public int NumCols
    {
      get { return _numCols; }
    }
    /// <summary>
    /// accesss to internal layout data
    /// </summary>
    [System.ComponentModel.Browsable(false)]
    public int InterRowSize
    {
      get { return _interRowSize; }
    }
    /// <summary>
    /// accesss to internal layout data
    /// </summary>
    [System.ComponentModel.Browsable(false)]
    public int InterColSize
    {
      get { return _interColSize; }
    }
    [System.ComponentModel.Browsable(false)]
    public override List<DLGWidget> Children
    {
      get { return _children; }
    }
    /// <summary>
    /// access to container children for display    
    /// </summary>
    [System.ComponentModel.Browsable(false)]
    public virtual List<DLGWidget> DisplayedChildren
    {
      get { return _children; }
    }
    /// <summary>
    /// access to container border size, a margin surrounding the container children
    /// </summary>
    [System.ComponentModel.Browsable(false)]
    public Rectangle BorderSize
    {
      get { return _borderSize; }
      set { _borderSize = value; }
    }
    public override bool CreateAttachedToRight
    {
      get { return true; }
    }
    public override bool CreateAttachedToBottom
    {
      get { return true; }
    }
    /// <summary>
    /// constructor for model class. Creates a non initialized model
    /// </summary>
    /// <param name="iDialogModel"> model of the current dialog</param>
    /// <param name="iComponentModel">description object for the widget</param>
    protected DLGContainer(DLGDialogModel iDialogModel, VSDComponentDescriptor iComponentModel)
      : base(iDialogModel, iComponentModel)
    {
      _children = new List<DLGWidget>();
      _isContainer = true;
      _interRowSize = 0;
      _interColSize = 0;

      _layoutManager = new DLGGridLayoutManager(this,DesignModel);
      LayoutManager.ContainerType = DLGGridContainerType.Simple;
    }
    /// <summary>
    /// removes child widget from container
    /// </summary>
    /// <param name="widget">child widget to be removed</param>
    public virtual void RemoveChild(DLGWidget widget)
    {
      // A widget that is not a child is ignored; otherwise it is detached from this container and
      // removed from the design model.
      if (_children.Contains(widget))
      {
        _children.Remove(widget);
        widget.ParentContainer = null;
        DesignModel.RemoveWidget(widget);
      }
    }

    /// <summary>
    /// <param name="iWidget">new child widget to check</param>
    /// <param name="oErrorMessage">error message to be potentially displayed</param>
    /// </summary>
    public virtual bool CanAddChild(DLGWidget iWidget, out string oErrorMessage)
    {
      oErrorMessage = "";
      return true;
    }
    /// <summary>
    /// add child widget into container
    /// </summary>
    /// <param name="iWidget">new child widget to add</param>
    public virtual void AddChild(DLGWidget iWidget)
    {
      // Adding the same widget twice does nothing.
      Boolean lIsInto = _children.Contains(iWidget);
      if (lIsInto == false)
      {
        iWidget.ParentContainer = this;
        _children.Add(iWidget);
        // Void widgets are added as children but are not registered with the design model.
        if (iWidget is DLGVoidWidget) return;
        DesignModel.AddWidget(iWidget);
      }
    }

    /// <summary>
    /// "auto" unchecks radio buttons when a radio button gets checked,
    /// and rechecks check checkbtn if required
    /// </summary>
    /// <param name="iCheckedRadioButton">radio button being checked</param>
    internal bool ToggleRadioChecked(DLGRadioButton iCheckedRadioButton)
    {
      // Only the first other checked radio button is looked at. If the button being checked is on,
      // that radio is unchecked and true is returned. If the button is being unchecked while
      // another is on, false is returned. With no other checked radio, true is returned.
      foreach (DLGWidget lWidget in _children)
      {
        if (lWidget.Behavior == DLGBehaviorType.RadioButton)
        {
          DLGRadioButton lRadio = (DLGRadioButton)lWidget;
          if (lRadio == iCheckedRadioButton) continue;

          if (lRadio.Checked)
          {
            if (iCheckedRadioButton.Checked)
            {
              lRadio.Checked = false;
              return true;
            }
            return false;
          }
        }
      }
      return true;
    }

    /// <summary>
    /// indicates that that the element is "expandable" in given direction(s) 
    /// for the layout of the parent 
    /// </summary>
    /// <param name="iHorizontallyResizable"></param>
    /// <param name="iVerticallyResizable"></param>
    public void ForceResizable(Boolean iHorizontallyResizable, Boolean iVerticallyResizable)
    {
      // A widget with no parent has no layout to pass the request to, so the request is dropped.
      if (_parentContainer == null) return;

      // A plain container has no grid of its own, so the request is handed up unchanged until a
      // layout container is reached.
      if (_parentContainer is DLGLayoutContainer == false)
      {
        _parentContainer.ForceResizable(iHorizontallyResizable, iVerticallyResizable);
        return;
      }

      DLGLayoutContainer lContainer = (DLGLayoutContainer)_parentContainer;
      DLGGridResizableModel lGrid = lContainer.GridModel;
      if (iHorizontallyResizable)
      {
        // Index of the last column the widget spans: a widget at Col 2 with Width 3 covers columns
        // 2, 3 and 4, so column 4 is marked resizable.
        int lLastCol = LayoutConstraint.Col + LayoutConstraint.Width - 1;
        lGrid.SetResizableCol(lLastCol, true);
      }

      if (iVerticallyResizable)
      {
        // Index of the last row the widget spans: Row 1 with Height 2 covers rows 1 and 2, so row
        // 2 is marked resizable.
        int lLastRow = LayoutConstraint.Row + LayoutConstraint.Height - 1;
        lGrid.SetResizableRow(lLastRow, true);
      }

      // After marking its own grid, the layout container passes the change on to its own parent so
      // that resizability spreads up to the root of the layout.
      lContainer.UpdateResizableState();
    }


  }
  #endregion

  #region DLGLayoutContainer
  /// <summary>
  /// abstract class for all concrete containers of the dialog
  /// </summary>
  public abstract class DLGLayoutContainer : DLGContainer
  {
    /// <summary>
    /// constructor for model class.
    /// </summary>
    /// <param name="iDialogModel"> model of the current dialog</param>
    /// <param name="iComponentModel">VSD component model</param>
    protected DLGLayoutContainer(DLGDialogModel iDialogModel, VSDComponentDescriptor iComponentModel)
      : base(iDialogModel, iComponentModel)
    {
      LayoutManager.ContainerType = DLGGridContainerType.GridLayout;
      _isLayoutContainer = true;

      // The children list is still empty during construction, so this call registers nothing;
      // children get their properties in AddChild.
      PrepareGridLayout();
    }

    /// <summary>
    /// When the property changes, sets the new value in this instance
    /// </summary>
    /// <param name="iPropertyName">Indicates which property was changed</param>
    protected override void OnPropertyInitialized(String iPropertyName)
    {
      // On initialization only the move to tabulation is handled, since a new container already
      // starts in grid mode.
      if (iPropertyName == "LayoutType")
      {
        DlgLayoutType lLayoutType = LayoutType;
        if (lLayoutType == DlgLayoutType.Tabulation)
        {
          ReleaseGridLayout();
          // Unlike PrepareTabulationLayout, this does not call FromGridLayout, so the tabulation
          // positions are not taken from grid positions when properties are first loaded.
          _tabLayoutManager = new DLGTabLayoutManager(this);

          foreach (DLGWidget lChild in _children)
          {
            lChild.CreateTabLayoutProperties();
          }

        }
      }

      base.OnPropertyInitialized(iPropertyName);
    }

    /// <summary>
    /// When the property changes, sets the new value in this instance
    /// </summary>
    /// <param name="iPropertyName">Indicates which property was changed</param>
    protected override void OnPropertyChanged(String iPropertyName)
    {
      if (iPropertyName == "LayoutType")
      {
        DlgLayoutType lLayoutType = LayoutType;
        if (lLayoutType == DlgLayoutType.Grid)
        {
          // The old layout's properties are removed before the new ones are registered, because
          // both layouts use the same AttachedTo* property names.
          ReleaseTabulationLayout();
          PrepareGridLayout();
        }
        else
        {
          ReleaseGridLayout();
          PrepareTabulationLayout();
        }
      }

      base.OnPropertyChanged(iPropertyName);
    }

    private void PrepareGridLayout()
    {
      foreach (DLGWidget lChild in _children)
      {
        lChild.CreateGridLayoutProperties();
      }
    }

    private void ReleaseGridLayout()
    {
      foreach (DLGWidget lChild in _children)
      {
        lChild.RemoveGridLayoutProperties();
      }
    }

    private void PrepareTabulationLayout()
    {
      _tabLayoutManager = new DLGTabLayoutManager(this);
      // Tabulation positions are built from the grid layout that is current when the layout type
      // is switched.
      _tabLayoutManager.FromGridLayout();
      foreach (DLGWidget lChild in _children)
      {
        lChild.CreateTabLayoutProperties();
      }
    }

    private void ReleaseTabulationLayout()
    {
      _tabLayoutManager = null;
      foreach (DLGWidget lChild in _children)
      {
        lChild.RemoveTabLayoutProperties();
      }
    }

    /// <summary>
    /// type of layout in the dialog
    /// </summary>
    [System.ComponentModel.Category("Layout")]
    public DlgLayoutType LayoutType
    {
      get
      {
        object lValue = GetValue("LayoutType");
        // A missing value, or any value whose text is not "Tabulation", means Grid.
        if (lValue == null) return DlgLayoutType.Grid;

        string lLayoutType = lValue.ToString();
        if (lLayoutType == "Tabulation") return DlgLayoutType.Tabulation;
        return DlgLayoutType.Grid;
      }
    }

    /// <summary>
    /// provides access to grid resizable data of the layout container
    /// </summary>
    public DLGGridResizableModel GridModel
    {
      get { return _layoutManager.GridResizableModel; }
    }

    /// <summary>
    /// adds the child to children as well as generates the layout properties asscoiated to its type
    /// </summary>
    /// <param name="widget">the child to be added</param>
    public override void AddChild(DLGWidget widget)
    {
      // Layout properties are registered before the child is attached, so they exist once the
      // design model sees the widget.
      if ((widget is DLGVoidWidget) == false)
      {
        if (LayoutType == DlgLayoutType.Grid)
        {
          widget.CreateGridLayoutProperties();
        }
        else
        {
          widget.CreateTabLayoutProperties();
        }
      }

      base.AddChild(widget);
    }

    /// <summary>
    /// called by a child widget that wants to be resizable. If any one has already asked the
    /// space to be resizable it is left unchanged
    /// </summary>
    public void UpdateResizableState()
    {
      // A layout container with no parent is the top of the chain, so nothing is passed on.
      if (_parentContainer == null) return;

      bool lHorizontallyResizable = GridModel.ResizableColumns.Count > 0;
      bool lVerticallyResizable = GridModel.ResizableRows.Count > 0;
      // With no resizable row or column in this grid, the parent grid is left as it is.
      if (!lHorizontallyResizable && !lVerticallyResizable)
      {
        // parent unchanged
        return;
      }

      if (_parentContainer is DLGLayoutContainer == false)
      {
        // current container is root of layout, it is resizable if there are any resizable rows or columns
        _parentContainer.ForceResizable(lHorizontallyResizable, lVerticallyResizable);
      }
      else
      {
        DLGLayoutContainer lParentContainer = (DLGLayoutContainer)_parentContainer;

        DLGGridResizableModel lGrid = lParentContainer.GridModel;
        if (lHorizontallyResizable)
        {
          // The columns this container covers in the parent grid run from Col to Col + Width - 1;
          // if any of them is already resizable, no column is added.
          int lLastCol = LayoutConstraint.Col + LayoutConstraint.Width - 1;
          Boolean lPresentlyResizable = false;
          for (int i = LayoutConstraint.Col; i <= lLastCol; i++)
          {
            if (lGrid.IsColResizable(i))
            {
              lPresentlyResizable = true;
              break;
            }
          }

          if (lPresentlyResizable == false)
          {
            // The first spanned column is marked, unlike ForceResizable, which marks the last one.
            lGrid.SetResizableCol(LayoutConstraint.Col, true);
          }
        }

        if (lVerticallyResizable)
        {
          // The same rule applies to rows: the parent grid gets one new resizable row only when
          // none of the rows this container covers is resizable yet.
          int lLastRow = LayoutConstraint.Row + LayoutConstraint.Height - 1;
          Boolean lPresentlyResizable = false;
          for (int i = LayoutConstraint.Row; i <= lLastRow; i++)
          {
            if (lGrid.IsRowResizable(i))
            {
              lPresentlyResizable = true;
              break;
            }
          }

          if (lPresentlyResizable == false)
          {
            lGrid.SetResizableRow(LayoutConstraint.Row, true);
          }
        }
        // This recursion climbs one layout level per call and stops at a parent that is not a
        // layout container, at a parent with nothing resizable, or when there is no parent.
        lParentContainer.UpdateResizableState();
      }
    }
  }
  #endregion

  #region DLGMenuContainer
  /// <summary>
  /// class for all menu containers of the dialog
  /// </summary>
  public class DLGMenuContainer : DLGContainer
  {

    /// <summary>
    /// protected
    /// </summary>
    protected DLGWidget _topChild;

    /// <summary>
    /// protected 
    /// </summary>
    protected Boolean _isDown;


    /// <summary>
    /// protected
    /// </summary>
    protected DLGDirectionHV _menuDirection;

    /// <summary>
    /// protected
    /// </summary>
    protected int _numItemsPerLine;

    /// <summary>
    /// Content Size: contents only the child and not this content size (that includes * the proper rendering margins)
    /// </summary>
    private Size _contentSize;

    /// <summary>
    /// ContentSize: access to contents size, without proper rendering
    /// </summary>
    public Size ContentSize
    {
      get { return _contentSize; }
      set { _contentSize = value; }
    }

    /// <summary>
    /// ContentPosition: calculated in accordance with the last visibles children that contains the proper height, with the proper borders
    /// </summary>
    public Rectangle ContentPosition
    {
      get
      {
        // Only the vertical position is moved by the border; the horizontal position comes
        // straight from the drawing position.
        Rectangle lPos = new Rectangle(DrawingPosition.Location, _contentSize);
        lPos.Y = lPos.Y + BorderSize.Y;

        return lPos;
      }
    }

    /// <summary>
    /// access to menu container direction
    /// </summary>
    public virtual DLGDirectionHV MenuDirection
    {
      get { return _menuDirection; }
    }

    /// <summary>
    /// access to down state of menu container
    /// </summary>
    public Boolean IsDown
    {
      get { return _isDown; }
      set { _isDown = value; }
    }

    /// <summary>
    /// NumItemsPerLine: access to number of items per line
    /// </summary>
    public virtual int NumItemsPerLine
    {
      get { return _numItemsPerLine; }
    }

    public override List<DLGWidget> DisplayedChildren
    {
      get
      {
        // A collapsed menu shows no children; a new empty list is returned, so changes to it do
        // not reach the container.
        if (_isDown)
        {
          return _children;
        }
        else
        {
          return new List<DLGWidget>();
        }
      }
    }

    public override bool CreateAttachedToRight
    {
      get { return false; }
    }

    public override bool CreateAttachedToBottom
    {
      get { return false; }
    }

    /// <summary>
    /// constructor for model class. Creates an uninitialized model
    /// </summary>
    /// <param name="iDialogModel"> model of the current dialog</param>
    /// <param name="iComponentModel">description object for the widget</param>
    protected DLGMenuContainer(DLGDialogModel iDialogModel, VSDComponentDescriptor iComponentModel)
      : base(iDialogModel, iComponentModel)
    {
      LayoutManager.ContainerType = DLGGridContainerType.Menu;
      _isMenuContainer = true;
      _topChild = null;

      _numItemsPerLine = 1;
      _isDown = false;
      _menuDirection = DLGDirectionHV.Vertical;
    }
  }

  internal class DLGVoidWidget : DLGWidget
  {
    public DLGVoidWidget()
      : base(null, new DLGComponentDescriptor("", null))
    {
      // The behavior is set after the base constructor, which has already read the descriptor's
      // behavior; this value is what is kept.
      _behavior = DLGBehaviorType.Void;
    }
  }
  #endregion
}
