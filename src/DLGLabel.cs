/*
 * Models a text label whose minimal size follows its normal icon when it has one, and otherwise
 * its title measured with the default control font. Framed reads an optional flag that defaults to
 * false.
 */
using System.Drawing;
using System.Windows.Forms;

using com.quavanex.alsavel.codegen.Infra.Interfaces.ComponentModel;

namespace com.quavanex.alsavel.codegen.Dialog.Model
{
    #region Widgets
    public class DLGLabel : DLGComponent
    {
        public DLGLabel( DLGDialogModel iDialogModel, VSDComponentDescriptor iComponentModel )
            : base( iDialogModel, iComponentModel )
        {
            SetMinimalSize(new Size( 20, 17 ));
        }

        public override void UpdateMinimalSize()
        {
            if (IconNormal != null)
            {
                SetMinimalSize(new Size(IconNormal.Width+5,IconNormal.Height+5));
                return;
            }

            Size textSize = System.Windows.Forms.TextRenderer.MeasureText(Title, Control.DefaultFont);
            // A label adds only 6 pixels to the measured title width, against 16 for the buttons,
            // so a 50-pixel title gives a 56x17 minimum.
            SetMinimalSize(new Size(textSize.Width + 6, 17));
        }

        public bool Framed
        {
            get
            {
                object val = GetValue("Framed");
                if (val == null) return false;
                return (bool)val;
            }
        }
    }
    #endregion
}
