using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using com.quavanex.alsavel.codegen.Dialog.Host;
using com.quavanex.alsavel.codegen.Dialog.Model;
using com.quavanex.alsavel.codegen.Dialog.Model.Persistence;
using com.quavanex.alsavel.codegen.Infra.Interfaces.ComponentModel;
using Xunit;

// The widget catalogue is process-wide (DLGDialogModel.InitDataModel), so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace com.quavanex.alsavel.codegen.Dialog.Tests
{
  /// <summary>
  /// What the designer does around the library: a host over a workspace, the catalogue loaded,
  /// dialog models, and answers to modal windows.
  /// </summary>
  static class TestSupport
  {
    /// <summary>The shipped catalogue lies beside the tests, as one folder of a workspace.</summary>
    public static readonly string Shipped = AppDomain.CurrentDomain.BaseDirectory.TrimEnd('/', '\\');

    public static string DefinitionsFolder(string iWorkspaceFolder)
    {
      return Path.Combine(iWorkspaceFolder, "resources", "VisualDesigners", "DialogDesigner", "Widgets");
    }

    public static string NewFolder()
    {
      string lPath = Path.Combine(Path.GetTempPath(), "dlgtest-" + Guid.NewGuid().ToString("N"));
      Directory.CreateDirectory(lPath);
      return lPath;
    }

    /// <summary>A host on the shipped catalogue with the catalogue loaded.</summary>
    public static DLGHost LoadedHost()
    {
      DLGHost lHost = new DLGHost(Shipped);
      DLGDialogModel.InitDataModel(lHost);
      return lHost;
    }

    public static DLGDialogModel NewModel(DLGHost iHost)
    {
      DLGDialogModel lModel = new DLGDialogModel(iHost);
      lModel.HasDesign = true;
      lModel.InitiateData();
      iHost.Model = lModel;
      return lModel;
    }

    /// <summary>A model with a dialog root named Dlg.</summary>
    public static DLGDialogModel NewDialog(DLGHost iHost)
    {
      DLGDialogModel lModel = NewModel(iHost);
      lModel.CreateRootWidget("CATDlgDialog", "Dlg");
      return lModel;
    }

    public static DLGWidget Add(DLGDialogModel iModel, DLGContainer iParent, string iType)
    {
      DLGWidget lWidget = DLGWidgetFactory.CreateWidget(iType, iModel, true);
      iParent.AddChild(lWidget);
      return lWidget;
    }

    /// <summary>A dialog saved as a document and opened again into a new model.</summary>
    public static DLGDialogModel SaveAndOpen(DLGDialogModel iModel, DLGHost iHost)
    {
      VSDModelObject lDocument =
        new VSDModelObject(VSDModelObjectType.MOT_Class);
      lDocument.SetProperty("Content", DLGModelPersistence.Save(iModel));
      string lText = VSDModelObjectPersistence.Serialize(lDocument);

      DLGDialogModel lOpened = new DLGDialogModel(iHost);
      lOpened.HasDesign = iModel.HasDesign;
      lOpened.HasWidgetDefinition = iModel.HasWidgetDefinition;
      lOpened.HasTypesDefinition = iModel.HasTypesDefinition;
      lOpened.InitiateData();
      iHost.Model = lOpened;
      DLGModelPersistence.Load(
        VSDModelObjectPersistence.Deserialize(lText).GetProperty("Content"), lOpened);
      return lOpened;
    }

    /// <summary>
    /// Runs iAction while answering each modal window it opens, in turn, from Application.Idle;
    /// returns the texts of the windows answered.
    /// </summary>
    public static List<string> Answering(Action iAction, params DialogResult[] iAnswers)
    {
      List<string> lSeen = new List<string>();
      Queue<DialogResult> lAnswers = new Queue<DialogResult>(iAnswers);
      HashSet<Form> lAnswered = new HashSet<Form>();
      EventHandler lIdle = (s, e) =>
      {
        foreach (Form lForm in Application.OpenForms.Cast<Form>().ToList())
        {
          if (!lForm.Modal || lAnswered.Contains(lForm) || lAnswers.Count == 0) continue;
          lAnswered.Add(lForm);
          lSeen.Add(string.Join(" ", lForm.Controls.Cast<Control>().Select(c => c is ListBox ? string.Join(",", ((ListBox)c).Items.Cast<object>()) : c.Text)) + " " + lForm.Text + " " + FormText(lForm));
          lForm.DialogResult = lAnswers.Dequeue();
        }
      };
      Application.Idle += lIdle;
      try { iAction(); }
      finally { Application.Idle -= lIdle; }
      return lSeen;
    }

    /// <summary>The property grid's context: the edited widget.</summary>
    public class Context : System.ComponentModel.ITypeDescriptorContext
    {
      public Context(object iInstance) { Instance = iInstance; }
      public object Instance { get; private set; }
      public System.ComponentModel.IContainer Container { get { return null; } }
      public System.ComponentModel.PropertyDescriptor PropertyDescriptor { get { return null; } }
      public void OnComponentChanged() { }
      public bool OnComponentChanging() { return true; }
      public object GetService(Type iServiceType) { return null; }
    }

    /// <summary>Mono draws a message box's text itself: it is kept in a private field.</summary>
    private static string FormText(Form iForm)
    {
      var lField = iForm.GetType().GetField("msgbox_text", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
      return lField == null ? "" : (string)lField.GetValue(iForm);
    }
  }
}
