/*
 * These tests drive edits the way the designer's property layer makes them, on a dialog holding
 * one label. A property set does not change the widget directly: it issues a UserChangedProperty
 * command that the host records and applies. Updates nest, and the host raises UpdatePerformed
 * once, when the outermost one ends. Resource rules also shape the property layer: a value ending
 * in a backslash is refused, and locked resources make Name read-only and withdraw the icon
 * editor.
 */
using System;
using System.Drawing.Design;
using System.IO;
using com.quavanex.alsavel.codegen.Dialog.Host;
using com.quavanex.alsavel.codegen.Dialog.Interfaces;
using com.quavanex.alsavel.codegen.Dialog.Model;
using com.quavanex.alsavel.codegen.Infra.Interfaces;
using com.quavanex.alsavel.codegen.Infra.Interfaces.ComponentModel;
using Xunit;

namespace com.quavanex.alsavel.codegen.Dialog.Tests
{
  /// <summary>Job 7: user edits through the designer.</summary>
  public class UserEditTests
  {
    private DLGHost _host = TestSupport.LoadedHost();
    private DLGDialogModel _model;
    private DLGWidget _label;

    public UserEditTests()
    {
      _model = TestSupport.NewDialog(_host);
      _label = TestSupport.Add(_model, (DLGContainer)_model.DesignModel.RootWidget, "CATDlgLabel");
    }

    /// <summary>
    /// A minimal command that only records that it ran, so PerformAction can be checked.
    /// </summary>
    private class Action : VSDICommand
    {
      public bool Ran;
      public void Execute() { Ran = true; }
    }

    [Fact]
    public void APropertyEditReachesTheCommandServiceWhichAppliesIt()
    {
      // The old value Label1 is the label's default title, the same as its name.
      _label.FindProperty("Title").SetValue(_label, "Name:");

      Assert.Equal(DLGCommandType.UserChangedProperty, _host.Commands[0]);
      DLGUserChangedPropertyArgs lArgs = (DLGUserChangedPropertyArgs)_host.CommandArgs[0];
      Assert.Equal(new object[] { "Label1", "Title", "Label1", "Name:" }, new[] { lArgs.WidgetName, lArgs.PropertyName, lArgs.OldValue, lArgs.NewValue });
      Assert.Equal("Name:", _label.Title);

      // A rename through the property leaves the same widget object findable under its new name.
      _label.FindProperty("Name").SetValue(_label, "NameLabel");
      Assert.Same(_label, _model.DesignModel.FindWidget("NameLabel"));
    }

    [Fact]
    public void UpdatesNestAndActionsRunInsideOne()
    {
      int lPerformed = 0;
      _host.UpdatePerformed += (s, e) => lPerformed++;
      _model.BeginUpdate();
      _model.BeginUpdate();
      // The inner EndUpdate only lowers the nesting; IsUpdatingModel stays true and nothing is
      // raised.
      _model.EndUpdate();
      Assert.True(_model.IsUpdatingModel);
      Assert.Equal(0, lPerformed);
      _model.EndUpdate();
      Assert.False(_model.IsUpdatingModel);
      Assert.Equal(1, lPerformed);

      Action lAction = new Action();
      // The action runs inside its own update, so it raises one more UpdatePerformed.
      _model.PerformAction(lAction);
      Assert.True(lAction.Ran);
      Assert.Equal(2, lPerformed);
    }

    [Fact]
    public void AResourceValueEndingInABackslashIsRefused()
    {
      // The value is refused before any command is issued, so the host records none.
      NotSupportedException lError = Assert.Throws<NotSupportedException>(() => _label.FindProperty("Title").SetValue(_label, "C:\\"));
      Assert.Equal("A resource value cannot end with a backslash.", lError.Message);
      Assert.Empty(_host.Commands);
    }

    [Fact]
    public void NameIsReadOnlyWhileTheResourcesAreLockedAndTheIconEditorIsOffered()
    {
      VSDProperty lName = _label.FindProperty("Name");
      // Read-only state is judged for the selected component, so the label is selected first.
      lName.ComponentDescriptor.ComponentController.SelectedComponent = _label;
      Assert.False(lName.IsReadOnly);
      Assert.IsType<DLGIconEditor>(_label.FindProperty("IconNormal").GetEditor(typeof(UITypeEditor)));

      // Resources handled but their files missing: handling is on and locked.
      _host.WorkspacePath = TestSupport.NewFolder();
      _host.FrameworkName = "Framework";
      Directory.CreateDirectory(Path.Combine(_host.WorkspacePath, "Framework"));
      // The Framework folder holds no catalogs, so handling starts locked with the not-found
      // reason.
      _model.ResourceFilesController.InitResourceHandling("");

      Assert.True(_model.ResourceFilesController.ResourcesLocked);
      Assert.Equal("The resource files of the dialog were not found.", _model.ResourceFilesController.LockReason);
      Assert.True(lName.IsReadOnly);
      Assert.IsNotType<DLGIconEditor>(_label.FindProperty("IconNormal").GetEditor(typeof(UITypeEditor)));
    }
  }
}
