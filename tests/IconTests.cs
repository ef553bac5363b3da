/*
 * Drives the icon chooser dialog through DLGIconEditor as a user would. The constructor writes
 * small bitmaps into two new workspace folders and rebuilds the data model over them and the
 * shipped folder. It then adds a push button whose icon is edited. Choose hooks Application.Idle
 * so that, once the modal chooser is open, a callback finds its controls by name, changes them and
 * clicks a button; the editor's return value is then checked.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using com.quavanex.alsavel.codegen.Dialog.Host;
using com.quavanex.alsavel.codegen.Dialog.Model;
using com.quavanex.alsavel.codegen.Infra.Interfaces;
using Xunit;

namespace com.quavanex.alsavel.codegen.Dialog.Tests
{
  /// <summary>Job 10: choose an icon.</summary>
  public class IconTests
  {
    /// <summary>
    /// Each test instance gets two new folders of its own.
    /// </summary>
    private string _first = TestSupport.NewFolder();
    private string _second = TestSupport.NewFolder();
    private DLGWidget _button;

    public IconTests()
    {
      Icon(_first, "icons", "I_Alpha");
      Icon(_first, "icons", "I_Beta");
      // I_Gamma sits in an icons/normal subfolder and is listed only when the normal directory
      // option is chosen.
      Icon(_first, Path.Combine("icons", "normal"), "I_Gamma");
      // This name differs from I_Alpha in the first folder only by case, and the All list shows it
      // once.
      Icon(_second, "icons", "i_alpha");
      Icon(_second, "icons", "I_Delta");
      // A non-image file in the icons folder is not listed.
      File.WriteAllText(Path.Combine(_second, "resources", "graphic", "icons", "readme.txt"), "not an icon");
      // The folders are listed in the chooser in the order they are given to the host.
      DLGHost lHost = new DLGHost(_first, _second, TestSupport.Shipped);
      DLGDialogModel.InitDataModel(lHost);
      DLGDialogModel lModel = TestSupport.NewDialog(lHost);
      _button = TestSupport.Add(lModel, (DLGContainer)lModel.DesignModel.RootWidget, "CATDlgPushButton");
    }

    private static void Icon(string iFolder, string iSubfolder, string iName)
    {
      string lFolder = Path.Combine(iFolder, "resources", "graphic", iSubfolder);
      Directory.CreateDirectory(lFolder);
      using (Bitmap lBitmap = new Bitmap(4, 4)) lBitmap.Save(Path.Combine(lFolder, iName + ".bmp"), ImageFormat.Bmp);
    }

    private static T Find<T>(Form iForm, string iName) where T : Control
    {
      // Single throws unless exactly one control anywhere in the form has the name.
      return (T)iForm.Controls.Find(iName, true).Single();
    }

    private static string Names(Form iForm)
    {
      return string.Join(" ", Find<ListView>(iForm, "_iconsList").Items.Cast<ListViewItem>().Select(i => i.Text));
    }

    /// <summary>
    /// Opens the editor on the button's icon; iUse works the chooser as a user would, once it shows.
    /// </summary>
    private object Choose(object iOldValue, Action<Form> iUse)
    {
      // The handler is declared first so the lambda can remove itself. It runs on each idle until
      // a chooser form is open, then detaches before acting, so the user steps run once.
      EventHandler lIdle = null;
      lIdle = (s, e) =>
      {
        Form lChooser = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f is DLGIconChooser);
        if (lChooser == null) return;
        Application.Idle -= lIdle;
        iUse(lChooser);
      };
      Application.Idle += lIdle;
      // EditValue blocks while the chooser is shown modally; the finally detaches the handler if
      // the chooser never appeared.
      try { return new DLGIconEditor().EditValue(new TestSupport.Context(_button), null, iOldValue); }
      finally { Application.Idle -= lIdle; }
    }

    [Fact]
    public void TheChooserListsSearchesAndReturnsTheChosenIcon()
    {
      List<string> lSeen = new List<string>();

      object lValue = Choose("I_Old", lChooser =>
      {
        // At first three folders and an All entry are listed, the first folder's icons are shown,
        // and OK is disabled while nothing is selected.
        lSeen.Add(string.Join(";", Find<ListBox>(lChooser, "_resPathList").Items.Cast<string>()));
        lSeen.Add(Names(lChooser) + " ok:" + Find<Button>(lChooser, "_okButton").Enabled);
        Find<RadioButton>(lChooser, "_normalDirBtn").Checked = true;
        lSeen.Add(Names(lChooser));
        // Index 3 is the All entry, which merges the icons of every folder.
        Find<ListBox>(lChooser, "_resPathList").SelectedIndex = 3;
        lSeen.Add(Names(lChooser));
        // Each item's Tag holds its file path; I_Alpha is taken from the first folder.
        lSeen.Add(Path.GetDirectoryName((string)Find<ListView>(lChooser, "_iconsList").Items[0].Tag));
        // The search filters the All list: ^I_?E keeps I_Beta and I_Delta, and *mma$ keeps
        // I_Gamma.
        Find<RichTextBox>(lChooser, "_searchTb").Text = "^I_?E";
        Find<Button>(lChooser, "_searchBtn").PerformClick();
        lSeen.Add(Names(lChooser));
        Find<RichTextBox>(lChooser, "_searchTb").Text = "*mma$";
        Find<Button>(lChooser, "_searchBtn").PerformClick();
        lSeen.Add(Names(lChooser));
        Find<ListView>(lChooser, "_iconsList").Items[0].Selected = true;
        lSeen.Add("ok:" + Find<Button>(lChooser, "_okButton").Enabled);
        // OK returns the selected icon's name as the edited value.
        Find<Button>(lChooser, "_okButton").PerformClick();
      });

      Assert.Equal(new[]
      {
        _first + ";" + _second + ";" + TestSupport.Shipped + ";All",
        "I_Alpha I_Beta ok:False",
        "I_Gamma",
        "I_Alpha I_Beta I_Delta I_Gamma",
        Path.Combine(_first, "resources", "graphic", "icons"),
        "I_Beta I_Delta",
        "I_Gamma",
        "ok:True",
      }, lSeen);
      Assert.Equal("I_Gamma", lValue);
    }

    [Fact]
    public void CancelKeepsTheOldValue()
    {
      object lValue = Choose("I_Old", lChooser =>
      {
        Find<ListView>(lChooser, "_iconsList").Items[0].Selected = true;
        // Cancel returns the old value even though an icon is selected.
        Find<Button>(lChooser, "_cancelButton").PerformClick();
      });

      Assert.Equal("I_Old", lValue);
    }

    [Fact]
    public void ANullConcatenationIsRefusedAndAnUnknownIconIsNull()
    {
      // The chooser constructor rejects a null concatenation of folders.
      VSDErrorException lError = Assert.Throws<VSDErrorException>(() => new DLGIconChooser(null));
      Assert.Equal("The workspace has no concatenation of folders.", lError.Message);

      // Mono cannot open an image by the backslash paths the handler builds (see README), so only
      // the lookup of a name that no folder holds is checked here.
      Assert.Null(_button.ResourceHandler.GetIcon("I_Unknown"));
      // An empty name also gives null.
      Assert.Null(_button.ResourceHandler.GetIcon(""));
    }
  }
}
