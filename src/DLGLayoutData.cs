/*
 * Holds one widget's layout state: a size and rectangles for drawing and for the current layout,
 * relative and absolute positions, full positions, and a priority. The two size setters raise each
 * dimension to the widget's MinSize, read from the widget on every set. The rectangle properties
 * store values unchanged. The default hit test uses the drawing position.
 */
using System.Drawing;

namespace com.quavanex.alsavel.codegen.Dialog.Model
{
  public class DLGLayoutData
  {
    protected DLGWidget _widget;
    protected Size _drawingSize;
    protected Rectangle _relativeDrawingPosition;
    protected Rectangle _drawingPosition;
    protected Size _currentSize;
    protected Rectangle _currentPosition;
    protected Rectangle _relativeCurrentPosition;
    protected Rectangle _fullDrawingPosition;
    protected Rectangle _fullPosition;
    /// <summary>
    /// DLGLayoutManager uses this to choose among several widgets that contain the same point; the
    /// higher value wins.
    /// </summary>
    protected int _priority;

    public Size MinSize
    {
      get
      {
        // Read from the widget on every access, so clamping follows the widget's current minimum;
        // a null widget makes this throw NullReferenceException.
        return _widget.MinSize;
      }
    }

    public Size DrawingSize
    {
      get { return _drawingSize; }
      set 
      { 
        _drawingSize = value; 
        // Each dimension is clamped on its own: setting 10x50 with a MinSize of 30x20 stores
        // 30x50.
        if (_drawingSize.Width<MinSize.Width)
          _drawingSize.Width = MinSize.Width;
        if (_drawingSize.Height<MinSize.Height)
          _drawingSize.Height = MinSize.Height;
      }
    }

    public Rectangle RelativeDrawingPosition
    {
      get { return _relativeDrawingPosition; }
      set { _relativeDrawingPosition = value; }
    }

    public Rectangle DrawingPosition
    {
      get { return _drawingPosition; }
      set { _drawingPosition = value; }
    }

    public Size CurrentSize
    {
      get { return _currentSize; }
      set 
      { 
        _currentSize = value; 
        if (_currentSize.Width<MinSize.Width)
          _currentSize.Width = MinSize.Width;
        if (_currentSize.Height<MinSize.Height)
          _currentSize.Height = MinSize.Height;
      }
    }

    public Rectangle RelativeCurrentPosition
    {
      get { return _relativeCurrentPosition; }
      set { _relativeCurrentPosition = value; }
    }

    public Rectangle CurrentPosition
    {
      get { return _currentPosition; }
      set { _currentPosition = value; }
    }

    public Rectangle FullDrawingPosition
    {
      get { return _fullDrawingPosition; }
      set { _fullDrawingPosition = value; }
    }

    public Rectangle FullPosition
    {
      get { return _fullPosition; }
      set { _fullPosition = value; }
    }

    public int Priority
    {
      get { return _priority; }
      set { _priority = value; }
    }

  public DLGLayoutData(DLGWidget iWidget)
  {
    _widget = iWidget;
  }

  /// <summary>
  /// DLGGridLayoutData overrides this to also accept its full position and menu content areas.
  /// </summary>
  public virtual bool Contains(Point iPos)
  {
    return _drawingPosition.Contains(iPos);
  }

  }
}
