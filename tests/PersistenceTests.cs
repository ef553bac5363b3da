/*
 * Checks save and open, copy and paste, and cloning of dialog content. Each fact builds a model,
 * passes it through its saved or copied form, and compares what comes back. The cases cover a full
 * dialog with layout, tabulation, user code and callbacks, a document holding widget and types
 * definitions, and a refused format version. They also cover pasted widgets getting fresh IDs and
 * names. TestSupport.SaveAndOpen performs the save and reopen, and WidgetToString with
 * StringToWidget performs copy and paste.
 */
using System;
using System.Linq;
using com.quavanex.alsavel.codegen.Dialog.Host;
using com.quavanex.alsavel.codegen.Dialog.Model;
using com.quavanex.alsavel.codegen.Dialog.Model.Persistence;
using com.quavanex.alsavel.codegen.Infra.Interfaces;
using com.quavanex.alsavel.codegen.Infra.Interfaces.ComponentModel;
using Xunit;

namespace com.quavanex.alsavel.codegen.Dialog.Tests
{
  /// <summary>Jobs 4 and 5: save and open dialog documents; copy, paste and clone widgets.</summary>
  public class PersistenceTests
  {
    private DLGHost _host = TestSupport.LoadedHost();

    [Fact]
    public void ADialogSavedAsADocumentOpensWithTheSameContent()
    {
      DLGDialogModel lModel = TestSupport.NewDialog(_host);
      DLGLayoutContainer lRoot = (DLGLayoutContainer)lModel.DesignModel.RootWidget;
      DLGLayoutContainer lFrame = (DLGLayoutContainer)TestSupport.Add(lModel, lRoot, "CATDlgFrame");
      lFrame.LayoutConstraint.Row = 1;
      lFrame.LayoutConstraint.Width = 2;
      DLGWidget lCheck = TestSupport.Add(lModel, lFrame, "CATDlgCheckButton");
      lCheck.UpdateModelValue("Checked", true);
      // The title holds quotes and angle brackets, which must come back unchanged.
      lCheck.Title = "Say \"yes\" <now>";
      lCheck.LayoutConstraint.Col = 1;
      lCheck.UpdateModelValue("AttachedToRight", false);
      DLGWidget lSlider = TestSupport.Add(lModel, lFrame, "CATDlgSlider");
      lSlider.UpdateModelValue("Direction", new VSDEnumItem("Vertical"));
      DLGWidget lBox = TestSupport.Add(lModel, lRoot, "CATDlgIconBox");
      lBox.UpdateModelValue("NumIconsPerRow", 3);
      // The frame's resizable column 1 and the root's resizable row 1 are stored in their grid
      // models.
      lFrame.GridModel.SetResizableCol(1, true);
      lRoot.GridModel.SetResizableRow(1, true);
      DLGLayoutContainer lTabulated = (DLGLayoutContainer)TestSupport.Add(lModel, lRoot, "CATDlgFrame");
      TestSupport.Add(lModel, lTabulated, "CATDlgEditor");
      DLGWidget lSecond = TestSupport.Add(lModel, lTabulated, "CATDlgLabel");
      lSecond.LayoutConstraint.Col = 1;
      // The frame is laid out as a grid before it is switched to tabulation.
      lTabulated.LayoutManager.UpdateLayout();
      lTabulated.UpdateModelValue("LayoutType", new VSDEnumItem("Tabulation"));
      // The user code mixes \r\n and \n line ends with quotes and angle brackets, and is expected
      // back character for character.
      lModel.CodeModel.UserCodes.GetUserCode("ClassMembers").UserCode = "int _count;\r\n// \"members\" <here>\n";
      // ShowDesign is called on the host before the callback is named.
      _host.ShowDesign();
      // The check button's StateChange callback is named OnCheck; its body is then set through the
      // code model.
      lModel.CallbackController.UpdateCallbackName(lCheck, "StateChange", "OnCheck");
      lModel.CodeModel.FindCallbackCode("OnCheck").UserCode.UserCode = "\n  _count++;\n";
      lModel.DialogFileInfo.Visibility = VSDFileVisibility.PUBLIC;

      DLGDialogModel lOpened = TestSupport.SaveAndOpen(lModel, _host);

      DLGLayoutContainer lRoot2 = (DLGLayoutContainer)lOpened.DesignModel.RootWidget;
      // Names, types and IDs of all widgets match in order, so opening keeps the saved IDs.
      Assert.Equal(lModel.DesignModel.WidgetsList.Select(w => w.Name + ":" + w.Type + ":" + w.ID),
                   lOpened.DesignModel.WidgetsList.Select(w => w.Name + ":" + w.Type + ":" + w.ID));
      DLGCheckButton lCheck2 = (DLGCheckButton)lOpened.DesignModel.FindWidget(lCheck.Name);
      Assert.True(lCheck2.Checked);
      Assert.Equal("Say \"yes\" <now>", lCheck2.Title);
      Assert.Equal(1, lCheck2.LayoutConstraint.Col);
      Assert.False(lCheck2.LayoutConstraint.Anchor.AttachedToRight);
      Assert.Equal(DLGDirectionHV.Vertical, ((DLGSlider)lOpened.DesignModel.FindWidget(lSlider.Name)).Direction);
      Assert.Equal(3, lOpened.DesignModel.FindWidget(lBox.Name).GetValue("NumIconsPerRow"));
      DLGLayoutContainer lFrame2 = (DLGLayoutContainer)lOpened.DesignModel.FindWidget(lFrame.Name);
      Assert.Equal(new[] { 1, 2 }, new[] { lFrame2.LayoutConstraint.Row, lFrame2.LayoutConstraint.Width });
      Assert.Equal(new[] { 1 }, lFrame2.GridModel.ResizableColumns.ToArray());
      Assert.Equal(new[] { 1 }, lRoot2.GridModel.ResizableRows.ToArray());
      DLGLayoutContainer lTabulated2 = (DLGLayoutContainer)lOpened.DesignModel.FindWidget(lTabulated.Name);
      Assert.Equal(DlgLayoutType.Tabulation, lTabulated2.LayoutType);
      Assert.Equal(lTabulated.TabulationLayoutData.NumVerticalLines, lTabulated2.TabulationLayoutData.NumVerticalLines);
      // The opened container is laid out before its drawing lines are compared.
      lTabulated2.LayoutManager.UpdateLayout();
      Assert.Equal(lTabulated.TabulationLayoutData.DrawingVerticalLines.Select(l => l.AttachedWidgets.Count),
                   lTabulated2.TabulationLayoutData.DrawingVerticalLines.Select(l => l.AttachedWidgets.Count));
      Assert.Equal("int _count;\r\n// \"members\" <here>\n", lOpened.CodeModel.UserCodes.GetUserCode("ClassMembers").UserCode);
      Assert.Equal("\n  _count++;\n", lOpened.CallbackController.GetCallbackCode("OnCheck"));
      Assert.Equal("OnCheck", lCheck2.GetValue("StateChange"));
      Assert.Equal(VSDFileVisibility.PUBLIC, lOpened.DialogFileInfo.Visibility);

      // The tab lines still name a widget removed from the container; it is not looked for.
      lTabulated.RemoveChild(lSecond);
      string lCopy = DLGModelPersistence.WidgetToString(lTabulated);
      // Only the editor remains in the pasted copy.
      Assert.Equal("CATDlgEditor", DLGModelPersistence.StringToWidget(lCopy, lModel).Children.Single().Type);
    }

    [Fact]
    public void WidgetAndTypesDefinitionsRoundTripInADocument()
    {
      DLGDialogModel lModel = new DLGDialogModel(_host);
      lModel.HasWidgetDefinition = true;
      // One document carries both a widget definition and a types definition.
      lModel.HasTypesDefinition = true;
      lModel.InitiateData();
      lModel.CreateWrappedWidget("MyWrapped");
      var lEnum = new Model.PropertiesEditor.DLGEnumDef();
      lEnum.Name = "Colour";
      lEnum.Items.Add(new Model.PropertiesEditor.DLGEnumItem { Name = "Red", FinalName = "CATRed" });
      lModel.TypesDefData.EnumsList.Add(lEnum);

      DLGDialogModel lOpened = TestSupport.SaveAndOpen(lModel, _host);

      Assert.Equal("MyWrapped", lOpened.WidgetDefData.Name);
      // CreateWrappedWidget gives the definition the CustomWrapped behavior model.
      Assert.Equal("CustomWrapped", lOpened.WidgetDefData.Behavior.Model);
      Assert.Equal(lModel.WidgetDefData.ProductionCode.GetProductionCode("Build").Code, lOpened.WidgetDefData.ProductionCode.GetProductionCode("Build").Code);
      Assert.Equal("CATRed", lOpened.TypesDefData.EnumsList.Single().Items.Single().FinalName);
    }

    [Fact]
    public void AnotherFormatVersionIsRefused()
    {
      VSDModelObject lContent = DLGModelPersistence.Save(TestSupport.NewDialog(_host));
      // Only the version attribute is changed; Load then refuses the content with a
      // VSDErrorException.
      lContent.SetAttribute("Version", "2.0");

      VSDErrorException lError = Assert.Throws<VSDErrorException>(() => DLGModelPersistence.Load(lContent, TestSupport.NewModel(_host)));

      Assert.Equal("The dialog file has a format version that this designer cannot read.", lError.Message);
    }

    [Fact]
    public void ACopiedWidgetIsPastedWithItsSubtreeFreshIdsAndUniqueNames()
    {
      DLGDialogModel lModel = TestSupport.NewDialog(_host);
      DLGContainer lRoot = (DLGContainer)lModel.DesignModel.RootWidget;
      DLGContainer lFrame = (DLGContainer)TestSupport.Add(lModel, lRoot, "CATDlgFrame");
      DLGWidget lButton = TestSupport.Add(lModel, lFrame, "CATDlgPushButton");

      string lCopy = DLGModelPersistence.WidgetToString(lFrame);
      DLGWidget lPasted = DLGWidgetFactory.UpdatePasteObject(DLGModelPersistence.StringToWidget(lCopy, lModel), lModel);
      // After UpdatePasteObject and AddChild, the frame and its button have new IDs and free
      // names, while the button's title keeps its copied value.
      lRoot.AddChild(lPasted);

      DLGWidget lPastedButton = lPasted.Children.Single();
      Assert.Equal("Frame2", lPasted.Name);
      Assert.Equal("PushButton2", lPastedButton.Name);
      Assert.Equal("PushButton1", lPastedButton.Title);
      Assert.NotEqual(lFrame.ID, lPasted.ID);
      Assert.NotEqual(lButton.ID, lPastedButton.ID);

      // A clone copies the title but gets its own ID.
      DLGWidget lClone = DLGWidgetFactory.CloneWidget(lButton, lModel);
      Assert.Equal(lButton.Title, lClone.Title);
      Assert.NotEqual(lButton.ID, lClone.ID);

      // An embedded model stores the selected page one-based; the copy selects the same page.
      lModel.EmbeddedIDDModel = true;
      DLGTabContainer lTabs = (DLGTabContainer)TestSupport.Add(lModel, lRoot, "CATDlgTabContainer");
      lTabs.AddPage();
      lTabs.AddPage();
      DLGTabContainer lTabsCopy = (DLGTabContainer)DLGModelPersistence.StringToWidget(DLGModelPersistence.WidgetToString(lTabs), lModel);
      Assert.Same(lTabsCopy.Children[1], lTabsCopy.ActivePage);
      Assert.Equal(1, lTabsCopy.SelectedPage);
    }

    [Fact]
    public void APastedDialogOrTabPageBecomesAFrame()
    {
      DLGDialogModel lSource = TestSupport.NewDialog(_host);
      TestSupport.Add(lSource, (DLGContainer)lSource.DesignModel.RootWidget, "CATDlgEditor");
      string lCopy = DLGModelPersistence.WidgetToString(lSource.DesignModel.RootWidget);

      DLGDialogModel lTarget = TestSupport.NewDialog(_host);
      // A pasted dialog root is turned into a frame that keeps its children.
      DLGWidget lPasted = DLGWidgetFactory.UpdatePasteObject(DLGModelPersistence.StringToWidget(lCopy, lTarget), lTarget);

      Assert.Equal(DLGBehaviorType.Frame, lPasted.Behavior);
      Assert.Equal("Dlg", lPasted.Title);
      Assert.Equal("CATDlgEditor", lPasted.Children.Single().Type);
    }
  }
}
