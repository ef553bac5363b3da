/*
 * Tests how event methods are handled. Each test builds a dialog with two push buttons on its root
 * container and names methods for their Activate events the way the property grid does. It then
 * checks the code model's callbacks, the controller's lists of references, the names offered in
 * the event list, renaming and deleting, name checks, and the callbacks of a document that was
 * saved and opened again. Whenever the code removes or keeps a method it may ask the user, so
 * those steps run inside TestSupport.Answering, which supplies the answer and returns the texts
 * that were shown.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using com.quavanex.alsavel.codegen.Dialog.Host;
using com.quavanex.alsavel.codegen.Dialog.Model;
using Xunit;

namespace com.quavanex.alsavel.codegen.Dialog.Tests
{
  /// <summary>Job 6: callbacks.</summary>
  public class CallbackTests
  {
    /// <summary>
    /// xUnit creates a new instance of the class for each test, so every test starts from its own
    /// host, dialog and pair of buttons.
    /// </summary>
    private DLGHost _host = TestSupport.LoadedHost();
    private DLGDialogModel _model;
    private DLGWidget _ok, _cancel;

    public CallbackTests()
    {
      _model = TestSupport.NewDialog(_host);
      // Both buttons have the same widget type, so only their names and their event values tell
      // them apart in the assertions.
      _ok = TestSupport.Add(_model, (DLGContainer)_model.DesignModel.RootWidget, "CATDlgPushButton");
      _cancel = TestSupport.Add(_model, (DLGContainer)_model.DesignModel.RootWidget, "CATDlgPushButton");
      _host.ShowDesign();
    }

    /// <summary>What the property grid does when the user types a method name for an event.</summary>
    private void Edit(DLGWidget iWidget, string iMethod)
    {
      // The value goes through the property's SetValue rather than straight into the widget, so
      // the callback controller sees the change; an empty string clears the event.
      iWidget.FindProperty("Activate").SetValue(iWidget, iMethod);
    }

    [Fact]
    public void NamingAnEventCreatesItsMethodAndTheLastReferenceAsksToDeleteIt()
    {
      Edit(_ok, "OnPress");
      Edit(_cancel, "OnPress");

      Assert.Equal("OnPress", _ok.GetValue("Activate"));
      // Two widgets that name the same method share a single callback in the code model, while the
      // controller keeps one reference for each widget, which makes two.
      Assert.Single(_model.CodeModel.Callbacks);
      Assert.Equal("CATCommandMethod", _model.CodeModel.FindCallbackCode("OnPress").Delegate.Name);
      Assert.Equal(2, _model.CallbackController.GetCallbacksList("OnPress").Length);
      // Two references with the same owner and event must compare equal, otherwise the set would
      // hold two.
      Assert.Single(new HashSet<DLGSitedCallback> { new DLGSitedCallback(_ok, "Activate"), new DLGSitedCallback(_ok, "Activate") });

      // Clearing the first button's event while the other button still uses OnPress must not ask
      // anything, so the list of texts shown is empty.
      Assert.Empty(TestSupport.Answering(() => Edit(_ok, ""), DialogResult.Yes));
      // Clearing the last reference asks whether to delete the method; answering No keeps its
      // code, as the next assertion checks.
      var lSeen = TestSupport.Answering(() => Edit(_cancel, ""), DialogResult.No);
      Assert.Contains("The method OnPress is no longer used by any widget.", lSeen.Single());
      Assert.NotNull(_model.CodeModel.FindCallbackCode("OnPress"));

      Edit(_ok, "OnPress");
      // With one reference left, answering Yes deletes the method and frees its name for reuse.
      TestSupport.Answering(() => Edit(_ok, ""), DialogResult.Yes);
      Assert.Null(_model.CodeModel.FindCallbackCode("OnPress"));
      Assert.False(_model.CallbackController.IsNameUsed("OnPress"));
    }

    [Fact]
    public void TheEventListOffersTheExistingMethods()
    {
      Edit(_ok, "OnPress");
      Edit(_cancel, "OnQuit");

      TypeConverter lConverter = _ok.GetEventProperties()["Activate"].Converter;
      // The assertion sorts the names, so only the set of offered names is checked and not their
      // order.
      Assert.Equal(new[] { "OnPress", "OnQuit" }, lConverter.GetStandardValues(new TestSupport.Context(_ok)).Cast<string>().OrderBy(n => n));
      // The list is not exclusive, so the user can also type a method name that does not exist
      // yet.
      Assert.False(lConverter.GetStandardValuesExclusive(new TestSupport.Context(_ok)));
    }

    [Fact]
    public void MethodsAreRenamedAndDeletedEverywhere()
    {
      Edit(_ok, "OnPress");
      Edit(_cancel, "OnPress");
      // The body is set by hand so the rename can be checked to carry the user's code over to the
      // new name.
      _model.CodeModel.FindCallbackCode("OnPress").UserCode.UserCode = "  Close();\n";

      _model.CallbackController.RenameCallbackFunction("OnPress", "OnClick");
      Assert.Equal("OnClick", _cancel.GetValue("Activate"));
      Assert.Equal("  Close();\n", _model.CallbackController.GetCallbackCode("OnClick"));
      // A name that starts with a digit is refused with NotSupportedException.
      Assert.Throws<NotSupportedException>(() => _model.CallbackController.RenameCallbackFunction("OnClick", "9lives"));

      _model.CallbackController.DeleteCallbackFunction("OnClick");
      // Deleting the method clears the event on each widget that used it, and asking for its code
      // then gives an empty string rather than null.
      Assert.Equal("", _ok.GetValue("Activate"));
      Assert.Equal("", _model.CallbackController.GetCallbackCode("OnClick"));
    }

    [Fact]
    public void AnInvalidNameIsRefusedWithItsMessage()
    {
      // A name with a space is refused before anything changes, so the event stays empty and no
      // callback is created.
      NotSupportedException lError = Assert.Throws<NotSupportedException>(() => _model.CallbackController.UpdateCallbackName(_ok, "Activate", "On Press"));
      Assert.Equal("On Press is not a valid method name.", lError.Message);
      Assert.Equal("", _ok.GetValue("Activate"));
      Assert.Empty(_model.CodeModel.Callbacks);

      Assert.Equal(_ok.Name + "_Activate", _model.CallbackController.GenerateCallbackName(_ok.Name, "Activate"));
      Edit(_ok, _ok.Name + "_Activate");
      // Once the generated name is taken, a number is appended. For a button named B, the first
      // name is B_Activate and the next is B_Activate1.
      Assert.Equal(_ok.Name + "_Activate1", _model.CallbackController.GenerateCallbackName(_ok.Name, "Activate"));
    }

    [Fact]
    public void CallbacksOfAnOpenedDocumentAreTrackedAndShownInTheEditor()
    {
      Edit(_ok, "OnPress");
      _model.CodeModel.FindCallbackCode("OnPress").UserCode.UserCode = "  Close();\n";
      DLGDialogModel lOpened = TestSupport.SaveAndOpen(_model, _host);
      _host.ShowDesign();
      DLGWidget lOk = lOpened.DesignModel.FindWidget(_ok.Name);

      // The opened document's references are rebuilt from the widgets' stored event values,
      // starting at the root.
      lOpened.CallbackController.InitializeCallbacks(lOpened.DesignModel.RootWidget);

      // The reference must point to the widget of the reopened document, not to the button of the
      // original dialog.
      Assert.Same(lOk, lOpened.CallbackController.GetCallbacksList("OnPress").Single().Owner);
      lOpened.CallbackController.GoToCallbackDefinition("OnPress");
      Assert.Equal("  Close();\n", _host.ShownCode.Single().UserCode);

      // Releasing the widget asks exactly once; answering Yes clears its event and deletes the
      // method it was the last user of.
      var lSeen = TestSupport.Answering(() => lOpened.CallbackController.ReleaseWidgetCallbacks(lOk), DialogResult.Yes);
      Assert.Single(lSeen);
      Assert.Equal("", lOk.GetValue("Activate"));
      Assert.Null(lOpened.CodeModel.FindCallbackCode("OnPress"));
      // An event that was never given a value has nothing to release.
      DLGWidget lCancel = lOpened.DesignModel.FindWidget(_cancel.Name);
      // This call runs outside Answering, so it must finish without showing a message.
      lCancel.ChangeValue("Activate", null);
      lOpened.CallbackController.ReleaseWidgetCallbacks(lCancel);
    }

    [Fact]
    public void TheConverterOffersTheExistingNames()
    {
      Edit(_ok, "OnPress");
      Edit(_cancel, "OnCancel");

      var lNames = new DLGCallbackConverter().GetStandardValues(new TestSupport.Context(_cancel)).Cast<string>();

      // Here the order is asserted: the names come back in the order the methods were first used,
      // and the context widget's own method is listed too.
      Assert.Equal(new[] { "OnPress", "OnCancel" }, lNames);
    }
  }
}
