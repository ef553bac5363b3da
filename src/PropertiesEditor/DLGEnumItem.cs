/*
 * Pairs an item's Name with a FinalName. Both are null until set, since no constructor assigns
 * them.
 */
namespace com.quavanex.alsavel.codegen.Dialog.Model.PropertiesEditor
{
  /// <summary>
  /// Enumeration item class
  /// </summary>
  public class DLGEnumItem
  {
    private string _name;
    private string _finalName;
    

    public string Name
    {
      get { return _name; }
      set { _name = value; }
    }
    public string FinalName
    {
      get { return _finalName; }
      set { _finalName = value; }
    }
  }
}
