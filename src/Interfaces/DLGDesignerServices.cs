using System;
using System.Windows.Forms;
using com.quavanex.alsavel.codegen.Infra.Interfaces;

namespace com.quavanex.alsavel.codegen.Dialog.Interfaces
{
  /// <summary>
  /// Service of the designer that groups model changes into one update; UpdatePerformed is raised
  /// once the outermost update ends.
  /// </summary>
  public interface DLGIModelUpdater
  {
    event EventHandler UpdatePerformed;
    void BeginUpdate();
    void EndUpdate();
    void CancelUpdate();
    bool IsUpdatingModel { get; }
    void PerformAction(VSDICommand iAction);
  }

  public enum DLGCommandType { UserChangedProperty, UserChangedCallback, ReloadNlsFile, ReloadRscFile, ReloadResources }

  /// <summary>
  /// Arguments of a designer command; the reload commands take it as it is.
  /// </summary>
  public class DLGCommandExecutionArgs
  {
  }

  /// <summary>
  /// Service of the designer that applies the commands the model issues.
  /// </summary>
  public interface DLGICommandExecutionService
  {
    void ExecuteCommand(DLGCommandType iCommandType, DLGCommandExecutionArgs iArguments);
  }

  /// <summary>
  /// Service of the designer that runs a delegate on the UI thread; RootControl owns the messages.
  /// </summary>
  public interface DLGIMethodInvokeService
  {
    object Invoke(Delegate iMethod);
    Control RootControl { get; }
  }

  /// <summary>
  /// Where the widget definitions are: a subfolder of resources\VisualDesigners\DialogDesigner\ in
  /// every folder of the concatenation.
  /// </summary>
  public class DLGDialogConfiguration
  {
    private string _definitionsPath = "Widgets";

    public string DefinitionsPath
    {
      get { return _definitionsPath; }
      set { _definitionsPath = value; }
    }
  }
}
