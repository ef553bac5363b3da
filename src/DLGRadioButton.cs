/*
 * Models a radio button that sizes itself like a push button and keeps its Checked state
 * coordinated with its parent container. When Checked changes, the parent's ToggleRadioChecked
 * decides the resulting state, and that state is written back through the Checked setter.
 */
using System.Drawing;
using System.Windows.Forms;

using com.quavanex.alsavel.codegen.Infra.Interfaces.ComponentModel;

namespace com.quavanex.alsavel.codegen.Dialog.Model
{
    public class DLGRadioButton : DLGComponent
    {
        public DLGRadioButton( DLGDialogModel iDialogModel, VSDComponentDescriptor iComponentModel)
            : base( iDialogModel, iComponentModel )
        {
            // Size.Width must be strictly superior to TextT.Length
            SetMinimalSize(new Size( 22, 17 ));
        }

        public override void UpdateMinimalSize()
        {
            if (IconNormal != null)
            {
                SetMinimalSize(new Size(IconNormal.Width+5,IconNormal.Height+5));
                return;
            }

            Size textSize = System.Windows.Forms.TextRenderer.MeasureText(Title, Control.DefaultFont);
            SetMinimalSize(new Size(textSize.Width + 16, 17));
        }

        protected override void OnPropertyChanged(string iPropertyName)
        {
            if (iPropertyName == "Checked")
            {
                // With no parent container, the new value stays as set. Otherwise the parent's
                // answer replaces it before the base handler runs.
                if (_parentContainer != null) Checked = _parentContainer.ToggleRadioChecked(this);
            }
            base.OnPropertyChanged(iPropertyName);
        }

        public bool Checked
        {
            get
            {
                object val = GetValue("Checked");
                if (val == null) return false;
                return (bool)val;
            }
            // The setter stores through ChangeValue rather than a field, so the value lives in the
            // same stored values that the getter reads.
            set { ChangeValue("Checked", value); }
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
