/*
 * Carries per-file options for a dialog: its visibility, whether it handles resources, and a
 * module resources string. Changing Visibility raises VisibilityChanged, and DLGDialogModel reads
 * Visibility to decide whether the dialog is exported.
 */
using System;
using System.Runtime.CompilerServices;

namespace com.quavanex.alsavel.codegen.Dialog.Model
{
    /// <summary>
    /// Loading options for the dialog model
    /// </summary>
    /// <remarks>
    /// The load can be performed according those loading options
    /// </remarks>
    public class DLGDialogFileInfo
    {

        #region Variables
        private EventHandler _visibilityChanged;

        private Infra.Interfaces.VSDFileVisibility _visibility;
        private bool _handleResources;
        private string _moduleResources;
        #endregion
        
        #region Accessors
        public Infra.Interfaces.VSDFileVisibility Visibility
        {
            get { return _visibility; }
            set 
            {
                // The event fires only on a real change, so assigning the current value again is
                // silent. Handlers receive this object as sender and null event args.
                if (value != _visibility)
                {
                    _visibility = value;
                    if (_visibilityChanged != null)
                        _visibilityChanged(this, null);
                }
            }
        }
        public bool HandleResources
        {
            get { return _handleResources; }
            set { _handleResources = value; }
        }
        public string ModuleResources
        {
            get { return _moduleResources; }
            set { _moduleResources = value; }
        }
        #endregion

        public DLGDialogFileInfo()
        {
            // Defaults are PRIVATE visibility, which makes the dialog not exported, and empty
            // module resources; HandleResources starts false.
            _visibility = Infra.Interfaces.VSDFileVisibility.PRIVATE;
            _moduleResources = "";
        }

        #region events
        public event EventHandler VisibilityChanged
        {
            // Synchronized makes add and remove lock on this instance, so concurrent subscriptions
            // do not lose handlers.
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                this._visibilityChanged += value;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                this._visibilityChanged -= value;
            }
        }
        #endregion
    }
}
