/*
 * Tests loading of the widget catalogue by DLGDialogModel.InitDataModel from the definition
 * folders a host gives. Covered here are the shipped catalogue, a first folder whose definition
 * wins over a later one, a widget's own message catalog overriding toolbox and property texts, the
 * authorization level changing the layout types offered, broken definitions reported together
 * while the rest still loads, and the error raised when no delegate is found. DialogDesignerData
 * is read through the type, so all tests share one catalogue. Each test that checks a catalogue
 * loads it first, and the tests that reload it with other folders replace it for the code that
 * runs after them.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using com.quavanex.alsavel.codegen.Dialog.Host;
using com.quavanex.alsavel.codegen.Dialog.Model;
using com.quavanex.alsavel.codegen.Dialog.Model.ComponentModel;
using com.quavanex.alsavel.codegen.Infra.Interfaces;
using com.quavanex.alsavel.codegen.Infra.Interfaces.ComponentModel;
using Xunit;

namespace com.quavanex.alsavel.codegen.Dialog.Tests
{
  /// <summary>Job 1: load the widget catalogue.</summary>
  public class CatalogueTests
  {
    private static DLGComponentDescriptor Descriptor(string iType)
    {
      // Single throws if the catalogue holds no descriptor of that class name or more than one.
      return DLGDialogModel.DialogDesignerData.DescriptiveModel.SupportedComponents.Single(d => d.ClassName == iType);
    }

    [Fact]
    public void InitDataModelLoadsTheShippedCatalogue()
    {
      TestSupport.LoadedHost();
      DLGDescriptiveModel lCatalogue = DLGDialogModel.DialogDesignerData.DescriptiveModel;

      // The shipped folder defines 19 widget types.
      Assert.Equal(19, lCatalogue.SupportedComponents.Length);
      Assert.Equal(DLGBehaviorType.PushButton, Descriptor("CATDlgPushButton").Behavior.Model);
      Assert.NotNull(lCatalogue.ComponentsData.GetDelegate("CATCommandMethod"));
      VSDToolboxItem lItem = lCatalogue.ComponentsData.ToolboxItems["PushButton"];
      // The toolbox item carries the class name under the format VSDToolboxItem and itself as the
      // Tag.
      Assert.Equal("CATDlgPushButton", lItem.Data.GetData("VSDToolboxItem"));
      Assert.Same(lItem, lItem.Data.Tag);

      DLGWidget lButton = DLGWidgetFactory.CreateWidget("CATDlgPushButton", TestSupport.NewDialog(new DLGHost(TestSupport.Shipped)), true);
      // Each property of a created widget has its own descriptor class: a lockable name, a catalog
      // text, an icon and a callback.
      Assert.IsType<DLGLockableProperty>(lButton.FindProperty("Name"));
      Assert.IsType<DLGResourceProperty>(lButton.FindProperty("Title"));
      Assert.IsType<DLGIconProperty>(lButton.FindProperty("IconNormal"));
      Assert.IsType<VSDCallbackProperty>(lButton.FindProperty("Activate"));
    }

    /// <summary>A workspace folder holding one definition file (and, if given, its catalog).</summary>
    private static string Folder(string iFileName, string iText, string iCatalog = null)
    {
      // Definitions go in the folder's definitions subfolder; the optional catalog goes under
      // resources/msgcatalog and is named after the push button class, so it applies to that
      // widget only.
      string lFolder = TestSupport.NewFolder();
      Directory.CreateDirectory(TestSupport.DefinitionsFolder(lFolder));
      File.WriteAllText(Path.Combine(TestSupport.DefinitionsFolder(lFolder), iFileName), iText);
      if (iCatalog != null)
      {
        Directory.CreateDirectory(Path.Combine(lFolder, "resources", "msgcatalog"));
        File.WriteAllText(Path.Combine(lFolder, "resources", "msgcatalog", "IDD_Widgets_CATDlgPushButton.CATNls"), iCatalog);
      }
      return lFolder;
    }

    private static string ShippedDefinition(string iFileName)
    {
      return File.ReadAllText(Path.Combine(TestSupport.DefinitionsFolder(TestSupport.Shipped), iFileName));
    }

    [Fact]
    public void FirstFolderWinsAndWidgetCatalogOverridesTexts()
    {
      // Copies the shipped push button definition with another category and adds a catalog that
      // renames the toolbox item and the Title property's category and display name.
      string lMine = Folder("CATDlgPushButton.dlgcmp", ShippedDefinition("CATDlgPushButton.dlgcmp").Replace("Dialog Widgets", "My Widgets"),
                            "Toolbox.DisplayName = \"Button\";\nProperty.Title.Category = \"Texts\";\nProperty.Title.DisplayName = \"Caption\";\n");

      DLGDialogModel.InitDataModel(new DLGHost(lMine, TestSupport.Shipped));
      // The toolbox item is found under the catalog's display name, Button, instead of PushButton.
      VSDToolboxItem lItem = DLGDialogModel.DialogDesignerData.DescriptiveModel.ComponentsData.ToolboxItems["Button"];
      Assert.Equal("My Widgets", lItem.Category);
      DLGWidget lButton = DLGWidgetFactory.CreateWidget("CATDlgPushButton", TestSupport.NewDialog(new DLGHost(TestSupport.Shipped)), true);
      Assert.Equal("Texts", lButton.FindProperty("Title").Category);
      Assert.Equal("Caption", lButton.FindProperty("Title").DisplayName);
      // The catalog names no category for IconNormal, so that property keeps the category from the
      // definition.
      Assert.Equal("General", lButton.FindProperty("IconNormal").Category);

      DLGDialogModel.InitDataModel(new DLGHost(TestSupport.Shipped, lMine));
      // With the folders swapped, the shipped definition wins and brings back its category, but
      // the item is still found under Button.
      Assert.Equal("Dialog Widgets", DLGDialogModel.DialogDesignerData.DescriptiveModel.ComponentsData.ToolboxItems["Button"].Category);
    }

    [Fact]
    public void LayoutTypeOffersTabulationOnlyAtTheStandardLevel()
    {
      DLGHost lHost = TestSupport.LoadedHost();
      DLGWidget lFrame = DLGWidgetFactory.CreateWidget("CATDlgFrame", TestSupport.NewDialog(lHost), true);
      // At the level this host starts with, LayoutType offers only Grid.
      Assert.Equal(new[] { "Grid" }, lFrame.FindProperty("LayoutType").Converter.GetStandardValues().Cast<object>().Select(o => o.ToString()));

      lHost.AuthorizationLevel = VSDAddinAuthorizationLevel.V6R2011Standard;
      DLGDialogModel.InitDataModel(lHost);
      lFrame = DLGWidgetFactory.CreateWidget("CATDlgFrame", TestSupport.NewDialog(lHost), true);
      // The level is read when the catalogue loads, so the model is loaded again and a new frame
      // is created before Tabulation shows up.
      Assert.Equal(new[] { "Grid", "Tabulation" }, lFrame.FindProperty("LayoutType").Converter.GetStandardValues().Cast<object>().Select(o => o.ToString()));
    }

    [Fact]
    public void FailedDefinitionsAreListedByFileNameAndTheRestLoads()
    {
      string lBroken = Folder("Broken.dlgcmp", "this is not a definition");
      // The second file is a valid slider definition under a new class name, but it refers to an
      // enum name that does not exist.
      File.WriteAllText(Path.Combine(TestSupport.DefinitionsFolder(lBroken), "BadType.dlgcmp"),
                        ShippedDefinition("CATDlgSlider.dlgcmp").Replace("CATDlgSlider", "MySlider").Replace("DLGDirectionHV", "NoSuchEnum"));

      // Both failures are reported together in one message, answered with OK.
      var lSeen = TestSupport.Answering(() => DLGDialogModel.InitDataModel(new DLGHost(lBroken, TestSupport.Shipped)), DialogResult.OK);

      Assert.Single(lSeen);
      Assert.Contains("Broken.dlgcmp", lSeen[0]);
      Assert.Contains("BadType.dlgcmp", lSeen[0]);
      // Neither broken file adds a component, and the shipped folder's 19 types still load.
      Assert.Equal(19, DLGDialogModel.DialogDesignerData.DescriptiveModel.SupportedComponents.Length);
    }

    [Fact]
    public void NoDelegateAnywhereNamesTheSearchedFolders()
    {
      string lEmpty = TestSupport.NewFolder();
      string lOther = TestSupport.NewFolder();

      VSDErrorException lError = Assert.Throws<VSDErrorException>(() => DLGDialogModel.InitDataModel(new DLGHost(lEmpty, lOther)));

      // Each searched folder is listed followed by a semicolon, the last one included.
      Assert.Equal("No widget definitions were found in these folders: " + lEmpty + ";" + lOther + ";", lError.Message);
    }
  }
}
