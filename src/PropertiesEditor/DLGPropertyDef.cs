/*
 * Describes one editable property as a name, a type, a default value, a category, a description
 * and mergeable and visible flags.
 */
using System;

namespace com.quavanex.alsavel.codegen.Dialog.Model.PropertiesEditor
{
  /// <summary>
  /// Property class
  /// </summary>
  public class DLGPropertyDef
  {
    private string _name;
    private string _type;
    private string _defaultValue;
    private string _category;
    private string _description;
    private bool _mergeable;
    private bool _visible;

    public string Name
    {
      get { return _name; }
      set { _name = value; }
    }
    public string Type
    {
      get { return _type; }
      set { _type = value; }
    }
    public string DefaultValue
    {
      get { return _defaultValue; }
      set { _defaultValue = value; }
    }
    public string Category
    {
      get { return _category; }
      set { _category = value; }
    }
    public string Description
    {
      get { return _description; }
      set { _description = value; }
    }
    public bool Mergeable
    {
      get { return _mergeable; }
      set { _mergeable = value; }
    }
    public bool Visible
    {
      get { return _visible; }
      set { _visible = value; }
    }

    public DLGPropertyDef()
    {
      // Defaults: type "string", empty default value and description, category "General", and both
      // flags true. Name stays null until set.
      _type = "string";
      _defaultValue = "";
      _category = "General";
      _description = "";
      _mergeable = true;
      _visible = true;
    }
  }
}
