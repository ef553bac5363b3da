/*
 * Holds the descriptive model and icon resource handler shared by every dialog being designed.
 * DLGDialogModel keeps one instance in a static field created by InitDataModel, and each
 * DLGDesignModel copies both references from it.
 */
namespace com.quavanex.alsavel.codegen.Dialog.Model
{
    /// <summary>
    /// Data models used by the Dialog Frame Designer
    /// </summary>
    public class DLGDialogDesignerData
    {
        #region Variables
        private com.quavanex.alsavel.codegen.Dialog.Model.ComponentModel.DLGDescriptiveModel _descriptiveModel;
        private DLGDesignerResourceHandler _resourceHandler;
        #endregion

        public com.quavanex.alsavel.codegen.Dialog.Model.ComponentModel.DLGDescriptiveModel DescriptiveModel
        {
            get{ return _descriptiveModel;}
        }

        public DLGDesignerResourceHandler ResourceHandler
        {
            get{ return _resourceHandler;}
        }

        /// <summary>
        /// Both parts are built from the same provider; the resource handler accepts a null
        /// provider and then finds no icon folders.
        /// </summary>
        public DLGDialogDesignerData(com.quavanex.alsavel.codegen.Infra.Interfaces.VSDIEngineServiceProvider iServiceProvider)
        {
            _descriptiveModel = new com.quavanex.alsavel.codegen.Dialog.Model.ComponentModel.DLGDescriptiveModel(iServiceProvider);
            _resourceHandler = new DLGDesignerResourceHandler(iServiceProvider);
        }
    }
}
