/*
 * Models a parameter frame whose Rendering property maps a stored value onto one of three
 * rendering modes, with a fixed 60x22 starting minimal size.
 */
using System.Drawing;
using System.Windows.Forms;

using com.quavanex.alsavel.codegen.Infra.Interfaces.ComponentModel;

namespace com.quavanex.alsavel.codegen.Dialog.Model
{
    public class DLGCkeParamFrame : DLGComponent
    {
        public DLGCkeParamFrame( DLGDialogModel iDialogModel, VSDComponentDescriptor iComponentModel )
            : base( iDialogModel, iComponentModel )
        {
            // Size.Height must be greater than or equal to TextFont.Height+4
            SetMinimalSize(new Size( 60, 22));
        }

        public DLGCkeParamFrameRendering Rendering
        {
            get
            {
                object val = GetValue("Rendering");
                if (val == null) return DLGCkeParamFrameRendering.Spinner;
                // The stored value is compared as text, and only the exact strings "Combo" and
                // "Editor" pick those modes, so any other value falls back to Spinner, as does an
                // unset one.
                string strVal = val.ToString();

                if (strVal == "Combo") return DLGCkeParamFrameRendering.Combo;
                if (strVal == "Editor") return DLGCkeParamFrameRendering.Editor;
                return DLGCkeParamFrameRendering.Spinner;
            }
        }
    }
}
