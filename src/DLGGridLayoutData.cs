/*
 * Extends the base layout record for grid layouts with two constraint objects, one for layout and
 * one for drawing, both created empty in the constructor and replaceable through their properties.
 * Hit testing is wider than the base: a point is inside if it falls in the full position or, for
 * menu containers, in the menu's content area.
 */
using System.Drawing;

namespace com.quavanex.alsavel.codegen.Dialog.Model
{
  public class DLGGridLayoutData : DLGLayoutData
  {
    private DLGGridLayoutConstraint _layoutConstraint;
    private DLGGridLayoutConstraint _drawingConstraint;


    public DLGGridLayoutData(DLGWidget iWidget)
    : base(iWidget)
    {
      _layoutConstraint = new DLGGridLayoutConstraint();
      _drawingConstraint = new DLGGridLayoutConstraint();
    }

    public DLGGridLayoutConstraint LayoutConstraint
    {
      get { return _layoutConstraint; }
      set { _layoutConstraint = value; }
    }

    public DLGGridLayoutConstraint DrawingConstraint
    {
      get { return _drawingConstraint; }
      set { _drawingConstraint = value; }
    }

    public override bool Contains(Point iPos)
    {
      // Tests the full rectangle, not the drawing rectangle the base class uses.
      if (_fullPosition.Contains(iPos)) return true;
      if (_widget.IsMenuContainer)
      {
        DLGMenuContainer vMenu = (DLGMenuContainer)_widget;
        if (vMenu.ContentPosition.Contains(iPos)) return true;
      }
      return false;
    }
  }
}
