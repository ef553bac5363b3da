/*
 * Mutable holder for the state of a designer editing operation: a temporary widget, its target
 * container, up to two grid positions, the original grid constraint and an overlap flag.
 */
namespace com.quavanex.alsavel.codegen.Dialog.Model
{
  public class DLGWidgetEditionData
  {
    private DLGWidget _tempwidget;
    private DLGContainer _container;
    private DLGTempGridPosition _position;
    private DLGTempGridPosition _position2;
    private DLGGridLayoutConstraint _originalGridConstraint;
    private bool _overlap;
    private bool _firstPointSet;

    public bool FirstPointSet
    {
      get { return _firstPointSet; }
      set { _firstPointSet = value; }
    }
    public DLGWidget TempWidget
    {
      get { return _tempwidget; }
      set { _tempwidget = value; }
    }
    public DLGGridLayoutConstraint OriginalGridConstraint
    {
      get { return _originalGridConstraint; }
      set { _originalGridConstraint = value; }
    }
    public DLGContainer Container
    {
      get { return _container; }
      set { _container = value; }
    }
    public DLGTempGridPosition Position
    {
      get { return _position; }
      set { _position = value; }
    }
    public DLGTempGridPosition Position2
    {
      get { return _position2; }
      set { _position2 = value; }
    }
    public bool Overlap
    {
      get { return _overlap; }
      set { _overlap = value; }
    }

    public DLGWidgetEditionData()
    {
      Clear();
    }
    /// <summary>
    /// Resets every field except FirstPointSet, which keeps its value across Clear. Because the
    /// constructor calls Clear, a new instance starts with null references and Overlap false.
    /// </summary>
    public void Clear()
    {
      _tempwidget = null;
      _container = null;
      _position = null;
      _position2 = null;
      _overlap = false;
      _originalGridConstraint = null;
    }
  }
}
