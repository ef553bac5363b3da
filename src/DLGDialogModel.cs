/*
 * Top-level object for one dialog document, owning whichever sub-models its content flags ask for.
 * Callers set HasDesign, HasWidgetDefinition and HasTypesDefinition, then call InitiateData, which
 * builds the design model with its code, callback and resource controllers, the widget definition
 * and the types definition; CreateRootWidget, Clear and most accessors depend on those objects
 * existing. Edits go through the model update service fetched in the constructor, and its
 * UpdatePerformed event refreshes the resource files when resources are handled and not locked.
 * Static DLGDialogDesignerData shared by all instances must first be created through
 * InitDataModel.
 */
using System;

using System.Windows.Forms;

using com.quavanex.alsavel.codegen.Dialog.Interfaces;

using com.quavanex.alsavel.codegen.Dialog.Model.ComponentModel;
using com.quavanex.alsavel.codegen.Dialog.Model.PropertiesEditor;

namespace com.quavanex.alsavel.codegen.Dialog.Model
{
    /// <summary>
    /// A Class to hold the dialog model
    /// </summary>
    public class DLGDialogModel : IDisposable
    {
        #region Variables
        private bool _embeddedIDDModel = false;

        private DLGDesignModel _designModel;
        private DLGCodeModel _codeModel;
        private DLGCallbackController _callbackController;
        private DLGResourceController _resourceController;
        private DLGResourceFilesController _resourceFilesController;

        private DLGWidgetDef _widgetDefData;                // Def.xml data model

        private DLGTypesDef _typesDefData;                  // Types.xml data model

        private DLGDialogFileInfo _dialogFileInfo;          // The file information (module, export, ...)

        private DLGLoadingOptions _loadingOptions;

        private Infra.Interfaces.VSDIEngineServiceProvider _serviceProvider;
        /// <summary>
        /// Subscribed to in the constructor and unsubscribed in Dispose; every update method
        /// forwards to it.
        /// </summary>
        private Dialog.Interfaces.DLGIModelUpdater _modelUpdateService;

        /// <summary>
        /// Content flags read by InitiateData and Clear. They must be set before InitiateData and
        /// keep their values afterwards, because Clear touches a part only when its flag is true.
        /// </summary>
        private bool _hasDesign;
        private bool _hasWidgetDefinition;
        private bool _hasTypesDefinition;

        /// <summary>
        /// Shared by every dialog model and replaced as a whole by each InitDataModel call.
        /// </summary>
        static private DLGDialogDesignerData _dialogDesignerData;
        #endregion

        #region Accessors

        public static DLGDialogDesignerData DialogDesignerData { get { return _dialogDesignerData; } }

        public bool EmbeddedIDDModel
        {
            get { return _embeddedIDDModel; }
            set { _embeddedIDDModel = value; }
        }

        public bool HasDesign
        {
            get { return _hasDesign; }
            set { _hasDesign = value; }
        }

        public bool HasWidgetDefinition
        {
            get { return _hasWidgetDefinition; }
            set { _hasWidgetDefinition = value; }
        }

        public bool HasTypesDefinition
        {
            get { return _hasTypesDefinition; }
            set { _hasTypesDefinition = value; }
        }
        
        public DLGDesignModel DesignModel
        {
            get { return _designModel; }
        }

        public DLGCodeModel CodeModel
        {
            get { return _codeModel; }
        }

        /// <summary>
        /// Any visibility other than PRIVATE counts as exported.
        /// </summary>
        public bool Exported
        {
            get
            {
                if (_dialogFileInfo == null)
                    return false;

                if (_dialogFileInfo.Visibility == Infra.Interfaces.VSDFileVisibility.PRIVATE)
                    return false;

                return true;
            }
        }
        /// <summary>
        /// For an exported dialog, the variable name is a fixed prefix, then the class name, then
        /// "Export"; otherwise it is empty.
        /// </summary>
        public string ExportVariable
        {
            get
            {
                if (Exported)
                    return "DSxDev" + ClassName + "Export";
                return "";
            }
        }

        /// <summary>
        /// Strips a trailing ".m" whatever its case, so "Tools.M" becomes "Tools". The provider
        /// must offer workspace info.
        /// </summary>
        public string ModuleName
        {
            get
            {
                Infra.Interfaces.VSDIEngineV5WorkspaceInfo v5Info = _serviceProvider.GetVSDService(typeof(Infra.Interfaces.VSDIEngineV5WorkspaceInfo)) as Infra.Interfaces.VSDIEngineV5WorkspaceInfo;

                string moduleName = v5Info.ModuleName;

                // Lower-casing is used only for the test, so the returned name keeps its original
                // case.
                if (moduleName.ToLower().EndsWith(".m"))
                    return moduleName.Substring(0, moduleName.Length - 2);

                return moduleName;
            }
        }

        public DLGDialogFileInfo DialogFileInfo
        {
            get { return _dialogFileInfo; }
        }

        public string ClassName
        {
            get { return _designModel.ClassName; }
        }

        public string HandleResources
        {
            get { return _designModel.HandleResources; }
        }
        public DLGCallbackController CallbackController
        {
            get { return _callbackController; }
        }
        public DLGResourceController ResourceController
        {
            get { return _resourceController; }
        }
        public DLGResourceFilesController ResourceFilesController
        {
            get { return _resourceFilesController; }
        }

        public DLGDescriptiveModel DescriptiveModel
        {
            // Reads the shared static data, not a per-instance copy.
            get { return _dialogDesignerData.DescriptiveModel; }
        }

        public DLGWidgetDef WidgetDefData
        {
            get { return _widgetDefData; }
        }

        public DLGTypesDef TypesDefData
        {
            get { return _typesDefData; }
        }

        public DLGLoadingOptions LoadingOptions
        {
            get { return _loadingOptions; }
        }
        #endregion

        #region Constructors

        /// <summary>
        /// With a null provider no update service is fetched, so the update methods and
        /// IsUpdatingModel then need a non-null provider to work.
        /// </summary>
        public DLGDialogModel(Infra.Interfaces.VSDIEngineServiceProvider iServiceProvider)
        {
            _serviceProvider = iServiceProvider;

            if (_serviceProvider != null)
            {
                // Direct cast, so the provider's service must implement DLGIModelUpdater and be
                // non-null for the subscription below.
                _modelUpdateService = (Interfaces.DLGIModelUpdater)_serviceProvider.GetVSDService(typeof(Interfaces.DLGIModelUpdater));

                _modelUpdateService.UpdatePerformed += new EventHandler(_modelUpdateService_UpdatePerformed);
            }

            _dialogFileInfo = new DLGDialogFileInfo();
            _loadingOptions = new DLGLoadingOptions();
            _hasDesign = false;
            _hasWidgetDefinition = false;
            _hasTypesDefinition = false;
        }

        void _modelUpdateService_UpdatePerformed(object sender, EventArgs e)
        {
            // The resource controller exists only after InitiateData with HasDesign, so updates
            // that arrive before then are ignored.
            if( _resourceController != null && _resourceController.HandleResources && !_resourceFilesController.ResourcesLocked)
            {
                _resourceFilesController.UpdateResourceFiles();
            }
        }
        #endregion

        #region Methods


        /// <summary>
        /// Initialize the Dialog Model according to its content flags
        /// </summary>
        /// <remarks>
        /// Initialize the data model using the variables :
        ///   * hasDesign
        ///   * hasWidgetDefinition
        ///   * hasTypesDefinition
        /// </remarks>
        public void InitiateData()
        {
            // Create Edition Data
            //   If we are going to edit ,..., then we need to create edition data structures
            if (!_hasDesign && !_hasWidgetDefinition && !_hasTypesDefinition)
                throw new NotSupportedException("Trying to create a dialog model without any content");

            // The callback controller must exist before the design model, because the
            // DLGDesignModel constructor reads CallbackController from this object.
            if (_hasDesign)
            {
                _codeModel = new DLGCodeModel();
                _callbackController = new DLGCallbackController(_serviceProvider, this);
                _resourceController = new DLGResourceController(this);
                _resourceFilesController = new DLGResourceFilesController(_serviceProvider, this);
                _designModel = new DLGDesignModel(this, _serviceProvider);
            }

            if (_hasWidgetDefinition)
            {
                _widgetDefData = new DLGWidgetDef();
            }

            if (_hasTypesDefinition)
            {
                _typesDefData = new DLGTypesDef();
            }
        }

        #region New Component Code

        /// <summary>
        /// Needs the design model. The root gets a new GUID on each call, and assigning it
        /// registers the tree, which may rename it if the name is already used.
        /// </summary>
        public void CreateRootWidget(string iBaseClass, string iName)
        {
            DLGWidget root = DLGWidgetFactory.CreateWidget(iBaseClass, this, false);
            root.Name = iName;
            root.Title = iName;
            root.ID = Guid.NewGuid().ToString();
            _designModel.RootWidget = root;
        }

        /// <summary>
        /// Create widget definition data corresponding to a custom wrapped widget
        /// </summary>
        /// <param name="iName"></param>
        public void CreateWrappedWidget(string iName)
        {
            // Name
            _widgetDefData.Name = iName;

            // Production code
            DLGCode decls = _widgetDefData.ProductionCode.GetProductionCode("Declarations");
            //  [Declarations]
            decls.Code = "class " + iName + ";\n";

            // Unlike CreateFullyDesignedExport, this method expects _widgetDefData to exist
            // already, that is, HasWidgetDefinition was set before InitiateData.
            DLGCode incl = _widgetDefData.ProductionCode.GetProductionCode("Includes");
            incl.Code = "#include \"" + iName + ".h\"\r\n#include \"CATDlgGridConstraints.h\"\r\n";

            DLGCode inst = _widgetDefData.ProductionCode.GetProductionCode("Instantiation");
            // $InstanceName, $ParentName and ${string:Name} are left as placeholders for the
            // template engine to fill in.
            inst.Code = "$InstanceName=new " + iName + "($ParentName,(const char*)${string:Name});\r\n";

            DLGCode build = _widgetDefData.ProductionCode.GetProductionCode("Build");
            // Grid constraint code is emitted only when a grid layout constraint is set; each
            // anchor attribute that is "true" ORs its flag into gridAnchor, so left and top
            // together give both flags.
            build.Code = "\r\n" +
                "<@if $GridLayoutConstraint!=\"\" {@>\r\n" +
                "{\r\n" +
                "int gridAnchor=0;\r\n" +
                "<@if ${GridLayoutConstraint/Anchor/AttachedToLeft}==\"true\" {@>gridAnchor|=CATGRID_LEFT;\r\n<@}@>\r\n" +
                "<@if ${GridLayoutConstraint/Anchor/AttachedToRight}==\"true\" {@>gridAnchor|=CATGRID_RIGHT;\r\n<@}@>\r\n" +
                "<@if ${GridLayoutConstraint/Anchor/AttachedToTop}==\"true\" {@>gridAnchor|=CATGRID_TOP;\r\n<@}@>\r\n" +
                "<@if ${GridLayoutConstraint/Anchor/AttachedToBottom}==\"true\" {@>gridAnchor|=CATGRID_BOTTOM;\r\n<@}@>\r\n" +
                "<@if ${GridLayoutConstraint/Anchor/ConstantWidth}==\"true\" {@>gridAnchor|=CATGRID_CST_WIDTH;\r\n<@}@>\r\n" +
                "<@if ${GridLayoutConstraint/Anchor/ConstantHeight}==\"true\" {@>gridAnchor|=CATGRID_CST_HEIGHT;\r\n<@}@>\r\n" +
                "$InstanceName->SetGridConstraints(${int:GridLayoutConstraint/Row},${int:GridLayoutConstraint/Col},${int:GridLayoutConstraint/Width},${int:GridLayoutConstraint/Height},gridAnchor);\r\n"+
                "}\r\n" +
                "<@}@>\r\n";



            // Behavior
            _widgetDefData.Behavior.Model = "CustomWrapped";

            // Toolbox
            _widgetDefData.ToolboxItem = new DLGToolboxItemDef();
            // The toolbox shows the given name under a fixed category.
            _widgetDefData.ToolboxItem.DisplayName = iName;
            _widgetDefData.ToolboxItem.Category = "V5 Component";
        }

        

        /// <summary>
        /// Create widget definition corresponding to a Fully Designed class
        /// </summary>
        /// <param name="iName"></param>
        public void CreateFullyDesignedExport(string iName)
        {
            // Creates the definition on demand, so this works without HasWidgetDefinition; Clear
            // then leaves it untouched unless that flag is set.
            if (_widgetDefData == null)
            {
                _widgetDefData = new DLGWidgetDef();
            }

            // Name
            _widgetDefData.Name = iName;

            // Production code
            DLGCode decls = _widgetDefData.ProductionCode.GetProductionCode("Declarations");
            //  [Declarations]
            decls.Code = "class " + iName + ";\n";

            DLGCode incl = _widgetDefData.ProductionCode.GetProductionCode("Includes");
            incl.Code = "#include \"" + iName + ".h\"\r\n#include \"CATDlgGridConstraints.h\"\r\n";

            DLGCode inst = _widgetDefData.ProductionCode.GetProductionCode("Instantiation");
            inst.Code = "$InstanceName=new " + iName + "($ParentName,(const char*)${string:Name});\r\n";

            DLGCode build = _widgetDefData.ProductionCode.GetProductionCode("Build");
            // Same template as the wrapped widget except that Build() is called on the instance
            // first; the behavior model below also differs.
            build.Code = "\r\n$InstanceName->Build();\r\n\r\n" +
                "\r\n" +
                "<@if $GridLayoutConstraint!=\"\" {@>\r\n" +
                "{\r\n" +
                "int gridAnchor=0;\r\n" +
                "<@if ${GridLayoutConstraint/Anchor/AttachedToLeft}==\"true\" {@>gridAnchor|=CATGRID_LEFT;\r\n<@}@>\r\n" +
                "<@if ${GridLayoutConstraint/Anchor/AttachedToRight}==\"true\" {@>gridAnchor|=CATGRID_RIGHT;\r\n<@}@>\r\n" +
                "<@if ${GridLayoutConstraint/Anchor/AttachedToTop}==\"true\" {@>gridAnchor|=CATGRID_TOP;\r\n<@}@>\r\n" +
                "<@if ${GridLayoutConstraint/Anchor/AttachedToBottom}==\"true\" {@>gridAnchor|=CATGRID_BOTTOM;\r\n<@}@>\r\n" +
                "<@if ${GridLayoutConstraint/Anchor/ConstantWidth}==\"true\" {@>gridAnchor|=CATGRID_CST_WIDTH;\r\n<@}@>\r\n" +
                "<@if ${GridLayoutConstraint/Anchor/ConstantHeight}==\"true\" {@>gridAnchor|=CATGRID_CST_HEIGHT;\r\n<@}@>\r\n" +
                "$InstanceName->SetGridConstraints(${int:GridLayoutConstraint/Row},${int:GridLayoutConstraint/Col},${int:GridLayoutConstraint/Width},${int:GridLayoutConstraint/Height},gridAnchor);\r\n"+
                "}\r\n" +
                "<@}@>\r\n";

            // Behavior
            _widgetDefData.Behavior.Model = "FullyDesigned";

            // Toolbox
            _widgetDefData.ToolboxItem = new DLGToolboxItemDef();
            _widgetDefData.ToolboxItem.DisplayName = iName;
            _widgetDefData.ToolboxItem.Category = "V5 Component";
        }
        #endregion

        /// <summary>
        /// Replaces the shared data. Design models built earlier keep the descriptive model and
        /// resource handler they copied in their constructors.
        /// </summary>
        public static void InitDataModel(Infra.Interfaces.VSDIEngineServiceProvider iServiceProvider)
        {
            _dialogDesignerData = new DLGDialogDesignerData(iServiceProvider);
            
        }

        /// <summary>
        /// Clears only the parts whose flags are set, and those parts must have been created by
        /// InitiateData.
        /// </summary>
        public void Clear()
        {
            if (_hasDesign)
            {
                _designModel.Clear();
                _codeModel.Clear();
                _callbackController.Clear();
            }
            if (_hasWidgetDefinition)
            {
                _widgetDefData.Clear();
            }
            if (_hasTypesDefinition)
            {
                _typesDefData.Clear();
            }
        }
        #endregion

        #region IDisposable Members

        /// <summary>
        /// The resource files controller is released and the update service subscription made in
        /// the constructor is removed.
        /// </summary>
        public void Dispose()
        {
            // Removing a newly built delegate works because delegates compare equal on target and
            // method.
            if (_modelUpdateService != null)
            {
                _modelUpdateService.UpdatePerformed -= new EventHandler(_modelUpdateService_UpdatePerformed);
            }
            if (_resourceFilesController != null)
            {                
                _resourceFilesController.Dispose();
                // Nulling the field makes a second Dispose skip the controller.
                _resourceFilesController = null;
            }
        }

        #endregion


        /// <summary>
        /// BeginUpdate, EndUpdate, CancelUpdate, IsUpdatingModel and PerformAction simply forward
        /// to the update service.
        /// </summary>
        public void BeginUpdate()
        {
            _modelUpdateService.BeginUpdate();
        }


        public void EndUpdate()
        {
            _modelUpdateService.EndUpdate();
        }


        public void CancelUpdate()
        {
            _modelUpdateService.CancelUpdate();
        }


        public bool IsUpdatingModel
        {
            get { return _modelUpdateService.IsUpdatingModel; }
        }


        public void PerformAction(Infra.Interfaces.VSDICommand iAction)
        {
            _modelUpdateService.PerformAction(iAction);
        }


        public void ExecuteCommand(DLGCommandType iCommandType, DLGCommandExecutionArgs iArguments)
        {
            // The execution service is fetched again on every call rather than cached; the direct
            // cast requires the service to implement DLGICommandExecutionService.
            Interfaces.DLGICommandExecutionService executionService = (Interfaces.DLGICommandExecutionService)_serviceProvider.GetVSDService(typeof(Interfaces.DLGICommandExecutionService));

            executionService.ExecuteCommand(iCommandType, iArguments);
        }
    }
}
