/*
 * Declares the enumerations that the dialog model uses: widget behavior kinds, horizontal or
 * vertical direction, tabulation attachment sides, layout modes, grid container kinds and
 * parameter frame rendering styles.
 */
using System;
using System.Xml.Serialization;
using com.quavanex.alsavel.codegen.Dialog.Model.PropertiesEditor;
namespace com.quavanex.alsavel.codegen.Dialog.Model
{
	#region Enumerations
	public enum DLGBehaviorType { Editor, Label, PushButton, CheckButton, RadioButton, Combo, ListBox, Slider, Spinner, Separator, ScrollBar, Frame, Container, Splitter, IconBox, TabContainer, TabPage, DialogBox, FullyDesigned, CustomWrapped, CkeParamFrame, Void };
	public enum DLGDirectionHV { Horizontal, Vertical };

	/// <summary>
	/// Undefined is the first member, so it is the zero value that any unset field of this type
	/// holds by default.
	/// </summary>
	public enum DLGTabulationAttachmentType { Undefined, TopOrLeft, Center, BottomOrRight};
	public enum DlgLayoutType { Grid, Tabulation}
    public enum DLGGridContainerType { Simple, GridLayout, Menu };
    public enum DLGCkeParamFrameRendering { Spinner, Combo, Editor};
	#endregion // Enumerations

}
