/*
 * Orders widgets by the Row of their grid layout constraint, then by Col, and returns 0 only when
 * both are equal.
 */
using System.Collections.Generic;

namespace com.quavanex.alsavel.codegen.Dialog.Model
{
  /// <summary>
  /// Orders widgets by their grid row, then by their grid column
  /// </summary>
  internal class DLGWidgetComparer : IComparer<DLGWidget>
  {
    /// <summary>
    /// For example, a widget at row 1, col 5 sorts before one at row 2, col 0.
    /// </summary>
    public int Compare(DLGWidget iWidget1, DLGWidget iWidget2)
    {
      DLGGridLayoutConstraint constraint1 = iWidget1.LayoutConstraint;
      DLGGridLayoutConstraint constraint2 = iWidget2.LayoutConstraint;
      if (constraint1.Row < constraint2.Row)
        return -1;
      if (constraint1.Row > constraint2.Row)
        return 1;
      if (constraint1.Col < constraint2.Col)
        return -1;
      if (constraint1.Col > constraint2.Col)
        return 1;
      return 0;
    }
  }
}
