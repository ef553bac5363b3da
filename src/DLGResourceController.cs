/*
 * Keeps a dialog's widget tree and its two resource file models, NLS and RSC, in step with each
 * other. ReloadResources reads both files into DLGResourceFile models. LoadResourcesIntoModel and
 * MergeResources then push resource values into widgets, finding each widget through a path
 * dictionary built by walking the tree from the root. GetResourceFiles goes the other way: it
 * writes widget property values into the resource models and then saves them. ReloadResources must
 * run before any load, merge or save, because those read _nlsFileModel and _rscFileModel, which
 * are null after construction and after Release.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using com.quavanex.alsavel.codegen.Dialog.Interfaces;
using com.quavanex.alsavel.codegen.Infra.Interfaces;

namespace com.quavanex.alsavel.codegen.Dialog.Model
{
    /// <summary>
    /// Manage the NLs and the Rsc files.
    /// This is done by using DLGResourceFile models and DLGResourcePersistence.
    /// </summary>
    public class DLGResourceController
    {
        /// <summary>
        /// Decides which side wins when resources are applied: Import lets the resource value
        /// replace any different model value, while Export keeps non-empty model values and only
        /// fills properties the model leaves null or empty.
        /// </summary>
        private enum DLGResourceLoadingMode
        {
            Import, Export
        }
        private DLGDialogModel             _dialogModel;
        private DLGDialogFileInfo          _fileInfo;
      
        /// <summary>
        /// Both file models stay null until ReloadResources assigns them.
        /// </summary>
        private DLGResourceFile            _nlsFileModel;
        private DLGResourceFile            _rscFileModel;

        #region Accessors
        /// <summary>
        /// Reads the flag from the dialog's file info rather than storing it here, so whatever sets
        /// it on that object is what this property reports.
        /// </summary>
        public bool HandleResources
        {
           get { return _fileInfo.HandleResources; }
        }
        public DLGResourceFile NlsFileModel
        {
           get { return _nlsFileModel; }
        }
        public DLGResourceFile RscFileModel
        {
           get { return _rscFileModel; }
        }
        #endregion

        #region Constructor
        public DLGResourceController( DLGDialogModel iDialogModel )
        {
            _dialogModel = iDialogModel;
            _fileInfo    = iDialogModel.DialogFileInfo;

            // Resets the flag on the dialog's file info at construction, so HandleResources
            // reports false until something sets it again.
            _fileInfo.HandleResources = false;
        }
      #endregion
      
        #region Release
        /// <summary>
        /// Only the two file models are dropped; the dialog model and file info are kept. Any later
        /// load, merge or save would dereference a null model until ReloadResources runs again.
        /// </summary>
        internal void Release()
        {
            _nlsFileModel      = null;
            _rscFileModel      = null;
        }
        #endregion

        #region Load Reload Resources
        /// <summary>
        /// Reload resources from files
        /// </summary>
        internal void ReloadResources(string iNlsFile, string iRscFile)
        {
            // The NLS file is loaded first; if that load throws, the RSC model keeps its previous
            // value.
            _nlsFileModel  = DLGResourcePersistence.LoadCATNlsFile(iNlsFile);
            _rscFileModel  = DLGResourcePersistence.LoadCATRscFile(iRscFile);
        }
      #endregion

        #region Save Resources
        /// <summary>
        /// Update the resources from the model and save them
        /// </summary>
        /// <param name="oNlsFile">[out]fill in the NLS file name and path</param>
        /// <param name="oRscFile">[out]fill in the RSC file name and path</param>
        internal void GetResourceFiles(out string oNlsFile, out string oRscFile)
        {
          oNlsFile = null;
          oRscFile = null;

          // The resource models are refreshed from the current widget values before saving, so the
          // saved files reflect the model and not only what was last loaded.
          UpdateGeneratedData();

          // Each out value is whatever SaveResourceFile returns for its model, which the summary
          // describes as the file name and path.
          oNlsFile = DLGResourcePersistence.SaveResourceFile(_nlsFileModel);
          oRscFile = DLGResourcePersistence.SaveResourceFile(_rscFileModel);
        }
        #endregion
        
        #region Merge Resources
        /// <summary>
        /// Merge the resources into the model, asking the user when a conflict is detected
        /// </summary>
        internal void MergeResources()
        {
            // Keys are dotted widget paths ("" for the root), matching the WidgetPath of resource
            // entries.
            Dictionary<string, DLGWidget> widgetsPaths = new Dictionary<string, DLGWidget>();
            InitWidgetsPaths(_dialogModel.DesignModel.RootWidget, "", widgetsPaths);

            bool isThereConflict   = false;
            bool modelChanged      = false;

            // First pass in check mode, which never writes to the model. The first conflict throws
            // and ends the pass, so a conflict found in NLS also skips the RSC check; a single
            // conflict is enough to ask the user.
            try
            {
               LoadNlsResources(widgetsPaths, true, DLGResourceLoadingMode.Import, ref modelChanged);
               LoadRscResources(widgetsPaths, true, DLGResourceLoadingMode.Import, ref modelChanged);
            }
            catch (VSDErrorException)
            {
               isThereConflict = true;
            }

            // With no conflict, Import is harmless: every non-empty model value already equals its
            // resource, so only empty ones get filled.
            DLGResourceLoadingMode loadingMode = DLGResourceLoadingMode.Import;
            if ( isThereConflict )
            {
               // Cancel is both the default answer and the one that aborts with
               // OperationCanceledException, leaving the model untouched. Yes switches to Export
               // so model values win, and No keeps Import so resource values win.
               DialogResult answer = VSDMessaging.ShowNLSYesNoCancelMessage("IDDDesignerMsg", "ResourceConflict", DialogResult.Cancel);
            
               if (answer == DialogResult.Cancel)
                  throw new OperationCanceledException();

               if ( answer == DialogResult.Yes )
                  loadingMode = DLGResourceLoadingMode.Export;
            }
         
            // Second pass applies the chosen mode. Example: model text "OK" and resource "Okay"
            // conflict; Yes keeps "OK", No sets "Okay". A model "" with resource "Okay" is not a
            // conflict and becomes "Okay" in either mode.
            LoadNlsResources(widgetsPaths, false, loadingMode, ref modelChanged);
            LoadRscResources(widgetsPaths, false, loadingMode, ref modelChanged);
        }
        #endregion
      
        #region Synchronization
        /// <summary>
        /// Load resources into the model, in import mode
        /// </summary>
        public bool LoadResourcesIntoModel()
        {
            // Applies both files in Import mode without a conflict check, so resource values
            // overwrite any differing model values. Returns true only if at least one widget
            // property was actually written.
            Dictionary<string, DLGWidget> widgetsPaths = new Dictionary<string, DLGWidget>();
            InitWidgetsPaths(_dialogModel.DesignModel.RootWidget, "", widgetsPaths);

            bool modelChanged = false;
            LoadNlsResources(widgetsPaths, ref modelChanged);
            LoadRscResources(widgetsPaths, ref modelChanged);
            return modelChanged;
        }
        /// <summary>
        /// Convenience overload for a plain import with no check pass.
        /// </summary>
        private void LoadNlsResources(Dictionary<string, DLGWidget> iWidgetsPaths, ref bool ioModelChanged )
        {
           LoadNlsResources(iWidgetsPaths, false, DLGResourceLoadingMode.Import, ref ioModelChanged);
        }
        /// <summary>
        /// Only DLGResourceDialogValue entries are applied, and entries whose WidgetPath matches no
        /// widget in the dictionary are skipped without error. The resource property name is mapped
        /// to a model property name before reading or writing the widget.
        /// </summary>
        private void LoadNlsResources(Dictionary<string, DLGWidget> iWidgetsPaths, bool iCheckMode, DLGResourceLoadingMode iLoadingMode, ref bool ioModelChanged )
        {
            foreach (DLGResourceItem resourceItem in _nlsFileModel.Items)
            {
               if (resourceItem is DLGResourceDialogValue)
               {
                  DLGResourceDialogValue value = (DLGResourceDialogValue)resourceItem;
                  DLGWidget widget;
                  if (iWidgetsPaths.TryGetValue(value.WidgetPath, out widget))
                  {
                     string property = DLGResourcePersistence.NlsResourceToProperty(value.Property);
                     if ( iCheckMode )
                     {
                        // Non-string property values turn into null here, so they count as empty:
                        // they never raise a conflict and are overwritten in both modes.
                        string modelValue = widget.GetValue(property) as string;
                        // A conflict needs a non-empty model value that differs from the resource;
                        // an empty or missing model value is simply filled later.
                        if ( modelValue != null && modelValue != "" && modelValue != value.Value )
                        {
                           // Here means that a conflict exists between the model value and the resource one.
                           // Is thrown to let client deals w/ it
                           throw new VSDErrorException("Conflict between the model and the resources detected");
                        }
                     }
                     else
                     {
                        bool valuesMustBeEqual = false;
                        string modelValue1 = widget.GetValue(property) as string;
                        if (iLoadingMode == DLGResourceLoadingMode.Import)
                        {
                           // Import mode: take the resource value whenever it differs from the model one
                           if ( modelValue1 != value.Value )
                              valuesMustBeEqual = true;
                        }
                        else
                        {
                           // Export mode: take the resource value only where the model has none
                           if (modelValue1 == null || modelValue1 == "")
                              valuesMustBeEqual = true;
                        }
                        
                        // The second comparison skips a write when the resource already matches.
                        // For example, Export with a model value of "" and a resource value of ""
                        // sets the flag but writes nothing, while a null model value and a
                        // resource of "" does write "".
                        if (valuesMustBeEqual)
                        {
                           string nlsResValue = widget.GetValue(property) as string;
                           if (value.Value != nlsResValue)
                           {
                              // Here we assume that resources are the reference,
                              // so we continue to use the nls value
                              widget.UpdateModelValue(property, value.Value);
                              // Only set on an actual write, so callers can tell whether the model
                              // changed.
                              ioModelChanged = true;
                           }
                        }
                     }
                  }
               }
            }
        }
        private void LoadRscResources(Dictionary<string, DLGWidget> iWidgetsPaths, ref bool ioModelChanged)
        {
            LoadRscResources(iWidgetsPaths, false, DLGResourceLoadingMode.Import, ref ioModelChanged);
        }
        
        /// <summary>
        /// Same check and apply logic as the NLS loader, but it runs over the RSC model and maps
        /// property names with RscResourceToProperty.
        /// </summary>
        private void LoadRscResources(Dictionary<string, DLGWidget> iWidgetsPaths, bool iCheckMode, DLGResourceLoadingMode iLoadingMode, ref bool ioModelChanged)
        {
            foreach (DLGResourceItem resourceItem in _rscFileModel.Items)
            {
               if (resourceItem is DLGResourceDialogValue)
               {
                  DLGResourceDialogValue value = (DLGResourceDialogValue)resourceItem;
                  DLGWidget widget;
                  if (iWidgetsPaths.TryGetValue(value.WidgetPath, out widget))
                  {
                     string property = DLGResourcePersistence.RscResourceToProperty(value.Property);
                     if (iCheckMode)
                     {
                        string modelValue = widget.GetValue(property) as string;
                        if (modelValue != null && modelValue != "" && modelValue != value.Value)
                        {
                           // Here means that a conflict exists between the model value and the resource one.
                           // Is thrown to let client deals w/ it
                           throw new VSDErrorException("Conflict between the model and the resources detected");
                        }
                     }
                     else
                     {
                        bool valuesMustBeEqual = false;
                        string modelValue1 = widget.GetValue(property) as string;
                        if (iLoadingMode == DLGResourceLoadingMode.Import)
                        {
                           // Import mode: take the resource value whenever it differs from the model one
                           if (modelValue1 != value.Value)
                              valuesMustBeEqual = true;
                        }
                        else
                        {
                           // Export mode: take the resource value only where the model has none
                           if (modelValue1 == null || modelValue1 == "")
                              valuesMustBeEqual = true;
                        }
                        
                        if (valuesMustBeEqual)
                        {
                           string rscResValue = widget.GetValue(property) as string;
                           if (value.Value != rscResValue)
                           {
                              // Here we assume that resources are the reference,
                              // so we continue to use the rsc value
                              widget.UpdateModelValue(property, value.Value);
                              ioModelChanged = true;
                           }
                        }
                     }
                  }
               }
            }
        }

        /// <summary>
        /// Recursively records every widget under its dotted path, with the root under "". For
        /// example, a child "OK" of container "Frame" under the root becomes "Frame.OK". Because
        /// the indexer assigns, a duplicate path keeps the widget visited last.
        /// </summary>
        private void InitWidgetsPaths(DLGWidget iWidget, String iCurrentPath, Dictionary<String, DLGWidget> ioWidgetsPaths)
        {
            ioWidgetsPaths[iCurrentPath] = iWidget;

            if (iWidget is DLGContainer)
            {
               DLGContainer container = (DLGContainer)iWidget;
               foreach (DLGWidget child in container.Children)
               {
                  string widgetPath = iCurrentPath;
                  if (widgetPath != "") widgetPath += ".";
                  widgetPath += child.Name;

                  InitWidgetsPaths(child, widgetPath, ioWidgetsPaths);
               }
            }
        }
      #endregion
        
        #region Generation
        /// <summary>
        /// Update Resources generated data from the models 
        /// </summary>
        private void UpdateGeneratedData()
        {
            // NLS is regenerated before RSC; both walk the same tree from the root.
            UpdateGeneratedNlsData(_dialogModel.DesignModel.RootWidget, "");
            UpdateGeneratedRscData(_dialogModel.DesignModel.RootWidget, "");
        }

        /// <summary>
        /// Update NLS Resources generated data from the models 
        /// </summary>
        private void UpdateGeneratedNlsData(DLGWidget iWidget, string iCurrentPath)
        {
            // Properties and Resources are read as parallel arrays: entry i of one pairs with
            // entry i of the other, so Resources must be at least as long as Properties.
            string[] Properties = DLGResourcePersistence.NlsProperties;
            string[] Resources = DLGResourcePersistence.NlsResources;

            for (int index = 0; index < Properties.Length; index++)
            {
                object value = iWidget.GetValue(Properties[index]);
                // Null and empty values are skipped, so an existing resource entry for a property
                // that is now empty keeps its old value rather than being removed.
                if (value != null)
                {
                    String svalue = value.ToString();
                    if (svalue != "")
                    {
                        // The prefix ends with a dot for non-root widgets, so the id for widget
                        // "OK" in "Frame" is "Frame.OK." followed by the resource suffix, and a
                        // root id is the suffix alone.
                        string resourceId = iCurrentPath + Resources[index];

                        // Look for the resource item
                        DLGResourceKey resourceItem = _nlsFileModel.GetResourceItemWithKey(resourceId);

                        // An existing entry with this key is updated in place; otherwise a new
                        // dialog value entry is added, so repeated saves do not duplicate keys.
                        if (resourceItem != null)
                        {
                            resourceItem.Value = svalue;
                        }
                        else
                        {
                            resourceItem = new DLGResourceDialogValue(resourceId);
                            resourceItem.Value = svalue;

                            _nlsFileModel.AddItem(resourceItem);
                        }
                    }
                }
            }

            if (iWidget is DLGContainer)
            {
               DLGContainer container = (DLGContainer)iWidget;
               foreach ( DLGWidget child in container.Children )
                   UpdateGeneratedNlsData(child, iCurrentPath + child.Name + ".");
            }
        }

        /// <summary>
        /// Update RSC Resources generated data from the models 
        /// </summary>
        private void UpdateGeneratedRscData(DLGWidget iWidget, string iCurrentPath)
        {
            // Mirrors UpdateGeneratedNlsData using the RSC property and resource arrays and
            // writing into the RSC model.
            string[] Properties = DLGResourcePersistence.RscProperties;
            string[] Resources = DLGResourcePersistence.RscResources;

            for (int index = 0; index < Properties.Length; index++)
            {
                object value = iWidget.GetValue(Properties[index]);
                if (value != null)
                {
                    String svalue = value.ToString();
                    if (svalue != "")
                    {
                        string resourceId = iCurrentPath + Resources[index];

                        // Look for the resource item
                        DLGResourceKey resourceItem = _rscFileModel.GetResourceItemWithKey(resourceId);

                        if (resourceItem != null)
                        {
                            resourceItem.Value = svalue;
                        }
                        else
                        {
                            resourceItem = new DLGResourceDialogValue(resourceId);
                            resourceItem.Value = svalue;

                            _rscFileModel.AddItem(resourceItem);
                        }
                    }
                }
            }

            if (iWidget is DLGContainer)
            {
               DLGContainer container = (DLGContainer)iWidget;
               foreach (DLGWidget child in container.Children)
                   UpdateGeneratedRscData(child, iCurrentPath + child.Name + ".");
            }
        }
      #endregion
        #region Path Stuff
        /// <summary>
        /// Walks up from the widget and prepends each name with a dot separator, stopping at the
        /// root, which adds no name. For example, "OK" in "Frame" gives "OK" and then "Frame.OK".
        /// </summary>
        private static void GetWidgetPath( DLGWidget iWidget, ref string oPath )
        {
           if (iWidget.IsRootWidget()) 
              return;
           if (iWidget.ParentContainer == null)
           {
              // Recursion stops here, so the caller gets null instead of a partial path.
              oPath = null; // Should not happen
           }
           else
           {
            if ( oPath == "" )
               oPath = iWidget.Name;
            else
               oPath = iWidget.Name + "." + oPath;
            GetWidgetPath(iWidget.ParentContainer, ref oPath);
           }
        }
        /// <summary>
        /// Returns "" for the root and dotted names otherwise, the same form as the keys built by
        /// InitWidgetsPaths.
        /// </summary>
        public static string GetWidgetPath(DLGWidget iWidget)
        {
           string path = "";
           GetWidgetPath(iWidget, ref path);
           return path;
        }
        #endregion
   }
}
