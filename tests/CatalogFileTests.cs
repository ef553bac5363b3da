/*
 * Checks the message and resource catalog files: a catalog text that loads and is saved again
 * without change, the split of each key into widget path and property, renaming an item, refusing
 * a line out of the format, and mapping between model properties and catalog resources.
 */
using System.Linq;
using com.quavanex.alsavel.codegen.Dialog.Interfaces;
using com.quavanex.alsavel.codegen.Infra.Interfaces;
using Xunit;

namespace com.quavanex.alsavel.codegen.Dialog.Tests
{
  /// <summary>The .CATNls / .CATRsc files that job 9 reads and writes.</summary>
  public class CatalogFileTests
  {
    [Fact]
    public void ACatalogLoadsAndSavesBackUnchanged()
    {
      // The text mixes a comment line, a blank line, uneven spacing before the semicolon and
      // quotes inside a value, and all of them must survive the round trip unchanged.
      string lText = "// Messages of Dlg\n\nTitle   =   \"My \"dialog\"\" ;\nFrame1.Ok.Title = \"OK\";\n";

      DLGResourceFile lFile = DLGResourcePersistence.LoadCATNlsFile(lText);

      Assert.Equal(lText, DLGResourcePersistence.SaveResourceFile(lFile));
      DLGResourceDialogValue[] lValues = lFile.Items.OfType<DLGResourceDialogValue>().ToArray();
      // A key without a dot has an empty widget path, while a key such as Frame1.Ok.Title splits
      // at its last dot into the path Frame1.Ok and the property Title.
      Assert.Equal(new[] { "", "Title", "My \"dialog\"" }, new[] { lValues[0].WidgetPath, lValues[0].Property, lValues[0].Value });
      Assert.Equal(new[] { "Frame1.Ok", "Title" }, new[] { lValues[1].WidgetPath, lValues[1].Property });
      // Null text gives a file with no items.
      Assert.Empty(DLGResourcePersistence.LoadCATRscFile(null).Items);

      lValues[1].Value = "Yes";
      lFile.SecureKey("Frame1.Yes.Title");
      lFile.RenameItemWithKey(lValues[0], "Frame1.Yes.Title");
      // The renamed item is written again as Key = "Value"; with no space before the semicolon,
      // while the comment and blank lines stay as they were.
      Assert.Equal("// Messages of Dlg\n\nFrame1.Yes.Title = \"My \"dialog\"\";\nFrame1.Ok.Title = \"Yes\";\n", DLGResourcePersistence.SaveResourceFile(lFile));
    }

    [Fact]
    public void ATextOutOfTheFormatIsRefused()
    {
      VSDErrorException lError = Assert.Throws<VSDErrorException>(() => DLGResourcePersistence.LoadCATRscFile("Icon = \"I_Ok\";\nIcon: I_Ok\n"));
      // The second line, Icon: I_Ok, has no = and no quotes, and the error names its line.
      Assert.Contains("Line 2", lError.Message);
    }

    [Fact]
    public void ModelPropertiesMapToCatalogResources()
    {
      Assert.Equal("Title", DLGResourcePersistence.NlsResourceToProperty("Title"));
      // The resource Icon maps to the property IconNormal; only Title is an Nls property.
      Assert.Equal("IconNormal", DLGResourcePersistence.RscResourceToProperty("Icon"));
      Assert.True(DLGResourcePersistence.IsNlsProperties("Title"));
      Assert.False(DLGResourcePersistence.IsNlsProperties("IconNormal"));
    }
  }
}
