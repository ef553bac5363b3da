namespace com.quavanex.alsavel.codegen.Dialog.Model
{
    /// <summary>
    /// Helper class to handle anchors for widgets <BR>
    /// This class is used to get and Set automatic anchorings of a widget in a grid based container
    /// </summary>
    public class DLGAnchor
    {
        private bool _left;
        private bool _right;
        private bool _top;
        private bool _bottom;
        private bool _constantWidth;
        private bool _constantHeight;

        /// <summary>
        /// Anchor constructor
        /// </summary>
        public DLGAnchor()
        {
            _left = true;
            _top = true;
            _right = false;
            _bottom = false;
            _constantWidth = false;
            _constantHeight = false;
        }

        /// <summary>
        /// Indicate if this anchor is attached to the left of the container grid
        /// </summary>
        public bool AttachedToLeft
        {
            get { return _left; }
            set { _left = value; }
        }

        /// <summary>
        /// Indicate if this anchor is attached to the right of the container grid
        /// </summary>
        public bool AttachedToRight
        {
            get { return _right; }
            set { _right = value; }
        }

        /// <summary>
        /// Indicate if this anchor is attached to the top of the container grid
        /// </summary>
        public bool AttachedToTop
        {
            get { return _top; }
            set { _top = value; }
        }

        /// <summary>
        /// Indicate if this anchor is attached to the bottom of the container grid
        /// </summary>
        public bool AttachedToBottom
        {
            get { return _bottom; }
            set { _bottom = value; }
        }

        /// <summary>
        /// Indicate if this anchor is constraining the width of a widget
        /// </summary>
        public bool ConstantWidth
        {
            get { return _constantWidth; }
            set { _constantWidth = value; }
        }

        /// <summary>
        /// Indicate if this anchor is constraining the height of a widget
        /// </summary>
        public bool ConstantHeight
        {
            get { return _constantHeight; }
            set { _constantHeight = value; }
        }

        /// <summary>
        /// Initialize all values from a serialisation of the anchor (like the one returned by ToString())
        /// </summary>
        /// <param name="iString">the serialization of the anchor</param>
        public void FromString(string iString)
        {
            // Parsing uses substring tests, so separators and order do not matter; any string
            // containing "Left" anywhere sets the left flag. A null string throws.
            _left = iString.Contains("Left");
            _right = iString.Contains("Right");
            _top = iString.Contains("Top");
            _bottom = iString.Contains("Bottom");
            _constantWidth = iString.Contains("CstWidth");
            _constantHeight = iString.Contains("CstHeight");
        }

        /// <summary>
        /// Returns a string containing all the information specified by this anchor, this string can be further used with method FromString to
        /// get back all values inside an anchor
        /// </summary>
        /// <returns>the serialization of the anchor</returns>
        public override string ToString()
        {
            // Emits flags in the order Left, Top, Right, Bottom, CstWidth, CstHeight, joined by
            // ";". With the default left and top flags it gives "Left;Top". With no flags set it
            // gives "", which FromString turns back into all false.
            string str = "";
            bool added = false;
            if (_left)
            {
                str += "Left";
                added = true;
            }
            if (_top)
            {
                if (added) str += ";";
                str += "Top";
                added = true;
            }
            if (_right)
            {
                if (added) str += ";";
                str += "Right";
                added = true;
            }
            if (_bottom)
            {
                if (added) str += ";";
                str += "Bottom";
                added = true;
            }
            if (_constantWidth)
            {
                if (added) str += ";";
                str += "CstWidth";
                added = true;
            }
            if (_constantHeight)
            {
                if (added) str += ";";
                str += "CstHeight";
                added = true;
            }
            return str;
        }
    }
}
