/*
 * Exercises the dialog design model through xUnit facts. Each fact builds a fresh DLGDialogModel
 * on a host, adds widgets by type string through TestSupport.Add or DLGWidgetFactory, and asserts
 * how the model reacts. The reactions checked are naming, radio grouping, direction changes,
 * splitter panes, tab pages, icon box rules and minimal sizes. Property changes go through
 * UpdateModelValue or the Name property descriptor, so the model's own side effects run rather
 * than plain field writes.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using com.quavanex.alsavel.codegen.Dialog.Host;
using com.quavanex.alsavel.codegen.Dialog.Model;
using com.quavanex.alsavel.codegen.Infra.Interfaces.ComponentModel;
using Xunit;

namespace com.quavanex.alsavel.codegen.Dialog.Tests
{
  /// <summary>Job 2: build a dialog design, and the rules of each widget class.</summary>
  public class DesignTests
  {
    /// <summary>
    /// xUnit creates a new class instance for each fact, so every fact gets its own loaded host
    /// from this initializer.
    /// </summary>
    private DLGHost _host = TestSupport.LoadedHost();

    [Fact]
    public void BuildRenameRemoveAndClearADesign()
    {
      DLGDialogModel lModel = new DLGDialogModel(_host);
      // HasDesign is set before InitiateData is called, and the root is created only after both.
      lModel.HasDesign = true;
      lModel.InitiateData();
      lModel.CreateRootWidget("CATDlgDialog", "MyDialog");
      DLGContainer lRoot = (DLGContainer)lModel.DesignModel.RootWidget;
      DLGContainer lFrame = (DLGContainer)TestSupport.Add(lModel, lRoot, "CATDlgFrame");
      DLGWidget lButton = TestSupport.Add(lModel, lFrame, "CATDlgPushButton");
      DLGWidget lButton2 = TestSupport.Add(lModel, lFrame, "CATDlgPushButton");

      Assert.Equal("MyDialog", lRoot.Title);
      // Names are generated per type with a counter: the frame becomes Frame1 and the two buttons
      // PushButton1 and PushButton2.
      Assert.Equal(new[] { "Frame1", "PushButton1", "PushButton2" }, new[] { lFrame.Name, lButton.Name, lButton2.Name });
      Assert.Equal("PushButton1", lButton.Title);
      // Four widgets are listed: the root, the frame and the two buttons.
      Assert.Equal(4, lModel.DesignModel.WidgetsList.Count);

      lButton.Name = "OkButton";
      Assert.Same(lButton, lModel.DesignModel.FindWidget("OkButton"));
      // After the rename PushButton1 is free again, so the next push button the factory makes is
      // given that name.
      Assert.Equal("PushButton1", DLGWidgetFactory.CreateWidget("CATDlgPushButton", lModel, true).Name);

      // Removing the frame takes its whole subtree out of the design model, so the renamed button
      // inside it is no longer found.
      lRoot.RemoveChild(lFrame);
      Assert.Null(lModel.DesignModel.FindWidget("OkButton"));
      Assert.Null(lFrame.ParentContainer);

      // Clear empties the widget list entirely, root included.
      lModel.Clear();
      Assert.Empty(lModel.DesignModel.WidgetsList);
    }

    [Fact]
    public void NamesAreUniqueValidAndGenerated()
    {
      // Naming is first tested without a model; the taken names are PushButton1, PushButton3 and
      // Label1.
      DLGWidgetNaming lNaming = new DLGWidgetNaming();
      lNaming.AddName("PushButton1");
      lNaming.AddName("PushButton3");
      lNaming.AddName("Label1");
      // GenerateName fills the lowest free number, 2, rather than continuing after the highest
      // taken, 3.
      Assert.Equal("PushButton2", lNaming.GenerateName("CATDlgPushButton"));
      // The generated prefix is not simply the type with a fixed prefix removed: CATKwdParamFrame
      // gives ParamFrame1.
      Assert.Equal("ParamFrame1", lNaming.GenerateName("CATKwdParamFrame"));
      // InitiateName keeps a proposed name only if it is free and valid; a taken or invalid one is
      // replaced by a generated name.
      Assert.Equal("Label2", lNaming.InitiateName("Label1", "CATDlgLabel"));
      Assert.Equal("Label2", lNaming.InitiateName("bad name", "CATDlgLabel"));
      // AddName throws on a duplicate, on a hyphen and on a leading digit.
      Assert.Throws<NotSupportedException>(() => lNaming.AddName("Label1"));
      Assert.Throws<NotSupportedException>(() => lNaming.AddName("a-b"));
      Assert.Throws<NotSupportedException>(() => lNaming.AddName("1st"));
      Assert.Equal("Label2", lNaming.InitiateName("2Labels", "CATDlgLabel"));

      // A widget added under a name already in the dialog gets a generated one.
      DLGDialogModel lModel = TestSupport.NewDialog(_host);
      DLGContainer lRoot = (DLGContainer)lModel.DesignModel.RootWidget;
      DLGWidget lFirst = TestSupport.Add(lModel, lRoot, "CATDlgLabel");
      DLGWidget lPasted = DLGWidgetFactory.CreateWidget("CATDlgLabel", lModel, false);
      // Giving the taken name before the widget is in a container does not throw; the clash is
      // resolved when AddChild runs.
      lPasted.Name = lFirst.Name;
      lRoot.AddChild(lPasted);
      Assert.Equal("Label2", lPasted.Name);
      // An unnamed widget given an invalid name keeps the one the design model makes of it.
      DLGWidget lTyped = DLGWidgetFactory.CreateWidget("CATDlgLabel", lModel, false);
      lTyped.Name = "bad name";
      // Label2 is now held by the pasted widget, so the generated replacement is Label3.
      Assert.Equal("Label3", lTyped.Name);
    }

    [Fact]
    public void ARefusedRenameKeepsTheOldNameTaken()
    {
      DLGDialogModel lModel = TestSupport.NewDialog(_host);
      DLGContainer lFrame = (DLGContainer)TestSupport.Add(lModel, (DLGContainer)lModel.DesignModel.RootWidget, "CATDlgFrame");
      TestSupport.Add(lModel, lFrame, "CATDlgRadioButton");
      DLGWidget lSecond = TestSupport.Add(lModel, lFrame, "CATDlgRadioButton");
      DLGWidget lThird = TestSupport.Add(lModel, lFrame, "CATDlgRadioButton");

      // Through the property descriptor, a taken name and an invalid name both throw, and the
      // widget keeps RadioButton3.
      Assert.Throws<NotSupportedException>(() => lThird.FindProperty("Name").SetValue(lThird, "RadioButton1"));
      Assert.Throws<NotSupportedException>(() => lThird.FindProperty("Name").SetValue(lThird, "bad name"));
      Assert.Equal("RadioButton3", lThird.Name);
      // The refused rename leaves RadioButton2 still taken by the second button, so the next new
      // button takes 4 rather than 2.
      Assert.Throws<NotSupportedException>(() => lSecond.FindProperty("Name").SetValue(lSecond, "RadioButton3"));
      Assert.Equal("RadioButton4", TestSupport.Add(lModel, lFrame, "CATDlgRadioButton").Name);
      // Setting a widget's own current name is accepted.
      lThird.FindProperty("Name").SetValue(lThird, "RadioButton3");
      Assert.Same(lThird, lModel.DesignModel.FindWidget("RadioButton3"));
    }

    [Fact]
    public void RadioButtonsOfOneContainerFormAGroup()
    {
      DLGDialogModel lModel = TestSupport.NewDialog(_host);
      DLGContainer lRoot = (DLGContainer)lModel.DesignModel.RootWidget;
      DLGRadioButton lFirst = (DLGRadioButton)TestSupport.Add(lModel, lRoot, "CATDlgRadioButton");
      DLGRadioButton lSecond = (DLGRadioButton)TestSupport.Add(lModel, lRoot, "CATDlgRadioButton");

      // Checking a second button in the same container unchecks the first.
      lFirst.UpdateModelValue("Checked", true);
      lSecond.UpdateModelValue("Checked", true);
      Assert.False(lFirst.Checked);
      Assert.True(lSecond.Checked);

      // The only checked button of the group cannot be unchecked.
      lSecond.UpdateModelValue("Checked", false);
      Assert.True(lSecond.Checked);
    }

    [Fact]
    public void DirectionSwapsMinimalSizeAndAttachments()
    {
      DLGDialogModel lModel = TestSupport.NewDialog(_host);
      DLGSlider lSlider = (DLGSlider)TestSupport.Add(lModel, (DLGContainer)lModel.DesignModel.RootWidget, "CATDlgSlider");
      // A horizontal slider starts at 80 by 30 and attached to the right.
      Assert.Equal(new Size(80, 30), lSlider.MinSize);
      Assert.True(lSlider.LayoutConstraint.Anchor.AttachedToRight);

      // Vertical swaps the minimal size from 80x30 to 30x80 and moves the stretching attachment
      // from the right side to the bottom.
      lSlider.UpdateModelValue("Direction", new VSDEnumItem("Vertical"));

      Assert.Equal(DLGDirectionHV.Vertical, lSlider.Direction);
      Assert.Equal(new Size(30, 80), lSlider.MinSize);
      Assert.True(lSlider.LayoutConstraint.Anchor.AttachedToBottom);
      Assert.False(lSlider.LayoutConstraint.Anchor.AttachedToRight);

      DLGSeparator lSeparator = (DLGSeparator)TestSupport.Add(lModel, (DLGContainer)lModel.DesignModel.RootWidget, "CATDlgSeparator");
      Size lHorizontal = lSeparator.MinSize;
      lSeparator.UpdateModelValue("Direction", new VSDEnumItem("Vertical"));
      // The separator's minimal size is swapped the same way, whatever its horizontal value.
      Assert.Equal(new Size(lHorizontal.Height, lHorizontal.Width), lSeparator.MinSize);
    }

    [Fact]
    public void SplitterPanesFollowItsAlignment()
    {
      DLGDialogModel lModel = TestSupport.NewDialog(_host);
      DLGSplitter lSplitter = (DLGSplitter)TestSupport.Add(lModel, (DLGContainer)lModel.DesignModel.RootWidget, "CATDlgSplitter");
      // The second editor is created first but given column 1.
      DLGWidget lSecond = DLGWidgetFactory.CreateWidget("CATDlgEditor", lModel, true);
      lSecond.LayoutConstraint.Col = 1;
      DLGWidget lFirst = DLGWidgetFactory.CreateWidget("CATDlgEditor", lModel, true);
      lSplitter.AddChild(lSecond);
      // Although lSecond was added first, lFirst ends at index 0, so the panes are ordered by
      // column rather than by insertion.
      lSplitter.AddChild(lFirst);
      Assert.Same(lFirst, lSplitter.Children[0]);
      // Two panes side by side make one row and two columns.
      Assert.Equal(new[] { 1, 2 }, new[] { lSplitter.NumRows, lSplitter.NumCols });

      // Vertical alignment turns columns into rows: the grid becomes 2x1 and the pane at column 1
      // moves to row 1, column 0.
      lSplitter.UpdateModelValue("AlignmentDirection", new VSDEnumItem("Vertical"));

      Assert.Equal(new[] { 2, 1 }, new[] { lSplitter.NumRows, lSplitter.NumCols });
      Assert.Equal(new[] { 1, 0 }, new[] { lSecond.LayoutConstraint.Row, lSecond.LayoutConstraint.Col });
    }

    [Fact]
    public void TabPagesAreAddedSelectedMovedAndRemoved()
    {
      DLGDialogModel lModel = TestSupport.NewDialog(_host);
      DLGTabContainer lTabs = (DLGTabContainer)TestSupport.Add(lModel, (DLGContainer)lModel.DesignModel.RootWidget, "CATDlgTabContainer");
      // After two AddPage calls the second page is the active one.
      lTabs.AddPage();
      lTabs.AddPage();
      DLGTabPage lFirst = (DLGTabPage)lTabs.Children[0];
      DLGTabPage lSecond = (DLGTabPage)lTabs.Children[1];
      Assert.Equal("Page1", lFirst.Title);
      Assert.Same(lSecond, lTabs.ActivePage);
      Assert.Equal(150, lTabs.MinSize.Width);

      // The point is five pixels right and five pixels below _tabItemStart, which lands on the
      // first tab.
      lTabs.SelectTabPage(new Point(5, DLGTabContainer._tabItemStart + 5));
      Assert.Same(lFirst, lTabs.ActivePage);

      // MovePage(0, 1) moves the first page behind the second.
      lTabs.MovePage(0, 1);
      Assert.Same(lSecond, lTabs.Children[0]);

      // Removing both pages still leaves a single child, and that child is the active page.
      lTabs.RemoveChild(lFirst);
      lTabs.RemoveChild(lSecond);
      Assert.Single(lTabs.Children);
      Assert.Same(lTabs.Children[0], lTabs.ActivePage);
    }

    [Fact]
    public void IconBoxTakesOnlyPushAndCheckButtons()
    {
      DLGDialogModel lModel = TestSupport.NewDialog(_host);
      DLGIconBox lBox = (DLGIconBox)TestSupport.Add(lModel, (DLGContainer)lModel.DesignModel.RootWidget, "CATDlgIconBox");
      DLGWidget lLabel = DLGWidgetFactory.CreateWidget("CATDlgLabel", lModel, true);
      string lMessage;

      // CanAddChild refuses the label and reports why through its out parameter.
      Assert.False(lBox.CanAddChild(lLabel, out lMessage));
      Assert.Equal("An icon box can only hold push buttons and check buttons.", lMessage);
      // AddChild on a refused child shows the same message, answered OK by TestSupport.Answering,
      // and adds nothing.
      var lSeen = TestSupport.Answering(() => lBox.AddChild(lLabel), DialogResult.OK);
      Assert.Contains(lMessage, lSeen[0]);
      Assert.Empty(lBox.Children);

      DLGWidget lButton = DLGWidgetFactory.CreateWidget("CATDlgPushButton", lModel, true);
      Assert.True(lBox.CanAddChild(lButton, out lMessage));
      lBox.AddChild(lButton);
      Assert.Single(lBox.Children);
    }

    [Fact]
    public void MinimalSizesComeFromIconsOrFixedSizes()
    {
      DLGDialogModel lModel = TestSupport.NewDialog(_host);
      DLGContainer lRoot = (DLGContainer)lModel.DesignModel.RootWidget;
      // The root's minimum is 310x100 and a tab container's is 60x60.
      Assert.Equal(new Size(310, 100), lRoot.MinSize);
      Assert.Equal(new Size(60, 60), TestSupport.Add(lModel, lRoot, "CATDlgTabContainer").MinSize);

      DLGWidget lLabel = TestSupport.Add(lModel, lRoot, "CATDlgLabel");
      Size lShort = lLabel.MinSize;
      // A label's minimal size follows its title, so a longer title gives a wider minimum.
      lLabel.Title = "A much longer title than before";
      Assert.True(lLabel.MinSize.Width > lShort.Width);
    }
  }
}
