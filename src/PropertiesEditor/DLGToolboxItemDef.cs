/*
 * Holds four strings used to show an item in a toolbox: icon name, display name, category and
 * description. There is no constructor, so all four are null until set.
 */
namespace com.quavanex.alsavel.codegen.Dialog.Model.PropertiesEditor
{
  /// <summary>
  /// Toolbox item information
  /// </summary>
  public class DLGToolboxItemDef
  {
    private string _iconName;
    private string _displayName;
    private string _category;
    private string _description;

    public string IconName
    {
      get { return _iconName; }
      set { _iconName = value; }
    }
    public string DisplayName
    {
      get { return _displayName; }
      set { _displayName = value; }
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
  }
}
