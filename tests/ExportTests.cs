/*
 * Checks that a widget definition built in one model becomes a usable widget type in another. A
 * definition is saved as a .dlgcmp document in a new workspace's definitions folder. The static
 * data model is then rebuilt on a host over that folder and the shipped one, and a new dialog adds
 * the exported type by name. The last fact round-trips a widget definition and a types definition
 * through VSDModelObject text serialization, with no host involved.
 */
using System.Globalization;
using System.IO;
using System.Linq;
using System.Drawing;
using System.Threading;
using com.quavanex.alsavel.codegen.Dialog.Host;
using com.quavanex.alsavel.codegen.Dialog.Model;
using com.quavanex.alsavel.codegen.Dialog.Model.Persistence;
using com.quavanex.alsavel.codegen.Dialog.Model.PropertiesEditor;
using com.quavanex.alsavel.codegen.Infra.Interfaces.ComponentModel;
using Xunit;

namespace com.quavanex.alsavel.codegen.Dialog.Tests
{
  /// <summary>Job 8: export a widget definition.</summary>
  public class ExportTests
  {
    /// <summary>
    /// xUnit makes a new instance for each fact, so each fact loads its own host.
    /// </summary>
    private DLGHost _host = TestSupport.LoadedHost();

    /// <summary>Saves the model as a document into a new workspace folder's definitions.</summary>
    private static string SaveAsDefinition(DLGDialogModel iModel, string iName)
    {
      string lFolder = TestSupport.NewFolder();
      Directory.CreateDirectory(TestSupport.DefinitionsFolder(lFolder));
      // The document wraps the model's persisted content in its Content property and is written
      // under the definitions folder as iName.dlgcmp.
      VSDModelObject lDocument = new VSDModelObject(VSDModelObjectType.MOT_Class);
      lDocument.SetProperty("Content", DLGModelPersistence.Save(iModel));
      File.WriteAllText(Path.Combine(TestSupport.DefinitionsFolder(lFolder), iName + ".dlgcmp"), VSDModelObjectPersistence.Serialize(lDocument));
      return lFolder;
    }

    [Fact]
    public void AFullyDesignedExportBecomesAWidgetTypeShowingItsDesign()
    {
      DLGDialogModel lPanel = TestSupport.NewModel(_host);
      lPanel.HasWidgetDefinition = true;
      lPanel.CreateRootWidget("CATDlgFrame", "Panel");
      TestSupport.Add(lPanel, (DLGContainer)lPanel.DesignModel.RootWidget, "CATDlgEditor");
      lPanel.CreateFullyDesignedExport("MyPanel");
      string lFolder = SaveAsDefinition(lPanel, "MyPanel");

      // InitDataModel replaces the shared designer data, so the exported type is known to dialogs
      // created afterwards, even ones on _host.
      DLGDialogModel.InitDataModel(new DLGHost(lFolder, TestSupport.Shipped));
      DLGDialogModel lDialog = TestSupport.NewDialog(_host);
      DLGFullyDesignedWidget lWidget = (DLGFullyDesignedWidget)TestSupport.Add(lDialog, (DLGContainer)lDialog.DesignModel.RootWidget, "MyPanel");

      // The instance name is the type name plus a counter.
      Assert.Equal("MyPanel1", lWidget.Name);
      Assert.Equal("CATDlgFrame", lWidget.Design.Type);
      Assert.Equal("CATDlgEditor", lWidget.Design.Children.Single().Type);
      // The design is the widget's only displayed child.
      Assert.Same(lWidget.Design, lWidget.DisplayedChildren.Single());
      Assert.Equal("V5 Component", DLGDialogModel.DialogDesignerData.DescriptiveModel.ComponentsData.ToolboxItems["MyPanel"].Category);
    }

    [Fact]
    public void AWrappedWidgetDefinitionBecomesATypeSizedByWidthAndHeight()
    {
      DLGDialogModel lDefinition = new DLGDialogModel(_host);
      lDefinition.HasWidgetDefinition = true;
      lDefinition.InitiateData();
      lDefinition.CreateWrappedWidget("MyGauge");
      // Width and Height defaults become the minimal size of the wrapped type, 120x40.
      lDefinition.WidgetDefData.Properties.Add(new DLGPropertyDef { Name = "Width", Type = "int", DefaultValue = "120" });
      lDefinition.WidgetDefData.Properties.Add(new DLGPropertyDef { Name = "Height", Type = "int", DefaultValue = "40" });
      // Direction is given no default.
      lDefinition.WidgetDefData.Properties.Add(new DLGPropertyDef { Name = "Direction", Type = "DLGDirectionHV" });
      lDefinition.WidgetDefData.Properties.Add(new DLGPropertyDef { Name = "Ratio", Type = "double", DefaultValue = "0.5" });
      string lFolder = SaveAsDefinition(lDefinition, "MyGauge");

      DLGDialogModel.InitDataModel(new DLGHost(lFolder, TestSupport.Shipped));
      DLGDialogModel lDialog = TestSupport.NewDialog(_host);
      DLGWrappedWidget lGauge = (DLGWrappedWidget)TestSupport.Add(lDialog, (DLGContainer)lDialog.DesignModel.RootWidget, "MyGauge");

      Assert.Equal(new Size(120, 40), lGauge.MinSize);
      // An enumeration given no default starts at its first item.
      Assert.Equal("Horizontal", lGauge.GetValue("Direction").ToString());
      // Changing Width alone moves the minimal size to 200x40.
      lGauge.UpdateModelValue("Width", 200);
      Assert.Equal(new Size(200, 40), lGauge.MinSize);

      // Copied where the decimal separator is a comma, pasted where it is a point.
      lGauge.UpdateModelValue("Ratio", 2.5);
      // The thread culture is saved so that the finally block restores it even when an assert
      // fails.
      CultureInfo lCulture = Thread.CurrentThread.CurrentCulture;
      try
      {
        // Under de-DE the decimal separator is a comma; reading the copy back under en-US still
        // gives 2.5.
        Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
        string lCopy = DLGModelPersistence.WidgetToString(lGauge);
        Thread.CurrentThread.CurrentCulture = new CultureInfo("en-US");
        Assert.Equal(2.5, DLGModelPersistence.StringToWidget(lCopy, lDialog).GetValue("Ratio"));
      }
      finally { Thread.CurrentThread.CurrentCulture = lCulture; }
    }

    [Fact]
    public void WidgetAndTypesDefinitionsSurviveTheirWriteAndRead()
    {
      DLGWidgetDef lWidget = new DLGWidgetDef();
      lWidget.Name = "MyWidget";
      lWidget.Behavior.Model = "PushButton";
      lWidget.Behavior.IconName = "I_MyWidget";
      lWidget.ToolboxItem = new DLGToolboxItemDef { DisplayName = "Mine", Category = "Extra", IconName = "I_Tool" };
      lWidget.Properties.Add(new DLGPropertyDef { Name = "Count", Type = "int", DefaultValue = "3", Mergeable = false, Visible = false });
      lWidget.Callbacks.Add(new DLGCallbackDef { Name = "Press", Delegate = "CATCommandMethod", Visible = false });
      // Production code is stored per named section.
      lWidget.ProductionCode.GetProductionCode("Build").Code = "$InstanceName->Build();\r\n";
      DLGTypesDef lTypes = new DLGTypesDef();
      lTypes.DelegatesList.Add(new DLGDelegateDef { Name = "CATSelect", ReturnType = "int", Arguments = "int iIndex" });
      VSDModelObject lContent = new VSDModelObject(VSDModelObjectType.Object);
      // Both definitions go into one object, which is serialized to text and read back, so every
      // field set above must survive the text form.
      DLGWidgetDefPersistence.WriteWidget(lWidget, lContent);
      DLGTypesDefPersistence.WriteTypesDef(lTypes, lContent);
      lContent = VSDModelObjectPersistence.Deserialize(VSDModelObjectPersistence.Serialize(lContent));

      DLGWidgetDef lRead = new DLGWidgetDef();
      // The widget definition is read from the ExportData property, while the types definition is
      // read from the content object itself.
      DLGWidgetDefPersistence.ReadWidget(lContent.GetProperty("ExportData"), lRead);
      DLGTypesDef lReadTypes = new DLGTypesDef();
      DLGTypesDefPersistence.ReadTypesDef(lContent, lReadTypes);

      Assert.Equal(new[] { "MyWidget", "PushButton", "I_MyWidget", "Mine", "Extra", "I_Tool" },
                   new[] { lRead.Name, lRead.Behavior.Model, lRead.Behavior.IconName, lRead.ToolboxItem.DisplayName, lRead.ToolboxItem.Category, lRead.ToolboxItem.IconName });
      Assert.Equal("3", lRead.Properties.Single().DefaultValue);
      Assert.False(lRead.Properties.Single().Mergeable);
      Assert.False(lRead.Properties.Single().Visible);
      Assert.False(lRead.Callbacks.Single().Visible);
      Assert.Equal("CATCommandMethod", lRead.Callbacks.Single().Delegate);
      Assert.Equal("$InstanceName->Build();\r\n", lRead.ProductionCode.GetProductionCode("Build").Code);
      // A section that was never set reads back as an empty string.
      Assert.Equal("", lRead.ProductionCode.GetProductionCode("Includes").Code);
      Assert.Equal("int iIndex", lReadTypes.DelegatesList.Single().Arguments);
      // No enumerations were written, so none come back.
      Assert.Empty(lReadTypes.EnumsList);
    }
  }
}
