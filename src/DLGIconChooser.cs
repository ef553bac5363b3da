/*
 * Lets the user browse .bmp icons stored under one or more resource roots and pick one by name,
 * and lets a property grid open that picker and paint a preview of the chosen icon. The
 * constructor lists the given roots plus an "All" entry. BuildIconsList then scans the chosen
 * folders into _fullIconList, sorted by name ignoring case. StartSearch filters that list with a
 * wildcard pattern and fills the ListView. Owner drawing loads each bitmap on demand through a
 * 128-slot cache, and selection changes keep SelectedIcon and the OK button in step.
 * DLGLoadingOptions is a separate holder for a reload flag and its cause.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.Text.RegularExpressions;
using System.ComponentModel;
using System.Collections;
using System.IO;

using com.quavanex.alsavel.codegen.Infra.Interfaces;

namespace com.quavanex.alsavel.codegen.Dialog.Model
{
  public class DLGIconChooser : VSDDialog
  {
    #region Members

    /// <summary>
    /// Parallel arrays: slot i of _iconsCache holds the icon name whose bitmap sits in slot i of
    /// _icons. Two names that hash to the same slot simply overwrite each other.
    /// </summary>
    String[] _iconsCache;
    Image[] _icons;

    private Button _okButton;
    private Button _cancelButton;
    private ListBox _resPathList;
    /// <summary>
    /// Slot count for both cache arrays; DrawItem takes the name hash modulo this value.
    /// </summary>
    private static int _cacheSize = 128;
    private ListView _iconsList;
    private Label label1;
    private RadioButton _iconsDirBtn;
    private RadioButton _normalDirBtn;
    private Button _searchBtn;
    private RichTextBox _searchTb;
    /// <summary>
    /// Holds the displayed name without the .bmp extension, not the file path, and is null when
    /// nothing is selected.
    /// </summary>
    private String _selectedIcon;
    private SplitContainer splitContainer1;

    /// <summary>
    /// Unfiltered, sorted result of the last directory scan; StartSearch always filters from this
    /// list, so clearing the search restores every icon.
    /// </summary>
    List<DLGIconFile> _fullIconList;

    #endregion

    #region Properties

    public String SelectedIcon { get { return this._selectedIcon; } }

    #endregion
    #region Constructors

    public DLGIconChooser(String[] iConcatenationPath)
    {
      if (iConcatenationPath == null)
        throw new VSDErrorException("IDDDesignerMsg", "InvalidConcatenationPath");
      this.InitializeComponent();
      _iconsCache = new String[_cacheSize];
      _icons = new Image[_cacheSize];
      _fullIconList = new List<DLGIconFile>();
      this._resPathList.Items.AddRange(iConcatenationPath);
      // "All" must stay the last item, because BuildIconsList treats every item before it as a
      // root path.
      this._resPathList.Items.Add("All");
      this._resPathList.SelectedIndex = 0;
      // The selection and toggle are set before their handlers are attached, so they trigger no
      // rebuild; the single initial scan is the explicit BuildIconsList call below.
      this._iconsDirBtn.Checked = true;
      this._okButton.Enabled = false;
      // The 40x40 image size only sets the tile size of the large-icon view; items get no image
      // index, and DrawItem paints the pictures itself.
      ImageList liste = new ImageList();
      liste.ImageSize = new System.Drawing.Size(40, 40);
      this._iconsList.LargeImageList = liste;
      this.BuildIconsList();
      this._resPathList.SelectedIndexChanged += new System.EventHandler(this._resPathList_SelectedIndexChanged);
      this._iconsDirBtn.CheckedChanged += new System.EventHandler(this._iconsDirBtn_CheckedChanged);
      _normalDirBtn.CheckedChanged += new System.EventHandler(this._iconsDirBtn_CheckedChanged);
      this._iconsList.SelectedIndexChanged += new System.EventHandler(this._iconsList_SelectedIndexChanged);
      this._iconsList.DrawItem += new System.Windows.Forms.DrawListViewItemEventHandler(this._iconsList_DrawItem);
      this._iconsList.DoubleClick += new System.EventHandler(this._iconsList_DoubleClick);
      _searchBtn.Click += new System.EventHandler(this._searchBtn_Click);
      _searchTb.KeyDown += new System.Windows.Forms.KeyEventHandler(this._searchTb_KeyDown);
      _searchTb.GotFocus += new EventHandler(this._searchTb_GotFocus);
      _searchTb.LostFocus += new EventHandler(this._searchTb_LostFocus);
    }

    /// <summary>
    /// While the search box has focus, Enter presses Search instead of OK, so typing a pattern does
    /// not close the dialog.
    /// </summary>
    private void _searchTb_GotFocus(Object sender, EventArgs e)
    {
      this.AcceptButton = _searchBtn;
    }
    private void _searchTb_LostFocus(Object sender, EventArgs e)
    {
      this.AcceptButton = _okButton;
    }
    /// <summary>
    /// Closes with OK only when an item is selected; otherwise the dialog stays open.
    /// </summary>
    private void ValidateIcon()
    {
      if (_iconsList.SelectedItems.Count > 0)
      {
        // the user has choosen an icon
        DialogResult = DialogResult.OK;
        Close();
      }
    }
    private void _iconsList_KeyDown(Object sender, KeyEventArgs e)
    {
      if (e.KeyCode == Keys.Return)
      {
        ValidateIcon();
      }
    }
    private void _iconsList_DoubleClick(Object sender, EventArgs e)
    {
      ValidateIcon();
    }

    /// <summary>
    /// Trimmed empty text shows the full list. Otherwise the text is lowercased and escaped, then ?
    /// becomes any one character, * becomes any run, and ^ and $ are kept as anchors. Example:
    /// "arr*" becomes "arr.*", which matches anywhere in "left_arrow" because the pattern is not
    /// anchored.
    /// </summary>
    private void StartSearch()
    {
      String expr = _searchTb.Text;
      expr = expr.Trim();
      List<DLGIconFile> iconList = _fullIconList;
      if (!(expr == ""))
      {
        iconList = new List<DLGIconFile>();
        String regex = System.Text.RegularExpressions.Regex.Escape(expr.ToLower());
        regex = regex.Replace(@"\?", @".");
        regex = regex.Replace(@"\*", @".*");
        regex = regex.Replace(@"\^", @"^");
        regex = regex.Replace(@"\$", @"$");

        Regex search = null;
        try
        {
          search = new System.Text.RegularExpressions.Regex(regex);
        }
        catch (System.Exception except)
        {
          // On a bad pattern the message is shown and the displayed list is left as it was.
          VSDMessaging.ShowMessage(except.Message);
          return;
        }
        foreach (DLGIconFile ifile in _fullIconList)
        {
          if (search.IsMatch(ifile.Name.ToLower()))
          {
            iconList.Add(ifile);
          }
        }
      }
      // The selection is cleared and the handler detached while items are rebuilt; the handler is
      // then called once with nulls so the OK button matches the new, empty selection.
      _selectedIcon = null;
      _iconsList.Visible = false;
      SuspendLayout();
      _iconsList.SelectedIndexChanged -= new System.EventHandler(this._iconsList_SelectedIndexChanged);

      _iconsList.Items.Clear();
      foreach (DLGIconFile iFile in iconList)
      {
        ListViewItem litem = new ListViewItem(iFile.Name);
        // DrawItem loads the picture from the full path kept in Tag.
        litem.Tag = iFile.FullName;
        this._iconsList.Items.Add(litem);
      }
      _iconsList.SelectedIndexChanged += new System.EventHandler(this._iconsList_SelectedIndexChanged);
      _iconsList.Visible = true;
      ResumeLayout();
      _iconsList_SelectedIndexChanged(null, null);
    }

    private void _searchTb_KeyDown(Object sender, KeyEventArgs e)
    {
      if (e.KeyCode == Keys.Return)
      {
        StartSearch();
      }
    }
    private void _searchBtn_Click(Object sender, System.EventArgs e)
    {
      StartSearch();
    }
    #endregion
    #region Methods

    private void _iconsList_DrawItem(object sender, DrawListViewItemEventArgs e)
    {
      String iconName = e.Item.Text;
      Image icon = null;
      // Cache slot from the name hash, for example a hash of -300 gives 300 % 128 = 44; a hit
      // needs the stored name to equal this one.
      int pos = Math.Abs(iconName.GetHashCode()) % _cacheSize;
      if (_iconsCache[pos] == iconName)
      {
        icon = _icons[pos];
      }
      else
      {
        String absoluteName = (String)e.Item.Tag;
        try
        {
          // The file is copied into a new Bitmap and the loaded image disposed, because
          // Image.FromFile keeps the file locked until disposal. A load failure leaves icon null,
          // so the item draws nothing, not even its name.
          Image image = Image.FromFile(absoluteName);
          icon = new Bitmap(image);
          _iconsCache[pos] = iconName;
          _icons[pos] = icon;
          image.Dispose();
        }
        catch { }
      }
      if (icon != null)
      {
        if (e.Item.Selected)
          e.Graphics.FillRectangle(Brushes.LightBlue, e.Bounds);
        // Icon
        Rectangle rect = e.Bounds;
        // Layout within the tile: a 30x30 picture 25 pixels from the left, then a 20-pixel label
        // starting 30 pixels down.
        rect.X+=25;
        rect.Width = 30;
        rect.Height = 30;
        e.Graphics.DrawImage(icon, rect);
        // Text
        Rectangle rect1 = e.Bounds;
        rect1.Y += 30;
        rect1.Height = 20;
        TextRenderer.DrawText(e.Graphics, e.Item.Text, Control.DefaultFont, rect1,
          Color.Black, TextFormatFlags.EndEllipsis | TextFormatFlags.HorizontalCenter);
      }
    }
    private void _iconsList_SelectedIndexChanged(object sender, EventArgs e)
    {
      this._selectedIcon = null;
      if (this._iconsList.SelectedItems.Count > 0)
      {
        // MultiSelect is off, so the first selected item is the only one.
        ListViewItem litem = this._iconsList.SelectedItems[0];
        this._selectedIcon = litem.Text;
        _okButton.Enabled = true;
      }
      else
      {
        _okButton.Enabled = false;
      }
    }
    private void _iconsDirBtn_CheckedChanged(object sender, EventArgs e)
    {
      this.BuildIconsList();
    }
    private void _resPathList_SelectedIndexChanged(object sender, EventArgs e)
    {
      this.BuildIconsList();
    }

    /// <summary>
    /// The cache names are reset so slots filled for a previous set of roots cannot be read as
    /// hits.
    /// </summary>
    private void BuildIconsList()
    {
      this._iconsCache = new String[_cacheSize];

      // build the icon list
      _fullIconList.Clear();
      List<String> iconsPaths = new List<String>();
      // Needs a valid SelectedIndex; the constructor sets it to 0 before the first call.
      String item = (String)this._resPathList.Items[this._resPathList.SelectedIndex];

      // "All" scans each root's icons folder and then its normal subfolder; a single root scans
      // only the folder chosen by the toggle.
      if (item == "All")
      {
        for (int i = 0; i <this._resPathList.Items.Count -1; i++)
        {
          String v = (String)this._resPathList.Items[i];
          iconsPaths.Add(v + "\\resources\\graphic\\icons");
          // Icons in a normal/ directory
          iconsPaths.Add(v + "\\resources\\graphic\\icons\\normal");
        }
      }
      else
      {
        if (_normalDirBtn.Checked)
          // Icons in a normal/ directory
          iconsPaths.Add(item + "\\resources\\graphic\\icons\\normal");
        else
          iconsPaths.Add(item + "\\resources\\graphic\\icons");
      }

      Dictionary<String, bool> icons = new Dictionary<String, bool>();
      foreach (String iPath in iconsPaths)
      {
        if (Directory.Exists(iPath))
        {
          DirectoryInfo di = new DirectoryInfo(iPath);
          FileInfo[] files = di.GetFiles();
          if (files != null)
          {
            foreach (FileInfo iFile in files)
            {
              if (iFile.Name.ToLower().EndsWith(".bmp"))
              {
                // Drops the four-character extension, so "Arrow.BMP" becomes "Arrow". Names are
                // deduplicated ignoring case, and the first folder scanned wins.
                String name = iFile.Name.Substring(0, iFile.Name.Length - 4);
                String nameLower = name.ToLower();
                if (!icons.ContainsKey(nameLower))
                {
                  icons[nameLower] = true;
                  _fullIconList.Add(new DLGIconFile(name, iFile.FullName));
                }
              }
            }
          }
        }
      }
      _fullIconList.Sort();
      // Refilters with the current search text, so an active pattern survives a change of root or
      // folder.
      StartSearch();
    }

    private void InitializeComponent()
    {
      this._okButton = new System.Windows.Forms.Button();
      this._cancelButton = new System.Windows.Forms.Button();
      this._resPathList = new System.Windows.Forms.ListBox();
      this._iconsList = new System.Windows.Forms.ListView();
      this.label1 = new System.Windows.Forms.Label();
      this._iconsDirBtn = new System.Windows.Forms.RadioButton();
      this._normalDirBtn = new System.Windows.Forms.RadioButton();
      this._searchBtn = new System.Windows.Forms.Button();
      this._searchTb = new System.Windows.Forms.RichTextBox();
      this.splitContainer1 = new System.Windows.Forms.SplitContainer();
      this.splitContainer1.Panel1.SuspendLayout();
      this.splitContainer1.Panel2.SuspendLayout();
      this.splitContainer1.SuspendLayout();
      this.SuspendLayout();
      // 
      // _okButton
      // 
      this._okButton.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
      this._okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
      this._okButton.Location = new System.Drawing.Point(389, 212);
      this._okButton.Name = "_okButton";
      this._okButton.Size = new System.Drawing.Size(75, 23);
      this._okButton.TabIndex = 0;
      this._okButton.Text = "OK";
      this._okButton.UseVisualStyleBackColor = true;
      // 
      // _cancelButton
      // 
      this._cancelButton.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
      this._cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
      this._cancelButton.Location = new System.Drawing.Point(470, 212);
      this._cancelButton.Name = "_cancelButton";
      this._cancelButton.Size = new System.Drawing.Size(75, 23);
      this._cancelButton.TabIndex = 1;
      this._cancelButton.Text = "Cancel";
      this._cancelButton.UseVisualStyleBackColor = true;
      // 
      // _resPathList
      // 
      this._resPathList.Dock = System.Windows.Forms.DockStyle.Fill;
      this._resPathList.Location = new System.Drawing.Point(0, 0);
      this._resPathList.Name = "_resPathList";
      this._resPathList.Size = new System.Drawing.Size(166, 160);
      this._resPathList.TabIndex = 2;
      // 
      // _iconsList
      // 
      this._iconsList.Dock = System.Windows.Forms.DockStyle.Fill;
      this._iconsList.Location = new System.Drawing.Point(0, 0);
      this._iconsList.MultiSelect = false;
      this._iconsList.Name = "_iconsList";
      this._iconsList.OwnerDraw = true;
      this._iconsList.Size = new System.Drawing.Size(363, 162);
      this._iconsList.TabIndex = 3;
      this._iconsList.UseCompatibleStateImageBehavior = false;
      // 
      // label1
      // 
      this.label1.AutoSize = true;
      this.label1.Location = new System.Drawing.Point(10, 17);
      this.label1.Name = "label1";
      this.label1.Size = new System.Drawing.Size(82, 13);
      this.label1.TabIndex = 4;
      this.label1.Text = "Concatenation :";
      // 
      // _iconsDirBtn
      // 
      this._iconsDirBtn.Appearance = System.Windows.Forms.Appearance.Button;
      this._iconsDirBtn.AutoSize = true;
      this._iconsDirBtn.Location = new System.Drawing.Point(164, 15);
      this._iconsDirBtn.Name = "_iconsDirBtn";
      this._iconsDirBtn.Size = new System.Drawing.Size(47, 23);
      this._iconsDirBtn.TabIndex = 5;
      this._iconsDirBtn.TabStop = true;
      this._iconsDirBtn.Text = "icons/";
      this._iconsDirBtn.UseVisualStyleBackColor = true;
      // 
      // _normalDirBtn
      // 
      this._normalDirBtn.Appearance = System.Windows.Forms.Appearance.Button;
      this._normalDirBtn.AutoSize = true;
      this._normalDirBtn.Location = new System.Drawing.Point(217, 15);
      this._normalDirBtn.Name = "_normalDirBtn";
      this._normalDirBtn.Size = new System.Drawing.Size(83, 23);
      this._normalDirBtn.TabIndex = 5;
      this._normalDirBtn.TabStop = true;
      this._normalDirBtn.Text = "icons/normal/";
      this._normalDirBtn.UseVisualStyleBackColor = true;
      // 
      // _searchBtn
      // 
      this._searchBtn.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
      this._searchBtn.Location = new System.Drawing.Point(481, 15);
      this._searchBtn.Name = "_searchBtn";
      this._searchBtn.Size = new System.Drawing.Size(64, 23);
      this._searchBtn.TabIndex = 6;
      this._searchBtn.Text = "Search";
      this._searchBtn.UseVisualStyleBackColor = true;
      // 
      // _searchTb
      // 
      this._searchTb.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this._searchTb.Location = new System.Drawing.Point(341, 17);
      this._searchTb.Multiline = false;
      this._searchTb.Name = "_searchTb";
      this._searchTb.Size = new System.Drawing.Size(134, 20);
      this._searchTb.TabIndex = 7;
      this._searchTb.Text = "";
      // 
      // splitContainer1
      // 
      this.splitContainer1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.splitContainer1.Location = new System.Drawing.Point(13, 44);
      this.splitContainer1.Name = "splitContainer1";
      // 
      // splitContainer1.Panel1
      // 
      this.splitContainer1.Panel1.Controls.Add(this._resPathList);
      // 
      // splitContainer1.Panel2
      // 
      this.splitContainer1.Panel2.Controls.Add(this._iconsList);
      this.splitContainer1.Size = new System.Drawing.Size(533, 162);
      this.splitContainer1.SplitterDistance = 166;
      this.splitContainer1.TabIndex = 8;
      // 
      // DLGIconChooser
      // 
      this.AcceptButton = this._okButton;
      this.CancelButton = this._cancelButton;
      this.ClientSize = new System.Drawing.Size(558, 250);
      this.Controls.Add(this.splitContainer1);
      this.Controls.Add(this._searchTb);
      this.Controls.Add(this._searchBtn);
      this.Controls.Add(this._normalDirBtn);
      this.Controls.Add(this._iconsDirBtn);
      this.Controls.Add(this.label1);
      this.Controls.Add(this._cancelButton);
      this.Controls.Add(this._okButton);
      this.MaximizeBox = false;
      this.MinimizeBox = false;
      this.MinimumSize = new System.Drawing.Size(566, 284);
      this.Name = "DLGIconChooser";
      this.ShowIcon = false;
      this.Text = "Select the icon to use";
      this.splitContainer1.Panel1.ResumeLayout(false);
      this.splitContainer1.Panel2.ResumeLayout(false);
      this.splitContainer1.ResumeLayout(false);
      this.ResumeLayout(false);
      this.PerformLayout();

    }
    #endregion
  }
  /// <summary>
  /// Shows a button in the property grid that opens DLGIconChooser modally, and draws a small
  /// preview of the current icon beside the value.
  /// </summary>
  public class DLGIconEditor : System.Drawing.Design.UITypeEditor
  {
    #region Editing

    public override System.Drawing.Design.UITypeEditorEditStyle
        GetEditStyle(System.ComponentModel.ITypeDescriptorContext context)
    {
      return System.Drawing.Design.UITypeEditorEditStyle.Modal;
    }
    public override bool GetPaintValueSupported(System.ComponentModel.ITypeDescriptorContext context)
    {
      return true; // indicates we support PaintValue
    }
    /// <summary>
    /// The widget is the edited instance or, for a multi-selection array, its first element.
    /// Without a widget, or when the dialog is cancelled, the original value is returned. Otherwise
    /// the chosen icon name is returned.
    /// </summary>
    public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
    {
      DLGWidget widget = context.Instance as DLGWidget;
      if (widget == null)
      {
        if (context.Instance is Array)
        {
          Array arr = (Array)context.Instance;
          if (arr.Length > 0)
          {
            widget = arr.GetValue(0) as DLGWidget;
          }
        }
      }
      if (widget == null)
        return value;
      DLGIconChooser dlg = new DLGIconChooser(widget.ResourceHandler.ConcatenationPath);
      DialogResult result = dlg.ShowDialog();
      if (result == DialogResult.OK)
      {
        value = dlg.SelectedIcon;
      }
      dlg.Dispose();
      return value;
    }
    /// <summary>
    /// With a multi-selection, a preview is drawn only if every object is a DLGWidget and all share
    /// the same value; the first widget's ResourceHandler supplies the image.
    /// </summary>
    public override void PaintValue(System.Drawing.Design.PaintValueEventArgs e)
    {
      //enumerate through the selection to get a chance to have the icon
      //this is done only if all selected objects have the same value
      String iconName = null;
      DLGWidget widget = e.Context.Instance as DLGWidget;
      if (widget != null)
      {
        iconName = (String)widget.GetValue(e.Context.PropertyDescriptor.Name);
      }
      else if (e.Context.Instance != null && e.Context.Instance is IEnumerable)
      {
        IEnumerable list = (IEnumerable)e.Context.Instance;
        foreach (Object o in list)
        {
          DLGWidget swidget = o as DLGWidget;
          if (swidget == null)
            return;
          if (widget == null)
            widget = swidget;
          String val = (String)swidget.GetValue(e.Context.PropertyDescriptor.Name);
          if (iconName == null)
            iconName = val;
          else
          {
            if (iconName != val)
            {
              // one has a different value, we don't display
              return;
            }
          }
        }
      }
      if (iconName == null)
        return;
      if (widget == null)
        return;
      //then get the icon and display it
      Image icon = widget.ResourceHandler.GetIcon(iconName);
      if (icon != null)
        e.Graphics.DrawImage(icon, e.Bounds);
    }
    #endregion
  }

  /// <summary>
  /// Pairs an icon's display name with its file path; CompareTo orders by name ignoring case, which
  /// is what _fullIconList.Sort uses.
  /// </summary>
  class DLGIconFile : System.IComparable
  {

    #region Properties
    public String Name { get { return _name; } }
    public String FullName { get { return _fullname; } }
    #endregion
    #region Methods
    public DLGIconFile(String iName, String iFullName)
    {
      _name = iName;
      _fullname = iFullName;
    }

    public int CompareTo(Object obj)
    {
      // The cast throws if the other object is not a DLGIconFile.
      DLGIconFile other = (DLGIconFile)obj;
      return _name.ToLower().CompareTo(other._name.ToLower());
    }
    #endregion
    #region Members

    String _name;
    String _fullname;

    #endregion
  }

  /// <summary>
  /// Carries whether a load is a reload, false by default, and its cause, which keeps the enum's
  /// default value until it is set.
  /// </summary>
  public class DLGLoadingOptions
  {
    #region Constructors

    public DLGLoadingOptions()
    {
      this._isReloading = false;
    }
    #endregion

    #region Properties

    /// ---------------------------------- IS RELOADING ----------------------
    public bool IsReloading
    {
      get { return this._isReloading; }
      set { this._isReloading = value; }
    }

    /// ---------------------------------- RELOAD CAUSE --------------------
    public VSDReloadCause ReloadCause
    {
      get { return this._reloadCause; }
      set { this._reloadCause = value; }
    }
    #endregion

    #region Members

    /// ---------------------------------- IS RELOADING ----------------------
    private bool _isReloading;

    /// ---------------------------------- RELOAD CAUSE --------------------
    private VSDReloadCause _reloadCause;
    #endregion
  }
}
