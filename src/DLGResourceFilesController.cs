/*
 * Keeps a dialog model's two message files, .CATNls and .CATRsc, in step with the model, with any
 * editor documents open on them, and with the files on disk. PrepareResourceFiles finds or creates
 * the msgcatalog folder and both files. Initialize then sets up a file watcher, two debounce
 * timers and the document hooks, and loads each file's text into a text buffer. Model changes
 * reach the buffers and open documents through UpdateResourceFiles, and the buffers are written to
 * disk when the dialog document saves. Edits in open documents, or changes on disk, come back
 * through the Modified handlers, the watcher and ReloadModel. The flags _initialized and
 * _resourcesLocked gate most of this, so Init or Activate must succeed before updates, saves,
 * reloads or undo do anything.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Windows.Forms;
using com.quavanex.alsavel.codegen.Dialog.Interfaces;
using com.quavanex.alsavel.codegen.Infra;
using com.quavanex.alsavel.codegen.Infra.Interfaces;
using com.quavanex.alsavel.codegen.Infra.Tools;


namespace com.quavanex.alsavel.codegen.Dialog.Model
{
	//===========================================================================
	// Catalog Based Type : Dialog Resource File Controller Class
	//===========================================================================
	public class DLGResourceFilesController : VSDIUndoManager, IDisposable
	{
		#region Fields

		/// <summary>
		/// The module name that counts as no module. PrepareResourceFiles maps it to an empty
		/// module, and when no files are found it uses this name as the folder under the framework.
		/// </summary>
		private static string _defaultResourcesPath = "CNext";

		/// <summary>
		/// Interval in milliseconds for both timers. A watcher event for a file starts its timer,
		/// and later events for that file are ignored until the timer ticks.
		/// </summary>
		private const int _stopListeningTime = 300;

        /// <summary>
        /// Set only through the NlsDocument and RscDocument properties, so that the event hooks
        /// follow the assignment. Each is null while the file is not open in the editor.
        /// </summary>
        private VSDIDocumentController _nlsDocument;
        private VSDIDocumentController _rscDocument;
        private VSDIEngineVSEnvironment _VSEnvironment;
        private VSDIEngineServiceProvider _serviceProvider;
        private VSDIEngineV5WorkspaceInfo _workspaceInfo;
        private VSDIEngineDocumentInfo _documentInfo;
        private VSDIEngineDocumentHandler _documentHandler;
        private VSDIEngineEditorController _editorController;
        private DLGIMethodInvokeService _invokeService;
        private VSDIMessaging _failureHandler;

        /// <summary>
        /// Full file paths built by PrepareResourceFiles from _resourcesFullPath, the document's
        /// file title and the extension. Watcher and editor events are matched against them without
        /// regard to case.
        /// </summary>
        private string _nlsDocumentName;
        private string _rscDocumentName;

		//--- Buffer used to manage the undo/redo management as for VSE
        private VSDITextBuffer _nlsBuffer;
        /// <summary>
        /// Both buffers stay null when there is no service provider or no buffer factory; see
        /// CreateTextBuffer.
        /// </summary>
        private VSDITextBuffer _rscBuffer;

		//--- Management of the files update on disk
        private FileSystemWatcher _fileWatcher;

		//--- Handling of the deferred loading of the model
		private bool _active = false;
		/// <summary>
		/// Set when an open document changes while the designer is not active, and consumed by
		/// Activated.
		/// </summary>
		private bool _mustReloadModel = false;

		//--- Management of the dialog root container title and tooltip
        private DLGDialogModel _dialogModel;
        private DLGDialogFileInfo _fileInfo;
        private DLGResourceController _resourceController;

        /// <summary>
        /// _resourcePathUsed is the folder or module name that holds the resources.
        /// _resourcesFullPath is the msgcatalog folder and ends with a backslash.
        /// </summary>
        private string _resourcePathUsed;
        private string _resourcesFullPath;

        //--- Use this member with new Managed API for resource files modifications
        private Timer _NlsTimer;
        private Timer _RscTimer;

        /// <summary>
        /// True only after InitResourceHandling or ActivateResourceHandling succeeds. Release
        /// clears it. Update, save, Modified and reload paths return early while it is false.
        /// </summary>
        private bool _initialized = false;
		private bool _listenNlsChanges;
		private bool _listenRscChanges;

		/// <summary>
		/// Starts locked. It is cleared by a successful activation or reload, and set by an error
		/// or a deleted file, with _lockReason holding the message to show.
		/// </summary>
		private bool _resourcesLocked = true;
		private string _lockReason;

		#endregion

		#region Properties

		public VSDIEngineV5WorkspaceInfo WorkspaceInfo
		{
			get { return _workspaceInfo; }
		}

		public string ResourcePathUsed
		{
			get { return _resourcePathUsed; }
		}

		public string ResourceFullPath
		{
			get { return _resourcesFullPath; }
		}

		public bool ResourcesLocked
		{
			get { return _resourcesLocked; }
		}

		public string LockReason
		{
			get { return _lockReason; }
		}

        /// <summary>
        /// The setter unhooks the previous document before hooking the new one, so assigning null
        /// only unhooks. The Closed handlers clear the field directly instead.
        /// </summary>
        private VSDIDocumentController NlsDocument
        {
            get
            {
                return _nlsDocument;
            }
            set
            {
                if (_nlsDocument != null)
                {
                    _nlsDocument.Closed -= new EventHandler(_nlsDocument_Closed);
                    _nlsDocument.Modified -= new EventHandler(_nlsDocument_Modified);
                    _nlsDocument = null;
                }

                if (value != null)
                {
                    _nlsDocument = value;
                    _nlsDocument.Closed += new EventHandler(_nlsDocument_Closed);
                    _nlsDocument.Modified += new EventHandler(_nlsDocument_Modified);
                }
            }
        }

        private VSDIDocumentController RscDocument
        {
            get
            {
                return _rscDocument;
            }
            set
            {
                if (_rscDocument != null)
                {
                    _rscDocument.Closed -= new EventHandler(_rscDocument_Closed);
                    _rscDocument.Modified -= new EventHandler(_rscDocument_Modified);
                    _rscDocument = null;
                }

                if (value != null)
                {
                    _rscDocument = value;
                    _rscDocument.Closed += new EventHandler(_rscDocument_Closed);
                    _rscDocument.Modified += new EventHandler(_rscDocument_Modified);
                }
            }
        }

		#endregion

		#region Constructors

		/// <summary>
		/// File info and the resource controller come from the dialog model, so iDialogModel must
		/// not be null. With a null provider, every service and both buffers stay null.
		/// </summary>
		public DLGResourceFilesController(VSDIEngineServiceProvider iServiceProvider, DLGDialogModel iDialogModel)
		{		
			_dialogModel = iDialogModel;
			_fileInfo = _dialogModel.DialogFileInfo;
		    _resourceController = _dialogModel.ResourceController;

            if (iServiceProvider != null)
            {
                _serviceProvider = iServiceProvider;

                _workspaceInfo = iServiceProvider.GetVSDService(typeof(VSDIEngineV5WorkspaceInfo)) as VSDIEngineV5WorkspaceInfo;
                _documentInfo = iServiceProvider.GetVSDService(typeof(VSDIEngineDocumentInfo)) as VSDIEngineDocumentInfo;
                _documentHandler = iServiceProvider.GetVSDService(typeof(VSDIEngineDocumentHandler)) as VSDIEngineDocumentHandler;
                _VSEnvironment = iServiceProvider.GetVSDService(typeof(VSDIEngineVSEnvironment)) as VSDIEngineVSEnvironment;
                _editorController = iServiceProvider.GetVSDService(typeof(VSDIEngineEditorController)) as VSDIEngineEditorController;
                _invokeService = iServiceProvider.GetVSDService(typeof(DLGIMethodInvokeService)) as DLGIMethodInvokeService;
                _failureHandler = iServiceProvider.GetVSDService(typeof(VSDIMessaging)) as VSDIMessaging;

                // The buffers are created after _serviceProvider is set, because CreateTextBuffer
                // reads that field.
                _nlsBuffer = CreateTextBuffer();
                _rscBuffer = CreateTextBuffer();
            }
		}

		#endregion

		#region Methods

		private void Initialize()
		{
			// What an earlier activation left watching is released first.
			Release();

            // Watches the msgcatalog folder chosen by PrepareResourceFiles, so that method must
            // run first. Events arrive for every file in the folder, and the handlers filter them
            // by path.
            _fileWatcher = new FileSystemWatcher(_resourcesFullPath);
            _fileWatcher.NotifyFilter = NotifyFilters.FileName | NotifyFilters.LastWrite;
            _fileWatcher.Changed += new FileSystemEventHandler(_fileWatcher_Changed);
            _fileWatcher.Deleted += new FileSystemEventHandler(_fileWatcher_Deleted);
            _fileWatcher.Renamed += new RenamedEventHandler(_fileWatcher_Renamed);

			//--- In order to reload the model asynchrounously in Tools/Option mode.
			_fileWatcher.EnableRaisingEvents = true;
			_listenNlsChanges = true;
			_listenRscChanges = true;

			// Windows Forms timers, so Tick runs on the UI thread that created them.
			_NlsTimer = new Timer();
			_NlsTimer.Tick += new EventHandler(_NlsTimer_Elapsed);
			_NlsTimer.Interval = _stopListeningTime;

			_RscTimer = new Timer();
			_RscTimer.Tick += new EventHandler(_RscTimer_Elapsed);
			_RscTimer.Interval = _stopListeningTime;

            //--- Synchronize NLS & RSC files if this document is saved in a resource module
            if (_VSEnvironment != null)
            {
                // Files already open in the editor are hooked now. Files opened later are picked
                // up by DocumentOpened. The loads read from an open document, or else from disk,
                // where a read failure throws VSDErrorException to the caller.
                NlsDocument = _VSEnvironment.GetDocument(_nlsDocumentName);
                RscDocument = _VSEnvironment.GetDocument(_rscDocumentName);

                LoadNlsFile();
                LoadRscFile();

                _VSEnvironment.DocumentOpened += new VSDDocumentOpenedHandler(_VSEnvironment_DocumentOpened);
            }
		}
		
		/// <summary>
		/// Undoes Initialize. Each step checks for null, so it can run when nothing is set up. It
		/// also clears _initialized, which turns the gated methods into no-ops.
		/// </summary>
		private void Release()
		{
			if (_fileWatcher != null)
			{
                _fileWatcher.Changed -= new FileSystemEventHandler(_fileWatcher_Changed);
                _fileWatcher.Deleted -= new FileSystemEventHandler(_fileWatcher_Deleted);
                _fileWatcher.Renamed -= new RenamedEventHandler(_fileWatcher_Renamed);
                _fileWatcher.Dispose();
                _fileWatcher = null;
			}
			if (_NlsTimer != null)
			{
				_NlsTimer.Tick -= new EventHandler(_NlsTimer_Elapsed);
				_NlsTimer = null;
			}
			if (_RscTimer != null)
			{
				_RscTimer.Tick -= new EventHandler(_RscTimer_Elapsed);
				_RscTimer = null;
			}
			// Assigning null through the property removes the Closed and Modified hooks.
			if (NlsDocument != null)
			{
                NlsDocument = null;
			}
			if (RscDocument != null)
			{
                RscDocument = null;
			}
			if (_VSEnvironment != null)
			{
                _VSEnvironment.DocumentOpened -= new VSDDocumentOpenedHandler(_VSEnvironment_DocumentOpened);
			}
			_initialized = false;
		}

        //-------------------------------------------------------------
		// Called from UI to activate this handling
        //-------------------------------------------------------------
		public void ActivateResourceHandling(string ModuleResources)
		{
			// Nothing happens when resources are already handled, unlocked, for the same module, so
			// a repeated request does not reload the model or create new subscriptions.
			if (_fileInfo.HandleResources && !_resourcesLocked && _fileInfo.ModuleResources.CompareTo(ModuleResources) == 0)
            {
                return;
            }

            // Order matters: record the module, locate or create the files, set up watching and
            // buffers, feed the buffer text to the resource controller and merge it, then write
            // the merged result back through UpdateResourceFiles.
            try
            {
                _fileInfo.HandleResources = true;
                _fileInfo.ModuleResources = ModuleResources;
                PrepareResourceFiles(true, ModuleResources);
                Initialize();

                string resourceNls = _nlsBuffer.Text;
                string resourceRsc = _rscBuffer.Text;

                _resourceController.ReloadResources(resourceNls, resourceRsc);
                _resourceController.MergeResources();

                // Unlocked and initialized first, or UpdateResourceFiles would write nothing.
                _resourcesLocked = false;
                _initialized = true;
                UpdateResourceFiles();

                // Removing before adding keeps a single subscription across repeated activations.
                _documentHandler.Saving -= new CancelEventHandler(_documentHandler_Saving);
                _documentHandler.Saving += new CancelEventHandler(_documentHandler_Saving);
            }
            catch (VSDErrorException e)
            {
                // On a resource error the message is shown and resources stay locked, with
                // HandleResources left true.
                VSDMessaging.ShowErrorMessage(e.Message);
                _resourcesLocked = true;
                _lockReason = e.Message;
            }
            catch (OperationCanceledException e)
            {
                // On cancellation HandleResources is reset before the exception is rethrown; the
                // module name stays recorded.
                _fileInfo.HandleResources = false;
                throw (e);
            }
		}

		//-------------------------------------------------------------
		// Called when the dialog is loaded
		//-------------------------------------------------------------
		public void InitResourceHandling(string ModuleResources)
		{
			// Unlike activation, this passes false, so missing or half-present files raise an
			// error instead of being created. It neither feeds the buffers to the controller nor
			// writes back. An error locks resources without showing a message.
			try
			{
				_fileInfo.HandleResources = true;
				_fileInfo.ModuleResources = ModuleResources;
				PrepareResourceFiles(false, ModuleResources);

				Initialize();

				_documentHandler.Saving -= new CancelEventHandler(_documentHandler_Saving);
				_documentHandler.Saving += new CancelEventHandler(_documentHandler_Saving);

				_resourcesLocked = false;
				_initialized = true;

			}
			catch (VSDErrorException e)
			{
				_lockReason = e.Message;
				_resourcesLocked = true;
			}
		}

		//-------------------------------------------------------------
		// Called from UI when the dialog has been unloaded
		//-------------------------------------------------------------
		public void DeactivateResourceHandling()
		{
			// Returns early when resources are not handled. Otherwise it clears the file info,
			// locks, releases the controller, drops the Saving hook and then releases watching and
			// documents.
			if (!_fileInfo.HandleResources)
				return;

			_fileInfo.HandleResources = false;
			_fileInfo.ModuleResources = "";
			
			_initialized = false;
			_resourcesLocked = true;
            _resourceController.Release();

			_documentHandler.Saving -= new CancelEventHandler(_documentHandler_Saving);

			Release();
		}

        //-------------------------------------------------------------
        // Called when creating a dialog from the wizard
        //-------------------------------------------------------------
        public void CreateResourceHandling(VSDIEngineDocumentInfo iDocumentInfo,
                        VSDIEngineV5WorkspaceInfo iWorkspaceInfo, string ModuleResources)
        {
            // Used only when resources are not yet handled. The caller's document and workspace
            // info replace those from the constructor, because PrepareResourceFiles reads them.
            if (_fileInfo.HandleResources)
                return;

            _documentInfo = iDocumentInfo;
            _workspaceInfo = iWorkspaceInfo;
            PrepareResourceFiles(true, ModuleResources);

            //--- Read the current content of the resource files
            StreamReader fileReader = null;
            string nlsContent = null;
            string rscContent = null;

            // Each file is read directly, and a read failure is ignored and leaves that content
            // null.
            try
            {
                fileReader = new StreamReader(_nlsDocumentName);
                nlsContent = fileReader.ReadToEnd();
            }
            catch
            {
            }
            if (fileReader != null)
            {
                fileReader.Close();
            }
            try
            {
                fileReader = new StreamReader(_rscDocumentName);
                rscContent = fileReader.ReadToEnd();
            }
            catch
            {
            }
            if (fileReader != null)
            {
                fileReader.Close();
            }
            // Initialize is not called and _initialized stays false here. Watching, the Saving
            // hook, UpdateResourceFiles and saves stay inactive until a later Init or Activate.
            _resourceController.ReloadResources(nlsContent, rscContent);

            //--- Activate resource handling
            _fileInfo.HandleResources = true;
            _fileInfo.ModuleResources = ModuleResources;
            _resourcesLocked = false;

            //--- Create message identifiers
            _resourceController.LoadResourcesIntoModel();
        }

        //-------------------------------------------------------------
        // Called from external Engine when needed
        //-------------------------------------------------------------
        public void ForceSaveResources()
        {
            // Writes the controller's current content straight to both paths, without the buffers
            // or open documents. The paths must already be set by PrepareResourceFiles, and the
            // watcher is not paused.
            string nlsContent;
            string rscContent;
            _resourceController.GetResourceFiles(out nlsContent, out rscContent);
            using (StreamWriter writer = new StreamWriter(_nlsDocumentName))
            {
                writer.Write(nlsContent);
            }
            using (StreamWriter writer = new StreamWriter(_rscDocumentName))
            {
                writer.Write(rscContent);
            }
        }

		//-------------------------------------------------------------
		// Callback when saving the dialog document
		//-------------------------------------------------------------
		void _documentHandler_Saving(object sender, CancelEventArgs e)
		{
			SaveResourcesFiles(e);
		}

		//-------------------------------------------------------------
		// Find out where resources should be stored
		//-------------------------------------------------------------
		private void PrepareResourceFiles(bool iCreateFiles, string ModuleResources )
		{
			// File names come from the dialog document's title, for example Dlg.CATNls and
			// Dlg.CATRsc.
			string nlsName = _documentInfo.FileTitle + ".CATNls";
			string rscName = _documentInfo.FileTitle + ".CATRsc";

			_resourcesFullPath = null;

			string ResourcesModule = ModuleResources;

			if ( ModuleResources == _defaultResourcesPath ) ResourcesModule = "" ;
			DirectoryInfo frameworkDir = null;
			// With no module, the framework folder is searched. With a module, the search is under
			// that module's src folder, which must exist.
			if( ResourcesModule == "" ){
				frameworkDir = new DirectoryInfo( _workspaceInfo.WorkspacePath + "\\" + _workspaceInfo.FrameworkName );
			} else {
				frameworkDir = new DirectoryInfo( _workspaceInfo.WorkspacePath + "\\" + _workspaceInfo.FrameworkName + "\\" + ResourcesModule + "\\src\\" );
				if(! frameworkDir.Exists)
					throw new VSDErrorException("IDDDesignerMsg", "ResourceModuleNotFound");
			}

			// Every subfolder starting with CNext is checked for files in its resources\msgcatalog
			// folder. If both CNextA and CNextB hold one, the second match throws
			// MultipleResourceFound.
			DirectoryInfo[] directoryInfoList = frameworkDir.GetDirectories("CNext*");
			foreach (DirectoryInfo directoryInfo in directoryInfoList)
			{
				string dirName = directoryInfo.FullName;
				string messageCatalogDir = dirName + @"\resources\msgcatalog\";
				string nlsPath = messageCatalogDir + nlsName;
				string rscPath = messageCatalogDir + rscName;

				bool nlsExist = File.Exists(nlsPath);
				bool rscExist = File.Exists(rscPath);

				// When files must not be created, finding only one of the two in a folder is an
				// error.
				if (!iCreateFiles)
				{
					if (nlsExist && !rscExist)
					{
						throw new VSDErrorException("IDDDesignerMsg", "NlsFoundButNotRsc");
					}
					if (rscExist && !nlsExist)
					{
						throw new VSDErrorException("IDDDesignerMsg", "RscFoundButNotNls");
					}
				}
				if (nlsExist || rscExist)
				{
					if (_resourcesFullPath != null)
					{
						_resourcePathUsed = null;
						_resourcesFullPath = null;
						throw new VSDErrorException("IDDDesignerMsg", "MultipleResourceFound");
					}
					if (ResourcesModule == "")
						_resourcePathUsed = directoryInfo.Name;
					else
						_resourcePathUsed = ResourcesModule;

					_resourcesFullPath = messageCatalogDir;
				}
			}

			// Nothing found: without creation this is an error. With creation, a default place is
			// chosen. For workspace W and framework F, no module gives
			// W\F\CNext\resources\msgcatalog\, and module M gives
			// W\F\M\src\CNext\resources\msgcatalog\.
			if (_resourcesFullPath == null)
			{
				if (!iCreateFiles)
				{
					throw new VSDErrorException("IDDDesignerMsg", "ResourcesNotFound");
				}
				if( ResourcesModule == "" ) {
					_resourcePathUsed = _defaultResourcesPath;
					_resourcesFullPath = _workspaceInfo.WorkspacePath + "\\" + _workspaceInfo.FrameworkName + "\\"
							+ _resourcePathUsed + "\\resources\\msgcatalog\\";
				} else {
				    _resourcePathUsed = ResourcesModule;
				    string ResourcesDir = _workspaceInfo.WorkspacePath + "\\" + _workspaceInfo.FrameworkName + "\\" + _resourcePathUsed;
					if(! Directory.Exists(ResourcesDir)){
						throw new VSDErrorException("IDDDesignerMsg", "ResourceModuleNotFound");
					}
					_resourcesFullPath = _workspaceInfo.WorkspacePath + "\\" + _workspaceInfo.FrameworkName + "\\"
							+ _resourcePathUsed + "\\src\\CNext\\resources\\msgcatalog\\";
				}
			}

			this._nlsDocumentName = this._resourcesFullPath + nlsName;
			this._rscDocumentName = this._resourcesFullPath + rscName;

			//--- We have to create the file if they do not exist to prevent
			//--- tools option handler to fail when no resources have been
			//--- initially created manually.
			FileStream ouputStream = null;
			// Without creation, both files already exist by this point, so directories and empty
			// files are only made in create mode. Only IOException is turned into
			// ResourcesFilesCoundNotBeCreated; other exceptions pass through unchanged.
			try
			{
				if (!Directory.Exists(_resourcesFullPath))
				{
					Directory.CreateDirectory(_resourcesFullPath);
				}

				if (!File.Exists(_nlsDocumentName))
				{
					ouputStream = File.Create(_nlsDocumentName);
					ouputStream.Close();
				}

				if (!File.Exists(_rscDocumentName))
				{
					ouputStream = File.Create(_rscDocumentName);
					ouputStream.Close();
				}
			}
			catch (IOException)
			{
				if (ouputStream != null) ouputStream.Close();
				_resourcePathUsed = null;
				throw new VSDErrorException("IDDDesignerMsg", "ResourcesFilesCoundNotBeCreated");
			}
		}

		//-------------------------------------------------------------
		// Called when the dialog is about to be saved
		//-------------------------------------------------------------
		internal void UpdateResourceFiles()
		{
			// A no-op before initialization, so callers can run it at any time.
			if (!_initialized)
				return;

			if (_resourcesLocked)
			{
				// While locked, the model's content is not used; each buffer is given back its own
				// text.
				string nlsContent = _nlsBuffer.Text;
				string rscContent = _rscBuffer.Text;

				_nlsBuffer.Text = nlsContent;
				_rscBuffer.Text = rscContent;
			}
			else
			{
				string nlsContent;
				string rscContent;
				_resourceController.GetResourceFiles(out nlsContent, out rscContent);

				// An empty result becomes a single newline, so a buffer or document is never set
				// to an empty string.
				if (nlsContent == "")
				{
					nlsContent = "\n";
				}
				if (rscContent == "")
				{
					rscContent = "\n";
				}

				if (_serviceProvider != null)
				{
					// The buffers take the new text as one undoable step each, which Undo and Redo
					// later step through together.
					_nlsBuffer.Text = nlsContent;
					_rscBuffer.Text = rscContent;

                    if (_nlsDocument != null)
                    {
                        // Modified is unhooked while pushing text, so this write is not taken for
                        // an outside edit, which would clear undo history and reload the model.
                        _nlsDocument.Modified -= new EventHandler(_nlsDocument_Modified);
                        _nlsDocument.SetText(nlsContent);
                        _nlsDocument.Modified += new EventHandler(_nlsDocument_Modified);
                    }

                    if (_rscDocument != null)
                    {
                        _rscDocument.Modified -= new EventHandler(_rscDocument_Modified);
                        _rscDocument.SetText(rscContent);
                        _rscDocument.Modified += new EventHandler(_rscDocument_Modified);
                    }
				}
			}
		}

		//-------------------------------------------------------------
		// Called when the user hit the save command on the Dialog model
		//-------------------------------------------------------------
        private void SaveResourcesFiles(CancelEventArgs iCancelArgs)
        {
            // Does nothing before initialization. The watcher is paused so the files written here
            // do not come back as change prompts, and it is re-enabled at the end even after a
            // failure.
            if (!_initialized)
                return;
			
			//--- Stop listening file system changes
            if (_fileWatcher != null)
            {
                _fileWatcher.EnableRaisingEvents = false;
            }

            //--- Save the documents
            try
            {
                bool nlsCanBeSaved = true;
                bool rscCanBeSaved = true;

                // Open documents are saved by the editor itself and are then not written from the
                // buffers.
                if (_nlsDocument != null)
                {
                    _nlsDocument.Save(); 
					nlsCanBeSaved = false;
				}
				if (_rscDocument != null)
				{
					_rscDocument.Save();
					rscCanBeSaved =false;
				}

				// The read-only check covers only files that this method writes itself.
				bool nlsReadOnly = false;
				FileInfo nlsFileInfo = null;
				if( nlsCanBeSaved ) {
					nlsFileInfo = new FileInfo( _nlsDocumentName );
					if ( (nlsFileInfo.Attributes & FileAttributes.ReadOnly) > 0 ){
						nlsReadOnly = true;
					}
				}
				bool rscReadOnly = false;
				FileInfo rscFileInfo = null;
				if( rscCanBeSaved ) {
					rscFileInfo = new FileInfo( _rscDocumentName );
					if ( (rscFileInfo.Attributes & FileAttributes.ReadOnly) > 0 ){
						rscReadOnly = true;
					}
				}


				bool justWarnUser = true;
				if ( nlsReadOnly || rscReadOnly ) {
					// A checkout is offered only under that profile. On Yes, each read-only file
					// is checked out. A failed checkout shows its own error and suppresses the
					// generic warning.
					if( VSDDSTools.IsUnderAdeleProfile() ) {
						DialogResult res = VSDMessaging.ShowNLSYesNoMessage(  "IDDDesignerMsg", "PromptResourcesCheckOut", DialogResult.No ) ;
						if( res == DialogResult.Yes ) {
							if ( nlsReadOnly ) {
								bool result = VSDDSTools.CheckoutFile(_nlsDocumentName);
								if ( ! result ) {
									VSDMessaging.ShowNLSErrorMessage( "IDDDesignerMsg", "CheckOutFailed",nlsFileInfo.Name);
									justWarnUser = false;
								} else {
									nlsReadOnly = false;
								}
							}
							if( rscReadOnly ) {
								bool result = VSDDSTools.CheckoutFile(_rscDocumentName);
								if ( ! result ) {
									VSDMessaging.ShowNLSErrorMessage( "IDDDesignerMsg", "CheckOutFailed",rscFileInfo.Name);
									justWarnUser = false;
								} else {
									rscReadOnly = false;
								}
							}
						}
					} 
				}
				// If either file is still read-only, the whole save is cancelled and neither file
				// is written. For example, a read-only NLS file with the checkout declined cancels
				// the save and shows ResourcesFileReadOnly.
				if ( nlsReadOnly || rscReadOnly ) {
					iCancelArgs.Cancel = true;
					if ( justWarnUser ) 
						VSDMessaging.ShowNLSErrorMessage("IDDDesignerMsg", "ResourcesFileReadOnly");
				} else {
					StreamWriter writer = null;
					if (nlsCanBeSaved)
					{
						try
						{
							writer = new StreamWriter(_nlsDocumentName);
							writer.Write(_nlsBuffer.Text);
						}
						finally
						{
							if (writer != null) writer.Close();
						}
					}
					writer = null;
					if (rscCanBeSaved)
					{
						try
						{
							writer = new StreamWriter(_rscDocumentName);
							writer.Write(_rscBuffer.Text);
						}
						finally
						{
							if (writer != null) writer.Close();
						}
					}
				}
            }
			catch
			{
				// Any exception during saving cancels the save and shows the read-only message,
				// whatever its cause.
				iCancelArgs.Cancel = true;
				VSDMessaging.ShowNLSErrorMessage("IDDDesignerMsg", "ResourcesFileReadOnly");
			}

			//--- Restart listening file system changes
			if ( _fileWatcher != null )
			{
				_fileWatcher.EnableRaisingEvents = true;
			}
		}

		//-------------------------------------------------------------
		// Handler of the NLS document modified event
		//-------------------------------------------------------------
		void _nlsDocument_Modified(object sender, EventArgs e)
		{
            // Ignored before initialization. Otherwise the document's text becomes the buffer's
            // text before the shared handling runs.
            if (!_initialized) return;

			_nlsBuffer.Text = _nlsDocument.GetText();
			OnResourcesDocumentModified();
		}

		//-------------------------------------------------------------
		// Handler of the RSC document modified event
		//-------------------------------------------------------------
		void _rscDocument_Modified(object sender, EventArgs e)
		{
            if (!_initialized) return;

            _rscBuffer.Text = _rscDocument.GetText();
			OnResourcesDocumentModified();
		}

		//-------------------------------------------------------------
		// Called when a resource file has been modified
		//-------------------------------------------------------------
		private void OnResourcesDocumentModified()
		{
			// An edit in an open document clears the undo history of both buffers and of the
			// editor. The model is then reloaded now if the designer is active, or else on the
			// next Activated.
			_nlsBuffer.Discard();
			_rscBuffer.Discard();
            _editorController.DiscardUndoRedo();

			if (_active)
			{
				ExecReloadAction();
			}
			else
			{
				_mustReloadModel = true;
			}
		}

		//-------------------------------------------------------------
		// Method to reload the model
		//-------------------------------------------------------------
		private void ExecReloadAction()
		{
            // The reload runs as a model command instead of calling ReloadModel directly.
            _dialogModel.ExecuteCommand(DLGCommandType.ReloadResources, new DLGCommandExecutionArgs());
		}

		//-------------------------------------------------------------
		// Called when the NLS document is closed by the user
		//-------------------------------------------------------------
        void _nlsDocument_Closed(object sender, EventArgs e)
        {
            // The field is cleared directly instead of through the property. Later loads then read
            // from disk, and a change on disk now gets a prompt.
            _nlsDocument.Modified -= new EventHandler(_nlsDocument_Modified);
            _nlsDocument.Closed -= new EventHandler(_nlsDocument_Closed);
            _nlsDocument = null;
        }

		//-------------------------------------------------------------
		// Called when the RSC document is closed by the user
		//-------------------------------------------------------------
        void _rscDocument_Closed(object sender, EventArgs e)
        {
            _rscDocument.Modified -= new EventHandler(_rscDocument_Modified);
            _rscDocument.Closed -= new EventHandler(_rscDocument_Closed);
            _rscDocument = null;
        }

		//-------------------------------------------------------------
		// Load the NLS content either in the associated document
		// or read it directly on disk
		//-------------------------------------------------------------
		private void LoadNlsFile()
		{
			// An open document's text is used in preference to the file on disk.
			if (_nlsDocument != null)
			{
				_nlsBuffer.Text = _nlsDocument.GetText();
			}
            else
            {
                LoadNlsFileFromDisk();
            }
        }

        //-------------------------------------------------------------
        // Load the NLS content from the disk
        //-------------------------------------------------------------
        private void LoadNlsFileFromDisk()
        {
            // Reads the whole file into the buffer and closes the reader afterwards.
            StreamReader fileReader = null;
            try
            {
                fileReader = new StreamReader(_nlsDocumentName);
                _nlsBuffer.Text = fileReader.ReadToEnd();
            }
            catch
            {
                // Any read failure becomes CannotReadResourceFile, once the reader is closed.
                if (fileReader != null) fileReader.Close();
                throw new VSDErrorException("IDDDesignerMsg", "CannotReadResourceFile");
            }
            if (fileReader != null)
            {
                fileReader.Close();
            }
        }

		//-------------------------------------------------------------
		// Load the RSC content either in the associated document
		// or read it directly on disk
		//-------------------------------------------------------------
		private void LoadRscFile()
		{
			if(_rscDocument != null)
			{
				_rscBuffer.Text = _rscDocument.GetText();
			}
            else
            {
                LoadRscFileFromDisk();
            }
        }

        //-------------------------------------------------------------
        // Load the RSC content from the disk
        //-------------------------------------------------------------
        private void LoadRscFileFromDisk()
        {
            // Same as the NLS reader, for the RSC path.
            StreamReader fileReader = null;
            try
            {
                fileReader = new StreamReader(_rscDocumentName);
                _rscBuffer.Text = fileReader.ReadToEnd();
            }
            catch
            {
                if (fileReader != null) fileReader.Close();
                throw new VSDErrorException("IDDDesignerMsg", "CannotReadResourceFile");
            }
            if (fileReader != null)
            {
                fileReader.Close();
            }
        }

        #region Using new Managed API instead of Engine Interface
        /// <summary>
        /// Runs on the watcher's thread. A rename matches when either the old or the new path is
        /// the file, so renaming the file away or onto that name both count. Work is handed to the
        /// UI through _invokeService, and any exception is dropped here.
        /// </summary>
        void _fileWatcher_Renamed(object sender, RenamedEventArgs e)
        {
            try
            {
                if (e.FullPath.ToLower() == _nlsDocumentName.ToLower() || e.OldFullPath.ToLower() == _nlsDocumentName.ToLower())
                {
                    _invokeService.Invoke(new MethodInvoker(OnNlsFileChanged));
                }
                else if (e.FullPath.ToLower() == _rscDocumentName.ToLower() || e.OldFullPath.ToLower() == _rscDocumentName.ToLower())
                {
                    _invokeService.Invoke(new MethodInvoker(OnRscFileChanged));
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// A deletion of either file is handed to the same change handling. The timer later tells a
        /// deletion apart from an edit.
        /// </summary>
        void _fileWatcher_Deleted(object sender, FileSystemEventArgs e)
        {
            try
            {
                if (e.FullPath.ToLower() == _nlsDocumentName.ToLower())
                {
                    _invokeService.Invoke(new MethodInvoker(OnNlsFileChanged));
                }
                else if (e.FullPath.ToLower() == _rscDocumentName.ToLower())
                {
                    _invokeService.Invoke(new MethodInvoker(OnRscFileChanged));
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Only Changed or Created kinds are acted on, matched against the two paths without regard
        /// to case.
        /// </summary>
        void _fileWatcher_Changed(object sender, FileSystemEventArgs e)
        {
            try
            {
                if (e.ChangeType == WatcherChangeTypes.Changed || e.ChangeType == WatcherChangeTypes.Created)
                {
                    if (e.FullPath.ToLower() == _nlsDocumentName.ToLower())
                    {
                        _invokeService.Invoke(new MethodInvoker(OnNlsFileChanged));
                    }
                    else if (e.FullPath.ToLower() == _rscDocumentName.ToLower())
                    {
                        _invokeService.Invoke(new MethodInvoker(OnRscFileChanged));
                    }
                }
            }
            catch
            {
            }
        }

		/// <summary>
		/// The first event closes the flag and starts the timer, and events before the tick are
		/// dropped. For example, three writes within 300 ms lead to one check.
		/// </summary>
		private void OnNlsFileChanged()
		{
			if ( !_listenNlsChanges)
				return;

			_listenNlsChanges = false;
			_NlsTimer.Start();
		
		}
		/// <summary>
		/// Stops the timer and reopens listening first, then looks at the file once the burst is
		/// over. If it exists it counts as modified, and if not it counts as removed. Errors go to
		/// the failure handler.
		/// </summary>
		void _NlsTimer_Elapsed(object sender, EventArgs e)
        {
            try
            {
                _NlsTimer.Stop();
                _listenNlsChanges = true;
                if (File.Exists(_nlsDocumentName))
                {
                    OnResourceFileModified(_nlsDocumentName);
                }
                else
                {
                    OnResourceFileRemoved(_nlsDocumentName);
                }
            }
            catch (Exception ex)
            {
                _failureHandler.ThrowFailure(ex);
            }

		}

		/// <summary>
		/// Same debounce as OnNlsFileChanged, for the RSC file.
		/// </summary>
		private void OnRscFileChanged()
		{
			if ( !_listenRscChanges)
				return;

			_listenRscChanges = false;
			_RscTimer.Start();
		}
		/// <summary>
		/// Same tick handling as for NLS, for the RSC path.
		/// </summary>
		void _RscTimer_Elapsed(object sender, EventArgs e)
        {
            try
            {
                _RscTimer.Stop();
                _listenRscChanges = true;
                if (File.Exists(_rscDocumentName))
                {
                    OnResourceFileModified(_rscDocumentName);
                }
                else
                {
                    OnResourceFileRemoved(_rscDocumentName);
                }
            }
            catch (Exception ex)
            {
                _failureHandler.ThrowFailure(ex);
            }
		}

		/// <summary>
		/// Disk changes to a file that is open in the editor get no prompt here. The extension
		/// decides the kind, and anything other than .catnls is treated as RSC. Only a Yes runs the
		/// matching reload command.
		/// </summary>
		private void OnResourceFileModified(string iFileName)
		{
			FileInfo fileInfo = new FileInfo(iFileName);
			if (fileInfo.Extension.ToLower() == ".catnls")
			{
				if (_nlsDocument != null)
				{
					return;
				}
			}
			else
			{
				if (_rscDocument != null)
				{
					return;
				}
			}

			DialogResult response = VSDMessaging.ShowNLSYesNoMessage(_invokeService.RootControl,
			                                                         "IDDDesignerMsg", "ResourceFileModified",
			                                                         DialogResult.No, fileInfo.Name);
			if (response == DialogResult.Yes)
			{
			    if (fileInfo.Extension.ToLower() == ".catnls")
			    {
			        _dialogModel.ExecuteCommand(DLGCommandType.ReloadNlsFile, new DLGCommandExecutionArgs());
			    }
			    else 
			    {
			        _dialogModel.ExecuteCommand(DLGCommandType.ReloadRscFile, new DLGCommandExecutionArgs());
			    }
			}
		}

        /// <summary>
        /// Reads NLS from disk, where a read failure throws, and clears both buffer histories. It
        /// then reloads the model from both buffers and clears the editor's history. The RSC buffer
        /// keeps its current text, and the result is ReloadModel's.
        /// </summary>
        public Boolean ReloadNlsFileFromDisk()
        {
            LoadNlsFileFromDisk();
	    	_nlsBuffer.Discard();
		    _rscBuffer.Discard();
            Boolean reloaded = ReloadModel();
            _editorController.DiscardUndoRedo();
            return reloaded;
        }

        /// <summary>
        /// Same as the NLS variant, with the RSC file read from disk and the NLS buffer kept.
        /// </summary>
        public Boolean ReloadRscFileFromDisk()
        {
            LoadRscFileFromDisk();
	    	_nlsBuffer.Discard();
		    _rscBuffer.Discard();
            Boolean reloaded = ReloadModel();
            _editorController.DiscardUndoRedo();
            return reloaded;
        }
        #endregion


		/// <summary>
		/// A deleted file locks resources with a message naming it, and Release stops all watching.
		/// _initialized is now false, so reloads, saves and updates return early until handling is
		/// activated again.
		/// </summary>
		private void OnResourceFileRemoved(string iFileName)
		{
			FileInfo fileInfo = new FileInfo(iFileName);

			_lockReason = VSDGlobalResourceHandler.GetMessage("IDDDesignerMsg", "ResourceFileDeleted", fileInfo.Name);
			_resourcesLocked = true;
			Release();

			VSDMessaging.ShowMessage(_invokeService.RootControl, _lockReason);
		}

        void _VSEnvironment_DocumentOpened(string iDocumentName)
        {
            // When one of the files is opened later, it is hooked. Its text is then compared with
            // the buffer after removing every carriage return, so a CRLF-only difference does not
            // count. For example, "a\nb" against "a\r\nb" is equal and nothing is written.
            if (iDocumentName.ToLower() == _nlsDocumentName.ToLower())
            {
                NlsDocument = _VSEnvironment.GetDocument(_nlsDocumentName);
                string nlsBufferContent = _nlsBuffer.Text;
                string nlsDocumentContent = _nlsDocument.GetText();
                nlsBufferContent = nlsBufferContent.Replace("\r", "");
                nlsDocumentContent = nlsDocumentContent.Replace("\r", "");

                if (nlsBufferContent != nlsDocumentContent)
                {
                    // Unhooked as in UpdateResourceFiles: the buffer's own text is no outside edit.
                    _nlsDocument.Modified -= new EventHandler(_nlsDocument_Modified);
                    _nlsDocument.SetText(nlsBufferContent);
                    _nlsDocument.Modified += new EventHandler(_nlsDocument_Modified);
                }
            }
            else if (iDocumentName.ToLower() == _rscDocumentName.ToLower())
            {
                RscDocument = _VSEnvironment.GetDocument(_rscDocumentName);
                string rscBufferContent = _rscBuffer.Text;
                string rscDocumentContent = _rscDocument.GetText();
                rscBufferContent = rscBufferContent.Replace("\r", "");
                rscDocumentContent = rscDocumentContent.Replace("\r", "");

                if (rscBufferContent != rscDocumentContent)
                {
                    _rscDocument.Modified -= new EventHandler(_rscDocument_Modified);
                    _rscDocument.SetText(rscBufferContent);
                    _rscDocument.Modified += new EventHandler(_rscDocument_Modified);
                }
            }
        }

        /// <summary>
        /// Returns null when there is no provider or no buffer factory service.
        /// </summary>
        private VSDITextBuffer CreateTextBuffer()
        {
            if (_serviceProvider == null) return null;
            VSDITextBufferFactory textBufferFactory = _serviceProvider.GetVSDService(typeof(VSDITextBufferFactory)) as VSDITextBufferFactory;
            if (textBufferFactory == null) return null;
            return textBufferFactory.CreateTextBuffer();
        }

		#endregion

        #region VSDIUndoManager impl
        public void Undo()
        {
	    	// Gated on the controller's HandleResources, not on the file info's. Both buffers step
	    	// back together, open documents get the result with Modified unhooked, and the model
	    	// is rebuilt from the buffers.
	    	if (!_resourceController.HandleResources || _resourcesLocked) return;
            _nlsBuffer.Undo();
            _rscBuffer.Undo();
            if (_nlsDocument != null)
            {
                _nlsDocument.Modified -= new EventHandler(_nlsDocument_Modified);
                _nlsDocument.SetText(_nlsBuffer.Text);
                _nlsDocument.Modified += new EventHandler(_nlsDocument_Modified);
            }
            if (_rscDocument != null)
            {
                _rscDocument.Modified -= new EventHandler(_rscDocument_Modified);
                _rscDocument.SetText(_rscBuffer.Text);
                _rscDocument.Modified += new EventHandler(_rscDocument_Modified);
            }
            ReloadModel();
        }

        public void Redo()
        {
	    	// Mirror of Undo, stepping both buffers forward.
	    	if (!_resourceController.HandleResources || _resourcesLocked) return;
            _nlsBuffer.Redo();
            _rscBuffer.Redo();
            if (_nlsDocument != null)
            {
                _nlsDocument.Modified -= new EventHandler(_nlsDocument_Modified);
                _nlsDocument.SetText(_nlsBuffer.Text);
                _nlsDocument.Modified += new EventHandler(_nlsDocument_Modified);
            }
            if (_rscDocument != null)
            {
                _rscDocument.Modified -= new EventHandler(_rscDocument_Modified);
                _rscDocument.SetText(_rscBuffer.Text);
                _rscDocument.Modified += new EventHandler(_rscDocument_Modified);
            }
            ReloadModel();
        }

        /// <summary>
        /// Always reports true, whatever the buffers' histories hold.
        /// </summary>
        public bool CanUndo()
        {
            return true;
        }

        public bool CanRedo()
        {
            return true;
        }

        /// <summary>
        /// Clears the histories of both buffers; the editor's undo history is left alone.
        /// </summary>
        public void Discard()
        {
            _nlsBuffer.Discard();
            _rscBuffer.Discard();
        }

        /// <summary>
        /// Runs a reload that was deferred while inactive, and clears the pending flag afterwards.
        /// </summary>
        public void Activated()
        {
            _active = true;
            if (_mustReloadModel)
            {
                ExecReloadAction();
                _mustReloadModel = false;
            }
        }

        /// <summary>
        /// While inactive, edits in open documents only mark the model for a reload.
        /// </summary>
        public void LostFocus()
        {
            _active = false;
        }

        /// <summary>
        /// Returns false when resources are not handled or not initialized. Otherwise it parses
        /// both buffers into the controller and then into the model. Success unlocks, and a
        /// VSDErrorException locks, keeps its message and returns false. Other exceptions
        /// propagate. The returned value is LoadResourcesIntoModel's.
        /// </summary>
        public Boolean ReloadModel()
        {
	    	if (!_fileInfo.HandleResources) return false;
            if (!_initialized) return false;
            string nlsBufferContent = _nlsBuffer.Text;
            string rscBufferContent = _rscBuffer.Text;
            Boolean reloaded = false;
            try
            {
                _resourceController.ReloadResources(nlsBufferContent, rscBufferContent);
                reloaded = _resourceController.LoadResourcesIntoModel();
                _resourcesLocked = false;
            }
            catch (VSDErrorException e)
            {
                _resourcesLocked = true;
                _lockReason = e.Message;
            }
            return reloaded;
        }

        #endregion

        /// <summary>
        /// Only undoes Initialize; the Saving subscription is removed by
        /// DeactivateResourceHandling.
        /// </summary>
        public void Dispose()
        {
            Release();
        }
    }
}
