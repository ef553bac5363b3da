/*
 * Models an icon box, a menu container that accepts only push buttons, check buttons and widgets
 * whose behavior is Void, all laid out in a grid. Its Direction property sets the orientation.
 * When Direction changes, the row and column counts are swapped, and every child's row and column
 * are swapped with them, so the layout turns while each child keeps its relative place. Adding a
 * child checks its behavior, records the first child as the top child, and then re-sorts the
 * children with DLGWidgetComparer.
 */
using System;

using System.Drawing;
using System.Windows.Forms;

using com.quavanex.alsavel.codegen.Infra.Interfaces.ComponentModel;
using com.quavanex.alsavel.codegen.Infra.Interfaces;

namespace com.quavanex.alsavel.codegen.Dialog.Model
{
    public class DLGIconBox : DLGMenuContainer
    {
        /// <summary>
        /// Orientation already applied to the grid. It starts as Vertical, matching the
        /// MenuDirection default, and prevents a second swap for the same direction.
        /// </summary>
        private DLGDirectionHV _previousDir;

        public DLGIconBox( DLGDialogModel iDialogModel, VSDComponentDescriptor iComponentModel )
            : base( iDialogModel, iComponentModel )
        {
            _numRows = 0;
            _numCols = 1;
            _previousDir = DLGDirectionHV.Vertical;
            _interColSize = 5;
            _interRowSize = 5;
			SetMinimalSize(new Size( 30, 22 ));
            _borderSize = new Rectangle( 5, 20, 5, 10 );
        }

        protected override void OnPropertyChanged(string iPropertyName)
        {
            if ( iPropertyName == "Direction" )
            {
                DirectionChanged( MenuDirection );
            }
            base.OnPropertyChanged(iPropertyName);
        }

        /// <summary>
        /// Switch rows and columns
        /// Used for resize widget by the way
        /// </summary>
        private void DirectionChanged( DLGDirectionHV iDirection )
        {
            // Without this check, a repeated notification with the same direction would swap rows
            // and columns back and undo the layout.
            if( iDirection == _previousDir ) return;
            _previousDir = iDirection;

            int temp = _numRows;
            _numRows = _numCols;
            _numCols = temp;

            foreach( DLGWidget child in _children )
            {
                DLGGridLayoutConstraint gridConstr = child.LayoutConstraint;
                temp = gridConstr.Row;
                gridConstr.Row = gridConstr.Col;
                gridConstr.Col = temp;
            }
        }

        public override bool CanAddChild( DLGWidget iWidget, out string oErrorMessage )
        {
            oErrorMessage = "";
            if( iWidget.Behavior != DLGBehaviorType.PushButton &&
                iWidget.Behavior != DLGBehaviorType.CheckButton &&
                iWidget.Behavior != DLGBehaviorType.Void )
            {
                oErrorMessage = VSDGlobalResourceHandler.GetMessage("IDDDesignerMsg", "InvalidIconBoxChild");
                return false;
            }
            return true;
        }

        public override void AddChild( DLGWidget iWidget )
        {
            // This repeats the test in CanAddChild; here a rejected widget causes the localized
            // message to be shown and the widget is not added.
            if( iWidget.Behavior != DLGBehaviorType.PushButton &&
                iWidget.Behavior != DLGBehaviorType.CheckButton &&
                iWidget.Behavior != DLGBehaviorType.Void )
            {
                VSDMessaging.ShowNLSMessage("IDDDesignerMsg", "InvalidIconBoxChild");
                return;
            }
            base.AddChild( iWidget );
            // The top child is set only when none exists yet, and it is read before
            // ReorderChildren, so it is whichever child sits at index 0 before sorting.
            if( _topChild == null ) _topChild = _children[0];

            ReorderChildren();
        }

        public override DLGDirectionHV MenuDirection
        {
            get
            {
                object val = GetValue( "Direction" );
                if ( val == null ) return DLGDirectionHV.Vertical;
                
                string strVal = val.ToString();
                if (strVal == "Horizontal") return DLGDirectionHV.Horizontal;
                return DLGDirectionHV.Vertical;
            }
        }

        public override int NumItemsPerLine
        {
            get
            {
                object val = GetValue("NumIconsPerRow");
                if (val == null) return 1;
                // The stored value is cast straight to int, and zero or negative counts are
                // clamped to 1, so -3 gives 1.
                int numItems = (int)val;
                if ( numItems <= 0 ) numItems = 1;
                return numItems;
            }
        }

        public void ReorderChildren()
        {
            _children.Sort(new DLGWidgetComparer());
        }
    }
}
