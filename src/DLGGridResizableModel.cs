/*
 * Keeps one resizable flag per grid row and per grid column in two bool arrays that start null,
 * which counts as zero rows or columns. Setters and toggles first grow the arrays through Enlarge
 * so the index exists, with new entries false. Insert, split and delete rebuild a copy one entry
 * longer or shorter and shift the later flags. Queries past the end report false, so callers can
 * read any non-negative index without growing the model.
 */
using System.Collections.Generic;

namespace com.quavanex.alsavel.codegen.Dialog.Model
{
  public class DLGGridResizableModel
  {
    /// <summary>
    /// Null means no rows; DeleteRow sets it back to null when the last row is removed.
    /// </summary>
    private bool[] _resizableRows = null;
    private bool[] _resizableCols = null;

    /// <summary>
    /// Indices of resizable rows in ascending order, or an empty list when there are none.
    /// </summary>
    public List<int> ResizableRows
    {
      get
      {
        List<int> list = new List<int>();
        if (_resizableRows == null) return list;
        for (int i = 0; i < _resizableRows.Length; i++)
        {
          if (_resizableRows[i]) list.Add(i);
        }
        return list;
      }
    }

    public List<int> ResizableColumns
    {
      get
      {
        List<int> list = new List<int>();
        if (_resizableCols == null) return list;
        for (int i = 0; i < _resizableCols.Length; i++)
        {
          if (_resizableCols[i]) list.Add(i);
        }
        return list;
      }
    }

    public int NumRows
    {
      get
      {
        if (_resizableRows == null) return 0;
        return _resizableRows.Length;
      }
    }
    public int NumCols
    {
      get
      {
        if (_resizableCols == null) return 0;
        return _resizableCols.Length;
      }
    }

    public DLGGridResizableModel()
    { }

    /// <summary>
    /// Enlarge gets the current column count, so only the rows grow.
    /// </summary>
    public void SetResizableRow(int iRow, bool iIsResizable)
    {
      int numCols = 0;
      if (_resizableCols != null)
      {
        numCols = _resizableCols.Length;
      }
      Enlarge(iRow+1, numCols);
      _resizableRows[iRow] = iIsResizable;
    }

    public void SetResizableCol(int iCol, bool iIsResizable)
    {
      int numRows = 0;
      if (_resizableRows != null)
      {
        numRows = _resizableRows.Length;
      }
      Enlarge(numRows, iCol+1);
      _resizableCols[iCol] = iIsResizable;
    }

    public void ToggleResizableRow(int iRow)
    {
      int numCols = 0;
      if (_resizableCols != null)
      {
        numCols = _resizableCols.Length;
      }
      // A row past the end is first added as false, so toggling it leaves it true.
      Enlarge(iRow+1, numCols);
      _resizableRows[iRow] = !_resizableRows[iRow];
    }

    public void ToggleResizableCol(int iCol)
    {
      int numRows = 0;
      if (_resizableRows != null)
      {
        numRows = _resizableRows.Length;
      }
      Enlarge(numRows, iCol+1);
      _resizableCols[iCol] = !_resizableCols[iCol];
    }

    public bool IsRowResizable(int iRow)
    {
      return (_resizableRows == null || _resizableRows.Length <= iRow) ? false : _resizableRows[iRow];
    }
    public bool IsColResizable(int iCol)
    {
      return (_resizableCols == null || _resizableCols.Length <= iCol) ? false : _resizableCols[iCol];
    }

    /// <summary>
    /// Builds an array one entry longer. Entries before iRow are copied and entries from iRow on
    /// shift up by one. The new entry at iRow is false, or a copy of the old row iRow when
    /// splitting. Example: [T,F] with SplitRow(0) gives [T,T,F], and InsertRow(0) gives [F,T,F].
    /// </summary>
    private void InsertRow(int iRow, bool iIsSplit)
    {
      int numRows = 0;
      if (_resizableRows != null)
      {
        numRows = _resizableRows.Length;
      }
      numRows++;
      bool[] arr = new bool[numRows];
      for(int i = 0; i < numRows; i++)
      {
        if (i == iRow)
        {
              if (iIsSplit)
                arr[i] = IsRowResizable(i);
            else
              arr[i] = false;
        }
        else
        {
          if(i < iRow)
          {
            arr[i] = IsRowResizable(i);
          }
          else
          {
            arr[i] = IsRowResizable(i - 1);
          }
        }
      }
      _resizableRows = arr;
    }

    /// <summary>
    /// Uses the same scheme as the row version, applied to columns.
    /// </summary>
    private void InsertCol(int iCol, bool iIsSplit)
    {
      int numCols = 0;
      if (_resizableCols != null)
      {
        numCols = _resizableCols.Length;
      }
      numCols++;
      bool[] arr = new bool[numCols];
      for (int i = 0; i < numCols; i++)
      {
        if (i == iCol)
        {
              if (iIsSplit)
                arr[i] = IsColResizable(i);
              else
                arr[i] = false;
        }
        else
        {
          if (i < iCol)
          {
            arr[i] = IsColResizable(i);
          }
          else
          {
            arr[i] = IsColResizable(i - 1);
          }
        }
      }
      _resizableCols = arr;
    }

    public void InsertRow(int iRow)
    {
      InsertRow(iRow, false);
    }

    public void InsertCol(int iCol)
    {
      InsertCol(iCol, false);
    }

    /// <summary>
    /// Only grows. A count smaller than or equal to the current length leaves that array untouched,
    /// and old flags keep their index.
    /// </summary>
    public void Enlarge(int iNumRows, int iNumCols)
    {
      int numRows = 0;
      if (_resizableRows != null)
      {
        numRows = _resizableRows.Length;
      }
      if (iNumRows > numRows)
      {
        bool[] arr = new bool[iNumRows];
        for (int i = 0; i < numRows; i++)
        {
          arr[i] = IsRowResizable(i);
        }
        _resizableRows = arr;
      }

      int numCols = 0;
      if (_resizableCols != null)
      {
        numCols = _resizableCols.Length;
      }
      if (iNumCols > numCols)
      {
        bool[] arr2 = new bool[iNumCols];
        for (int i = 0; i < numCols; i++)
        {
          arr2[i] = IsColResizable(i);
        }
        _resizableCols = arr2;
      }
    }


    /// <summary>
    /// An empty model or an out-of-range index is ignored. Example: [T,F,T] with DeleteRow(1) gives
    /// [T,T].
    /// </summary>
    public void DeleteRow(int iRow)
    {
      if (_resizableRows == null)
        return;
      if (iRow < 0 || iRow >= _resizableRows.Length)
        return;

      int numRows = _resizableRows.Length - 1;
      if(numRows == 0)
      {
        _resizableRows = null;
      }
      else
      {
        bool[] arr = new bool[numRows];
        for (int i = 0; i < numRows; i++)
        {
          if (i < iRow)
          {
            arr[i] = IsRowResizable(i);
          }
          else
          {
            arr[i] = IsRowResizable(i+1);
          }
        }
        _resizableRows = arr;
      }
    }

    public void DeleteCol(int iCol)
    {
      if (_resizableCols == null)
        return;
      if (iCol < 0 || iCol >= _resizableCols.Length)
        return;

      int numCols = _resizableCols.Length - 1;
      if (numCols == 0)
      {
        _resizableCols = null;
      }
      else
      {
        bool[] arr = new bool[numCols];
        for (int i = 0; i < numCols; i++)
        {
          if (i < iCol)
          {
            arr[i] = IsColResizable(i);
          }
          else
          {
            arr[i] = IsColResizable(i + 1);
          }
        }
        _resizableCols = arr;
      }
    }

    /// <summary>
    /// The new row copies the resizable flag of the row it splits.
    /// </summary>
    public void SplitRow(int iSelectedRow)
    {
      InsertRow(iSelectedRow, true);
    }

    public void SplitCol(int iSelectedCol)
    {
      InsertCol(iSelectedCol, true);
    }
  }
}
