/*
 * Describes one callback as a name, a delegate type name, a category, a description and flags for
 * whether it is mergeable and visible.
 */
using System;
using com.quavanex.alsavel.codegen.Infra.Interfaces.ComponentModel;

namespace com.quavanex.alsavel.codegen.Dialog.Model.PropertiesEditor
{
  public class DLGCallbackDef
  {
    private string _name;
    private string _delegate;
    private string _category;
    private string _description;
    private bool _mergeable;
    private bool _visible;

    public string Name
    {
      get { return _name; }
      set { _name = value; }
    }
    public string Delegate
    {
      get { return _delegate; }
      set { _delegate = value; }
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

    /// <summary>
    /// Create an empty callback information
    /// </summary>
    public DLGCallbackDef()
    {
      // Defaults: empty name and description, delegate "CATCommandMethod", category "Callbacks",
      // and both flags true. Properties can overwrite each of these later.
      _name = "";
      _delegate = "CATCommandMethod";
      _mergeable = true;
      _category = "Callbacks";
      _description = "";
      _visible = true;
    }
  }
}
