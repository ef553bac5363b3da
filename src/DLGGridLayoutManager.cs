/*
 * Lays out a dialog container's children on a grid of rows and columns, sizes that grid from the
 * widgets, places each widget in its cells and edits the grid's structure. UpdateLayout runs one
 * pass. It derives drawing constraints that make room for a widget being dragged, sizes two fresh
 * grids (the current layout, and a drawing grid that includes the drag preview) and positions
 * every displayed child. It then tests the preview for overlap and pushes the result back to the
 * tabulation layout. Insert, delete, split and merge rewrite the Row/Col/Width/Height constraints
 * of every child and keep the resizable-row/column model in step. Pixel-to-cell lookups read the
 * current grid, so they reflect the last UpdateLayout.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using System.Windows.Forms;

namespace com.quavanex.alsavel.codegen.Dialog.Model
{
    /// <summary>
    /// Works on _container from the base class: layout passes read only DisplayedChildren, while
    /// structure edits (insert, delete, split, merge) rewrite the constraints of all Children.
    /// </summary>
    public class DLGGridLayoutManager : DLGLayoutManager
    {
        #region Constructeur (19)

        /// <summary>
        /// The resizable model created here lasts as long as the manager, while both grid data
        /// objects are rebuilt on every UpdateLayout.
        /// </summary>
        public DLGGridLayoutManager(DLGContainer ioContainer, DLGDesignModel iDesignModel)
            : base(ioContainer) {
            _designModel = iDesignModel;
            _gridModel = new DLGGridResizableModel();
            _currentGridData = new DLGGridData();
            _drawingGridData = new DLGGridData();
        }

        #endregion

        #region Propriétés (7)

        /// <summary>
        /// Selects how ComputeGrid sizes the grid: Simple takes the container's NumRows/NumCols,
        /// Menu fixes one dimension to NumItemsPerLine, and any other value uses the extent of the
        /// children's constraints.
        /// </summary>
        public DLGGridContainerType ContainerType {
            get { return _containerType; }
            set { _containerType = value; }
        }

        /// <summary>
        /// Row boundaries in pixels of the drawing grid built by the last UpdateLayout;
        /// DrawingColsPositions does the same for columns.
        /// </summary>
        public override int[] DrawingRowsPositions {
            get { return _drawingGridData.RowsPosition; }
        }

        public override int[] DrawingColsPositions {
            get { return _drawingGridData.ColsPosition; }
        }

        public override DLGGridResizableModel GridResizableModel {
            get { return _gridModel; }
        }

        /// <summary>
        /// Returns the instance in place at call time; UpdateLayout replaces it with a new object,
        /// so a reference kept across a layout pass still points at the old grid.
        /// </summary>
        public DLGGridData CurrentGridData {
            get { return _currentGridData; }
        }

        public DLGGridData DrawingGridData {
            get { return _drawingGridData; }
        }
        #endregion

        #region Méthodes (38)

        #region Méthodes Publiques (28)

        /// <summary>
        /// Converts tabulation constraints into grid constraints by mapping tabulation line t to
        /// grid boundary 2t, so each gap between two tabulation lines becomes two grid rows (or
        /// columns). Empty rows and columns are then removed and neighbours are merged where no
        /// widget is split.
        /// </summary>
        public void FromTabulationLayout() {
            DLGTabLayoutManager tabLayoutManager = _container.TabulationLayoutData;
            // With 3 horizontal tabulation lines the grid starts with 2 * (3 - 1) = 4 rows,
            // indexes 0 to 3.
            int nbHorizontalLines = 2 * (tabLayoutManager.NumHorizontalLines - 1);
            int nbVerticalLines = 2 * (tabLayoutManager.NumVerticalLines - 1);
            List<DLGWidget> widgets = _container.Children;
            foreach (DLGWidget widget in widgets) {
                DLGTabulationConstraint tabulationConstraint = widget.TabulationLayoutPosition;
                DLGGridLayoutConstraint gridConstraint = new DLGGridLayoutConstraint();
                // All four anchors are cleared first; only the sides that have a tabulation
                // attachment are set back to true below.
                gridConstraint.Anchor.AttachedToTop = false;
                gridConstraint.Anchor.AttachedToBottom = false;
                gridConstraint.Anchor.AttachedToLeft = false;
                gridConstraint.Anchor.AttachedToRight = false;

                if (tabulationConstraint.HasHorizontalCenterAttachment) {
                    DLGTabulationAttachment attachment = tabulationConstraint.HorizontalCenterAttachment;
                    gridConstraint.Row = 2 * attachment.TabulationLine - 1;
                    gridConstraint.Height = 2;
                } else {
                    if (tabulationConstraint.HasTopAttachment) {
                        gridConstraint.Anchor.AttachedToTop = true;
                        DLGTabulationAttachment attachment = tabulationConstraint.TopAttachment;
                        // A top attachment on line t starts the widget at the row just after
                        // boundary 2t.
                        gridConstraint.Row = 2 * attachment.TabulationLine;
                        if (tabulationConstraint.HasBottomAttachment) {
                            // Deux côtés attachés
                            gridConstraint.Anchor.AttachedToBottom = true;
                            DLGTabulationAttachment symAttachment = tabulationConstraint.BottomAttachment;
                            gridConstraint.Height = 2 * symAttachment.TabulationLine - gridConstraint.Row;
                        } else {
                            gridConstraint.Height = 1;
                        }
                    } else {
                        gridConstraint.Anchor.AttachedToBottom = true;
                        DLGTabulationAttachment attachment = tabulationConstraint.BottomAttachment;
                        gridConstraint.Row = 2 * attachment.TabulationLine - 1;
                        gridConstraint.Height = 1;
                    }
                }
                // Columns follow the same mapping as rows: vertical centre, then left, then right
                // attachment.
                if (tabulationConstraint.HasVerticalCenterAttachment) {
                    DLGTabulationAttachment attachment = tabulationConstraint.VerticalCenterAttachment;
                    gridConstraint.Col = 2 * attachment.TabulationLine - 1;
                    gridConstraint.Width = 2;
                } else {
                    if (tabulationConstraint.HasLeftAttachment) {
                        gridConstraint.Anchor.AttachedToLeft = true;
                        DLGTabulationAttachment attachment = tabulationConstraint.LeftAttachment;
                        gridConstraint.Col = 2 * attachment.TabulationLine;
                        if (tabulationConstraint.HasRightAttachment) {
                            // Deux côtés attachés
                            gridConstraint.Anchor.AttachedToRight = true;
                            DLGTabulationAttachment symAttachment = tabulationConstraint.RightAttachment;
                            gridConstraint.Width = 2 * symAttachment.TabulationLine - gridConstraint.Col;
                        } else {
                            gridConstraint.Width = 1;
                        }
                    } else {
                        gridConstraint.Anchor.AttachedToRight = true;
                        DLGTabulationAttachment attachment = tabulationConstraint.RightAttachment;
                        gridConstraint.Col = 2 * attachment.TabulationLine - 1;
                        gridConstraint.Width = 1;
                    }
                }

                widget.LayoutConstraint = gridConstraint;
            }
            // Tabulation row i lies between lines i and i + 1, that is between boundaries 2i and
            // 2i + 2, so both grid rows 2i and 2i + 1 inherit its resizable flag.
            DLGGridResizableModel tabResizableModel = tabLayoutManager.GridResizableModel;
            for (int i = 0; i < tabResizableModel.NumRows; i++) {
                if (tabResizableModel.IsRowResizable(i)) {
                    _gridModel.SetResizableRow(2 * i, true);
                    _gridModel.SetResizableRow(2 * i + 1, true);
                }
            }
            for (int i = 0; i < tabResizableModel.NumCols; i++) {
                if (tabResizableModel.IsColResizable(i)) {
                    _gridModel.SetResizableCol(2 * i, true);
                    _gridModel.SetResizableCol(2 * i + 1, true);
                }
            }
            // Every row no child covers is deleted, from the highest index down, so the index
            // shift a deletion causes never touches indexes still to be visited.
            for (int i = nbHorizontalLines - 1; i >= 0; i--)
                DeleteRow(i);
            for (int i = nbVerticalLines - 1; i >= 0; i--)
                DeleteCol(i);
            // Each call tries to fold row i into row i - 1, so the loop stops at 1;
            // CanWeakMergeRows refuses any fold that would cut a widget or bring widgets from both
            // sides into one row.
            for (int i = nbHorizontalLines - 1; i >= 1; i--)
                WeakMergeRows(i);
            for (int i = nbVerticalLines - 1; i >= 1; i--)
                WeakMergeCols(i);
        }

        /// <summary>
        /// Order matters: drawing constraints must exist before ComputeGrid reads them, sizes
        /// before positions, and the overlap test reads the drawing grid dimensions set by
        /// ComputeGrid.
        /// </summary>
        public override void UpdateLayout() {
            _designerData = _designModel.TempWidgetData;
            if (_designerData != null) {
                // Drag data belonging to another container is ignored, so this container lays out
                // as if nothing were being dragged.
                if (_designerData.Container != _container)
                    _designerData = null;
            }
            // New grid objects start each pass, so sizes from an earlier pass never keep rows
            // larger than the widgets now need.
            _currentGridData = new DLGGridData();
            _drawingGridData = new DLGGridData();
            CalculateDrawingGridConstraints();
            ComputeGrid();
            UpdateWidgetsPosition();
            if (_designerData != null) {
                // The overlap flag is written back to the drag data, where the design model can
                // read it.
                _designerData.Overlap = CheckOverlap();
            }
            // Keeps the tabulation view in step after each grid pass when the container has one.
            if (_container.TabulationLayoutData != null) _container.TabulationLayoutData.FromGridLayout();
        }

        /// <summary>
        /// Works out the row and column counts of both grids, gives each cell the size its widgets
        /// need, and then converts the sizes into pixel positions with borders and gaps. Finally it
        /// sets the container's own sizes.
        /// </summary>
        private void ComputeGrid() {
            DLGGridLayoutConstraint constraint;
            int end_row, end_col;
            // Counts come from the furthest end of any constraint: a widget at Row 1 with Height 2
            // ends at 3, so Rows becomes at least 3.
            if (_containerType != DLGGridContainerType.Simple) {
                foreach (DLGWidget widget in _container.DisplayedChildren) {
                    constraint = widget.LayoutConstraint;
                    end_row = constraint.Row + constraint.Height;
                    end_col = constraint.Col + constraint.Width;
                    if (end_row > _currentGridData.Rows) _currentGridData.Rows = end_row;
                    if (end_col > _currentGridData.Cols) _currentGridData.Cols = end_col;
                    constraint = widget.DrawingConstraint;
                    end_row = constraint.Row + constraint.Height;
                    end_col = constraint.Col + constraint.Width;
                    if (end_row > _drawingGridData.Rows) _drawingGridData.Rows = end_row;
                    if (end_col > _drawingGridData.Cols) _drawingGridData.Cols = end_col;
                }
                // The dragged widget only enlarges the drawing grid; the current grid reflects the
                // real children alone.
                if (_designerData != null) {
                    constraint = _designerData.TempWidget.LayoutConstraint;
                    end_row = constraint.Row + constraint.Height;
                    end_col = constraint.Col + constraint.Width;
                    if (end_row > _drawingGridData.Rows) _drawingGridData.Rows = end_row;
                    if (end_col > _drawingGridData.Cols) _drawingGridData.Cols = end_col;
                }
                // A vertical menu fixes the number of columns to NumItemsPerLine and a horizontal
                // one fixes the rows, overriding the extent computed above.
                if (_containerType == DLGGridContainerType.Menu) {
                    DLGMenuContainer menuContainer = (DLGMenuContainer)_container;
                    if (menuContainer.MenuDirection == DLGDirectionHV.Vertical) {
                        _currentGridData.Cols = menuContainer.NumItemsPerLine;
                        _drawingGridData.Cols = menuContainer.NumItemsPerLine;
                    } else {
                        _currentGridData.Rows = menuContainer.NumItemsPerLine;
                        _drawingGridData.Rows = menuContainer.NumItemsPerLine;
                    }
                }
            } else {
                // Simple containers take their dimensions from the container, not from the
                // children.
                _currentGridData.Rows = _container.NumRows;
                _currentGridData.Cols = _container.NumCols;
                _drawingGridData.Rows = _container.NumRows;
                _drawingGridData.Cols = _container.NumCols;
            }
            // InitGridSize runs only once Rows and Cols are final, and before any row or column
            // size is set below.
            _currentGridData.InitGridSize();
            _drawingGridData.InitGridSize();
            // Each widget pushes its size into the cells it spans; the current grid uses
            // CurrentSize with LayoutConstraint, and the drawing grid uses DrawingSize with
            // DrawingConstraint.
            foreach (DLGWidget widget in _container.DisplayedChildren) {
                SetWidgetConstraint(widget.CurrentSize, widget.LayoutConstraint, _currentGridData);
                SetWidgetConstraint(widget.DrawingSize, widget.DrawingConstraint, _drawingGridData);
            }
            if (_designerData != null) {
                Size newSize = _designerData.TempWidget.DrawingSize;
                constraint = _designerData.TempWidget.LayoutConstraint;
                SetWidgetConstraint(newSize, constraint, _drawingGridData);
            }
            _currentGridData.ComputeSizes();
            _drawingGridData.ComputeSizes();
            
            // Both grids get the same border and inter-row/inter-column gaps from the container
            // before their Size is read below.
            _currentGridData.DecalSizes(_container.BorderSize, _container.InterRowSize, _container.InterColSize);
            _drawingGridData.DecalSizes(_container.BorderSize, _container.InterRowSize, _container.InterColSize);
            // Non-menu containers take the grid size as their own size and full rectangle,
            // anchored at the origin.
            if (_containerType != DLGGridContainerType.Menu) {
                _container.CurrentSize = _currentGridData.Size;
                _container.DrawingSize = _drawingGridData.Size;
                _container.FullDrawingPosition = new Rectangle(new Point(0, 0), _drawingGridData.Size);
                _container.FullPosition = new Rectangle(new Point(0, 0), _currentGridData.Size);
            } else {
                // A menu keeps its MinSize as its size and reports the laid-out grid through
                // ContentSize instead.
                DLGMenuContainer menuContainer = (DLGMenuContainer)_container;
                _container.CurrentSize = _container.MinSize;
                _container.DrawingSize = _container.MinSize;
                menuContainer.ContentSize = _drawingGridData.Size;
            }
        }

        /// <summary>
        /// Turns a point into a grid position for a drop; separator detection (the before flags) is
        /// only offered on the axes where the container type allows new rows or columns to be
        /// opened.
        /// </summary>
        public DLGTempGridPosition FindPositionOnContainer(Point iPos) {
            // The lookups below work in coordinates relative to the container's CurrentPosition.
            Point relPos = new Point(iPos.X - _container.CurrentPosition.X, iPos.Y - _container.CurrentPosition.Y);
            int row, col;
            bool beforeRow = false;
            bool beforeCol = false;
            // A layout container detects separators on both axes. A vertical menu detects them
            // only between rows and a horizontal one only between columns. Any other container
            // returns plain cells with both flags false.
            if (_container.IsLayoutContainer) {
                // La grille est assez grande pour pouvoir "sortir" les éléments
                row = GetRowWithInterRow(relPos.Y, out beforeRow);
                col = GetColWithInterCol(relPos.X, out beforeCol);
            } else if (_container.IsMenuContainer) {
                DLGMenuContainer menuContainer = (DLGMenuContainer)_container;
                if (menuContainer.MenuDirection == DLGDirectionHV.Vertical) {
                    row = GetRowWithInterRow(relPos.Y, out beforeRow);
                    col = GetCol(relPos.X);
                } else {
                    row = GetRow(relPos.Y);
                    col = GetColWithInterCol(relPos.X, out beforeCol);
                }
            } else {
                row = GetRow(relPos.Y);
                col = GetCol(relPos.X);
            }
            DLGTempGridPosition result = new DLGTempGridPosition(row, col, beforeRow, beforeCol);
            return result;
        }

        /// <summary>
        /// Shares a widget's size evenly among the rows and columns it spans, and each spanned row
        /// or column grows to at least that share. A height of 50 over 2 rows needs 25 per row; 51
        /// also gives 25 because the division truncates.
        /// </summary>
        private void SetWidgetConstraint(Size iSize, DLGGridLayoutConstraint iConstraint, DLGGridData iGridData) {
            // Size is a struct passed by value, so dividing it here leaves the caller's size
            // unchanged.
            iSize.Width /= iConstraint.Width;
            iSize.Height /= iConstraint.Height;
            int end_row = iConstraint.Row + iConstraint.Height;
            int end_col = iConstraint.Col + iConstraint.Width;
            for (int i = iConstraint.Row; i < end_row; i++)
                if (iGridData.GetRowSize(i) < iSize.Height) iGridData.SetRowSize(i, iSize.Height);
            for (int i = iConstraint.Col; i < end_col; i++)
                if (iGridData.GetColSize(i) < iSize.Width) iGridData.SetColSize(i, iSize.Width);
        }

        /// <summary>
        /// Calcule les numéros des lignes et colonnes au moment du dessin d'un objet
        /// Prend en compte les déplacements d'objets
        /// </summary>
        private void CalculateDrawingGridConstraints() {
            // A before flag means a new row or column is opened at the matching Decal index; the
            // second pair serves the far edge when the drag covers a range.
            bool beforeRow = false, beforeCol = false;
            int rowDecal = 0, colDecal = 0;
            bool beforeRow2 = false, beforeCol2 = false;
            int rowDecal2 = 0, colDecal2 = 0;
            DLGGridLayoutConstraint tempWidgetConstraint;
            if (_designerData != null) {
                tempWidgetConstraint = new DLGGridLayoutConstraint();
                DLGTempGridPosition pos = _designerData.Position;
                DLGTempGridPosition pos2 = _designerData.Position2;

                // With a single position, a drop on a separator inserts one row or column at that
                // index, and a drop inside a cell inserts nothing.
                if (pos2 == null) {
                    // Version 'KISS' : aucun cas spécifique n'est géré
                    beforeRow = pos.BeforeRow;
                    rowDecal = pos.Row;
                    beforeCol = pos.BeforeCol;
                    colDecal = pos.Col;
                } else {
                    // "==>" précède "rowDecal", et "<==" suit "rowDecal"
                    if (pos.Row < pos2.Row || (pos.Row == pos2.Row && pos.BeforeRow)) {
                        beforeRow = pos.BeforeRow;
                        rowDecal = pos.Row;
                        // The earlier of the two positions goes to rowDecal. A second insertion
                        // happens only when the later position is a separator on a different row,
                        // so two positions on the same separator open just one row.
                        beforeRow2 = pos2.BeforeRow && !(pos2.Row == pos.Row);
                        rowDecal2 = pos2.Row;
                    } else {
                        beforeRow = pos2.BeforeRow;
                        rowDecal = pos2.Row;
                        beforeRow2 = pos.BeforeRow && !(pos2.Row == pos.Row);
                        rowDecal2 = pos.Row;
                    }
                    // "==>" précède "colDecal", et "<==" suit "colDecal"
                    if (pos.Col < pos2.Col || (pos.Col == pos2.Col && pos.BeforeCol)) {
                        beforeCol = pos.BeforeCol;
                        colDecal = pos.Col;
                        // Same ordering rule as for rows, applied to columns.
                        beforeCol2 = pos2.BeforeCol && !(pos2.Col == pos.Col);
                        colDecal2 = pos2.Col;
                    } else {
                        beforeCol = pos2.BeforeCol;
                        colDecal = pos2.Col;
                        beforeCol2 = pos.BeforeCol && !(pos2.Col == pos.Col);
                        colDecal2 = pos.Col;
                    }
                }

                if (pos2 == null) {
                    tempWidgetConstraint.Row = pos.Row;
                    tempWidgetConstraint.Col = pos.Col;
                } else {
                    // The preview spans from the smaller to the larger index. Positions at row 1
                    // (separator) and row 3 (cell) give Row 1 and Height 3, then 4 because the
                    // opened row at 1 pushes old rows 1 to 3 down to 2 to 4.
                    tempWidgetConstraint.Row = Math.Min(pos.Row, pos2.Row);
                    tempWidgetConstraint.Col = Math.Min(pos.Col, pos2.Col);
                    tempWidgetConstraint.Height = Math.Abs(pos.Row - pos2.Row) + 1;
                    tempWidgetConstraint.Width = Math.Abs(pos.Col - pos2.Col) + 1;
                    if (beforeRow && (pos.BeforeRow != pos2.BeforeRow || pos.Row != pos2.Row))
                        tempWidgetConstraint.Height += 1;
                    if (beforeCol && (pos.BeforeCol != pos2.BeforeCol || pos.Col != pos2.Col))
                        tempWidgetConstraint.Width += 1;
                }

                // Only the dragged widget's layout constraint is changed; the children's layout
                // constraints stay as they are and only their drawing constraints change below.
                _designerData.TempWidget.LayoutConstraint.Row = tempWidgetConstraint.Row;
                _designerData.TempWidget.LayoutConstraint.Col = tempWidgetConstraint.Col;
                _designerData.TempWidget.LayoutConstraint.Width = tempWidgetConstraint.Width;
                _designerData.TempWidget.LayoutConstraint.Height = tempWidgetConstraint.Height;
                foreach (DLGWidget widget in _container.DisplayedChildren) {
                    DLGGridLayoutConstraint layoutConstraint = widget.LayoutConstraint;
                    DLGGridLayoutConstraint newConstraint = new DLGGridLayoutConstraint();
                    newConstraint.Row = layoutConstraint.Row;
                    newConstraint.Col = layoutConstraint.Col;
                    newConstraint.Width = layoutConstraint.Width;
                    newConstraint.Height = layoutConstraint.Height;
                    newConstraint.Anchor = layoutConstraint.Anchor;
                    // A widget starting at or after an opened row moves down one, and a widget
                    // crossing it grows by one. Opening row 2 moves a widget at Row 2 to 3 and
                    // makes a widget at Row 1 with Height 2 three rows tall.
                    if (beforeRow) {
                        if (layoutConstraint.Row >= rowDecal)
                            newConstraint.Row += 1;
                        else if (layoutConstraint.Row + layoutConstraint.Height > rowDecal)
                            newConstraint.Height += 1;
                    }
                    if (beforeCol) {
                        if (layoutConstraint.Col >= colDecal)
                            newConstraint.Col += 1;
                        else if (layoutConstraint.Col + layoutConstraint.Width > colDecal)
                            newConstraint.Width += 1;
                    }
                    // Both tests use the original layout indexes, so the second opening is applied
                    // independently and the two shifts add up: a widget at Row 3 with openings at
                    // 1 and 3 ends at Row 5.
                    if (beforeRow2) {
                        if (layoutConstraint.Row >= rowDecal2)
                            newConstraint.Row += 1;
                        else if (layoutConstraint.Row + layoutConstraint.Height > rowDecal2)
                            newConstraint.Height += 1;
                    }
                    if (beforeCol2) {
                        if (layoutConstraint.Col >= colDecal2)
                            newConstraint.Col += 1;
                        else if (layoutConstraint.Col + layoutConstraint.Width > colDecal2)
                            newConstraint.Width += 1;
                    }
                    widget.DrawingConstraint = newConstraint;
                }
            } else {
                // Without a drag in progress, drawing uses the layout constraint as it is.
                foreach (DLGWidget widget in _container.DisplayedChildren) {
                    DLGGridLayoutConstraint layoutConstraint = widget.LayoutConstraint;
                    widget.DrawingConstraint = layoutConstraint;
                }
            }
        }

        /// <summary>
        /// Sets each displayed widget's relative and full rectangles from the two grids; the
        /// current rectangles always come from the layout constraint, and the drawing ones use the
        /// shifted drawing constraint only while a drag is in progress.
        /// </summary>
        public void UpdateWidgetsPosition() {
            foreach (DLGWidget widget in _container.DisplayedChildren) {
                DLGGridLayoutConstraint constraint = widget.LayoutConstraint;

                widget.RelativeCurrentPosition = GetWidgetRectangle(_currentGridData, constraint, widget.CurrentSize);
                if (_designerData != null) {
                    DLGGridLayoutConstraint constraintDrawing = widget.DrawingConstraint;
                    widget.RelativeDrawingPosition = GetWidgetRectangle(_drawingGridData, constraintDrawing, widget.DrawingSize);
                    widget.FullDrawingPosition = GetFullWidgetRectangle(_drawingGridData, constraintDrawing, widget.DrawingSize);
                } else {
                    widget.RelativeDrawingPosition = GetWidgetRectangle(_drawingGridData, constraint, widget.DrawingSize);
                    widget.FullDrawingPosition = GetFullWidgetRectangle(_drawingGridData, constraint, widget.DrawingSize);
                }
                widget.FullPosition = GetFullWidgetRectangle(_currentGridData, constraint, widget.CurrentSize);
            }
            // The dragged widget only gets drawing rectangles, placed from its preview constraint
            // in the drawing grid.
            if (_designerData != null) {
                DLGGridLayoutConstraint constraint = _designerData.TempWidget.LayoutConstraint;
                _designerData.TempWidget.RelativeDrawingPosition = GetWidgetRectangle(_drawingGridData, constraint, _designerData.TempWidget.DrawingSize);
                _designerData.TempWidget.FullDrawingPosition = GetFullWidgetRectangle(_drawingGridData, constraint, _designerData.TempWidget.DrawingSize);
            }
        }

        /// <summary>
        /// Places a widget inside its cell area according to its anchors. Attached on both sides,
        /// it fills the area, or it is centred at its minimum size when that dimension is constant.
        /// Attached on one side only, it sits against that side at its minimum size.
        /// </summary>
        private Rectangle GetWidgetRectangle(DLGGridData iGridData, DLGGridLayoutConstraint iConstraint, Size iMinSize) {
            Rectangle fullRect = GetFullWidgetRectangle(iGridData, iConstraint, iMinSize);
            Rectangle resultRect = new Rectangle();
            if (iConstraint.Anchor.AttachedToLeft && iConstraint.Anchor.AttachedToRight) {
                if (iConstraint.Anchor.ConstantWidth) {
                    // Area X 10 and width 100 with a minimum width of 40 give X = 10 + (100 - 40)
                    // / 2 = 40 and width 40.
                    resultRect.X = fullRect.X + (fullRect.Width - iMinSize.Width) / 2;
                    resultRect.Width = iMinSize.Width;
                } else {
                    resultRect.X = fullRect.X;
                    resultRect.Width = fullRect.Width;
                }
            } else if (iConstraint.Anchor.AttachedToRight) {
                // Right-anchored only: the right edges line up, so the widget starts its minimum
                // width before the area's right side.
                resultRect.X = fullRect.Right - iMinSize.Width;
                resultRect.Width = iMinSize.Width;
            } else {
                resultRect.X = fullRect.X;
                resultRect.Width = iMinSize.Width;
            }
            // The vertical axis follows the same rules, using the top and bottom anchors with
            // ConstantHeight.
            if (iConstraint.Anchor.AttachedToTop && iConstraint.Anchor.AttachedToBottom) {
                if (iConstraint.Anchor.ConstantHeight) {
                    resultRect.Y = fullRect.Y + (fullRect.Height - iMinSize.Height) / 2;
                    resultRect.Height = iMinSize.Height;
                } else {
                    resultRect.Y = fullRect.Y;
                    resultRect.Height = fullRect.Height;
                }
            } else if (iConstraint.Anchor.AttachedToBottom) {
                resultRect.Y = fullRect.Bottom - iMinSize.Height;
                resultRect.Height = iMinSize.Height;
            } else {
                resultRect.Y = fullRect.Y;
                resultRect.Height = iMinSize.Height;
            }
            return resultRect;
        }

        /// <summary>
        /// Returns the pixel area between the grid lines the constraint spans, trimmed by half the
        /// inter-column or inter-row gap on each side facing another cell, so neighbours share each
        /// gap equally.
        /// </summary>
        private Rectangle GetFullWidgetRectangle(DLGGridData iGridData, DLGGridLayoutConstraint iConstraint, Size iMinSize) {
            int col = iConstraint.Col;
            int row = iConstraint.Row;
            int height = iConstraint.Height;
            int width = iConstraint.Width;
            int x_decal = 0;
            // Column 0 starts at the grid's first position with no gap trimmed on the left.
            if (col > 0) x_decal = _container.InterColSize / 2;
            int y_decal = 0;
            if (row > 0) y_decal = _container.InterRowSize / 2;
            int w_decal = 0;
            if (col + width <= iGridData.Cols) w_decal = _container.InterColSize / 2;
            int h_decal = 0;
            if (row + height <= iGridData.Rows) h_decal = _container.InterRowSize / 2;
            // With InterColSize 10 and column positions 0, 100, 200, 300, column 1 of width 1
            // gives X = 105 and width 200 - 100 - 5 - 5 = 90, while column 0 gives X = 0 and width
            // 95.
            Rectangle rect = new Rectangle(iGridData.GetColPosition(col) + x_decal, iGridData.GetRowPosition(row) + y_decal,
                iGridData.GetColPosition(col + width) - iGridData.GetColPosition(col) - w_decal - x_decal,
                iGridData.GetRowPosition(row + height) - iGridData.GetRowPosition(row) - h_decal - y_decal);
            return rect;
        }

        /// <summary>
        /// Reports whether the dragged widget's cells hit cells already used by the shifted drawing
        /// constraints of the displayed children; with no drag in progress the answer is false.
        /// </summary>
        public bool CheckOverlap() {
            if (_designerData == null) return false;
            InitOverlapTest();
            foreach (DLGWidget widget in _container.DisplayedChildren) {
                DLGGridLayoutConstraint cnstrt = widget.DrawingConstraint;
                if (widget.WidgetType != "") AddOverlapConstraint(cnstrt);
            }
            // The preview's cells are tested against the occupancy grid built just above, so that
            // grid must be filled first.
            DLGGridLayoutConstraint tempConstraint = _designerData.TempWidget.LayoutConstraint;
            return CheckOverlap(tempConstraint);
        }

        /// <summary>
        /// Retourne le numéro de ligne correspondant à iPixelPos
        /// </summary>
        public int GetRow(int iPixelPos) {
            int row;
            // Positions come from the current grid; with row positions 10, 60 and 110, pixel 5
            // gives 0, pixel 75 gives 1 and pixel 200 falls through to the last row, 1.
            if (iPixelPos < _currentGridData.GetRowPosition(0)) return 0;
            for (row = 0; row < _currentGridData.Rows; row++) {
                if (iPixelPos < _currentGridData.GetRowPosition(row + 1))
                    return row;
            }
            return _currentGridData.Rows - 1;
        }

        /// <summary>
        /// Retourne le numéro de colonne correspondant à iPixelPos
        /// </summary>
        public int GetCol(int iPixelPos) {
            int col;
            if (iPixelPos < _currentGridData.GetColPosition(0)) return 0;
            for (col = 0; col < _currentGridData.Cols; col++) {
                if (iPixelPos < _currentGridData.GetColPosition(col + 1))
                    return col;
            }
            return _currentGridData.Cols - 1;
        }

        /// <summary>
        /// Retourne le numéro de ligne correspondant à iPixelPos : si le point est à plus de 5 pixels d'un 
        /// séparateur de lignes, la fonction renvoit le numéro de ligne et oBeforeRow = false.
        /// Sinon (moins de 5 pixels d'un séparateur), oBeforeRow = true et la fonction renvoit le numéro du séparateur
        /// de lignes.
        /// </summary>
        public int GetRowWithInterRow(int iPixelPos, out bool oBeforeRow) {
            // Each separator has a band of _interSize pixels on either side. With row positions
            // 10, 60, 110: pixel 12 gives 0 before; 40 gives row 0; 58 gives 1 before; 80 gives
            // row 1; 107 gives 2 before.
            int row;
            if (iPixelPos < _currentGridData.GetRowPosition(0) + _interSize) {
                oBeforeRow = true;
                return 0;
            }
            for (row = 0; row < _currentGridData.Rows; row++) {
                if (iPixelPos < _currentGridData.GetRowPosition(row + 1) - _interSize) {
                    oBeforeRow = false;
                    return row;
                }
                if (iPixelPos < _currentGridData.GetRowPosition(row + 1) + _interSize) {
                    oBeforeRow = true;
                    return row + 1;
                }
            }
            // A point beyond the last separator band opens a new row after the last one, at index
            // Rows.
            oBeforeRow = true;
            return _currentGridData.Rows;
        }

        /// <summary>
        /// Retourne le numéro de colonne correspondant à iPixelPos : si le point est à plus de 5 pixels d'un 
        /// séparateur de colonnes, la fonction renvoit le numéro de colonne et oBeforeCol = false.
        /// Sinon (moins de 5 pixels d'un séparateur), oBeforeCol = true et la fonction renvoit le numéro du séparateur
        /// de colonnes.
        /// </summary>
        public int GetColWithInterCol(int iPixelPos, out bool oBeforeCol) {
            // Same banding as GetRowWithInterRow, applied to column positions.
            int col;
            if (iPixelPos < _currentGridData.GetColPosition(0) + _interSize) {
                oBeforeCol = true;
                return 0;
            }
            for (col = 0; col < _currentGridData.Cols; col++) {
                if (iPixelPos < _currentGridData.GetColPosition(col + 1) - _interSize) {
                    oBeforeCol = false;
                    return col;
                }
                if (iPixelPos < _currentGridData.GetColPosition(col + 1) + _interSize) {
                    oBeforeCol = true;
                    return col + 1;
                }
            }
            oBeforeCol = true;
            return _currentGridData.Cols;
        }

        /// <summary>
        /// Allocates a cleared occupancy table sized to the drawing grid; it must be called before
        /// AddOverlapConstraint or CheckOverlap after each layout pass.
        /// </summary>
        public void InitOverlapTest() {
            _occupied = new bool[_drawingGridData.Rows][];
            for (int i = 0; i < _drawingGridData.Rows; i++) {
                _occupied[i] = new bool[_drawingGridData.Cols];
                for (int j = 0; j < _drawingGridData.Cols; j++) {
                    _occupied[i][j] = false;
                }
            }
        }

        /// <summary>
        /// Marks every cell the constraint covers; the constraint must lie inside the drawing grid,
        /// which ComputeGrid guarantees for drawing constraints and for the preview.
        /// </summary>
        public void AddOverlapConstraint(DLGGridLayoutConstraint iConstraint) {
            for (int i = iConstraint.Row; i < iConstraint.Row + iConstraint.Height; i++) {
                for (int j = iConstraint.Col; j < iConstraint.Col + iConstraint.Width; j++) {
                    _occupied[i][j] = true;
                }
            }
        }

        /// <summary>
        /// Returns true on the first covered cell that is already marked, so touching without
        /// sharing a cell is not an overlap.
        /// </summary>
        public bool CheckOverlap(DLGGridLayoutConstraint iConstraint) {
            for (int i = iConstraint.Row; i < iConstraint.Row + iConstraint.Height; i++) {
                for (int j = iConstraint.Col; j < iConstraint.Col + iConstraint.Width; j++) {
                    if (_occupied[i][j])
                        return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Opens an empty row at iRow. A widget at or after it moves down, and one crossing it
        /// grows. Inserting at 2 moves Row 2 to 3 and makes Row 1 with Height 2 three rows tall,
        /// while Row 0 with Height 2 ends at 2 and is untouched.
        /// </summary>
        public void InsertRow(int iRow) {
            List<DLGWidget> widgets = _container.Children;
            foreach (DLGWidget widget in widgets) {
                DLGGridLayoutConstraint cnstrt = widget.LayoutConstraint;
                if (cnstrt.Row >= iRow)
                    cnstrt.Row += 1;
                else if (cnstrt.Row + cnstrt.Height > iRow)
                    cnstrt.Height += 1;
            }
            // The resizable model gets a matching row at the same index, so resize flags stay
            // aligned with grid rows.
            _gridModel.InsertRow(iRow);
        }

        /// <summary>
        /// Column version of InsertRow with the same shift and grow rules.
        /// </summary>
        public void InsertCol(int iCol) {
            List<DLGWidget> widgets = _container.Children;
            foreach (DLGWidget widget in widgets) {
                DLGGridLayoutConstraint cnstrt = widget.LayoutConstraint;
                if (cnstrt.Col >= iCol)
                    cnstrt.Col += 1;
                else if (cnstrt.Col + cnstrt.Width > iCol)
                    cnstrt.Width += 1;
            }
            _gridModel.InsertCol(iCol);
        }

        /// <summary>
        /// A row can be deleted only when no child covers it; a widget at Row 1 with Height 2
        /// blocks rows 1 and 2.
        /// </summary>
        public bool CanDeleteRow(int iSelectedRow) {
            List<DLGWidget> widgets = _container.Children;
            foreach (DLGWidget widget in widgets) {
                DLGGridLayoutConstraint cnstrt = widget.LayoutConstraint;
                if (iSelectedRow >= cnstrt.Row)
                    if (iSelectedRow < cnstrt.Row + cnstrt.Height)
                        return false;
            }
            return true;
        }

        public bool CanDeleteCol(int iSelectedCol) {
            List<DLGWidget> widgets = _container.Children;
            foreach (DLGWidget widget in widgets) {
                DLGGridLayoutConstraint cnstrt = widget.LayoutConstraint;
                if (iSelectedCol >= cnstrt.Col)
                    if (iSelectedCol < cnstrt.Col + cnstrt.Width)
                        return false;
            }
            return true;
        }

        /// <summary>
        /// Does nothing when a child covers the row. Otherwise every widget starting after it moves
        /// up one, and no widget needs shrinking because none crosses it.
        /// </summary>
        public void DeleteRow(int iSelectedRow) {
            if (!CanDeleteRow(iSelectedRow)) return;
            List<DLGWidget> widgets = _container.Children;
            // The resizable model drops the same index first, keeping flags aligned with the
            // renumbered rows.
            _gridModel.DeleteRow(iSelectedRow);
            foreach (DLGWidget widget in widgets) {
                DLGGridLayoutConstraint cnstrt = widget.LayoutConstraint;
                if (cnstrt.Row >= iSelectedRow)
                    cnstrt.Row -= 1;
            }
        }

        /// <summary>
        /// Column version of DeleteRow, guarded by CanDeleteCol.
        /// </summary>
        public void DeleteCol(int iSelectedCol) {
            if (!CanDeleteCol(iSelectedCol)) return;
            List<DLGWidget> widgets = _container.Children;
            _gridModel.DeleteCol(iSelectedCol);
            foreach (DLGWidget widget in widgets) {
                DLGGridLayoutConstraint cnstrt = widget.LayoutConstraint;
                if (cnstrt.Col >= iSelectedCol)
                    cnstrt.Col -= 1;
            }
        }

        /// <summary>
        /// Divides row iSelectedRow in two: widgets covering it grow to span both halves, and
        /// widgets lying wholly below it move down. Splitting row 2 makes Row 1 with Height 2 three
        /// rows tall, moves Row 3 to 4 and leaves Row 0 with Height 2 alone.
        /// </summary>
        public void SplitRow(int iSelectedRow) {
            List<DLGWidget> widgets = _container.Children;
            _gridModel.SplitRow(iSelectedRow);
            foreach (DLGWidget widget in widgets) {
                DLGGridLayoutConstraint cnstrt = widget.LayoutConstraint;
                if (cnstrt.Row <= iSelectedRow && cnstrt.Row + cnstrt.Height > iSelectedRow) {
                    cnstrt.Height += 1;
                } else if (cnstrt.Row + cnstrt.Height > iSelectedRow) {
                    cnstrt.Row += 1;
                }
            }
        }

        /// <summary>
        /// Column version of SplitRow.
        /// </summary>
        public void SplitCol(int iSelectedCol) {
            List<DLGWidget> widgets = _container.Children;
            _gridModel.SplitCol(iSelectedCol);
            foreach (DLGWidget widget in widgets) {
                DLGGridLayoutConstraint cnstrt = widget.LayoutConstraint;
                if (cnstrt.Col <= iSelectedCol && cnstrt.Col + cnstrt.Width > iSelectedCol) {
                    cnstrt.Width += 1;
                } else if (cnstrt.Col + cnstrt.Width > iSelectedCol) {
                    cnstrt.Col += 1;
                }
            }
        }

        /// <summary>
        /// For each column, records which widget covers row iSelectedRow - 1 and which covers row
        /// iSelectedRow, as 1-based positions in Children with 0 for an empty cell. Merging is
        /// refused when any column holds two different widgets; with the same widget, or an empty
        /// cell on either side, it is allowed.
        /// </summary>
        public bool CanMergeRows(int iSelectedRow) {
            List<DLGWidget> widgets = _container.Children;
            int maxCol = 0;
            foreach (DLGWidget widget in widgets) {
                DLGGridLayoutConstraint cnstrt = widget.LayoutConstraint;
                if (cnstrt.Col + cnstrt.Width > maxCol)
                    maxCol = cnstrt.Col + cnstrt.Width;
            }
            // Without any widget there are no columns to compare, and merging is refused.
            if (maxCol == 0) return false;
            int[] above = new int[maxCol];
            int[] below = new int[maxCol];
            int i = 1; // Identifiant pour les cellules
            foreach (DLGWidget widget in widgets) {
                DLGGridLayoutConstraint c = widget.LayoutConstraint;
                if (c.Row <= iSelectedRow - 1 && c.Row + c.Height > iSelectedRow - 1) {
                    for (int j = c.Col; j < c.Col + c.Width; j++) {
                        above[j] = i;
                    }
                }
                if (c.Row <= iSelectedRow && c.Row + c.Height > iSelectedRow) {
                    for (int j = c.Col; j < c.Col + c.Width; j++) {
                        below[j] = i;
                    }
                }
                i++;
            }
            for (i = 0; i < maxCol; i++) {
                // Widget A on rows 0 and 1 of column 0 and widget B on row 1 of column 1 allow
                // merging at row 1, but adding widget C on row 0 of column 1 puts C above B and
                // refuses it.
                if (above[i] != below[i] && above[i]!=0 && below[i] != 0) {
                    // La fusion n'est possible que si pour chacune des colonnes, il y a le même widget au-dessus et en-dessous
                    return false;
                }
            }
            return true;
        }

        public bool CanMergeCols(int iSelectedCol) {
            List<DLGWidget> widgets = _container.Children;
            int maxRow = 0;
            foreach (DLGWidget widget in widgets) {
                DLGGridLayoutConstraint cnstrt = widget.LayoutConstraint;
                if (cnstrt.Row + cnstrt.Height > maxRow)
                    maxRow = cnstrt.Row + cnstrt.Height;
            }
            if (maxRow == 0) return false;
            int[] left = new int[maxRow];
            int[] right = new int[maxRow];
            int i = 1; // Identifiant pour les cellules
            foreach (DLGWidget widget in widgets) {
                DLGGridLayoutConstraint c = widget.LayoutConstraint;
                if (c.Col <= iSelectedCol - 1 && c.Col + c.Width > iSelectedCol - 1) {
                    for (int j = c.Row; j < c.Row + c.Height; j++) {
                        left[j] = i;
                    }
                }
                if (c.Col <= iSelectedCol && c.Col + c.Width > iSelectedCol) {
                    for (int j = c.Row; j < c.Row + c.Height; j++) {
                        right[j] = i;
                    }
                }
                i++;
            }
            for (i = 0; i < maxRow; i++) {
                if (left[i] != right[i] && left[i] != 0 && right[i] != 0) {
                    // La fusion n'est possible que si pour chacune des lignes, il y a le même widget à gauche et à droite
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Merges row iSelectedRow into the row above when CanMergeRows allows it. Merging at 2
        /// shrinks Row 1 with Height 2 to Height 1, moves Row 2 to 1 and leaves Row 0 with Height
        /// 2, which ends at 2, unchanged.
        /// </summary>
        public void MergeRows(int iSelectedRow) {
            List<DLGWidget> widgets = _container.Children;
            if (!CanMergeRows(iSelectedRow)) return;
            _gridModel.DeleteRow(iSelectedRow);
            foreach (DLGWidget widget in widgets) {
                DLGGridLayoutConstraint cnstrt = widget.LayoutConstraint;
                if (cnstrt.Row <= iSelectedRow - 1 && cnstrt.Row + cnstrt.Height > iSelectedRow)
                    cnstrt.Height -= 1;
                else if (cnstrt.Row >= iSelectedRow)
                    cnstrt.Row -= 1;
            }
        }

        /// <summary>
        /// Column version of MergeRows, guarded by CanMergeCols.
        /// </summary>
        public void MergeCols(int iSelectedCol) {
            List<DLGWidget> widgets = _container.Children;
            if (!CanMergeCols(iSelectedCol)) return;
            _gridModel.DeleteCol(iSelectedCol);
            foreach (DLGWidget widget in widgets) {
                DLGGridLayoutConstraint cnstrt = widget.LayoutConstraint;
                if (cnstrt.Col <= iSelectedCol - 1 && cnstrt.Col + cnstrt.Width > iSelectedCol)
                    cnstrt.Width -= 1;
                else if (cnstrt.Col >= iSelectedCol)
                    cnstrt.Col -= 1;
            }
        }

        /// <summary>
        /// Stricter than CanMergeRows: beyond refusing two different widgets in one column, it also
        /// refuses when some columns have a widget only above and others have one only below, so
        /// widgets from the two rows never end up side by side in the merged row.
        /// </summary>
        private bool CanWeakMergeRows(int iSelectedRow) {
            List<DLGWidget> widgets = _container.Children;
            int maxCol = 0;
            foreach (DLGWidget widget in widgets) {
                DLGGridLayoutConstraint cnstrt = widget.LayoutConstraint;
                if (cnstrt.Col + cnstrt.Width > maxCol)
                    maxCol = cnstrt.Col + cnstrt.Width;
            }
            if (maxCol == 0) return false;
            int[] above = new int[maxCol];
            int[] below = new int[maxCol];
            int i = 1; // Identifiant pour les cellules
            foreach (DLGWidget widget in widgets) {
                DLGGridLayoutConstraint c = widget.LayoutConstraint;
                if (c.Row <= iSelectedRow - 1 && c.Row + c.Height > iSelectedRow - 1) {
                    for (int j = c.Col; j < c.Col + c.Width; j++) {
                        above[j] = i;
                    }
                }
                if (c.Row <= iSelectedRow && c.Row + c.Height > iSelectedRow) {
                    for (int j = c.Col; j < c.Col + c.Width; j++) {
                        below[j] = i;
                    }
                }
                i++;
            }
            bool haveAbove = false, haveBelow = false;
            for (i = 0; i < maxCol; i++) {
                if (above[i] == below[i]) {
                    // Ils sont à null ou les deux sont le même widget
                } else {
                    if (above[i] != 0 && below[i] != 0)
                        return false;
                    if (above[i] != 0) haveAbove = true;
                    if (below[i] != 0) haveBelow = true;
                }
            }
            // With A on rows 0 and 1 of column 0 and B on row 1 of column 1, only a below-only
            // column exists and merging is allowed; adding D alone on row 0 of column 2 creates an
            // above-only column as well, and merging is refused.
            if (haveAbove && haveBelow)
                return false;
            return true;
        }

        /// <summary>
        /// Column version of CanWeakMergeRows, comparing the columns left and right of iSelectedCol
        /// for each row.
        /// </summary>
        private bool CanWeakMergeCols(int iSelectedCol) {
            List<DLGWidget> widgets = _container.Children;
            int maxRow = 0;
            foreach (DLGWidget widget in widgets) {
                DLGGridLayoutConstraint cnstrt = widget.LayoutConstraint;
                if (cnstrt.Row + cnstrt.Height > maxRow)
                    maxRow = cnstrt.Row + cnstrt.Height;
            }
            if (maxRow == 0) return false;
            int[] left = new int[maxRow];
            int[] right = new int[maxRow];
            int i = 1; // Identifiant pour les cellules
            foreach (DLGWidget widget in widgets) {
                DLGGridLayoutConstraint c = widget.LayoutConstraint;
                if (c.Col <= iSelectedCol - 1 && c.Col + c.Width > iSelectedCol - 1) {
                    for (int j = c.Row; j < c.Row + c.Height; j++) {
                        left[j] = i;
                    }
                }
                if (c.Col <= iSelectedCol && c.Col + c.Width > iSelectedCol) {
                    for (int j = c.Row; j < c.Row + c.Height; j++) {
                        right[j] = i;
                    }
                }
                i++;
            }
            bool haveLeft = false, haveRight = false;
            for (i = 0; i < maxRow; i++) {
                if (left[i] == right[i]) {
                    // Ils sont à null ou les deux sont le même widget
                } else {
                    if (left[i] != 0 && right[i] != 0)
                        return false;
                    if (left[i] != 0) haveLeft = true;
                    if (right[i] != 0) haveRight = true;
                }
            }
            if (haveLeft && haveRight)
                return false;
            return true;
        }


        /// <summary>
        /// Same constraint update as MergeRows, but guarded by the stricter weak test;
        /// FromTabulationLayout uses it to collapse the doubled rows.
        /// </summary>
        private void WeakMergeRows(int iSelectedRow) {
            List<DLGWidget> widgets = _container.Children;
            if (!CanWeakMergeRows(iSelectedRow)) return;
            _gridModel.DeleteRow(iSelectedRow);
            foreach (DLGWidget widget in widgets) {
                DLGGridLayoutConstraint cnstrt = widget.LayoutConstraint;
                if (cnstrt.Row <= iSelectedRow - 1 && cnstrt.Row + cnstrt.Height > iSelectedRow)
                    cnstrt.Height -= 1;
                else if (cnstrt.Row >= iSelectedRow)
                    cnstrt.Row -= 1;
            }
        }

        /// <summary>
        /// Column version of WeakMergeRows.
        /// </summary>
        private void WeakMergeCols(int iSelectedCol) {
            List<DLGWidget> widgets = _container.Children;
            if (!CanWeakMergeCols(iSelectedCol)) return;
            _gridModel.DeleteCol(iSelectedCol);
            foreach (DLGWidget widget in widgets) {
                DLGGridLayoutConstraint cnstrt = widget.LayoutConstraint;
                if (cnstrt.Col <= iSelectedCol - 1 && cnstrt.Col + cnstrt.Width > iSelectedCol)
                    cnstrt.Width -= 1;
                else if (cnstrt.Col >= iSelectedCol)
                    cnstrt.Col -= 1;
            }
        }

        #endregion Méthodes Publiques (28)
        #endregion Méthodes (38)

        private const int _minGridSize = 20;
        /// <summary>
        /// Pixel half-width of the band around a separator inside which GetRowWithInterRow and
        /// GetColWithInterCol report a separator rather than a cell.
        /// </summary>
        private const int _interSize = 5;
        /// <summary>
        /// Read by ComputeGrid to choose between Simple, Menu and child-driven sizing; Menu also
        /// makes ComputeGrid cast _container to DLGMenuContainer.
        /// </summary>
        protected DLGGridContainerType _containerType;
        private DLGDesignModel _designModel;
        private DLGGridData _currentGridData;
        private DLGGridData _drawingGridData;
        /// <summary>
        /// Occupancy table indexed [row][col] over the drawing grid, rebuilt by InitOverlapTest for
        /// each overlap check.
        /// </summary>
        private bool[][] _occupied;
        /// <summary>
        /// Resize flags per row and column; every structural edit updates it at the same index as
        /// the constraints.
        /// </summary>
        private DLGGridResizableModel _gridModel;
        /// <summary>
        /// Drag data for this container during the current pass, or null; it decides whether
        /// drawing constraints are shifted and whether the preview is laid out.
        /// </summary>
        private DLGWidgetEditionData _designerData;
    }
}
