using System;

namespace com.quavanex.alsavel.codegen.Dialog.Model
{
    /// <summary>
    /// this class represent a constraint used by grid layout it indicate the position of a widget in a grid
    /// </summary>
    public class DLGGridLayoutConstraint
    {
        private int _x;
        private int _y;
        private int _width;
        private int _height;
        private DLGAnchor _anchor;

        /// <summary>
        /// Fills one cell at the top-left corner. The anchor is widened to all four sides, so by
        /// default the widget stretches with its cell.
        /// </summary>
        public DLGGridLayoutConstraint()
        {
            _x = 0;
            _y = 0;
            _width = 1;
            _height = 1;
            _anchor = new DLGAnchor();
            _anchor.AttachedToRight = true;
            _anchor.AttachedToBottom = true;
        }

        /// Access to the row (vertical position) value
        public int Row
        {
            get { return _y; }
            set { if (value < 0) throw new Exception("Invalid value for a Row constraint, the value should be positive"); _y = value; }
        }

        /// Access to the column (horizontal position) value
        public int Col
        {
            get { return _x; }
            set { if (value < 0) throw new Exception("Invalid value for a Column constraint, the value should be positive"); _x = value; }
        }

        /// Access to the number of columns spanned by the widget
        public int Width
        {
            get { return _width; }
            // Zero is accepted, so a constraint can span no columns or rows.
            set { if (value < 0) throw new Exception("Invalid value for a Width constraint, the value should be positive"); _width = value; }
        }

        /// Access to the number of rows spanned by the widget
        public int Height
        {
            get { return _height; }
            set { if (value < 0) throw new Exception("Invalid value for a Height constraint, the value should be positive"); _height = value; }
        }

        /// Access to the anchor of the widget in its grid cells
        public DLGAnchor Anchor
        {
            get { return _anchor; }
            set { _anchor = value; }
        }
    }
}
