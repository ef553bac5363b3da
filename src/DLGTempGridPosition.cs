namespace com.quavanex.alsavel.codegen.Dialog.Model
{
  /// <summary>
  /// Helper class to identify the possible allocation of new widget with DLGTempGridConstraint
  /// This class is used for drag/drop operations in the designer
  /// </summary>
  public class DLGTempGridPosition
  {
    /// <summary>
    /// Row and column are stored as given, with no range check against the grid.
    /// </summary>
    private int _row;
    private int _col;
    private bool _isBeforeRow;
    private bool _isBeforeCol;

    /// <summary>
    /// Returns the corresponding grid row
    /// </summary>
    public int Row
    {
      get { return _row; }
    }
    /// <summary>
    /// Returns the corresponding grid col
    /// </summary>
    public int Col
    {
      get { return _col; }
    }
    /// <summary>
    /// Returns true if the new allocation is in the row or the following row
    /// </summary>
    public bool BeforeRow
    {
      get { return _isBeforeRow; }
    }
    /// <summary>
    /// Returns true if the new allocation is in the col or the following col
    /// </summary>
    public bool BeforeCol
    {
      get { return _isBeforeCol; }
    }

    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="iRow"></param>
    /// <param name="iCol"></param>
    /// <param name="iBeforeRow"></param>
    /// <param name="iBeforeCol"></param>
    public DLGTempGridPosition(int iRow, int iCol, bool iBeforeRow, bool iBeforeCol)
    {
      _row = iRow;
      _col = iCol;
      // The two flags are independent, so a position may be before the row, before the column,
      // both or neither.
      _isBeforeRow = iBeforeRow;
      _isBeforeCol = iBeforeCol;
    }
  }
}
