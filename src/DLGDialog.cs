/*
 * Models the top-level dialog, a layout container whose window options and standard button bar are
 * read from the component's stored values. Each getter falls back to a default when its value is
 * unset. Window options and most button-use flags default to false, while OK and Cancel default to
 * used. Every enable flag defaults to true, and each button title defaults to its English label
 * when it is unset or empty. The constructor fixes the dialog's minimal size, border and grid
 * spacing, and leaves it without a parent container.
 */
using System.Drawing;
using System.Windows.Forms;

using com.quavanex.alsavel.codegen.Infra.Interfaces.ComponentModel;

namespace com.quavanex.alsavel.codegen.Dialog.Model
{
    public class DLGDialog : DLGLayoutContainer
    {
        public bool TitleBarHelpButton { get { object val = GetValue("TitleBarHelpButton"); if (val == null) return false; return (bool)val; } }
        public bool NotResizable { get { object val = GetValue("NotResizable"); if (val == null) return false; return (bool)val; } }
        #region buttons use property

        public bool UseOKCancelPreviewButtons { get { object val = GetValue("UseOKCancelPreviewButtons"); if (val == null) return false; return (bool)val; } }
        public bool UseOKApplyCloseButtons { get { object val = GetValue("UseOKApplyCloseButtons"); if (val == null) return false; return (bool)val; } }
        public bool UseCloseButton { get { object val = GetValue("UseCloseButton"); if (val == null) return false; return (bool)val; } }
        public bool NoButtons { get { object val = GetValue("NoButtons"); if (val == null) return false; return (bool)val; } }
        public bool UseHelpButton { get { object val = GetValue("UseHelpButton"); if (val == null) return false; return (bool)val; } }
        /// <summary>
        /// Unlike the other button-use flags, Cancel (and OK below) reads as true when unset, so a
        /// dialog with no stored button settings reports both buttons as used.
        /// </summary>
        public bool UseCancelButton { get { object val = GetValue("UseCancelButton"); if (val == null) return true; return (bool)val; } }
        public bool UseApplyButton { get { object val = GetValue("UseApplyButton"); if (val == null) return false; return (bool)val; } }
        public bool UseOKButton { get { object val = GetValue("UseOKButton"); if (val == null) return true; return (bool)val; } }
        #endregion

        #region buttons enable state
        public bool ApplyBtnEnabled { get { object val = GetValue("ApplyBtnEnabled"); if (val == null) return true; return (bool)val; } }
        public bool CancelBtnEnabled { get { object val = GetValue("CancelBtnEnabled"); if (val == null) return true; return (bool)val; } }
        public bool CloseBtnEnabled { get { object val = GetValue("CloseBtnEnabled"); if (val == null) return true; return (bool)val; } }
        public bool HelpBtnEnabled { get { object val = GetValue("HelpBtnEnabled"); if (val == null) return true; return (bool)val; } }
        public bool OKBtnEnabled { get { object val = GetValue("OKBtnEnabled"); if (val == null) return true; return (bool)val; } }
        public bool PreviewBtnEnabled { get { object val = GetValue("PreviewBtnEnabled"); if (val == null) return true; return (bool)val; } }
        #endregion

        #region buttons title
        /// <summary>
        /// An empty title is treated like an unset one, so a cleared title returns the default
        /// label rather than an empty string.
        /// </summary>
        public string ApplyBtnTitle { get { object val = GetValue("ApplyBtnTitle"); if (val == null || (string)val == "") return "Apply"; return (string)val; } }
        public string CancelBtnTitle { get { object val = GetValue("CancelBtnTitle"); if (val == null || (string)val == "") return "Cancel"; return (string)val; } }
        public string HelpBtnTitle { get { object val = GetValue("HelpBtnTitle"); if (val == null || (string)val == "") return "Help"; return (string)val; } }
        public string OKBtnTitle { get { object val = GetValue("OKBtnTitle"); if (val == null || (string)val == "") return "OK"; return (string)val; } }
        public string PreviewBtnTitle { get { object val = GetValue("PreviewBtnTitle"); if (val == null || (string)val == "") return "Preview"; return (string)val; } }
        #endregion

        public DLGDialog(DLGDialogModel iDialogModel, VSDComponentDescriptor iComponentModel)
            : base(iDialogModel, iComponentModel)
        {
            SetMinimalSize(new Size(310, 100));
            // The border and spacing are assigned after the base constructor has run, so these
            // values replace whatever the base class set.
            _borderSize = new Rectangle(5, 30, 5, 50);
            // The dialog is the top of the widget tree, so it has no parent container.
            _parentContainer = null;
            _interRowSize = 5;
            _interColSize = 5;
        }
    }
}
