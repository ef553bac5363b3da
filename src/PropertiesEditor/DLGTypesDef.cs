/*
 * Holds the lists of enum and delegate definitions. Both lists are created once and have no
 * setters.
 */
using System.Collections.Generic;

namespace com.quavanex.alsavel.codegen.Dialog.Model.PropertiesEditor
{
  /// <summary>
  /// Exposed Enums and Delegates
  /// </summary>
  public class DLGTypesDef
  {
    private List<DLGEnumDef> _enums;
    private List<DLGDelegateDef> _delegates;

    public List<DLGEnumDef> EnumsList
    {
      get { return _enums; }
    }
    public List<DLGDelegateDef> DelegatesList
    {
      get { return _delegates; }
    }

    public DLGTypesDef()
    {
      _enums = new List<DLGEnumDef>();
      _delegates = new List<DLGDelegateDef>();
    }

    /// <summary>
    /// Empties the lists in place, so references already taken from EnumsList or DelegatesList stay
    /// valid and see the empty lists.
    /// </summary>
    internal void Clear()
    {
      _enums.Clear();
      _delegates.Clear();
    }
  }
}
