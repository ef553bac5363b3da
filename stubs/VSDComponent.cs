// Stand-in for the designer framework's component model (the maker's framework is not to be had):
// components with typed property values, their property and callback descriptors, the component
// catalogue with its enumerations, delegates and toolbox items.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;

namespace com.quavanex.alsavel.codegen.Infra.Interfaces.ComponentModel
{
  public delegate void VSDPropertyChangedHandler(string iPropertyName);

  public interface VSDICallbackController
  {
    /// <summary>The method names an event can be bound to.</summary>
    ICollection GetCompatibleMethods();
  }

  public class VSDDesignerController
  {
    private VSDICallbackController _callbackController;

    public VSDDesignerController(VSDICallbackController iCallbackController)
    {
      _callbackController = iCallbackController;
    }

    public VSDICallbackController CallbackController { get { return _callbackController; } }
  }

  /// <summary>
  /// A designed component: one value per property of its descriptor, plus floating properties
  /// that it registers itself.
  /// </summary>
  public class VSDComponent : IComponent
  {
    private VSDComponentDescriptor _descriptor;
    private Dictionary<string, object> _values = new Dictionary<string, object>();
    private List<VSDProperty> _floatingProperties = new List<VSDProperty>();

    public event VSDPropertyChangedHandler PropertyInitialized;
    public event EventHandler Disposed;

    public ISite Site { get; set; }

    public VSDComponent(VSDComponentDescriptor iDescriptor)
    {
      _descriptor = iDescriptor;
      foreach (VSDProperty lProperty in iDescriptor.Properties) _values[lProperty.Name] = lProperty.GetDefaultValue();
      foreach (VSDCallbackProperty lCallback in iDescriptor.Callbacks) _values[lCallback.Name] = "";
    }

    public virtual VSDDesignerController Controller { get { return null; } }

    public string GetClassName() { return _descriptor.ClassName; }

    public object GetValue(string iPropertyName)
    {
      object lValue;
      return _values.TryGetValue(iPropertyName, out lValue) ? lValue : null;
    }

    public void ChangeValue(string iPropertyName, object iValue)
    {
      _values[iPropertyName] = iValue;
    }

    public void InitializeValue(string iPropertyName, object iValue)
    {
      _values[iPropertyName] = iValue;
      if (PropertyInitialized != null) PropertyInitialized(iPropertyName);
    }

    /// <summary>
    /// What the property grid calls for a user edit; by default the value is stored.
    /// </summary>
    public virtual void UserChangedPropertyValue(string iPropertyName, object iValue)
    {
      ChangeValue(iPropertyName, iValue);
    }

    public virtual void UserChangedCallbackValue(string iCallbackName, object iValue)
    {
      ChangeValue(iCallbackName, iValue);
    }

    public PropertyDescriptorCollection GetProperties()
    {
      List<PropertyDescriptor> lProperties = new List<PropertyDescriptor>(_descriptor.Properties);
      lProperties.AddRange(_floatingProperties);
      return new PropertyDescriptorCollection(lProperties.ToArray());
    }

    public PropertyDescriptorCollection GetEventProperties()
    {
      return new PropertyDescriptorCollection(_descriptor.Callbacks.ToArray());
    }

    public VSDProperty FindProperty(string iName)
    {
      foreach (PropertyDescriptor lProperty in GetProperties()) if (lProperty.Name == iName) return (VSDProperty)lProperty;
      foreach (VSDCallbackProperty lCallback in _descriptor.Callbacks) if (lCallback.Name == iName) return lCallback;
      return null;
    }

    /// <summary>
    /// A floating property replaces one of the same name and starts from its default value.
    /// </summary>
    public void RegisterFloatingProperty(VSDProperty iProperty)
    {
      UnregisterFloatingProperty(iProperty.Name);
      iProperty.ComponentDescriptor = _descriptor;
      _floatingProperties.Add(iProperty);
      _values[iProperty.Name] = iProperty.GetDefaultValue();
    }

    public void UnregisterFloatingProperty(string iName)
    {
      _floatingProperties.RemoveAll(p => p.Name == iName);
    }

    public bool IsFloatingProperty(string iName)
    {
      return _floatingProperties.Exists(p => p.Name == iName);
    }

    public void Dispose()
    {
      if (Disposed != null) Disposed(this, EventArgs.Empty);
    }
  }

  /// <summary>
  /// A property of a component class. Its default is kept as text and converted to the property
  /// type; a user edit goes to the component's UserChangedPropertyValue.
  /// </summary>
  public class VSDProperty : PropertyDescriptor
  {
    private Type _type;
    private string _defaultValue;
    private string _category;
    private string _description;
    private string _displayName;
    private VSDEnum _enum;

    public VSDProperty(string iName, Type iType)
      : base(iName, null)
    {
      _type = iType;
    }

    internal VSDProperty(string iName, VSDEnum iEnum)
      : this(iName, typeof(VSDEnumItem))
    {
      _enum = iEnum;
    }

    public bool Mergeable { get; set; }
    public VSDComponentDescriptor ComponentDescriptor { get; internal set; }

    public void SetDefaultValue(string iValue) { _defaultValue = iValue; }
    public void SetCategory(string iCategory) { _category = iCategory; }
    public void SetDescription(string iDescription) { _description = iDescription; }
    public void SetDisplayName(string iDisplayName) { _displayName = iDisplayName; }

    public override string Category { get { return _category ?? base.Category; } }
    public override string Description { get { return _description ?? base.Description; } }
    public override string DisplayName { get { return _displayName ?? Name; } }

    public override Type ComponentType { get { return typeof(VSDComponent); } }
    public override Type PropertyType { get { return _type; } }
    public override bool IsReadOnly { get { return false; } }

    /// <summary>
    /// The property grid offers an enumeration's items.
    /// </summary>
    public override TypeConverter Converter
    {
      get { return _enum != null ? new VSDEnumConverter(_enum) : base.Converter; }
    }

    public override bool CanResetValue(object iComponent) { return false; }
    public override void ResetValue(object iComponent) { }

    public override object GetValue(object iComponent)
    {
      return ((VSDComponent)iComponent).GetValue(Name);
    }

    public override void SetValue(object iComponent, object iValue)
    {
      ((VSDComponent)iComponent).UserChangedPropertyValue(Name, iValue);
    }

    public override bool ShouldSerializeValue(object iComponent)
    {
      return GetValue(iComponent) != null;
    }

    /// <summary>
    /// The default text in the property type: null text gives the type's empty value, and null or
    /// empty text an enumeration's first item.
    /// </summary>
    internal object GetDefaultValue()
    {
      if (_type == typeof(string)) return _defaultValue;
      if (_type == typeof(VSDEnumItem))
      {
        if (!string.IsNullOrEmpty(_defaultValue)) return new VSDEnumItem(_defaultValue);
        return (_enum != null && _enum.Items.Length > 0) ? new VSDEnumItem(_enum.Items[0]) : null;
      }
      if (_defaultValue == null || _defaultValue == "") return _type.IsValueType ? Activator.CreateInstance(_type) : null;
      if (_type == typeof(bool)) return _defaultValue.Trim().ToLower() == "true";
      return Convert.ChangeType(_defaultValue, _type, CultureInfo.InvariantCulture);
    }
  }

  /// <summary>
  /// A callback of a component class: its value is the method name; a user edit goes to the
  /// component's UserChangedCallbackValue.
  /// </summary>
  public class VSDCallbackProperty : VSDProperty
  {
    private VSDDelegate _delegate;

    public VSDCallbackProperty(string iName, VSDDelegate iDelegate)
      : base(iName, typeof(string))
    {
      _delegate = iDelegate;
    }

    public VSDDelegate Delegate { get { return _delegate; } }

    public override TypeConverter Converter { get { return new VSDCallbackConverter(); } }

    public void ChangeValue(object iComponent, object iValue)
    {
      ((VSDComponent)iComponent).ChangeValue(Name, iValue);
    }

    public override void SetValue(object iComponent, object iValue)
    {
      ((VSDComponent)iComponent).UserChangedCallbackValue(Name, iValue);
    }
  }

  /// <summary>
  /// The property grid offers, for an event, the methods that the edited component's callback
  /// controller finds compatible; a new name can still be typed.
  /// </summary>
  public class VSDCallbackConverter : StringConverter
  {
    public override bool GetStandardValuesSupported(ITypeDescriptorContext iContext) { return true; }
    public override bool GetStandardValuesExclusive(ITypeDescriptorContext iContext) { return false; }

    public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext iContext)
    {
      VSDComponent lComponent = (VSDComponent)iContext.Instance;
      return new StandardValuesCollection(lComponent.Controller.CallbackController.GetCompatibleMethods());
    }
  }

  /// <summary>
  /// One class of components: its properties, callbacks and production code.
  /// </summary>
  public class VSDComponentDescriptor
  {
    private string _className;
    private List<VSDProperty> _properties = new List<VSDProperty>();
    private List<VSDCallbackProperty> _callbacks = new List<VSDCallbackProperty>();
    private VSDProductionCode _productionCode = new VSDProductionCode();

    public VSDComponentDescriptor(string iClassName, VSDIEngineServiceProvider iServiceProvider)
    {
      _className = iClassName;
      Version = "1.0";
    }

    public string ClassName { get { return _className; } }
    public string Version { get; set; }
    public VSDComponentController ComponentController { get; set; }
    public VSDProductionCode ProductionCode { get { return _productionCode; } }
    public bool Finished { get; private set; }
    internal List<VSDProperty> Properties { get { return _properties; } }
    internal List<VSDCallbackProperty> Callbacks { get { return _callbacks; } }

    public void RegisterProperty(VSDProperty iProperty)
    {
      iProperty.ComponentDescriptor = this;
      _properties.Add(iProperty);
    }

    public void RegisterCallback(VSDCallbackProperty iCallback)
    {
      iCallback.ComponentDescriptor = this;
      _callbacks.Add(iCallback);
    }

    public void Finish()
    {
      Finished = true;
    }
  }

  /// <summary>
  /// The code templates of a component class, one per language.
  /// </summary>
  public class VSDProductionCode
  {
    private Dictionary<string, string> _codes = new Dictionary<string, string>();

    public bool Completed { get; private set; }

    public void CreateCodeProcessor(string iLanguage, string iCode)
    {
      _codes[iLanguage] = iCode;
    }

    public string GetCode(string iLanguage)
    {
      string lCode;
      return _codes.TryGetValue(iLanguage, out lCode) ? lCode : null;
    }

    public void CompleteProductionCode()
    {
      Completed = true;
    }
  }

  /// <summary>
  /// The catalogue of component types: enumerations, delegates and toolbox items.
  /// </summary>
  public class VSDComponentController
  {
    private Dictionary<string, VSDEnum> _enums = new Dictionary<string, VSDEnum>();
    private Dictionary<string, VSDDelegate> _delegates = new Dictionary<string, VSDDelegate>();
    private Dictionary<string, VSDToolboxItem> _toolboxItems = new Dictionary<string, VSDToolboxItem>();

    public object SelectedComponent { get; set; }

    public Dictionary<string, VSDToolboxItem> ToolboxItems { get { return _toolboxItems; } }

    public VSDDelegate[] SupportedDelegates
    {
      get
      {
        if (_delegates.Count == 0) return null;
        return new List<VSDDelegate>(_delegates.Values).ToArray();
      }
    }

    /// <summary>
    /// string, bool, int, double or a registered enumeration; any other type throws.
    /// </summary>
    public VSDProperty CreateProperty(string iName, string iTypeName)
    {
      switch (iTypeName)
      {
        case "string": return new VSDProperty(iName, typeof(string));
        case "bool": return new VSDProperty(iName, typeof(bool));
        case "int": return new VSDProperty(iName, typeof(int));
        case "double": return new VSDProperty(iName, typeof(double));
      }
      VSDEnum lEnum;
      if (iTypeName != null && _enums.TryGetValue(iTypeName, out lEnum)) return new VSDProperty(iName, lEnum);
      throw new NotSupportedException("Unknown property type " + iTypeName);
    }

    public void RegisterEnum(string iName, VSDEnum iEnum) { _enums[iName] = iEnum; }
    public void RegisterDelegate(string iName, VSDDelegate iDelegate) { _delegates[iName] = iDelegate; }
    public void RegisterToolboxItem(string iName, VSDToolboxItem iItem) { _toolboxItems[iName] = iItem; }

    public VSDDelegate GetDelegate(string iName)
    {
      VSDDelegate lDelegate;
      return (iName != null && _delegates.TryGetValue(iName, out lDelegate)) ? lDelegate : null;
    }
  }

  public class VSDEnum
  {
    private string _name;
    private string[] _items;

    public VSDEnum(string iName, List<string> iItems)
    {
      _name = iName;
      _items = iItems.ToArray();
    }

    public string Name { get { return _name; } }
    public string[] Items { get { return _items; } }

    public virtual string GetFinalValue(string iValue) { return iValue; }
  }

  /// <summary>
  /// A value of an enumeration property; it has no public property, so a saved design writes it as
  /// one attribute.
  /// </summary>
  public class VSDEnumItem
  {
    private string _text;

    public VSDEnumItem(string iText) { _text = iText; }

    public override string ToString() { return _text; }
    public override bool Equals(object iOther) { return iOther is VSDEnumItem && ((VSDEnumItem)iOther)._text == _text; }
    public override int GetHashCode() { return _text == null ? 0 : _text.GetHashCode(); }
  }

  internal class VSDEnumConverter : TypeConverter
  {
    private VSDEnum _enum;

    public VSDEnumConverter(VSDEnum iEnum) { _enum = iEnum; }

    public override bool GetStandardValuesSupported(ITypeDescriptorContext iContext) { return true; }
    public override bool GetStandardValuesExclusive(ITypeDescriptorContext iContext) { return true; }
    public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext iContext)
    {
      return new StandardValuesCollection(Array.ConvertAll(_enum.Items, i => new VSDEnumItem(i)));
    }
  }

  public class VSDDelegate
  {
    private string _name;

    public VSDDelegate(string iName) { _name = iName; }

    public string Name { get { return _name; } }
    public string ReturnType { get; set; }
    public string Arguments { get; set; }
  }

  public class VSDDataObject : DataObject
  {
    public VSDDataObject(string iFormat, object iData) : base(iFormat, iData) { }

    public object Tag { get; set; }
  }

  public class VSDToolboxItem
  {
    private string _displayName;
    private string _category;

    public VSDToolboxItem(string iDisplayName, string iCategory)
    {
      _displayName = iDisplayName;
      _category = iCategory;
    }

    public string DisplayName { get { return _displayName; } }
    public string Category { get { return _category; } }
    public VSDDataObject Data { get; set; }
    public string Description { get; set; }
    public Bitmap Icon { get; private set; }

    /// <summary>
    /// The given colour becomes transparent in the icon.
    /// </summary>
    public void SetIconData(Bitmap iBitmap, Color iTransparentColor)
    {
      iBitmap.MakeTransparent(iTransparentColor);
      Icon = iBitmap;
    }
  }
}
