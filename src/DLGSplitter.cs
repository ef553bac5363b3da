/*
 * Models a splitter, a container for two children that sit side by side in a 1x2 grid or are
 * stacked in a 2x1 grid. The AlignmentDirection property, whether first initialized or later
 * changed, resets the grid shape and moves the second child's constraint to the other axis. After
 * each child is added, the list is reordered so that, once two children exist, the one in the
 * second cell comes last.
 */
using System.Collections.Generic;

using System.Drawing;
using System.Windows.Forms;

using com.quavanex.alsavel.codegen.Infra.Interfaces.ComponentModel;

namespace com.quavanex.alsavel.codegen.Dialog.Model
{
    /// <summary>
    /// Represents an IDD Splitter
    /// </summary>
    public class DLGSplitter : DLGContainer
    {
        public DLGSplitter( DLGDialogModel iDialogModel, VSDComponentDescriptor iComponentModel )
            : base( iDialogModel, iComponentModel )
        {
            _numRows = 1;
            _numCols = 2;
            _interColSize = 10;
            _interRowSize = 10;
            SetMinimalSize(new Size( 50, 50 ));
            _borderSize = new Rectangle( 5, 5, 5, 5 );
        }

        
        protected override void OnPropertyChanged(string iPropertyName)
        {
            OnSplitterPropertyChanged( iPropertyName );
            base.OnPropertyChanged(iPropertyName);
        }

        protected override void OnPropertyInitialized(string iPropertyName)
        {
            OnSplitterPropertyChanged( iPropertyName );
            base.OnPropertyInitialized(iPropertyName);
        }

        /// <summary>
        /// Initialization and change share this handler, so a loaded splitter gets the same grid
        /// shape as one edited later.
        /// </summary>
        private void OnSplitterPropertyChanged( string iPropertyName )
        {
            if ( iPropertyName == "AlignmentDirection" )
            {
                ModifyAlignment( AlignmentDirection );
            }
        }

        /// <summary>
        /// Modify the alignement of the two child
        /// </summary>
        private void ModifyAlignment( DLGDirectionHV iDirection )
        {
            if ( iDirection == DLGDirectionHV.Horizontal )
            {
                _numRows = 1;
                _numCols = 2;
            }
            else
            {
                _numRows = 2;
                _numCols = 1;
            }

            // swap constraint
            foreach (DLGWidget comp in _children)
            {
                DLGGridLayoutConstraint constr = comp.LayoutConstraint;
                // Only a child in the second cell moves: going horizontal turns row 1 into column
                // 1, and going vertical turns column 1 into row 1. For example, going vertical
                // moves a child at (0,1) to (1,0), while a child at (0,0) stays where it is.
                if (iDirection == DLGDirectionHV.Horizontal && constr.Row == 1)
                {
                    constr.Row = 0;
                    constr.Col = 1;
                }
                else if (iDirection == DLGDirectionHV.Vertical && constr.Col == 1)
                {
                    constr.Col = 0;
                    constr.Row = 1;
                }
            }
        }
        
        public override void AddChild(DLGWidget widget)
        {
            base.AddChild(widget);
            ReorderChildren();
        }

        private void ReorderChildren()
        {
            // This only acts with exactly two children; with one child, or more than two, the
            // order is left as it is.
            if (_children.Count == 2)
            {
                DLGGridLayoutConstraint constr1 = _children[0].LayoutConstraint;
                // If the first child sits in the second cell (row or column 1), it is moved to the
                // end, so the child at (0,0) comes first.
                if (constr1.Row == 1 || constr1.Col == 1)
                {
                    DLGWidget widget1 = _children[0];
                    _children.Remove(widget1);
                    _children.Add(widget1);
                }
            }
        }
        
        public DLGDirectionHV AlignmentDirection
        {
            get
            {
                object val = GetValue("AlignmentDirection");
                if (val == null) return DLGDirectionHV.Horizontal;

                string strVal = val.ToString();
                if (strVal == "Horizontal") return DLGDirectionHV.Horizontal;
                return DLGDirectionHV.Vertical;
            }
        }
    }
}
