using System;
using com.quavanex.alsavel.codegen.Infra.Interfaces;

namespace com.quavanex.alsavel.codegen.Dialog.Model
{
  /// <summary>
  /// Builds, re-identifies and clones the widgets of a dialog model.
  /// </summary>
  public class DLGWidgetFactory
  {
    /// <summary>
    /// Create a new DLGWidget with a given instance name.
    /// The instance name may change to be unique.
    /// </summary>
    /// <param name="iWidgetType"></param>
    /// <param name="iDialogModel"></param>
    /// <param name="iGenerateName">Flag to tell if a valid unique widget name should be generated. 
    /// In case of cut/paste feature, the widget will already have a valid unique name (including all childs).</param>
    /// <returns></returns>
    public static DLGWidget CreateWidget(string iWidgetType, DLGDialogModel iDialogModel, bool iGenerateName)
    {
      DLGWidget retWidget = null;
      ComponentModel.DLGComponentDescriptor desc = 
        iDialogModel.DescriptiveModel.GetWidgetDescriptor(iWidgetType) as ComponentModel.DLGComponentDescriptor;
      // The type must be known to the descriptive model, otherwise this throws.
      if (desc == null)
        throw new VSDErrorException("Unknown widget " + iWidgetType);

      // The descriptor's behaviour, not the type name, picks the class. The Container behaviour
      // builds a scroll container.
      switch (desc.Behavior.Model)
      {
        case DLGBehaviorType.Editor : retWidget = new DLGEditor(iDialogModel, desc); break;
        case DLGBehaviorType.Label : retWidget = new DLGLabel(iDialogModel, desc); break;
        case DLGBehaviorType.PushButton : retWidget = new DLGPushButton(iDialogModel, desc); break;
        case DLGBehaviorType.CheckButton : retWidget = new DLGCheckButton(iDialogModel, desc); break;
        case DLGBehaviorType.RadioButton : retWidget = new DLGRadioButton(iDialogModel, desc); break;
        case DLGBehaviorType.Combo : retWidget = new DLGCombo(iDialogModel, desc); break;
        case DLGBehaviorType.ListBox : retWidget = new DLGListBox(iDialogModel, desc); break;
        case DLGBehaviorType.Slider : retWidget = new DLGSlider(iDialogModel, desc); break;
        case DLGBehaviorType.Spinner : retWidget = new DLGSpinner(iDialogModel, desc); break;
        case DLGBehaviorType.Separator : retWidget = new DLGSeparator(iDialogModel, desc); break;
        case DLGBehaviorType.ScrollBar: retWidget = new DLGScrollBar(iDialogModel, desc); break;
        case DLGBehaviorType.Frame : retWidget = new DLGFrame(iDialogModel, desc); break;
        case DLGBehaviorType.Container : retWidget = new DLGScrollContainer(iDialogModel, desc); break;
        case DLGBehaviorType.Splitter : retWidget = new DLGSplitter(iDialogModel, desc); break;
        case DLGBehaviorType.IconBox : retWidget = new DLGIconBox(iDialogModel, desc); break;
        case DLGBehaviorType.TabContainer: retWidget = new DLGTabContainer(iDialogModel, desc); break;
        case DLGBehaviorType.TabPage: retWidget = new DLGTabPage(iDialogModel, desc); break;
        case DLGBehaviorType.DialogBox: retWidget = new DLGDialog(iDialogModel, desc); break;
        case DLGBehaviorType.FullyDesigned: retWidget = new DLGFullyDesignedWidget(iDialogModel, desc); break;
        case DLGBehaviorType.CustomWrapped: retWidget = new DLGWrappedWidget(iDialogModel, desc); break;
        case DLGBehaviorType.CkeParamFrame: retWidget = new DLGCkeParamFrame(iDialogModel, desc); break;
      }
      // A behaviour with no case above leaves the widget null and ends here.
      if (retWidget == null)
        throw new NotSupportedException("Unable to create widget " + iWidgetType);

      if(iGenerateName)
      {
        // A generated name comes with a fresh GUID. When no name is generated, as for a paste, the
        // widget keeps the name and ID it already has.
        string genName = iDialogModel.DesignModel.GenerateName(iWidgetType);
        retWidget.Name = genName;
        retWidget.ID = Guid.NewGuid().ToString();
        // Only behaviours that show a title get one, and it starts equal to the generated name.
        switch (desc.Behavior.Model)
        {
          case DLGBehaviorType.CheckButton:
          case DLGBehaviorType.DialogBox:
          case DLGBehaviorType.Frame:
          case DLGBehaviorType.Label:
          case DLGBehaviorType.PushButton:
          case DLGBehaviorType.RadioButton:
          case DLGBehaviorType.TabPage: 
            {
              retWidget.Title = genName;
            } break;
        }
      }

      return retWidget;
    }

    /// <summary>
    /// Create a container VOID API widget
    /// </summary>
    /// <returns></returns>
    public static DLGWidget CreateVoidWidget()
    {
      return new DLGVoidWidget();
    }

    /// <summary>
    /// Update widget attribute of a pasted object
    /// </summary>
    /// <param name="iWidget"></param>
    /// <returns>Updated widget. A new generic Class property is added in a frame if required</returns>
    public static DLGWidget UpdatePasteObject(DLGWidget iWidget, DLGDialogModel iDialogModel)
    {
      DLGWidget retWidget = iWidget;
      if ((iWidget.Behavior == DLGBehaviorType.DialogBox) || (iWidget.Behavior == DLGBehaviorType.TabPage))
      {
        // Download the widget to the Best Frame
        DLGContainer container = (DLGContainer)CreateWidget("CATDlgFrame", iDialogModel, true);
        container.Title = iWidget.Title;
        DLGContainer prevContainer = (DLGContainer)iWidget;
        foreach (DLGWidget w in prevContainer.Children)
        {
          container.AddChild(w);
        }
        retWidget = container;
      }
      UpdateID(retWidget);
      return retWidget;
    }

    /// <summary>
    /// Gives the widget and, through containers, every descendant a fresh GUID, so a pasted copy
    /// never shares an ID with its source.
    /// </summary>
    private static void UpdateID(DLGWidget iWidget)
    {
      iWidget.ID = Guid.NewGuid().ToString();
      if (iWidget is DLGContainer)
      {
        foreach (DLGWidget w in iWidget.Children)
          UpdateID(w);
      }
    }

    #region Various
    /// <summary>
    /// Clone a widget by serialising it with a string and then deserialising it
    /// </summary>
    /// <param name="iWidget"></param>
    /// <returns></returns>
    public static DLGWidget CloneWidget(DLGWidget iWidget, DLGDialogModel iDialogModel)
    {
      string widgetString = Persistence.DLGModelPersistence.WidgetToString(iWidget);
      DLGWidget clonedWidget = Persistence.DLGModelPersistence.StringToWidget(widgetString, iDialogModel);
      clonedWidget = UpdatePasteObject(clonedWidget, iDialogModel);
      return clonedWidget;
    }
    #endregion
  }
}
