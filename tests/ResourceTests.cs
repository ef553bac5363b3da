/*
 * These tests check how a dialog model keeps its NLS and RSC message catalogs. Each test gets a
 * fresh host over a new temporary workspace with a Framework folder, and a dialog named Dlg that
 * holds one push button with icon I_Ok. Write seeds catalogs on disk before activation, Catalog
 * builds the path to read them back, and Edit wraps a change in an update bracket so the catalogs
 * follow it. The tests then read files, lock state and lock reasons to check activation,
 * conflicts, saving, reloads, undo, editor sync, key renames and deactivation.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using com.quavanex.alsavel.codegen.Dialog.Host;
using com.quavanex.alsavel.codegen.Dialog.Interfaces;
using com.quavanex.alsavel.codegen.Dialog.Model;
using Xunit;

namespace com.quavanex.alsavel.codegen.Dialog.Tests
{
  /// <summary>
  /// Job 9: the NLS and RSC catalogs of a dialog. Mono's file watcher does not see the code's
  /// backslash paths, so a change on disk is applied from the reload commands, the step after it.
  /// </summary>
  public class ResourceTests
  {
    /// <summary>
    /// The initializer runs before the constructor body, so the catalogue is loaded before the
    /// workspace is set; xUnit builds a new instance for each test, so no two tests share a host.
    /// </summary>
    private DLGHost _host = TestSupport.LoadedHost();
    private DLGDialogModel _model;
    private DLGWidget _button;
    private string _framework;

    public ResourceTests()
    {
      // A new temporary folder per instance keeps one test's catalogs out of another's search.
      _host.WorkspacePath = TestSupport.NewFolder();
      _host.FrameworkName = "Framework";
      _host.FileTitle = "Dlg";
      _framework = Path.Combine(_host.WorkspacePath, "Framework");
      Directory.CreateDirectory(_framework);
      _model = TestSupport.NewDialog(_host);
      // The button gets the default name PushButton1, which later asserts use as the key prefix.
      _button = TestSupport.Add(_model, (DLGContainer)_model.DesignModel.RootWidget, "CATDlgPushButton");
      // The icon property becomes the PushButton1.Icon key of the RSC catalog, as the save test
      // shows.
      _button.UpdateModelValue("IconNormal", "I_Ok");
    }

    private string Catalog(string iFolder, string iExtension)
    {
      // Catalog("CNext", ".CATNls") gives
      // <workspace>/Framework/CNext/resources/msgcatalog/Dlg.CATNls; the fixed Dlg matches the
      // FileTitle set above.
      return Path.Combine(_framework, iFolder, "resources", "msgcatalog", "Dlg" + iExtension);
    }

    private void Write(string iFolder, string iExtension, string iText)
    {
      // File.WriteAllText does not create folders, so the msgcatalog chain is made first.
      Directory.CreateDirectory(Path.GetDirectoryName(Catalog(iFolder, iExtension)));
      File.WriteAllText(Catalog(iFolder, iExtension), iText);
    }

    private void Edit(DLGWidget iWidget, string iProperty, object iValue)
    {
      // Catalogs follow the model when the update ends, so a bare UpdateModelValue would not reach
      // them.
      _model.BeginUpdate();
      iWidget.UpdateModelValue(iProperty, iValue);
      _model.EndUpdate();
    }

    [Fact]
    public void ActivatingCreatesTheCatalogsAndUpdatesAndSavesWriteTheModelIntoThem()
    {
      // An empty module name puts the catalogs straight under Framework in CNext, and activation
      // creates them empty.
      _model.ResourceFilesController.ActivateResourceHandling("");
      Edit(_button, "Title", "OK");
      // The edit changed the catalog in memory only; the file stays empty until a save.
      Assert.Equal("", File.ReadAllText(Catalog("CNext", ".CATNls")));

      Assert.True(_host.SaveDialog());

      Assert.Equal("CNext", _model.ResourceFilesController.ResourcePathUsed);
      Assert.False(_model.ResourceFilesController.ResourcesLocked);
      // The dialog's own Title comes first and every line ends with a newline; the icon goes to
      // RSC under Icon, not to NLS.
      Assert.Equal("Title = \"Dlg\";\nPushButton1.Title = \"OK\";\n", File.ReadAllText(Catalog("CNext", ".CATNls")));
      Assert.Equal("PushButton1.Icon = \"I_Ok\";\n", File.ReadAllText(Catalog("CNext", ".CATRsc")));

      // Forced without the dialog's save.
      Edit(_button, "Title", "Yes");
      // Writes the catalogs on its own, with the dialog itself unsaved.
      _model.ResourceFilesController.ForceSaveResources();
      Assert.Contains("PushButton1.Title = \"Yes\";", File.ReadAllText(Catalog("CNext", ".CATNls")));

      // A disposed dialog no longer follows the designer's updates.
      _model.Dispose();
      // The test passes only if a full host update completes without an exception after the model
      // is gone.
      _host.BeginUpdate();
      _host.EndUpdate();
    }

    [Theory]
    [InlineData(DialogResult.Yes, "PushButton1")]
    [InlineData(DialogResult.No, "Other")]
    public void ConflictingCatalogValuesAskWhichSideWins(DialogResult iAnswer, string iTitle)
    {
      // An existing pair in CNextA is found by activation, and its title differs from the button's
      // default, which makes the conflict.
      Write("CNextA", ".CATNls", "// Messages of Dlg\nPushButton1.Title = \"Other\";\n");
      Write("CNextA", ".CATRsc", "");

      // Yes keeps the dialog's PushButton1 and No takes the catalog's Other.
      var lSeen = TestSupport.Answering(() => _model.ResourceFilesController.ActivateResourceHandling(""), iAnswer);

      Assert.Contains("The resource files hold other values than the dialog.", lSeen.Single());
      Assert.Equal(iTitle, _button.Title);
      _host.SaveDialog();
      // The saved file keeps the comment line, rewrites the existing key in place and appends the
      // missing Title key at the end.
      Assert.Equal("// Messages of Dlg\nPushButton1.Title = \"" + iTitle + "\";\nTitle = \"Dlg\";\n", File.ReadAllText(Catalog("CNextA", ".CATNls")));
    }

    [Fact]
    public void CancellingTheConflictLeavesHandlingOff()
    {
      Write("CNextA", ".CATNls", "PushButton1.Title = \"Other\";\n");
      Write("CNextA", ".CATRsc", "");

      // Cancel makes activation throw, and neither the handling flag nor the button's title
      // changes.
      TestSupport.Answering(() => Assert.Throws<OperationCanceledException>(() => _model.ResourceFilesController.ActivateResourceHandling("")), DialogResult.Cancel);

      Assert.False(_model.DialogFileInfo.HandleResources);
      Assert.Equal("PushButton1", _button.Title);
    }

    [Fact]
    public void AnOpenedDocumentFindsItsCatalogsAndTakesTheirValues()
    {
      _model.ResourceFilesController.ActivateResourceHandling("");
      _host.SaveDialog();
      // The file is changed on disk after the save, so the reopened model must read it rather than
      // its own saved state.
      File.WriteAllText(Catalog("CNext", ".CATNls"), "Title = \"Dlg\";\nPushButton1.Title = \"Changed\";\n");

      DLGDialogModel lOpened = TestSupport.SaveAndOpen(_model, _host);

      Assert.True(lOpened.ResourceController.HandleResources);
      Assert.False(lOpened.ResourceFilesController.ResourcesLocked);
      Assert.Equal("Changed", lOpened.DesignModel.FindWidget("PushButton1").Title);
      // One folder only: opening used CNext and made no new catalog folder.
      Assert.Single(Directory.GetDirectories(_framework));
    }

    [Fact]
    public void MissingUnpairedAndAmbiguousCatalogsAreReported()
    {
      // A named module folder that is missing shows the message and keeps it as the lock reason.
      var lSeen = TestSupport.Answering(() => _model.ResourceFilesController.ActivateResourceHandling("NoModule"), DialogResult.OK);
      Assert.Contains("The resource module does not exist.", lSeen.Single());
      Assert.Equal("The resource module does not exist.", _model.ResourceFilesController.LockReason);

      Write("CNextA", ".CATNls", "");
      // Each step changes the disk and calls InitResourceHandling again: NLS alone, then RSC
      // alone, then full pairs in two folders.
      _model.ResourceFilesController.InitResourceHandling("");
      Assert.Equal("The dialog has a .CATNls file but no .CATRsc file.", _model.ResourceFilesController.LockReason);

      File.Delete(Catalog("CNextA", ".CATNls"));
      Write("CNextA", ".CATRsc", "");
      _model.ResourceFilesController.InitResourceHandling("");
      Assert.Equal("The dialog has a .CATRsc file but no .CATNls file.", _model.ResourceFilesController.LockReason);

      Write("CNextA", ".CATNls", "");
      Write("CNextB", ".CATNls", "");
      Write("CNextB", ".CATRsc", "");
      _model.ResourceFilesController.InitResourceHandling("");
      Assert.Equal("Resource files of this dialog were found in more than one folder.", _model.ResourceFilesController.LockReason);
      Assert.True(_model.ResourceFilesController.ResourcesLocked);
    }

    [Fact]
    public void AModuleKeepsItsCatalogsUnderItsSourceFolder()
    {
      // A module folder with a src subfolder receives the catalogs under src, and ResourcePathUsed
      // is the module name.
      Directory.CreateDirectory(Path.Combine(_framework, "MyModule.m", "src"));

      _model.ResourceFilesController.ActivateResourceHandling("MyModule.m");

      Assert.Equal("MyModule.m", _model.ResourceFilesController.ResourcePathUsed);
      Assert.True(File.Exists(Path.Combine(_framework, "MyModule.m", "src", "CNext", "resources", "msgcatalog", "Dlg.CATNls")));
    }

    [Fact]
    public void AReadOnlyCatalogCancelsTheSave()
    {
      _model.ResourceFilesController.ActivateResourceHandling("");
      // Only the RSC file is made read-only; the NLS check below shows nothing was written to
      // either.
      File.SetAttributes(Catalog("CNext", ".CATRsc"), FileAttributes.ReadOnly);

      bool lSaved = true;
      var lSeen = TestSupport.Answering(() => lSaved = _host.SaveDialog(), DialogResult.OK);

      Assert.False(lSaved);
      Assert.Contains("The resource files are read-only; the dialog was not saved.", lSeen.Single());
      Assert.Equal("", File.ReadAllText(Catalog("CNext", ".CATNls")));
    }

    [Fact]
    public void ReloadCommandsUndoRedoAndAnUnreadableCatalog()
    {
      _model.ResourceFilesController.ActivateResourceHandling("");
      File.WriteAllText(Catalog("CNext", ".CATNls"), "PushButton1.Title = \"Disk\";\n");
      File.WriteAllText(Catalog("CNext", ".CATRsc"), "PushButton1.Icon = \"I_Disk\";\n");

      // The disk files have no dialog Title key; reload takes the button's values from them.
      _model.ExecuteCommand(DLGCommandType.ReloadNlsFile, new DLGCommandExecutionArgs());
      _model.ExecuteCommand(DLGCommandType.ReloadRscFile, new DLGCommandExecutionArgs());
      Assert.Equal("Disk", _button.Title);
      Assert.Equal("I_Disk", _button.GetValue("IconNormal"));

      // Two updates, two steps: Undo takes back only the icon edit, Redo brings it again.
      Edit(_button, "Title", "Edited");
      Edit(_button, "IconNormal", "I_Edited");
      _model.ResourceFilesController.Undo();
      Assert.Equal("Edited", _button.Title);
      Assert.Equal("I_Disk", _button.GetValue("IconNormal"));
      _model.ResourceFilesController.Redo();
      Assert.Equal("I_Edited", _button.GetValue("IconNormal"));
      // Two undos take back the title edit as well, returning to the reloaded Disk value.
      _model.ResourceFilesController.Undo();
      _model.ResourceFilesController.Undo();
      Assert.Equal("Disk", _button.Title);

      // The value lacks quotes, so the reload fails to read it, locks handling and quotes the bad
      // line in the lock reason.
      File.WriteAllText(Catalog("CNext", ".CATNls"), "PushButton1.Title = Disk\n");
      _model.ExecuteCommand(DLGCommandType.ReloadNlsFile, new DLGCommandExecutionArgs());
      Assert.True(_model.ResourceFilesController.ResourcesLocked);
      Assert.Contains("PushButton1.Title = Disk", _model.ResourceFilesController.LockReason);
    }

    [Fact]
    public void ACatalogOpenInTheEditorIsKeptInStepWithTheModel()
    {
      _model.ResourceFilesController.ActivateResourceHandling("");
      // Opened by the name the designer gives it, the library's own (Windows) path.
      DLGHostDocument lEditor = _host.OpenDocument(_model.ResourceFilesController.ResourceFullPath + "Dlg.CATNls");
      // The editor shows the catalog text with the button's default title, not an empty file.
      Assert.Equal("Title = \"Dlg\";\nPushButton1.Title = \"PushButton1\";\n", lEditor.GetText());

      // A user edit in the editor reaches the model once the designer is active again.
      lEditor.SetText("Title = \"Dlg\";\nPushButton1.Title = \"Typed\";\n");
      Assert.Equal("PushButton1", _button.Title);
      // Activated pulls the editor's text into the model and records it as a ReloadResources
      // command.
      _model.ResourceFilesController.Activated();
      Assert.Equal("Typed", _button.Title);
      Assert.Equal(DLGCommandType.ReloadResources, _host.Commands.Last());

      // The model's changes go to the editor, and saving the dialog saves the editor's file.
      Edit(_button, "Title", "Model");
      // The model's edit is in the editor text at once, before any save.
      Assert.Contains("PushButton1.Title = \"Model\";", lEditor.GetText());
      _host.SaveDialog();
      Assert.Equal(lEditor.GetText(), File.ReadAllText(Catalog("CNext", ".CATNls")));
    }

    [Fact]
    public void RenamingOrDeletingAWidgetMovesOrRemovesItsKeys()
    {
      // The frame holds a label, so the label's keys carry the frame's name as a prefix, as in
      // Frame1.Label1.Title.
      DLGContainer lFrame = (DLGContainer)TestSupport.Add(_model, (DLGContainer)_model.DesignModel.RootWidget, "CATDlgFrame");
      TestSupport.Add(_model, lFrame, "CATDlgLabel");
      _model.ResourceFilesController.ActivateResourceHandling("");
      DLGResourceFile lNls = _model.ResourceController.NlsFileModel;
      DLGResourceFile lRsc = _model.ResourceController.RscFileModel;

      // A rename rewrites the widget's own keys and its children's prefixed keys, in both
      // catalogs.
      DLGResourceTools.UpdateDialogKeyNames(lNls, lRsc, lFrame, "Frame1", "Box");
      DLGResourceTools.UpdateDialogKeyNames(lNls, lRsc, _button, "PushButton1", "Ok");
      Assert.Equal(new[] { "Title", "Ok.Title", "Box.Title", "Box.Label1.Title" }, lNls.Items.Cast<DLGResourceKey>().Select(k => k.Key));
      Assert.Equal("I_Ok", lRsc.GetResourceItemWithKey("Ok.Icon").Value);

      // The widget takes the name its keys now carry; the delete then drops Box.Title and
      // Box.Label1.Title together.
      lFrame.Name = "Box";
      DLGResourceTools.DeleteDialogKeyNames(lNls, lRsc, lFrame);
      Assert.Equal(new[] { "Title", "Ok.Title" }, lNls.Items.Cast<DLGResourceKey>().Select(k => k.Key));
    }

    [Fact]
    public void DeactivatingStopsWritingTheCatalogs()
    {
      _model.ResourceFilesController.ActivateResourceHandling("");
      // After deactivation the save still succeeds but leaves the catalog untouched, and handling
      // reads as locked.
      _model.ResourceFilesController.DeactivateResourceHandling();
      Edit(_button, "Title", "OK");

      Assert.True(_host.SaveDialog());

      Assert.Equal("", File.ReadAllText(Catalog("CNext", ".CATNls")));
      Assert.True(_model.ResourceFilesController.ResourcesLocked);
    }
  }
}
