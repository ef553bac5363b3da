/*
 * Models a list box with an 80x30 starting minimal size. Unlike the combo and the editor, it is
 * created attached to both the right and bottom edges and is resizable in both directions.
 */
using System.Drawing;
using System.Windows.Forms;

using com.quavanex.alsavel.codegen.Infra.Interfaces.ComponentModel;

namespace com.quavanex.alsavel.codegen.Dialog.Model
{
    /// <summary>
    /// Represents an IDD ListBox
    /// </summary>
    public class DLGListBox : DLGComponent
    {
        public DLGListBox( DLGDialogModel iDialogModel, VSDComponentDescriptor iComponentModel )
            : base( iDialogModel, iComponentModel )
        {
            SetMinimalSize(new Size( 80, 30 ));
        }

        public override bool CreateAttachedToRight { get { return true; } }
        public override bool CreateAttachedToBottom { get { return true; } }
        public override bool CreateHorizontallyResizable { get { return true; } }
        public override bool CreateVerticallyResizable { get { return true; } }
    }
}
