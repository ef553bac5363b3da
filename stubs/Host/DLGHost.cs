// Stand-in for the dialog designer that Visual Studio hosts (neither is rebuilt): the services that
// the designer hands to this library through one VSDIEngineServiceProvider, shared by the tests and
// the example.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Windows.Forms;
using com.quavanex.alsavel.codegen.Dialog.Interfaces;
using com.quavanex.alsavel.codegen.Dialog.Model;
using com.quavanex.alsavel.codegen.Infra.Interfaces;
using com.quavanex.alsavel.codegen.Infra.Interfaces.CodeModel;

namespace com.quavanex.alsavel.codegen.Dialog.Host
{
  public class DLGHost : VSDIEngineServiceProvider, VSDIEngineV5WorkspaceInfo, VSDIEngineDocumentInfo, VSDIEngineDocumentHandler,
    VSDIEngineVSEnvironment, VSDIEngineEditorController, VSDITextBufferFactory, VSDIMessaging, VSDICustoSwitcherService,
    DLGIMethodInvokeService, DLGIModelUpdater, DLGICommandExecutionService
  {
    private Dictionary<string, DLGHostDocument> _documents = new Dictionary<string, DLGHostDocument>();
    private int _updateDepth;
    private Control _uiThread = new Control();

    #region Workspace and document
    public string[] Concatenation { get; set; }
    public string ModuleName { get; set; }
    public string WorkspacePath { get; set; }
    public string FrameworkName { get; set; }
    public string FileTitle { get; set; }
    /// <summary>Only a test's own call sets V6R2011Standard.</summary>
    public VSDAddinAuthorizationLevel AuthorizationLevel { get; set; }
    /// <summary>The dialog the commands apply to.</summary>
    public DLGDialogModel Model { get; set; }
    #endregion

    #region What the host saw
    public List<VSDUserCode> ShownCode = new List<VSDUserCode>();
    public int UndoRedoDiscards;
    public List<Exception> Failures = new List<Exception>();
    public List<DLGCommandType> Commands = new List<DLGCommandType>();
    public List<DLGCommandExecutionArgs> CommandArgs = new List<DLGCommandExecutionArgs>();
    #endregion

    public DLGHost(params string[] iConcatenation)
    {
      Concatenation = iConcatenation;
      ModuleName = "";
      WorkspacePath = "";
      FrameworkName = "";
      FileTitle = "Dialog";
      AuthorizationLevel = VSDAddinAuthorizationLevel.V6R2011Extended;
      // The thread that creates the host is its UI thread.
      IntPtr lHandle = _uiThread.Handle;
    }

    public object GetVSDService(Type iServiceType)
    {
      return iServiceType.IsInstanceOfType(this) ? this : null;
    }

    public VSDAddinAuthorizationLevel GetAuthorizationLevelSwitcher() { return AuthorizationLevel; }

    #region Documents
    public event CancelEventHandler Saving;
    public event VSDDocumentOpenedHandler DocumentOpened;

    /// <summary>
    /// Raises Saving as the designer does before writing the dialog; false when a handler cancels.
    /// </summary>
    public bool SaveDialog()
    {
      CancelEventArgs lArgs = new CancelEventArgs();
      if (Saving != null) Saving(this, lArgs);
      return !lArgs.Cancel;
    }

    public DLGHostDocument OpenDocument(string iFileName)
    {
      DLGHostDocument lDocument = new DLGHostDocument(iFileName, File.ReadAllText(iFileName));
      lDocument.Closed += (s, e) => _documents.Remove(iFileName.ToLower());
      _documents[iFileName.ToLower()] = lDocument;
      if (DocumentOpened != null) DocumentOpened(iFileName);
      return lDocument;
    }

    public VSDIDocumentController GetDocument(string iFileName)
    {
      DLGHostDocument lDocument;
      return _documents.TryGetValue(iFileName.ToLower(), out lDocument) ? lDocument : null;
    }

    public VSDITextBuffer CreateTextBuffer() { return new DLGHostTextBuffer(); }
    #endregion

    #region Editor, failures, UI thread
    public void ShowCodeView(VSDUserCode iCode, string iSection) { ShownCode.Add(iCode); }
    public void DiscardUndoRedo() { UndoRedoDiscards++; }
    public void ThrowFailure(Exception iFailure) { Failures.Add(iFailure); }
    /// <summary>Runs the method on the UI thread, directly when already there.</summary>
    public object Invoke(Delegate iMethod)
    {
      return _uiThread.InvokeRequired ? _uiThread.Invoke(iMethod) : iMethod.DynamicInvoke();
    }
    public Control RootControl { get { return null; } }
    #endregion

    #region Design surface
    /// <summary>
    /// Shows the design of Model on a new design surface: every widget is sited on it under its name.
    /// </summary>
    public void ShowDesign()
    {
      Container lSurface = new Container();
      foreach (DLGWidget lWidget in Model.DesignModel.WidgetsList) lSurface.Add(lWidget, lWidget.Name);
    }
    #endregion

    #region Model updates and commands
    public event EventHandler UpdatePerformed;
    public bool IsUpdatingModel { get { return _updateDepth > 0; } }
    public void BeginUpdate() { _updateDepth++; }
    public void CancelUpdate() { if (_updateDepth > 0) _updateDepth--; }

    public void EndUpdate()
    {
      if (--_updateDepth == 0 && UpdatePerformed != null) UpdatePerformed(this, EventArgs.Empty);
    }

    public void PerformAction(VSDICommand iAction)
    {
      BeginUpdate();
      iAction.Execute();
      EndUpdate();
    }

    /// <summary>
    /// Applies each command through the library's own calls, inside one model update.
    /// </summary>
    public void ExecuteCommand(DLGCommandType iCommandType, DLGCommandExecutionArgs iArguments)
    {
      Commands.Add(iCommandType);
      CommandArgs.Add(iArguments);
      DLGUserChangedPropertyArgs lArgs = iArguments as DLGUserChangedPropertyArgs;
      BeginUpdate();
      try
      {
        switch (iCommandType)
        {
          case DLGCommandType.UserChangedProperty:
            Model.DesignModel.FindWidget(lArgs.WidgetName).UpdateModelValue(lArgs.PropertyName, lArgs.NewValue);
            break;
          case DLGCommandType.UserChangedCallback:
            Model.CallbackController.UpdateCallbackName(Model.DesignModel.FindWidget(lArgs.WidgetName), lArgs.PropertyName, (string)lArgs.NewValue);
            break;
          case DLGCommandType.ReloadNlsFile: Model.ResourceFilesController.ReloadNlsFileFromDisk(); break;
          case DLGCommandType.ReloadRscFile: Model.ResourceFilesController.ReloadRscFileFromDisk(); break;
          case DLGCommandType.ReloadResources: Model.ResourceFilesController.ReloadModel(); break;
        }
      }
      finally
      {
        EndUpdate();
      }
    }
    #endregion
  }

  /// <summary>
  /// A text document open in the editor; Save writes it to its file.
  /// </summary>
  public class DLGHostDocument : VSDIDocumentController
  {
    private string _fileName;
    private string _text;

    public event EventHandler Modified;
    public event EventHandler Closed;

    public DLGHostDocument(string iFileName, string iText)
    {
      _fileName = iFileName;
      _text = iText;
    }

    public string GetText() { return _text; }

    /// <summary>Any change of the text, the user's or the library's, raises Modified.</summary>
    public void SetText(string iText)
    {
      _text = iText;
      if (Modified != null) Modified(this, EventArgs.Empty);
    }

    public void Save() { File.WriteAllText(_fileName, _text); }

    public void Close() { if (Closed != null) Closed(this, EventArgs.Empty); }
  }

  /// <summary>
  /// A text with undo and redo of whole texts: every set is one step.
  /// </summary>
  public class DLGHostTextBuffer : VSDITextBuffer
  {
    private string _text = "";
    private Stack<string> _undo = new Stack<string>();
    private Stack<string> _redo = new Stack<string>();

    public string Text
    {
      get { return _text; }
      set
      {
        _undo.Push(_text);
        _redo.Clear();
        _text = value;
      }
    }

    public void Undo() { if (_undo.Count > 0) { _redo.Push(_text); _text = _undo.Pop(); } }
    public void Redo() { if (_redo.Count > 0) { _undo.Push(_text); _text = _redo.Pop(); } }
    public void Discard() { _undo.Clear(); _redo.Clear(); }
  }
}
