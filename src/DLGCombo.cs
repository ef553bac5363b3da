/*
 * Models a combo box with a fixed 80x22 starting minimal size; both overrides report true, so a
 * new combo is created attached to the right and resizable horizontally.
 */
using System.Drawing;
using System.Windows.Forms;

using com.quavanex.alsavel.codegen.Infra.Interfaces.ComponentModel;

namespace com.quavanex.alsavel.codegen.Dialog.Model
{
    public class DLGCombo : DLGComponent
    {
        public DLGCombo( DLGDialogModel iDialogModel, VSDComponentDescriptor iComponentModel )
            : base( iDialogModel, iComponentModel )
        {
            // Size.Height must be greater than or equal to Constant TextFont.Height+16
            SetMinimalSize(new Size( 80, 22));
        }

        public override bool CreateAttachedToRight { get { return true; } }
        public override bool CreateHorizontallyResizable { get { return true; } }
    }
}
