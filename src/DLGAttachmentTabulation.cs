/*
 * Turns the grid placement of a container's child widgets into tabulation lines. Each grid column
 * and row gets a leading and a trailing line; widgets are attached to those lines by their
 * anchors, and each line carries an attachment type, a relative flag and a sorted list of attached
 * widgets. DLGTabLayoutManager.FromGridLayout builds the line arrays and each widget's
 * DLGTabulationConstraint, and copies resizable rows and columns from the container's grid model
 * at doubled indices. It then calls GetLinesAttachments, which types, numbers, prioritises, fills
 * and sorts the lines and keeps the non-empty ones. DLGTabAttachmentComparer sorts by priorities
 * written in that pass, so priorities must be set before any sort.
 */
using System;
using System.Collections.Generic;

namespace com.quavanex.alsavel.codegen.Dialog.Model
{
  /// <summary>
  /// Orders widgets on one tabulation line by the Priority of the attachment that matches the line.
  /// A vertical line compares left, right or vertical-center attachments; a horizontal line
  /// compares top, bottom or horizontal-center ones.
  /// </summary>
  internal class DLGTabAttachmentComparer : IComparer<DLGWidget>
  {
    DLGDirectionHV _direction;
    DLGTabulationAttachmentType _attachmentType;

    public DLGTabAttachmentComparer(DLGDirectionHV iDirection, DLGTabulationAttachmentType iAttachmentType)
    {
      // Undefined names no attachment to compare, so it is rejected here. GetLinesAttachments only
      // builds comparers for lines that have widgets, and attaching a widget always gives such a
      // line a defined type.
      if (iAttachmentType == DLGTabulationAttachmentType.Undefined)
        throw new Exception("Invalid attachment type");
      _direction = iDirection;
      _attachmentType = iAttachmentType;
    }

    public int Compare(DLGWidget widget1, DLGWidget widget2)
    {
      DLGTabulationConstraint tab1 = widget1.TabulationLayoutPosition;
      DLGTabulationConstraint tab2 = widget2.TabulationLayoutPosition;

      int p1 = 0;
      int p2 = 0;
      if (_direction == DLGDirectionHV.Vertical)
      {
        if (_attachmentType == DLGTabulationAttachmentType.TopOrLeft)
        {
          p1 = tab1.LeftAttachment.Priority;
          p2 = tab2.LeftAttachment.Priority;
        }
        else if (_attachmentType == DLGTabulationAttachmentType.BottomOrRight)
        {
          p1 = tab1.RightAttachment.Priority;
          p2 = tab2.RightAttachment.Priority;
        }
        else if (_attachmentType == DLGTabulationAttachmentType.Center)
        {
          p1 = tab1.VerticalCenterAttachment.Priority;
          p2 = tab2.VerticalCenterAttachment.Priority;
        }
      }
      else
      {
        if (_attachmentType == DLGTabulationAttachmentType.TopOrLeft)
        {
          p1 = tab1.TopAttachment.Priority;
          p2 = tab2.TopAttachment.Priority;
        }
        else if (_attachmentType == DLGTabulationAttachmentType.BottomOrRight)
        {
          p1 = tab1.BottomAttachment.Priority;
          p2 = tab2.BottomAttachment.Priority;
        }
        else if (_attachmentType == DLGTabulationAttachmentType.Center)
        {
          p1 = tab1.HorizontalCenterAttachment.Priority;
          p2 = tab2.HorizontalCenterAttachment.Priority;
        }
      }

      // Ascending order. Priorities are 2*line or 2*line+1 of the crossing axis, so a lower value
      // places the widget earlier along the line.
      return p1.CompareTo(p2);
    }
  }

  /// <summary>
  /// Layout data holding a tabulation constraint, which starts with every attachment null.
  /// </summary>
  public class DLGTabLayoutData : DLGLayoutData
  {
    DLGTabulationConstraint _tabulationConstraint;

    public DLGTabulationConstraint TabulationConstraint
    {
      get { return _tabulationConstraint; }
      set { _tabulationConstraint = value; }
    }

    public DLGTabLayoutData(DLGWidget iWidget) : base(iWidget)
    {
      _tabulationConstraint = new DLGTabulationConstraint();
    }
  }

  public class DLGTabLayoutManager
  {
    /// <summary>
    /// Resizable flags indexed by line slot, where grid row or column i sits at slot 2*i;
    /// FromGridLayout rebuilds this model.
    /// </summary>
    DLGGridResizableModel _gridModel;

    /// <summary>
    /// After FromGridLayout, grid column c owns index 2*c for its left edge and 2*c+1 for its right
    /// edge; the horizontal array uses the same scheme for rows.
    /// </summary>
    DLGTabulationLine[] _drawingVerticalLines;
    DLGTabulationLine[] _drawingHorizontalLines;

    /// <summary>
    /// The drawing lines that have attached widgets, in index order. They are the same line
    /// objects, so changes show in both places. Both lists stay null until GetLinesAttachments has
    /// run.
    /// </summary>
    List<DLGTabulationLine> _verticalLines;
    List<DLGTabulationLine> _horizontalLines;

    DLGContainer _container;

    public DLGGridResizableModel GridResizableModel
    {
      get { return _gridModel; }
    }

    public int NumHorizontalLines
    {
      get { return _drawingHorizontalLines.Length; }
    }
    public int NumVerticalLines
    {
      get { return _drawingVerticalLines.Length; }
    }

    public List<DLGTabulationLine> HorizontalLines
    {
      get { return _horizontalLines; }
    }
    public List<DLGTabulationLine> VerticalLines
    {
      get { return _verticalLines; }
    }

    public DLGTabulationLine[] DrawingHorizontalLines
    {
      get { return _drawingHorizontalLines; }
    }
    public DLGTabulationLine[] DrawingVerticalLines
    {
      get { return _drawingVerticalLines; }
    }

    public DLGTabLayoutManager(DLGContainer iContainer)
    {
      _container = iContainer;
      _gridModel = new DLGGridResizableModel();
      // Starts with two Undefined lines per direction until FromGridLayout replaces them.
      InitLayout(2, 2);
    }

    /// <summary>
    /// Replaces both drawing arrays with fresh Undefined lines that have no widgets. The filtered
    /// line lists and the grid model are left as they were.
    /// </summary>
    internal void InitLayout(int numHorLines, int numVerLines)
    {
      _drawingHorizontalLines = new DLGTabulationLine[numHorLines];
      for (int i = 0; i < numHorLines; i++)
      {
        _drawingHorizontalLines[i] = new DLGTabulationLine();
      }
      _drawingVerticalLines = new DLGTabulationLine[numVerLines];
      for (int i = 0; i < numVerLines; i++)
      {
        _drawingVerticalLines[i] = new DLGTabulationLine();
      }
    }

    public void FromGridLayout()
    {
      List<DLGWidget> children = _container.Children;

      int numCols = 1; // Min
      int numRows = 1; // Min
      // The grid extent is the largest Col+Width and Row+Height over all children, so an empty
      // container still yields one row and one column.
      foreach(DLGWidget widget in children)
      {
        DLGGridLayoutConstraint grid = widget.LayoutConstraint;
        int col = grid.Col + grid.Width; // Colonne autorise sur le bord, donc ne pas enlever 1
        if (col > numCols) numCols = col;
        int row = grid.Row + grid.Height;
        if (row > numRows) numRows = row;
      }

      // Two lines per grid column. Example: three columns give six lines, indices 0 to 5.
      _drawingVerticalLines = new DLGTabulationLine[2*numCols];
      int index = 0;
      for (int i = 0; i < numCols; i++)
      {
        _drawingVerticalLines[index] = new DLGTabulationLine();
        _drawingVerticalLines[index].AttachmentType = DLGTabulationAttachmentType.TopOrLeft;
        index++;
        _drawingVerticalLines[index] = new DLGTabulationLine();
        _drawingVerticalLines[index].AttachmentType = DLGTabulationAttachmentType.BottomOrRight;
        index++;
      }
      _drawingHorizontalLines = new DLGTabulationLine[2*numRows];
      index = 0;
      for (int i = 0; i < numRows; i++)
      {
        _drawingHorizontalLines[index] = new DLGTabulationLine();
        _drawingHorizontalLines[index].AttachmentType = DLGTabulationAttachmentType.TopOrLeft;
        index++;
        _drawingHorizontalLines[index] = new DLGTabulationLine();
        _drawingHorizontalLines[index].AttachmentType = DLGTabulationAttachmentType.BottomOrRight;
        index++;
      }

      // Calcul des attachments
      foreach (DLGWidget widget in children)
      {
        DLGGridLayoutConstraint grid = widget.LayoutData.LayoutConstraint;
        DLGTabulationConstraint tabulationConstraint = new DLGTabulationConstraint();
        // A widget anchored to neither side still gets a left attachment, so every widget has at
        // least one attachment on each axis. A widget anchored to both sides gets both.
        if (grid.Anchor.AttachedToLeft || !grid.Anchor.AttachedToRight)
        {
          tabulationConstraint.LeftAttachment = new DLGTabulationAttachment(2 * grid.Col); // Top
        }
        if (grid.Anchor.AttachedToRight)
        {
          tabulationConstraint.RightAttachment = new DLGTabulationAttachment(2 * (grid.Col + grid.Width) - 1); // Bottom
        }
        if (grid.Anchor.AttachedToTop || !grid.Anchor.AttachedToBottom)
        {
          tabulationConstraint.TopAttachment = new DLGTabulationAttachment(2 * grid.Row); // Top
        }
        if (grid.Anchor.AttachedToBottom)
        {
          tabulationConstraint.BottomAttachment = new DLGTabulationAttachment(2 * (grid.Row + grid.Height) - 1); // Bottom
        }

        // Replaces any earlier constraint, so all previous attachments and priorities of the
        // widget are dropped.
        widget.TabulationLayoutPosition = tabulationConstraint;
      }

      _gridModel = new DLGGridResizableModel();
      DLGGridResizableModel model = _container.LayoutManager.GridResizableModel;
      for (int i = 0; i < model.NumRows; i++)
      {
        if (model.IsRowResizable(i))
        {
          _gridModel.SetResizableRow(2 * i, true);
        }
      }
      for (int i = 0; i < model.NumCols; i++)
      {
        if (model.IsColResizable(i))
        {
          _gridModel.SetResizableCol(2 * i, true);
        }
      }
      // Must come after the constraints and the grid model are built, since it reads both.
      GetLinesAttachments();
    }

    // Les attachments du premier et dernier sont forcement le bord
    private void GetLinesAttachments()
    {
      // Outer lines are fixed to the border types. Every inner line goes back to Undefined so
      // widget attachments can claim it below; this overrides the alternating types set when the
      // arrays were built.
      _drawingVerticalLines[0].AttachmentType = DLGTabulationAttachmentType.TopOrLeft;
      for (int i = 1; i < _drawingVerticalLines.Length - 1; i++)
      {
        _drawingVerticalLines[i].AttachmentType = DLGTabulationAttachmentType.Undefined;
      }
      _drawingVerticalLines[_drawingVerticalLines.Length - 1].AttachmentType = DLGTabulationAttachmentType.BottomOrRight;
      _drawingHorizontalLines[0].AttachmentType = DLGTabulationAttachmentType.TopOrLeft;
      for (int i = 1; i < _drawingHorizontalLines.Length - 1; i++)
      {
        _drawingHorizontalLines[i].AttachmentType = DLGTabulationAttachmentType.Undefined;
      }
      _drawingHorizontalLines[_drawingHorizontalLines.Length - 1].AttachmentType = DLGTabulationAttachmentType.BottomOrRight;

      List<DLGWidget> children = _container.Children;
      // The first attachment to reach an Undefined line decides its type, and later attachments to
      // the same line leave it alone. Within one widget the center attachment is checked before
      // the sides, and widgets are visited in child order. Void widgets are skipped here and in
      // every later pass, so they never type, join or reorder a line.
      foreach (DLGWidget widget in children)
      {
        if (widget is DLGVoidWidget)
        {
          continue;
        }
        DLGTabulationConstraint tab = widget.TabulationLayoutPosition;
        if (tab.HasVerticalCenterAttachment)
        {
          int index = tab.VerticalCenterAttachment.TabulationLine;
          if (_drawingVerticalLines[index].AttachmentType == DLGTabulationAttachmentType.Undefined)
          {
            _drawingVerticalLines[index].AttachmentType = DLGTabulationAttachmentType.Center;
          }
        }
        if (tab.HasLeftAttachment)
        {
          int index = tab.LeftAttachment.TabulationLine;
          if (_drawingVerticalLines[index].AttachmentType == DLGTabulationAttachmentType.Undefined)
          {
            _drawingVerticalLines[index].AttachmentType = DLGTabulationAttachmentType.TopOrLeft;
          }
        }
        if (tab.HasRightAttachment)
        {
          int index = tab.RightAttachment.TabulationLine;
          if (_drawingVerticalLines[index].AttachmentType == DLGTabulationAttachmentType.Undefined)
          {
            _drawingVerticalLines[index].AttachmentType = DLGTabulationAttachmentType.BottomOrRight;
          }
        }

        if (tab.HasHorizontalCenterAttachment)
        {
          int index = tab.HorizontalCenterAttachment.TabulationLine;
          if (_drawingHorizontalLines[index].AttachmentType == DLGTabulationAttachmentType.Undefined)
          {
            _drawingHorizontalLines[index].AttachmentType = DLGTabulationAttachmentType.Center;
          }
        }
        if (tab.HasTopAttachment)
        {
          int index = tab.TopAttachment.TabulationLine;
          if (_drawingHorizontalLines[index].AttachmentType == DLGTabulationAttachmentType.Undefined)
          {
            _drawingHorizontalLines[index].AttachmentType = DLGTabulationAttachmentType.TopOrLeft;
          }
        }
        if (tab.HasBottomAttachment)
        {
          int index = tab.BottomAttachment.TabulationLine;
          if (_drawingHorizontalLines[index].AttachmentType == DLGTabulationAttachmentType.Undefined)
          {
            _drawingHorizontalLines[index].AttachmentType = DLGTabulationAttachmentType.BottomOrRight;
          }
        }
      }

      // Num et relatif
      _drawingHorizontalLines[0].Num = 0;
      for (int i=1; i<_drawingHorizontalLines.Length; i++)
      {
        _drawingHorizontalLines[i].Relative = _gridModel.IsRowResizable(i - 1);
        _drawingHorizontalLines[i].Num = i;
      }
      _drawingVerticalLines[0].Num = 0;
      for (int i = 1; i < _drawingVerticalLines.Length; i++)
      {
        _drawingVerticalLines[i].Relative = _gridModel.IsColResizable(i - 1);
        _drawingVerticalLines[i].Num = i;
      }

      // Priorites
      foreach (DLGWidget widget in children)
      {
        if (widget is DLGVoidWidget)
        {
          continue;
        }
        DLGTabulationConstraint tab = widget.TabulationLayoutPosition;
        if (tab.HasVerticalAttachment)
        {
          int priority = 0;
          if (tab.HasTopAttachment)
            priority = 2*tab.TopAttachment.TabulationLine;
          else if (tab.HasHorizontalCenterAttachment)
            priority = 2 * tab.HorizontalCenterAttachment.TabulationLine;
          else if (tab.HasBottomAttachment)
            priority = 2 * tab.BottomAttachment.TabulationLine+1;
          if (tab.HasLeftAttachment)
            tab.LeftAttachment.Priority = priority;
          if (tab.HasRightAttachment)
            tab.RightAttachment.Priority = priority;
          if (tab.HasVerticalCenterAttachment)
            tab.VerticalCenterAttachment.Priority = priority;
        }

        // Ici pour eviter de faire deux fois...
        if (tab.HasHorizontalAttachment)
        {
          // Uses the same rule with the axes swapped: priority comes from the left, center or
          // right line, so widgets on one horizontal line sort left to right. A widget with no
          // attachment on the crossing axis keeps 0.
          int priority = 0;
          if (tab.HasLeftAttachment)
            priority = 2*tab.LeftAttachment.TabulationLine;
          else if (tab.HasVerticalCenterAttachment)
            priority = 2 * tab.VerticalCenterAttachment.TabulationLine;
          else if (tab.HasRightAttachment)
            priority = 2 * tab.RightAttachment.TabulationLine+1;
          if (tab.HasTopAttachment)
            tab.TopAttachment.Priority = priority;
          if (tab.HasBottomAttachment)
            tab.BottomAttachment.Priority = priority;
          if (tab.HasHorizontalCenterAttachment)
            tab.HorizontalCenterAttachment.Priority = priority;
        }
      }

      // A widget attached on several sides is added to each of those lines, so it can appear in
      // more than one line list.
      foreach (DLGWidget widget in children)
      {
        if (widget is DLGVoidWidget)
        {
          continue;
        }
        DLGTabulationConstraint tab = widget.TabulationLayoutPosition;
        if (tab.HasLeftAttachment)
          _drawingVerticalLines[tab.LeftAttachment.TabulationLine].AttachedWidgets.Add(widget);
        if (tab.HasRightAttachment)
          _drawingVerticalLines[tab.RightAttachment.TabulationLine].AttachedWidgets.Add(widget);
        if (tab.HasVerticalCenterAttachment)
          _drawingVerticalLines[tab.VerticalCenterAttachment.TabulationLine].AttachedWidgets.Add(widget);
        if (tab.HasTopAttachment)
          _drawingHorizontalLines[tab.TopAttachment.TabulationLine].AttachedWidgets.Add(widget);
        if (tab.HasBottomAttachment)
          _drawingHorizontalLines[tab.BottomAttachment.TabulationLine].AttachedWidgets.Add(widget);
        if (tab.HasHorizontalCenterAttachment)
          _drawingHorizontalLines[tab.HorizontalCenterAttachment.TabulationLine].AttachedWidgets.Add(widget);
      }

      // Tri des widgets attaches a chaque ligne
      for(int i = 0; i < _drawingHorizontalLines.Length; i++)
      {
        // Skipping empty lines also keeps Undefined inner lines away from the comparer
        // constructor.
        if(_drawingHorizontalLines[i].AttachedWidgets.Count > 0)
        {
          DLGTabAttachmentComparer comparer = new DLGTabAttachmentComparer(DLGDirectionHV.Horizontal, _drawingHorizontalLines[i].AttachmentType);
          // List.Sort is not stable, so widgets with equal priority have no fixed order.
          _drawingHorizontalLines[i].AttachedWidgets.Sort(comparer);
        }
      }
      for(int i = 0; i < _drawingVerticalLines.Length; i++)
      {
        if(_drawingVerticalLines[i].AttachedWidgets.Count > 0)
        {
          DLGTabAttachmentComparer comparer = new DLGTabAttachmentComparer(DLGDirectionHV.Vertical, _drawingVerticalLines[i].AttachmentType);
          _drawingVerticalLines[i].AttachedWidgets.Sort(comparer);
        }
      }

      // Epuration pour les lignes retenues pour la tabulation
      _horizontalLines = new List<DLGTabulationLine>();
      _verticalLines = new List<DLGTabulationLine>();
      // Only lines with widgets are kept. NumHorizontalLines and NumVerticalLines still count
      // every drawing line.
      for (int i = 0; i < _drawingHorizontalLines.Length; i++)
      {
        if(_drawingHorizontalLines[i].AttachedWidgets.Count > 0)
        {
          _horizontalLines.Add(_drawingHorizontalLines[i]);
        }
      }
      for (int i = 0; i < _drawingVerticalLines.Length; i++)
      {
        if (_drawingVerticalLines[i].AttachedWidgets.Count > 0)
        {
          _verticalLines.Add(_drawingVerticalLines[i]);
        }
      }
    }
  }

  /// <summary>
  /// Links one side of a widget to a tabulation line by index. The index is fixed at construction,
  /// while the priority is rewritten on each GetLinesAttachments pass.
  /// </summary>
  public class DLGTabulationAttachment
  {
    private DLGTabulationAttachmentType _attachmentType;
    private int _line;
    private int _priority;

    public DLGTabulationAttachmentType AttachmentType
    {
      get { return _attachmentType; }
      set { _attachmentType = value; }
    }

    public int TabulationLine
    {
      get { return _line; }
    }

    public int Priority
    {
      get { return _priority; }
      set { _priority = value; }
    }

    public DLGTabulationAttachment(int iLine)
    {
      _line = iLine;
    }
  }

  // Il faut AU MINIMUM un attachment horizontal/vertical
  public class DLGTabulationConstraint
  {
    public DLGTabulationAttachment LeftAttachment
    {
      get { return _leftAttachment; }
      set { _leftAttachment = value; }
    }

    public DLGTabulationAttachment VerticalCenterAttachment
    {
      get { return _verticalCenterAttachment; }
      set { _verticalCenterAttachment = value; }
    }

    public DLGTabulationAttachment RightAttachment
    {
      get { return _rightAttachment; }
      set { _rightAttachment = value; }
    }

    public DLGTabulationAttachment TopAttachment
    {
      get { return _topAttachment; }
      set { _topAttachment = value; }
    }

    public DLGTabulationAttachment HorizontalCenterAttachment
    {
      get { return _horizontalCenterAttachment; }
      set { _horizontalCenterAttachment = value; }
    }

    public DLGTabulationAttachment BottomAttachment
    {
      get { return _bottomAttachment; }
      set { _bottomAttachment = value; }
    }

    /// <summary>
    /// Each Has property tests its field for null. The combined vertical and horizontal ones are
    /// true when any of the three sides on that axis is set.
    /// </summary>
    public bool HasLeftAttachment
    {
      get { return _leftAttachment != null; }
    }
    public bool HasRightAttachment
    {
      get { return _rightAttachment != null; }
    }
    public bool HasVerticalCenterAttachment
    {
      get { return _verticalCenterAttachment != null; }
    }
    public bool HasVerticalAttachment
    {
      get { return _leftAttachment != null || _rightAttachment != null || _verticalCenterAttachment != null; }
    }

    public bool HasTopAttachment
    {
      get { return _topAttachment != null; }
    }
    public bool HasBottomAttachment
    {
      get { return _bottomAttachment != null; }
    }
    public bool HasHorizontalCenterAttachment
    {
      get { return _horizontalCenterAttachment != null; }
    }
    public bool HasHorizontalAttachment
    {
      get { return _topAttachment != null || _bottomAttachment != null || _horizontalCenterAttachment != null; }
    }

    DLGTabulationAttachment _leftAttachment = null;
    DLGTabulationAttachment _rightAttachment = null;
    DLGTabulationAttachment _verticalCenterAttachment = null;

    DLGTabulationAttachment _topAttachment = null;
    DLGTabulationAttachment _bottomAttachment = null;
    DLGTabulationAttachment _horizontalCenterAttachment = null;
  }

  /// <summary>
  /// One tabulation line: its attachment type, relative flag, position number and the widgets
  /// attached to it.
  /// </summary>
  public class DLGTabulationLine
  {
    private DLGTabulationAttachmentType _attachmentType;
    private bool _relative;
    private int _num;
    private List<DLGWidget> _attachedWidgets;

    public DLGTabulationAttachmentType AttachmentType
    {
      get { return _attachmentType; }
      set { _attachmentType = value; }
    }

    public bool Relative
    {
      get { return _relative; }
      set { _relative = value; }
    }

    /// <summary>
    /// The string form is the enum name plus a Relative suffix, added only for a defined type.
    /// Example: BottomOrRight with Relative gives BottomOrRightRelative, but Undefined with
    /// Relative gives just Undefined, so reading that back clears the flag.
    /// </summary>
    public string Attachment
    {
      get
      {
        string res = _attachmentType.ToString();
        if (_relative && _attachmentType != DLGTabulationAttachmentType.Undefined)
          res += "Relative";
        return res;
      }
      set
      {
        if(value.EndsWith("Relative"))
        {
          _relative = true;
          // Drops the eight characters of the Relative suffix before parsing. Enum.Parse throws
          // ArgumentException for a name that is not a member.
          string type = value.Substring(0, value.Length - 8);
          _attachmentType = (DLGTabulationAttachmentType)Enum.Parse(typeof(DLGTabulationAttachmentType), type);
        }
        else
        {
          _relative = false;
          _attachmentType = (DLGTabulationAttachmentType)Enum.Parse(typeof(DLGTabulationAttachmentType), value);
        }
      }
    }

    public int Num
    {
      get { return _num; }
      set { _num = value; }
    }

    public List<DLGWidget> AttachedWidgets
    {
      get { return _attachedWidgets; }
    }

    public DLGTabulationLine()
    {
      _attachmentType = DLGTabulationAttachmentType.Undefined;
      _attachedWidgets = new List<DLGWidget>();
    }

    /// <summary>
    /// Empties the widget list and the relative flag but keeps the type and the number.
    /// </summary>
    public void Clear()
    {
      _attachedWidgets.Clear();
      _relative = false;
    }
  }
}
