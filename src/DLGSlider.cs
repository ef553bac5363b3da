/*
 * Models a slider whose minimal size follows its Direction: 80x30 when horizontal and 30x80 when
 * vertical. Both initialization and later changes of Direction reapply that size, and only a later
 * change also calls SwitchAttachments.
 */
using System.Drawing;
using System.Windows.Forms;

using com.quavanex.alsavel.codegen.Infra.Interfaces.ComponentModel;

namespace com.quavanex.alsavel.codegen.Dialog.Model
{
    #region Widgets
    public class DLGSlider : DLGComponent
    {
        public DLGSlider( DLGDialogModel iDialogModel, VSDComponentDescriptor iComponentModel )
            : base( iDialogModel, iComponentModel )
        {
            SetMinimalSize(new Size( 80, 30 ));
        }

        protected override void OnPropertyChanged(string iPropertyName)
        {
            if ( iPropertyName == "Direction" )
            {
                DirectionChanged( Direction );
                // Attachments are swapped only on a change after initialization, so a slider
                // loaded as vertical keeps the attachments it was given.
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

        /// <summary>
        /// The two sizes are transposes of each other, so switching direction swaps width and
        /// height, and the 80x30 constructor size matches the Horizontal default.
        /// </summary>
        private void DirectionChanged( DLGDirectionHV iDirection )
        {
            if( iDirection == DLGDirectionHV.Horizontal )
            {
                SetMinimalSize(new Size( 80, 30 ));
            }
            else
            {
                SetMinimalSize(new Size( 30, 80));
            }
        }

        public DLGDirectionHV Direction
        {
            get
            {
                object val = GetValue("Direction");
                // An unset value defaults to Horizontal, and any stored text other than
                // "Horizontal", whatever its case or spelling, reads as Vertical.
                if (val == null) return DLGDirectionHV.Horizontal;

                string strVal = val.ToString();
                if (strVal == "Horizontal") return DLGDirectionHV.Horizontal;
                return DLGDirectionHV.Vertical;
            }
        }
    }
    #endregion
}
