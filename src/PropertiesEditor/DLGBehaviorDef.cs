using System;
using com.quavanex.alsavel.codegen.Infra.Interfaces.ComponentModel;
using com.quavanex.alsavel.codegen.Dialog.Model;

namespace com.quavanex.alsavel.codegen.Dialog.Model.PropertiesEditor
{
  /// <summary>
  /// Class enabling to specify Object Behavior from descriptive model
  /// </summary>
  public class DLGBehaviorDef
  {
    /// <summary>
    /// Holds a behaviour name, compared with the DLGBehaviorType values.
    /// </summary>
    private string _model;
    private string _iconName;
    static private string[] _supportedBehaviors;
    static private string[] _reservedBehaviors;

    /// <summary>
    /// Returns Behaviors manageable by User
    /// </summary>
    public static string[] SupportedBehaviors
    {
      // Returns the shared static array itself, so a change made through it is seen by every
      // caller.
      get { return _supportedBehaviors; }
    }

    /// <summary>
    /// Get widget behavior
    /// </summary>
    public string Model
    {
      get { return _model; }
      set { _model = value; }
    }

    /// <summary>
    /// Get widget icon name
    /// </summary>
    public string IconName
    {
      get { return _iconName; }
      set { _iconName = value; }
    }

    /// <summary>
    /// Initialize the supported and reserved behaviors
    /// </summary>
    static DLGBehaviorDef()
    {
      // Initialize the MVC supported widgets
      _supportedBehaviors = new string[]
      {
        "CustomWrapped",
        DLGBehaviorType.PushButton.ToString(),
        DLGBehaviorType.CheckButton.ToString(),
        DLGBehaviorType.RadioButton.ToString(),
        DLGBehaviorType.Editor.ToString(),
        DLGBehaviorType.Label.ToString(),
        DLGBehaviorType.Combo.ToString(),
        DLGBehaviorType.ListBox.ToString(),
        DLGBehaviorType.ScrollBar.ToString(),
        DLGBehaviorType.Slider.ToString(),
        DLGBehaviorType.Spinner.ToString(),
        DLGBehaviorType.Separator.ToString(),
        DLGBehaviorType.Frame.ToString(),
        DLGBehaviorType.Container.ToString(),
        DLGBehaviorType.Splitter.ToString(),
        DLGBehaviorType.FullyDesigned.ToString()
      };

      // These behaviours are left out of SupportedBehaviors, yet the factory still creates widgets
      // for them.
      _reservedBehaviors = new string[]
      {
        DLGBehaviorType.IconBox.ToString(),
        DLGBehaviorType.TabContainer.ToString(),
        DLGBehaviorType.TabPage.ToString(),
        DLGBehaviorType.DialogBox.ToString(),
        DLGBehaviorType.CkeParamFrame.ToString(),
      };
    }
  }
}
