/*
 * Keeps a grid of rows and columns with one pixel size per row and column, and turns those sizes
 * into boundary positions and an overall grid size. The expected order is: set Rows and Cols, call
 * InitGridSize to give every row and column the 20 pixel minimum, adjust sizes with SetRowSize and
 * SetColSize, call ComputeSizes to accumulate positions, then optionally call DecalSizes to add
 * borders and spacing. There is one more position than rows or columns, because positions mark
 * boundaries. The getters return 0 instead of failing when arrays are missing or an index is out
 * of range.
 */
using System.Runtime.CompilerServices;
using System.Drawing;

namespace com.quavanex.alsavel.codegen.Dialog.Model
{
    /// <summary>
    /// Class holding the grid of a grid layout based container
    /// The grid is composed of rows and columns indicated by the number of rows and number of columns <BR>
    /// It keeps the size of each row and column and computes their positions
    /// </summary>
    public class DLGGridData
    {
        /// <summary>
        /// Starting size in pixels for each row and column, and for the whole grid before any
        /// computation.
        /// </summary>
        private const int _minGridSize = 20;
        private int _rows;
        private int _cols;
        /// <summary>
        /// Per-row and per-column sizes, null until InitGridSize runs with a positive count. Their
        /// lengths are fixed at that call, so a later change to Rows or Cols does not resize them.
        /// </summary>
        private int[] _rowsSizes;
        private int[] _colsSizes;
        /// <summary>
        /// Boundary positions, each array one longer than its count: entry i is where row or column
        /// i starts, and the last entry is the far edge.
        /// </summary>
        private int[] _rowPosition;
        private int[] _colPosition;
        private System.Drawing.Size _gridSize;

        public int Rows
        {
            get { return _rows; }
            set
            {
                // Negative counts are clamped to 0 rather than rejected.
                if (value < 0) _rows = 0;
                else _rows = value;
            }
        }

        public int Cols
        {
            get { return _cols; }
            set
            {
                if (value < 0) _cols = 0;
                else _cols = value;
            }
        }

        public DLGGridData()
        {
            _rows = 0;
            _cols = 0;
            _gridSize = new System.Drawing.Size(_minGridSize, _minGridSize);
        }

        public Size Size
        {
            get { return _gridSize; }
        }

        /// <summary>
        /// Resets every size to the minimum. When a count is 0, its previous size array, or null,
        /// is left as it was.
        /// </summary>
        public void InitGridSize()
        {
            if (_rows > 0)
            {
                _rowsSizes = new int[_rows];
                for (int i = 0; i < _rows; i++)
                {
                    _rowsSizes[i] = _minGridSize;
                }
            }
            if (_cols > 0)
            {
                _colsSizes = new int[_cols];
                for (int i = 0; i < _cols; i++)
                {
                    _colsSizes[i] = _minGridSize;
                }
            }
        }

        public void ComputeSizes()
        {
            // Needs InitGridSize to have run with the current Rows and Cols, since the loops read
            // every size entry. The new arrays start at zero, so += acts as plain assignment.
            // Example: sizes 20, 30, 20 give positions 0, 20, 50, 70 and a height of 70.
            _rowPosition = new int[_rows + 1];
            _colPosition = new int[_cols + 1];
            _rowPosition[0] = 0;
            _colPosition[0] = 0;

            //Compute grid width and height
            for (int i = 0; i < _rows; i++)
            {
                _rowPosition[i+1] += _rowPosition[i] + _rowsSizes[i];
            }
            for (int i = 0; i < _cols; i++)
            {
                _colPosition[i+1] += _colPosition[i] + _colsSizes[i];
            }
            _gridSize.Width = _colPosition[_cols];
            _gridSize.Height = _rowPosition[_rows];
        }

        /// <summary>
        /// Works on the positions from ComputeSizes, so it must run after it. Every boundary moves
        /// by the border's X or Y, and boundary i &gt; 0 moves further by half the spacing plus i-1
        /// full spacings. Example: positions 0, 20, 40 with border Y 5 and spacing 5 (half is 2)
        /// become 5, 27, 52. The border Width and Height are then added after the last boundary to
        /// give the grid size.
        /// </summary>
        public void DecalSizes(System.Drawing.Rectangle iBorderSize, int iInterRowSize, int iInterColSize)
        {
            // With no rows or no columns, nothing moves and the grid size stays as it was.
            if (_rows == 0 || _cols == 0) return;
            int dec = 0;
            // Integer halving splits an odd spacing unevenly: a spacing of 5 adds 2 at the
            // boundary and carries the other 3 to the next one.
            int halfInter = iInterRowSize / 2;
            for (int i = 0; i <= _rows; i++)
            {
                _rowPosition[i] += iBorderSize.Y;
                if (i > 0) dec += halfInter;
                _rowPosition[i] += dec;
                if (i > 0) dec += iInterRowSize - halfInter;
            }
            dec = 0;
            halfInter = iInterColSize / 2;
            for (int i = 0; i <= _cols; i++)
            {
                _colPosition[i] += iBorderSize.X;
                if (i > 0) dec += halfInter;
                _colPosition[i] += dec;
                if (i > 0) dec += iInterColSize - halfInter;
            }
            _gridSize.Width = _colPosition[_cols] + iBorderSize.Width;
            _gridSize.Height = _rowPosition[_rows] + iBorderSize.Height;
        }

        /// <summary>
        /// Valid indexes run from 0 to Rows inclusive, because positions are boundaries. Before
        /// ComputeSizes has run, or when the index is out of range, the result is 0.
        /// </summary>
        public int GetRowPosition(int iRow)
        {
            if (_rowPosition == null) return 0;
            if (iRow >= 0 && iRow <= _rows)
                return _rowPosition[iRow];
            else return 0;
        }

        public int GetColPosition(int iCol)
        {
            if (_colPosition == null) return 0;
            if (iCol >= 0 && iCol <= _cols)
                return _colPosition[iCol];
            else return 0;
        }

        /// <summary>
        /// Sizes are indexed from 0 to Rows minus 1. A size change only affects positions after the
        /// next ComputeSizes.
        /// </summary>
        public int GetRowSize(int iRow)
        {
            if (_rowsSizes == null) return 0;
            if (iRow >= 0 && iRow < _rows)
                return _rowsSizes[iRow];
            else return 0;
        }

        /// <summary>
        /// Out-of-range rows, and calls made before InitGridSize, are silently ignored.
        /// </summary>
        public void SetRowSize(int iRow, int iSize)
        {
            if (_rowsSizes == null) return;
            if (iRow >= 0 && iRow < _rows)
                _rowsSizes[iRow] = iSize;
        }

        public int GetColSize(int iCol)
        {
            if (_colsSizes == null) return 0;
            if (iCol >= 0 && iCol < _cols)
                return _colsSizes[iCol];
            else return 0;
        }

        public void SetColSize(int iCol, int iSize)
        {
            if (_colsSizes == null) return;
            if (iCol >= 0 && iCol < _cols)
                _colsSizes[iCol] = iSize;
        }

        /// <summary>
        /// Returns the internal array itself, so changes made through it alter this grid; it is
        /// null before ComputeSizes.
        /// </summary>
        public int[] RowsPosition
        {
            get { return _rowPosition; }
        }
        public int[] ColsPosition
        {
            get { return _colPosition; }
        }
    }
}
