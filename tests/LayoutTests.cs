/*
 * Checks the grid layout of a dialog against one fixed arrangement built in the constructor. After
 * UpdateLayout, each widget's relative position follows from the column and row sizes, borders and
 * gaps, and its anchors decide where it sits within its cell. Other facts cover a drag preview
 * held in TempWidgetData, point hit tests, row and column edits through DLGGridLayoutManager,
 * resizable columns spreading to parent grids, and switching between grid and tabulation layouts.
 */
using System.Drawing;
using com.quavanex.alsavel.codegen.Dialog.Host;
using com.quavanex.alsavel.codegen.Dialog.Model;
using com.quavanex.alsavel.codegen.Infra.Interfaces.ComponentModel;
using Xunit;

namespace com.quavanex.alsavel.codegen.Dialog.Tests
{
  /// <summary>Job 3: lay out a design.</summary>
  public class LayoutTests
  {
    private DLGHost _host = TestSupport.LoadedHost();
    private DLGDialogModel _model;
    private DLGLayoutContainer _root;
    private DLGWidget _tabs, _slider, _wide;

    /// <summary>
    /// A dialog (borders 5, 30, 5, 50; gaps 5) holding a tab container (60x60) at 0,0, a slider
    /// (80x30) at 0,1 and a slider spanning both columns of row 1: sizes that fonts do not change.
    /// </summary>
    public LayoutTests()
    {
      _model = TestSupport.NewDialog(_host);
      _root = (DLGLayoutContainer)_model.DesignModel.RootWidget;
      // Place adds each widget to the root, then sets its row, column and the number of columns it
      // spans.
      _tabs = Place("CATDlgTabContainer", 0, 0, 1);
      _slider = Place("CATDlgSlider", 0, 1, 1);
      _wide = Place("CATDlgSlider", 1, 0, 2);
      // Positions are computed only by UpdateLayout, so facts that change constraints call it
      // again before reading positions.
      _root.LayoutManager.UpdateLayout();
    }

    private DLGWidget Place(string iType, int iRow, int iCol, int iWidth)
    {
      DLGWidget lWidget = TestSupport.Add(_model, _root, iType);
      lWidget.LayoutConstraint.Row = iRow;
      lWidget.LayoutConstraint.Col = iCol;
      lWidget.LayoutConstraint.Width = iWidth;
      return lWidget;
    }

    [Fact]
    public void UpdateLayoutSizesTheGridAndPlacesEachWidget()
    {
      // Columns 60 and 80, rows 60 and 30; boundaries shift by the border plus half a gap before
      // and the rest after: columns 5, 67, 152 and rows 30, 92, 127. The grid is 157x177; a dialog
      // is never narrower than its 310 minimum.
      Assert.Equal(new Size(310, 177), _root.CurrentSize);
      Assert.Equal(new Rectangle(5, 30, 60, 60), _tabs.RelativeCurrentPosition);
      // Attached left and right it fills its cell (85 less half gaps); attached to the top only, it
      // keeps its height.
      Assert.Equal(new Rectangle(69, 30, 81, 30), _slider.RelativeCurrentPosition);
      // The wide slider spans both columns, 60 + 5 + 80 = 145 wide, starting at x 5 and y 94, two
      // pixels inside row 1.
      Assert.Equal(new Rectangle(5, 94, 145, 30), _wide.RelativeCurrentPosition);
    }

    [Fact]
    public void AnchorsPlaceAWidgetInsideItsCell()
    {
      _slider.UpdateModelValue("AttachedToLeft", false);
      // With left and top detached and bottom attached, the slider keeps its 80x30 and sits in the
      // cell's lower right: x 70 = 150 - 80 and y 60 = 90 - 30.
      _slider.UpdateModelValue("AttachedToBottom", true);
      _slider.UpdateModelValue("AttachedToTop", false);
      _root.LayoutManager.UpdateLayout();
      Assert.Equal(new Rectangle(70, 60, 80, 30), _slider.RelativeCurrentPosition);

      _slider.UpdateModelValue("AttachedToLeft", true);
      // With both sides attached but ConstantWidth set, it keeps its 80 width and starts at the
      // cell's left edge, 69.
      _slider.UpdateModelValue("ConstantWidth", true);
      _root.LayoutManager.UpdateLayout();
      Assert.Equal(69, _slider.RelativeCurrentPosition.X);
      Assert.Equal(80, _slider.RelativeCurrentPosition.Width);
    }

    [Fact]
    public void ADragPreviewShiftsTheDrawingGridAndReportsOverlaps()
    {
      // UpdateLayout reads the drag preview from this shared edition data.
      DLGWidgetEditionData lDrag = _model.DesignModel.TempWidgetData;
      lDrag.Container = _root;
      lDrag.TempWidget = DLGWidgetFactory.CreateWidget("CATDlgSlider", _model, true);
      // Row 1, column 1 is covered by the slider spanning both columns, so a drop there overlaps.
      lDrag.Position = new DLGTempGridPosition(1, 1, false, false);
      _root.LayoutManager.UpdateLayout();
      Assert.True(lDrag.Overlap);

      // Dropped before row 1: the drawing grid makes room, the committed grid does not move.
      lDrag.Position = new DLGTempGridPosition(1, 1, true, false);
      _root.LayoutManager.UpdateLayout();
      Assert.False(lDrag.Overlap);
      Assert.Equal(2, _wide.DrawingConstraint.Row);
      Assert.Equal(1, _wide.LayoutConstraint.Row);
      // The preview takes the slider cell's x 69 and width 81, and y 94, where row 1 began.
      Assert.Equal(new Rectangle(69, 94, 81, 30), lDrag.TempWidget.RelativeDrawingPosition);
      Assert.Equal(177, _root.CurrentSize.Height);
      // The drawing grid grows by a 30 row plus a 5 gap: 177 + 35 = 212.
      Assert.Equal(212, _root.DrawingSize.Height);

      lDrag.Clear();
      _root.LayoutManager.UpdateLayout();
      Assert.Equal(_root.CurrentSize, _root.DrawingSize);
    }

    [Fact]
    public void HitTestsFindWidgetsContainersAndCells()
    {
      // The hit tests use absolute positions, so they are set from the relative ones with the root
      // at the origin.
      _root.CurrentPosition = new Rectangle(Point.Empty, _root.CurrentSize);
      _root.DrawingPosition = _root.CurrentPosition;
      foreach (DLGWidget lChild in _root.Children)
      {
        lChild.CurrentPosition = lChild.RelativeCurrentPosition;
        lChild.DrawingPosition = lChild.RelativeDrawingPosition;
      }

      // (100, 40) lies inside the slider's rectangle, 69 to 150 across and 30 to 60 down.
      Assert.Same(_slider, _root.LayoutManager.GetSelectedWidget(new Point(100, 40)));
      // (2, 2) is in the border, where only the root is hit.
      Assert.Same(_root, _root.LayoutManager.GetSelectedWidget(new Point(2, 2)));
      Assert.Same(_root, _root.LayoutManager.FindContainer(new Point(100, 40)));
      // (100, 110) falls between column boundaries 67 and 152 and row boundaries 92 and 127, so
      // cell 1,1.
      DLGTempGridPosition lCell = _root.LayoutManager.FindPositionOnContainer(new Point(100, 110));
      Assert.Equal(1, lCell.Row);
      Assert.Equal(1, lCell.Col);
    }

    [Fact]
    public void RowsAndColumnsAreInsertedDeletedSplitAndMerged()
    {
      DLGGridLayoutManager lGrid = _root.LayoutManager;
      // Inserting row 1 pushes the wide slider to row 2; row 0 cannot be deleted, while the new
      // empty row 1 can.
      lGrid.InsertRow(1);
      Assert.Equal(2, _wide.LayoutConstraint.Row);
      Assert.False(lGrid.CanDeleteRow(0));
      Assert.True(lGrid.CanDeleteRow(1));
      lGrid.DeleteRow(1);
      Assert.Equal(1, _wide.LayoutConstraint.Row);

      // Inserting column 1 moves the slider to column 2 and widens the spanning slider to three
      // columns.
      lGrid.InsertCol(1);
      Assert.Equal(2, _slider.LayoutConstraint.Col);
      Assert.Equal(3, _wide.LayoutConstraint.Width);
      Assert.False(lGrid.CanDeleteCol(1));
      // The new column 1 cannot be deleted, and the call leaves the slider in column 2.
      lGrid.DeleteCol(1);
      Assert.Equal(2, _slider.LayoutConstraint.Col);

      // Splitting column 0 widens each widget covering it by one and shifts later columns: tabs
      // span 2, the slider moves to 3 and the wide slider spans 4.
      lGrid.SplitCol(0);
      Assert.Equal(new[] { 2, 3, 4 }, new[] { _tabs.LayoutConstraint.Width, _slider.LayoutConstraint.Col, _wide.LayoutConstraint.Width });
      Assert.True(lGrid.CanMergeCols(1));
      // Merging column 1 back undoes the split.
      lGrid.MergeCols(1);
      Assert.Equal(new[] { 1, 2, 3 }, new[] { _tabs.LayoutConstraint.Width, _slider.LayoutConstraint.Col, _wide.LayoutConstraint.Width });
      Assert.False(lGrid.CanMergeRows(1));
    }

    [Fact]
    public void ResizableColumnsSpreadUpToTheParents()
    {
      // A frame is placed at row 2, column 1 of the root, with an inner frame in column 1 of that
      // frame.
      DLGLayoutContainer lFrame = (DLGLayoutContainer)Place("CATDlgFrame", 2, 1, 1);
      DLGContainer lInner = (DLGContainer)TestSupport.Add(_model, lFrame, "CATDlgFrame");
      lInner.LayoutConstraint.Col = 1;

      // Making the inner frame resizable one way marks its column in the frame and the frame's
      // column in the root; no row becomes resizable.
      lInner.ForceResizable(true, false);

      Assert.Equal(new[] { 1 }, lFrame.GridModel.ResizableColumns.ToArray());
      Assert.Equal(new[] { 1 }, _root.GridModel.ResizableColumns.ToArray());
      Assert.Empty(_root.GridModel.ResizableRows);
    }

    [Fact]
    public void ALayoutContainerSwitchesToTabulationAndBack()
    {
      // Tabulation gives the root tabulation data, removes the children's grid constraints and
      // makes anchor properties floating, though not ConstantWidth.
      _root.UpdateModelValue("LayoutType", new VSDEnumItem("Tabulation"));

      Assert.Equal(DlgLayoutType.Tabulation, _root.LayoutType);
      Assert.NotNull(_root.TabulationLayoutData);
      Assert.Null(_slider.GridLayoutConstraint);
      Assert.True(_slider.IsFloatingProperty("AttachedToLeft"));
      Assert.False(_slider.IsFloatingProperty("ConstantWidth"));
      // FromTabulationLayout rebuilds grid constraints from the tab lines; the tabs and the slider
      // end on one row, with the slider to the right.
      _root.LayoutManager.FromTabulationLayout();
      _root.LayoutManager.UpdateLayout();
      Assert.Equal(_tabs.LayoutConstraint.Row, _slider.LayoutConstraint.Row);
      Assert.True(_slider.LayoutConstraint.Col > _tabs.LayoutConstraint.Col);

      // Returning to grid drops the tabulation data and restores the grid constraints.
      _root.UpdateModelValue("LayoutType", new VSDEnumItem("Grid"));
      Assert.Null(_root.TabulationLayoutData);
      Assert.NotNull(_slider.GridLayoutConstraint);
      Assert.True(_slider.IsFloatingProperty("ConstantWidth"));
    }
  }
}
