/*
 * Models a spinner with an 80x30 starting minimal size that is created attached to the right and
 * resizable horizontally.
 */
using System.Drawing;
using System.Windows.Forms;

using com.quavanex.alsavel.codegen.Infra.Interfaces.ComponentModel;

namespace com.quavanex.alsavel.codegen.Dialog.Model
{
    /// <summary>
    /// Represents an IDD Spinner
    /// </summary>
    public class DLGSpinner : DLGComponent
    {
        public DLGSpinner( DLGDialogModel iDialogModel, VSDComponentDescriptor iComponentModel )
            : base( iDialogModel, iComponentModel )
        {
            SetMinimalSize(new Size( 80, 30 ));
        }

        public string Text
        {
            get
            {
                object val = GetValue("Text");
                // An unset Text reads as an empty string. A stored value that is not a string
                // makes the cast throw InvalidCastException.
                if (val == null) return "";
                return (string)val;
            }
        }

        public override bool CreateAttachedToRight { get { return true; } }
        public override bool CreateHorizontallyResizable { get { return true; } }
    }
}
