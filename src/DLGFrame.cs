/*
 * Models a titled frame, a layout container whose minimal width grows with its measured title
 * while its minimal height stays at 70. HideTitle reads an optional flag that defaults to false.
 */
using System;

using System.Drawing;
using System.Windows.Forms;

using com.quavanex.alsavel.codegen.Infra.Interfaces.ComponentModel;

namespace com.quavanex.alsavel.codegen.Dialog.Model
{
    /// <summary>
    /// Represents an IDD Frame
    /// </summary>
    public class DLGFrame : DLGLayoutContainer
    {
        public DLGFrame( DLGDialogModel iDialogModel, VSDComponentDescriptor iComponentModel )
            : base( iDialogModel, iComponentModel )
        {
            SetMinimalSize(new Size( 70, 70 ));
            _borderSize = new Rectangle(5, 15, 5, 10);
            _interRowSize = 5;
            _interColSize = 5;
        }

        public override void UpdateMinimalSize()
        {
            Size textSize = System.Windows.Forms.TextRenderer.MeasureText( Title, Control.DefaultFont );
            // The width is the measured title width plus 10, but never below 70: a 100-pixel title
            // gives 110, while a 40-pixel title stays at 70.
            int minWidth  = Math.Max( 70, textSize.Width + 10 );
            SetMinimalSize( new Size( minWidth, 70 ) );
        }

        public bool HideTitle
        {
            get
            {
                object val = GetValue("HideTitle");
                if (val == null) return false;
                return (bool)val;
            }
        }
    }
}
