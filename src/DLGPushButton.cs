/*
 * Models a push button whose minimal size starts at 22x17 and is recomputed from its icon or title
 * by UpdateMinimalSize.
 */
using System.Drawing;
using System.Windows.Forms;

using com.quavanex.alsavel.codegen.Infra.Interfaces.ComponentModel;

namespace com.quavanex.alsavel.codegen.Dialog.Model
{
    #region Widgets
    public class DLGPushButton : DLGComponent
    {
        public DLGPushButton( DLGDialogModel iDialogModel, VSDComponentDescriptor iComponentModel )
            : base( iDialogModel, iComponentModel )
        {
            // Size.Width must be strictly superior to TextT.Length
            SetMinimalSize(new Size( 22, 17 ));
        }

        public override void UpdateMinimalSize()
        {
            if( IconNormal != null )
            {
                // An icon, when present, decides the size alone: its own dimensions plus 5 pixels
                // each way.
                SetMinimalSize( new Size( IconNormal.Width + 5, IconNormal.Height+5 ) );
                return;
            }

            Size textSize = System.Windows.Forms.TextRenderer.MeasureText(Title, Control.DefaultFont);
            // Without an icon, the minimum is the title width plus 16 at a fixed height of 17, so
            // a 60-pixel title gives 76x17.
            SetMinimalSize(new Size(textSize.Width + 16, 17));
        }
    }
    #endregion
}
