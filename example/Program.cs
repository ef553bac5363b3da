// The caller's part for jobs 1 to 4: load the shipped widget catalogue, build a small dialog, lay it
// out, save it as a document to the file named on the command line and open it again.
using System;
using System.Drawing;
using System.IO;
using com.quavanex.alsavel.codegen.Dialog.Host;
using com.quavanex.alsavel.codegen.Dialog.Model;
using com.quavanex.alsavel.codegen.Dialog.Model.ComponentModel;
using com.quavanex.alsavel.codegen.Dialog.Model.Persistence;
using com.quavanex.alsavel.codegen.Infra.Interfaces.ComponentModel;

class Program
{
  static int Main(string[] iArgs)
  {
    if (iArgs.Length != 1)
    {
      Console.Error.WriteLine("usage: Example.exe <dialog file>");
      return 2;
    }
    // The shipped catalogue lies beside the program, as one folder of the workspace.
    DLGHost lHost = new DLGHost(AppDomain.CurrentDomain.BaseDirectory.TrimEnd('/', '\\'));
    DLGDialogModel.InitDataModel(lHost);
    Console.Write("Widget types:");
    foreach (DLGComponentDescriptor lType in DLGDialogModel.DialogDesignerData.DescriptiveModel.SupportedComponents)
      Console.Write(" " + lType.ClassName);
    Console.WriteLine();

    DLGDialogModel lModel = NewModel(lHost);
    lModel.CreateRootWidget("CATDlgDialog", "SampleDialog");
    DLGContainer lRoot = (DLGContainer)lModel.DesignModel.RootWidget;
    DLGContainer lFrame = (DLGContainer)DLGWidgetFactory.CreateWidget("CATDlgFrame", lModel, true);
    lRoot.AddChild(lFrame);
    string[] lTypes = { "CATDlgLabel", "CATDlgEditor", "CATDlgPushButton", "CATDlgCheckButton" };
    for (int i = 0; i < lTypes.Length; i++)
    {
      DLGWidget lWidget = DLGWidgetFactory.CreateWidget(lTypes[i], lModel, true);
      lWidget.LayoutConstraint.Row = i / 2;
      lWidget.LayoutConstraint.Col = i % 2;
      lFrame.AddChild(lWidget);
    }
    // Children are laid out before their parents.
    lFrame.LayoutManager.UpdateLayout();
    lRoot.LayoutManager.UpdateLayout();
    Print(lRoot, "", true);

    VSDModelObject lDocument = new VSDModelObject(VSDModelObjectType.MOT_Class);
    lDocument.SetProperty("Content", DLGModelPersistence.Save(lModel));
    File.WriteAllText(iArgs[0], VSDModelObjectPersistence.Serialize(lDocument));
    Console.WriteLine("Saved to " + iArgs[0]);

    DLGDialogModel lOpened = NewModel(lHost);
    DLGModelPersistence.Load(VSDModelObjectPersistence.Deserialize(File.ReadAllText(iArgs[0])).GetProperty("Content"), lOpened);
    Console.WriteLine("Opened:");
    Print(lOpened.DesignModel.RootWidget, "", false);
    return 0;
  }

  static DLGDialogModel NewModel(DLGHost iHost)
  {
    DLGDialogModel lModel = new DLGDialogModel(iHost);
    lModel.HasDesign = true;
    lModel.InitiateData();
    iHost.Model = lModel;
    return lModel;
  }

  static void Print(DLGWidget iWidget, string iIndent, bool iWithPosition)
  {
    // The root has no parent, so its rectangle is its own size.
    Rectangle lPosition = iWidget.ParentContainer == null ? new Rectangle(Point.Empty, iWidget.CurrentSize) : iWidget.RelativeCurrentPosition;
    Console.WriteLine(iIndent + iWidget.Name + " (" + iWidget.Type + ")" + (iWithPosition
      ? " at " + lPosition.X + "," + lPosition.Y + " size " + lPosition.Width + "x" + lPosition.Height
      : " row " + iWidget.LayoutConstraint.Row + " col " + iWidget.LayoutConstraint.Col));
    if (iWidget.Children != null)
      foreach (DLGWidget lChild in iWidget.Children) Print(lChild, iIndent + "  ", iWithPosition);
  }
}
