/*
 * Describes an enumeration as a name, a block of includes code and a list of items.
 */
using System.Collections.Generic;

namespace com.quavanex.alsavel.codegen.Dialog.Model.PropertiesEditor
{
  /// <summary>
  /// Enumeration class
  /// </summary>
  public class DLGEnumDef
  {
    private string _name;
    private DLGCode _includesCode;
    private List<DLGEnumItem> _items;

    public string Name
    {
      get { return _name; }
      set { _name = value; }
    }
    public DLGCode IncludesCode
    {
      get { return _includesCode; }
    }
    public List<DLGEnumItem> Items
    {
      get { return _items; }
    }

    /// <summary>
    /// The list and the code block are created here and have no setters, so callers change them in
    /// place.
    /// </summary>
    public DLGEnumDef()
    {
      _items = new List<DLGEnumItem>();
      _includesCode = new DLGCode();
    }
  }
}
