using System;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using com.quavanex.alsavel.codegen.Infra.Interfaces;

namespace com.quavanex.alsavel.codegen.Dialog.Interfaces
{
  /// <summary>
  /// One line of a message (.CATNls) or resource (.CATRsc) catalog, kept as it was read.
  /// </summary>
  public class DLGResourceItem
  {
    private string _text;

    public DLGResourceItem(string iText)
    {
      _text = iText;
    }

    public virtual string Text
    {
      get { return _text; }
    }
  }

  /// <summary>
  /// An entry line, Key = "Value"; it is written anew once its key or value changes.
  /// </summary>
  public class DLGResourceKey : DLGResourceItem
  {
    private string _key;
    private string _value;

    public DLGResourceKey(string iKey)
      : base(null)
    {
      _key = iKey;
      _value = "";
    }

    internal DLGResourceKey(string iKey, string iValue, string iText)
      : base(iText)
    {
      _key = iKey;
      _value = iValue;
    }

    public string Key
    {
      get { return _key; }
      internal set { _key = value; Changed = true; }
    }

    public string Value
    {
      get { return _value; }
      set { _value = value; Changed = true; }
    }

    private bool Changed { get; set; }

    public override string Text
    {
      get
      {
        if (base.Text != null && !Changed) return base.Text;
        return _key + " = \"" + _value + "\";";
      }
    }
  }

  /// <summary>
  /// An entry of a widget: the key is the widget path, a dot and the resource name; a key with no
  /// dot belongs to the root widget, whose path is "".
  /// </summary>
  public class DLGResourceDialogValue : DLGResourceKey
  {
    public DLGResourceDialogValue(string iKey)
      : base(iKey)
    {
    }

    internal DLGResourceDialogValue(string iKey, string iValue, string iText)
      : base(iKey, iValue, iText)
    {
    }

    public string WidgetPath
    {
      get
      {
        int lDot = Key.LastIndexOf('.');
        return lDot < 0 ? "" : Key.Substring(0, lDot);
      }
    }

    public string Property
    {
      get { return Key.Substring(Key.LastIndexOf('.') + 1); }
    }
  }

  /// <summary>
  /// The lines of one catalog, in file order.
  /// </summary>
  public class DLGResourceFile
  {
    private List<DLGResourceItem> _items = new List<DLGResourceItem>();

    public List<DLGResourceItem> Items
    {
      get { return _items; }
    }

    public DLGResourceKey GetResourceItemWithKey(string iKey)
    {
      foreach (DLGResourceItem lItem in _items)
      {
        DLGResourceKey lKey = lItem as DLGResourceKey;
        if (lKey != null && lKey.Key == iKey) return lKey;
      }
      return null;
    }

    public void AddItem(DLGResourceItem iItem)
    {
      _items.Add(iItem);
    }

    public void RemoveItem(DLGResourceItem iItem)
    {
      _items.Remove(iItem);
    }

    public void RenameItemWithKey(DLGResourceKey iItem, string iNewKey)
    {
      iItem.Key = iNewKey;
    }

    /// <summary>
    /// Frees the key by removing the entry that holds it, so a rename can take it.
    /// </summary>
    public void SecureKey(string iKey)
    {
      DLGResourceKey lItem = GetResourceItemWithKey(iKey);
      if (lItem != null) RemoveItem(lItem);
    }
  }

  /// <summary>
  /// Reads and writes the catalogs of a dialog, and maps model properties to catalog resource
  /// names: Title is the message of the .CATNls, IconNormal the Icon of the .CATRsc.
  /// </summary>
  public class DLGResourcePersistence
  {
    private static readonly Regex _entry = new Regex("^\\s*([^\\s=\"]+)\\s*=\\s*\"(.*)\"\\s*;\\s*$");
    private static readonly Regex _other = new Regex("^\\s*(//.*)?$");

    public static readonly string[] NlsProperties = { "Title" };
    public static readonly string[] NlsResources = { "Title" };
    public static readonly string[] RscProperties = { "IconNormal" };
    public static readonly string[] RscResources = { "Icon" };

    public static DLGResourceFile LoadCATNlsFile(string iText)
    {
      return LoadResourceFile(iText);
    }

    public static DLGResourceFile LoadCATRscFile(string iText)
    {
      return LoadResourceFile(iText);
    }

    /// <summary>
    /// Every line ends with a newline.
    /// </summary>
    public static string SaveResourceFile(DLGResourceFile iFile)
    {
      StringBuilder lText = new StringBuilder();
      foreach (DLGResourceItem lItem in iFile.Items)
      {
        lText.Append(lItem.Text).Append('\n');
      }
      return lText.ToString();
    }

    public static string NlsResourceToProperty(string iResource)
    {
      return Map(iResource, NlsResources, NlsProperties);
    }

    public static string RscResourceToProperty(string iResource)
    {
      return Map(iResource, RscResources, RscProperties);
    }

    public static bool IsNlsProperties(string iPropertyName)
    {
      return Array.IndexOf(NlsProperties, iPropertyName) >= 0;
    }

    /// <summary>
    /// A resource name that is not in the table is taken as the property name.
    /// </summary>
    private static string Map(string iName, string[] iFrom, string[] iTo)
    {
      int lIndex = Array.IndexOf(iFrom, iName);
      return lIndex < 0 ? iName : iTo[lIndex];
    }

    /// <summary>
    /// Blank and comment lines are kept as they are; any other line that is not an entry makes
    /// the file unreadable.
    /// </summary>
    private static DLGResourceFile LoadResourceFile(string iText)
    {
      DLGResourceFile lFile = new DLGResourceFile();
      if (iText == null || iText == "") return lFile;

      string[] lLines = iText.Replace("\r\n", "\n").Split('\n');
      int lCount = iText.EndsWith("\n") ? lLines.Length - 1 : lLines.Length;
      for (int i = 0; i < lCount; i++)
      {
        Match lMatch = _entry.Match(lLines[i]);
        if (lMatch.Success)
        {
          lFile.AddItem(new DLGResourceDialogValue(lMatch.Groups[1].Value, lMatch.Groups[2].Value, lLines[i]));
        }
        else if (_other.IsMatch(lLines[i]))
        {
          lFile.AddItem(new DLGResourceItem(lLines[i]));
        }
        else
        {
          throw new VSDErrorException("Line " + (i + 1) + " of the resource file is not an entry: " + lLines[i]);
        }
      }
      return lFile;
    }
  }
}
