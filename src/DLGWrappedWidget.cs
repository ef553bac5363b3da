/*
 * Models a widget wrapping a component described by a DLGComponentDescriptor and carries the icon
 * of that descriptor's behavior. Its minimal size starts at 60x22 with an icon or 50x30 without
 * one. If the component stores integer Width and Height values, those replace the starting size,
 * and from then on any initialization or change of Width or Height reapplies them.
 */
using System.Drawing;
using System.Windows.Forms;

using com.quavanex.alsavel.codegen.Infra.Interfaces.ComponentModel;
using com.quavanex.alsavel.codegen.Dialog.Model.ComponentModel;

namespace com.quavanex.alsavel.codegen.Dialog.Model
{
    public class DLGWrappedWidget : DLGComponent
    {
        private Image _icon;
        public Image Icon
        {
            get { return _icon; }
        }
        /// <summary>
        /// This is set only in the constructor, and only when both dimensions were integers at that
        /// point; otherwise later Width or Height updates are ignored.
        /// </summary>
        private bool _useComponentDims = false;

        public DLGWrappedWidget(DLGDialogModel iDialogModel, VSDComponentDescriptor iComponentModel)
            : base(iDialogModel, iComponentModel)
        {
            DLGComponentDescriptor descriptor = (DLGComponentDescriptor)iComponentModel;
            _icon = descriptor.Behavior.Icon;
            if (_icon == null)
                SetMinimalSize(new Size(50, 30));
            else
                SetMinimalSize(new Size(60, 22));
                
            object width = GetValue("Width");
            object height = GetValue("Height");
            // Both values must be boxed ints; if either is unset or of another type, the
            // icon-based default stays.
            if (width != null && width is int && height != null && height is int)
            {
                int w = (int)width;
                int h = (int)height;
                SetMinimalSize(new Size(w, h));
                _useComponentDims = true;
            }
        }

        protected override void OnPropertyInitialized(string iPropertyName)
        {
            UpdateDimensions(iPropertyName);
            base.OnPropertyInitialized(iPropertyName);
        }

        protected override void OnPropertyChanged(string iPropertyName)
        {
            UpdateDimensions(iPropertyName);
            base.OnPropertyChanged(iPropertyName);
        }

        private void UpdateDimensions(string iPropertyName)
        {
            if (_useComponentDims)
            {
                if (iPropertyName == "Width" || iPropertyName == "Height")
                {
                    object width = GetValue("Width");
                    object height = GetValue("Height");
                    // The pair is read together, so a change to Width alone also reapplies the
                    // current Height. A non-integer value in either skips the update and keeps the
                    // previous minimum.
                    if (width != null && width is int && height != null && height is int)
                    {
                        int w = (int)width;
                        int h = (int)height;
                        SetMinimalSize(new Size(w, h));
                    }
                }
            }
        }

    }
}
