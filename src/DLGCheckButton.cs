/*
 * Models a check button in the dialog designer. It starts from a fixed minimal size and can
 * recompute that size from its normal icon or from its measured title. Its Checked and
 * UseButtonLook flags come from the component's stored values and read as false when unset.
 */
using System.Drawing;
using System.Windows.Forms;

using com.quavanex.alsavel.codegen.Infra.Interfaces.ComponentModel;

namespace com.quavanex.alsavel.codegen.Dialog.Model
{
    public class DLGCheckButton : DLGComponent
    {
        public DLGCheckButton( DLGDialogModel iDialogModel, VSDComponentDescriptor iComponentModel )
            : base( iDialogModel, iComponentModel )
        {
            // Size.Width must be strictly superior to TextT.Length
            SetMinimalSize(new Size( 22, 17 ));
        }

        public override void UpdateMinimalSize()
        {
            if (IconNormal != null)
            {
                // When an icon is set, it alone decides the size: the icon plus 5 pixels each way,
                // so a 16x16 icon gives 21x21.
                SetMinimalSize(new Size(IconNormal.Width+5,IconNormal.Height+5));
                return;
            }

            Size textSize = System.Windows.Forms.TextRenderer.MeasureText(Title, Control.DefaultFont);
            SetMinimalSize(new Size(textSize.Width + 16, 17));
        }

        public bool Checked
        {
            get
            {
                object val = GetValue("Checked");
                if (val == null) return false;
                return (bool)val;
            }
        }
        public bool UseButtonLook
        {
            get
            {
                object val = GetValue("UseButtonLook");
                if (val == null) return false;
                return (bool)val;
            }
        }
    }
}
