/*
 * Models a text editor widget. It starts from a 100x20 minimal size, is created attached to the
 * right and horizontally resizable, and exposes its ReadOnly flag and Text from the stored values.
 */
using System.Drawing;
using System.Windows.Forms;

using com.quavanex.alsavel.codegen.Infra.Interfaces.ComponentModel;

namespace com.quavanex.alsavel.codegen.Dialog.Model
{
    public class DLGEditor : DLGComponent
    {
        public DLGEditor( DLGDialogModel iDialogModel, VSDComponentDescriptor iComponentModel )
            : base( iDialogModel, iComponentModel )
        {
            // Size.Height must be greater than or equal to Constant TextFont.Height+8
            SetMinimalSize(new Size( 100, 20));
        }

        public override bool CreateAttachedToRight { get { return true; } }
        public override bool CreateHorizontallyResizable { get { return true; } }

        public bool ReadOnly
        {
            get
            {
                object val = GetValue("ReadOnly");
                if (val == null) return false;
                return (bool)val;
            }
        }
        public string Text
        {
            get
            {
                object val = GetValue("Text");
                // An unset text reads as an empty string rather than null, so callers can use the
                // result without a null check.
                if (val == null) return "";
                return (string)val;
            }
        }
    }
}
