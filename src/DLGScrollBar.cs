/*
 * Models a scroll bar whose minimal size follows its Direction: 80x20 when horizontal and 20x80
 * when vertical. The size is reapplied both when the property is first initialized and when it
 * later changes, but only a later change also calls SwitchAttachments.
 */
using System.Drawing;
using System.Windows.Forms;

using com.quavanex.alsavel.codegen.Infra.Interfaces.ComponentModel;

namespace com.quavanex.alsavel.codegen.Dialog.Model
{
    public class DLGScrollBar : DLGComponent
    {
        public DLGScrollBar( DLGDialogModel iDialogModel, VSDComponentDescriptor iComponentModel )
            : base( iDialogModel, iComponentModel )
        {
            SetMinimalSize(new Size( 80, 20 ));
        }

        protected override void OnPropertyChanged(string iPropertyName)
        {
            if ( iPropertyName == "Direction" )
            {
                DirectionChanged( Direction );
                // Only a change after initialization swaps the attachments; at initialization they
                // are left untouched.
                SwitchAttachments();
            }
            base.OnPropertyChanged(iPropertyName);
        }

        protected override void OnPropertyInitialized(string iPropertyName)
        {
            if ( iPropertyName == "Direction" )
            {
                DirectionChanged( Direction );
            }
            base.OnPropertyInitialized(iPropertyName);
        }

        public override bool CreateAttachedToRight { get { return true; } }
        
        private void DirectionChanged( DLGDirectionHV iDirection )
        {
            // The vertical size is the horizontal one transposed, so switching direction swaps
            // width and height.
            if( iDirection == DLGDirectionHV.Horizontal )
            {
                SetMinimalSize(new Size( 80, 20 ));
            }
            else
            {
                SetMinimalSize(new Size( 20, 80));
            }
        }

        public DLGDirectionHV Direction
        {
            get
            {
                object val = GetValue("Direction");
                // An unset value defaults to Horizontal, and any stored text other than
                // "Horizontal" reads as Vertical.
                if (val == null) return DLGDirectionHV.Horizontal;

                string strVal = val.ToString();
                if (strVal == "Horizontal") return DLGDirectionHV.Horizontal;
                return DLGDirectionHV.Vertical;
            }
        }
    }
}
