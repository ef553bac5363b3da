/*
 * Tracks the widget tree of one dialog being designed. It keeps a flat list of registered widgets
 * and a name registry that keeps widget names unique. Setting RootWidget registers the root, and
 * AddWidget walks down through containers so that a parent is registered before its children;
 * RemoveWidget walks the tree the same way to release names. The descriptive model and resource
 * handler come from the static designer data on DLGDialogModel, so DLGDialogModel.InitDataModel
 * must have run before a design model is constructed. DLGDesignerResourceHandler maps icon names
 * to bitmap files under each workspace concatenation path and keeps a small fixed-size cache of
 * loaded images.
 */
using com.quavanex.alsavel.codegen.Dialog.Model.ComponentModel;

using System;
using System.Collections.Generic;

namespace com.quavanex.alsavel.codegen.Dialog.Model
{
    /// <summary>
    /// A class holding the data of dialog
    /// </summary>
    /// <remarks>
    /// It contains the root widget and also hold the naming service
    /// </remarks>
    public class DLGDesignModel
    {

        #region Variables
        /// <summary>
        /// Queried on every ClassName read to fetch the document info service.
        /// </summary>
        private Infra.Interfaces.VSDIEngineServiceProvider _serviceProvider;

        /// <summary>
        /// Root of the widget tree; it is set only through RootWidget so that it gets registered.
        /// </summary>
        private DLGWidget _rootWidget;
        /// <summary>
        /// Name registry kept in step with _widgetsList by AddWidget, RemoveWidget,
        /// ChangeWidgetName and Clear.
        /// </summary>
        private DLGWidgetNaming _widgetNaming;
        private DLGDialogModel _dialogModel;
        private DLGDescriptiveModel _descriptiveModel;
        private DLGDesignerResourceHandler _resourceHandler;

        private Infra.Interfaces.ComponentModel.VSDDesignerController _controller;

        /// <summary>
        /// Every registered widget, in registration order: the root first, then each widget ahead
        /// of its children. Name lookups scan it linearly.
        /// </summary>
        private List<DLGWidget> _widgetsList;

        /// <summary>
        /// Created empty in the constructor and replaceable by callers through TempWidgetData.
        /// </summary>
        private DLGWidgetEditionData _tempWidgetData;

        #endregion

        #region Accessors

        /// <summary>
        /// Built in the constructor over the dialog's callback controller.
        /// </summary>
        public com.quavanex.alsavel.codegen.Infra.Interfaces.ComponentModel.VSDDesignerController Controller
        {
            get { return _controller; }
        }


        public DLGWidget RootWidget
        {
            get { return _rootWidget; }
            // Assigning a root registers it and its whole subtree; an earlier root and its names
            // stay registered unless RemoveWidget or Clear is called.
            set
            {
                _rootWidget = value;
                AddWidget(_rootWidget);
            }
        }

        public DLGWidgetEditionData TempWidgetData
        {
            get { return _tempWidgetData; }
            set { _tempWidgetData = value; }
        }

        public DLGCallbackController CallbackController
        {
            get { return _dialogModel.CallbackController; }
        }

        public DLGDesignerResourceHandler ResourceHandler
        {
            get { return _resourceHandler; }
        }

        public DLGDescriptiveModel DescriptiveModel
        {
            get { return _descriptiveModel; }
        }

        public List<DLGWidget> WidgetsList
        {
            get { return _widgetsList; }
        }

        /// <summary>
        /// The class name is the document's file title, or an empty string when the provider offers
        /// no document info service.
        /// </summary>
        public string ClassName
        {
            get
            {
                Infra.Interfaces.VSDIEngineDocumentInfo docInfo = _serviceProvider.GetVSDService(typeof(Infra.Interfaces.VSDIEngineDocumentInfo)) as Infra.Interfaces.VSDIEngineDocumentInfo;

                if (docInfo == null)
                    return "";

                return docInfo.FileTitle;
            }
        }

        /// <summary>
        /// Gives the resource controller's flag as the text "true" or "false" rather than as a
        /// bool.
        /// </summary>
        public string HandleResources
        {
            get
            {
                if (_dialogModel.ResourceController.HandleResources)
                    return "true";
                return "false";
            }
        }
        #endregion

        #region Contructor
        /// <summary>
        /// Reads the static DLGDialogModel.DialogDesignerData, so InitDataModel must have run. It
        /// also needs the dialog's callback controller, which InitiateData creates before it builds
        /// this object.
        /// </summary>
        public DLGDesignModel(DLGDialogModel iDialogModel, Infra.Interfaces.VSDIEngineServiceProvider iServiceProvider)
        {
            _serviceProvider = iServiceProvider;
            _widgetNaming = new DLGWidgetNaming();
            _descriptiveModel = DLGDialogModel.DialogDesignerData.DescriptiveModel;
            _dialogModel = iDialogModel;
            _resourceHandler = DLGDialogModel.DialogDesignerData.ResourceHandler;

            _widgetsList = new List<DLGWidget>();
            _tempWidgetData = new DLGWidgetEditionData();

            _controller = new Infra.Interfaces.ComponentModel.VSDDesignerController(_dialogModel.CallbackController);
        }
        #endregion

        #region Methods

        /// <summary>
        /// Refresh the layout of the design model, and update the minimal size of all widgets
        /// </summary>
        public void RefreshLayout()
        {
            // Starts at the root, so a root must have been set first.
            RefreshLayout(_rootWidget);
        }
        private void RefreshLayout(DLGWidget iWidget)
        {
            // Pre-order: each widget's minimal size is updated before its children's sizes.
            iWidget.UpdateMinimalSize();

            if (iWidget is DLGContainer)
            {
                DLGContainer container = (DLGContainer)iWidget;
                foreach (DLGWidget child in container.Children)
                {
                    RefreshLayout(child);
                }
            }
        }

        /// <summary>
        /// Registers a widget and its descendants. A widget is accepted only if it is the root, or
        /// if its parent container is already in the list, so subtrees must be attached top-down.
        /// </summary>
        public void AddWidget(DLGWidget iWidget)
        {

            if (iWidget.ParentContainer == null)
            {
                if (iWidget.IsRootWidget() == false)
                {
                    return; // Do not add widget if there is no parent and it's not the root node
                }
            }
            else
            {
                if (!_widgetsList.Contains(iWidget.ParentContainer))
                    return; // Do not add widget if it's parent is not already added
            }

            // A widget that is already registered keeps its name, but the recursion below still
            // visits its children, so re-adding a container picks up children added since.
            if (_widgetsList.Contains(iWidget) == false)
            {
                // On a clash, for example a second widget named "Button1", the widget is renamed
                // to a fresh name generated for its type before that name is reserved.
                if (_widgetNaming.IsNameUsed(iWidget.Name))
                {
                    iWidget.Name = _widgetNaming.GenerateName(iWidget.Type);
                }

                _widgetNaming.AddName(iWidget.Name);

                _widgetsList.Add(iWidget);
            }

            if (iWidget is DLGContainer)
            {
                DLGContainer container = (DLGContainer)iWidget;
                foreach (DLGWidget child in container.Children)
                {
                    AddWidget(child);
                }
            }

        }

        /// <summary>
        /// Unregisters the widget and every descendant; children are still visited even when the
        /// widget itself was not in the list.
        /// </summary>
        public void RemoveWidget(DLGWidget iWidget)
        {
            if (_widgetsList.Contains(iWidget))
            {
                _widgetNaming.RemoveName(iWidget.Name);

                _widgetsList.Remove(iWidget);
            }

            if (iWidget is DLGContainer)
            {
                DLGContainer container = (DLGContainer)iWidget;
                foreach (DLGWidget child in container.Children)
                {
                    RemoveWidget(child);
                }
            }
        }

        /// <summary>
        /// Only the registry is updated, and only for registered widgets; setting the widget's own
        /// Name is left to the caller.
        /// </summary>
        public void ChangeWidgetName(DLGWidget iWidget, string iOldName, string iNewName)
        {
            if (_widgetsList.Contains(iWidget))
            {
                _widgetNaming.ChangeName(iOldName, iNewName);
            }
        }

        public string InitiateWidgetName(string iName, string iType)
        {
            return _widgetNaming.InitiateName(iName, iType);
        }

        /// <summary>
        /// Empties the registry and the list but leaves _rootWidget in place, so RefreshLayout
        /// still reaches the old tree.
        /// </summary>
        public void Clear()
        {
            

            _widgetNaming.Clear();
            _widgetsList.Clear();
        }

        #region Internal Methods

        /// <summary>
        /// Get a widget by its name
        /// </summary>
        /// <param name="name">the widget name</param>
        /// <returns></returns>
        internal DLGWidget GetWidgetByName(string name)
        {
            // The first widget in registration order with a matching name wins.
            foreach (DLGWidget w in _widgetsList)
            {
                if (w.Name == name)
                    return w;
            }
            return null;
        }

        /// <summary>
        /// Generate a widget name for a widget type, like "DSYEditor78"
        /// </summary>
        /// <param name="iWidgetType"></param>
        /// <returns></returns>
        internal string GenerateName(string iWidgetType)
        {
            return _widgetNaming.GenerateName(iWidgetType);
        }
        #endregion
        #endregion

        /// <summary>
        /// Same linear search as GetWidgetByName, exposed publicly; it returns null when nothing
        /// matches.
        /// </summary>
        public DLGWidget FindWidget(string iWidgetName)
        {
            if (_widgetsList == null)
                return null;

            foreach (DLGWidget widget in _widgetsList)
            {
                if (widget.Name == iWidgetName)
                    return widget;
            }

            return null;
        }
    }

    /// <summary>
    /// Finds and loads icon bitmaps from the workspace resource folders and caches them per name.
    /// </summary>
    public class DLGDesignerResourceHandler
    {
        #region Variables

        /// <summary>
        /// Number of cache slots. Each icon name maps to one slot by hash, and a newly loaded name
        /// overwrites whatever that slot held.
        /// </summary>
        static int _cacheSize = 64;
        /// <summary>
        /// Parallel to _icons: slot i holds the name whose image is in _icons[i].
        /// </summary>
        string[] _iconsCache;
        System.Drawing.Image[] _icons;
        /// <summary>
        /// One icon folder for each concatenation path, in the same order.
        /// </summary>
        string[] _resourcesPath;
        string[] _concatenationPath;
        #endregion

        #region Accessors        

        public string[] ConcatenationPath
        {
            get
            {
                return _concatenationPath;
            }
        }
        #endregion

        #region Constructor
        /// <summary>
        /// Construct a new Design Model Resource Handler
        /// </summary>
        /// <param name="iServiceProvider">the service provider giving the workspace information</param>
        public DLGDesignerResourceHandler(Infra.Interfaces.VSDIEngineServiceProvider iServiceProvider)
        {
            // Allocated before any early return so GetIcon can always index the cache.
            _iconsCache = new string[_cacheSize];
            _icons = new System.Drawing.Image[_cacheSize];

            // Without a provider or workspace info, _resourcesPath stays null and GetIcon returns
            // null for any name not already cached.
            if (iServiceProvider == null)
                return;

            Infra.Interfaces.VSDIEngineV5WorkspaceInfo v5Info = iServiceProvider.GetVSDService(typeof(Infra.Interfaces.VSDIEngineV5WorkspaceInfo)) as Infra.Interfaces.VSDIEngineV5WorkspaceInfo;

            if (v5Info != null)
            {
                _concatenationPath = v5Info.Concatenation;

                if (_concatenationPath != null)
                {
                    _resourcesPath = new string[_concatenationPath.Length];
                    for (int i = 0; i < _concatenationPath.Length; i++)
                    {
                        // For example, a path "root" gives "root\resources\graphic\icons".
                        _resourcesPath[i] = _concatenationPath[i] + "\\resources\\graphic\\icons";
                    }
                }

            }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Get an Icon from its name
        /// </summary>
        /// <param name="iIconName"></param>
        /// <returns></returns>
        public System.Drawing.Image GetIcon(string iIconName)
        {
            if (iIconName == null || iIconName == "")
                return null;

            // Slot index: a hash of -130 gives 130, and 130 % 64 = 2.
            int i = System.Math.Abs(iIconName.GetHashCode()) % _cacheSize;

            // A hit requires this exact name in the slot; another name in the same slot counts as
            // a miss and the file is reloaded.
            if (_iconsCache[i] == iIconName)
            {
                return _icons[i];
            }

            System.Drawing.Image result = null;

            if (_resourcesPath == null)
                return null;

            // Every path is tried in order, and a later valid file replaces an earlier one, so the
            // last path that has a loadable icon wins.
            foreach (string path in _resourcesPath)
            {
                //try to find in graphic/icons directory
                string filepath = path + "\\" + iIconName + ".bmp";

                // Falls back to the "normal" subfolder when the icon is not directly in the icons
                // folder.
                if (System.IO.File.Exists(filepath) == false)
                {
                    //try to find in graphic/icons/normal

                    filepath = path + "\\normal\\" + iIconName + ".bmp";

                    if (System.IO.File.Exists(filepath) == false)
                        continue;
                }

                try
                {
                    System.Drawing.Image temp = System.Drawing.Image.FromFile(filepath);

                    // The bitmap is copied and the loaded image disposed so the file on disk is
                    // not held open. The copy from an earlier path is disposed once replaced.
                    System.Drawing.Image previous = result;
                    result = new System.Drawing.Bitmap(temp);
                    if (previous != null) previous.Dispose();

                    temp.Dispose();
                    temp = null;
                }
                catch
                {
                    //If the icon is invalid, continue trying with other paths
                    continue;
                }                
            }

            // Only successful loads are cached, so a name that was not found is searched for on
            // disk again on each call.
            if (result != null)
            {
                _iconsCache[i] = iIconName;
                _icons[i] = result;
            }

            return result;


        }
        #endregion
    }
}
