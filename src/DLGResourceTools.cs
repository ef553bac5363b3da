/*
 * Renames or deletes the resource keys of a widget and all its descendants in two resource files:
 * the first is searched with the names in DLGResourcePersistence.NlsResources and the second with
 * those in DLGResourcePersistence.RscResources. Each key is formed as widget path + "." + property
 * name. A key that exists is either renamed to the same property under a new path or removed.
 * Containers recurse into their Children, adding each child's Name to the path. Deletion begins
 * from the path that DLGResourceController.GetWidgetPath returns for the widget.
 */
using com.quavanex.alsavel.codegen.Dialog.Interfaces;

namespace com.quavanex.alsavel.codegen.Dialog.Model
{
  public class DLGResourceTools
  {
    /// <summary>
    /// Moves every key of the widget from the old path to the new one. For example, with old path
    /// "A", new path "B" and a listed property P, the key "A.P" becomes "B.P".
    /// </summary>
    public static void UpdateDialogKeyNames(DLGResourceFile ioNlsFile, DLGResourceFile ioRscFile, DLGWidget iWidget, string iOldPath, string iNewPath)
    {
      foreach (string propertyName in DLGResourcePersistence.NlsResources)
      {
        string sourceKeyName = iOldPath + "." + propertyName;
        DLGResourceKey propertyItem = ioNlsFile.GetResourceItemWithKey(sourceKeyName);
        // Properties with no key in the file are skipped, so a widget without resources leaves
        // both files unchanged.
        if (propertyItem != null)
        {
          string targetKeyName = iNewPath + "." + propertyName;
          // SecureKey is called on the target key before the existing item is renamed to it.
          ioNlsFile.SecureKey(targetKeyName);
          ioNlsFile.RenameItemWithKey(propertyItem, targetKeyName);
        }
      }
      foreach (string propertyName in DLGResourcePersistence.RscResources)
      {
        string sourceKeyName = iOldPath + "." + propertyName;
        DLGResourceKey propertyItem = ioRscFile.GetResourceItemWithKey(sourceKeyName);
        if (propertyItem != null)
        {
          string targetKeyName = iNewPath + "." + propertyName;
          ioRscFile.SecureKey(targetKeyName);
          ioRscFile.RenameItemWithKey(propertyItem, targetKeyName);
        }
      }
      if (iWidget is DLGContainer)
      {
        DLGContainer container = (DLGContainer)iWidget;
        foreach (DLGWidget w in container.Children)
        {
          string newOldPath = iOldPath;
          // A child's path gets a dot only after a non-empty prefix. Child "C" becomes "A.C" under
          // "A", but just "C" under "".
          if (newOldPath != "") newOldPath += ".";
          newOldPath += w.Name;
          string newNewPath = iNewPath;
          if (newNewPath != "") newNewPath += ".";
          newNewPath += w.Name;
          // Both paths are extended with the same child name, so the whole subtree keeps its
          // relative key names under the new prefix.
          UpdateDialogKeyNames(ioNlsFile, ioRscFile, w, newOldPath, newNewPath);
        }
      }
    }

    public static void DeleteDialogKeyNames(DLGResourceFile ioNlsFile, DLGResourceFile ioRscFile, DLGWidget iWidget)
    {
      // The caller passes only the widget, and its current path is looked up here.
      string path = DLGResourceController.GetWidgetPath(iWidget);
      DeleteDialogKeyNames(ioNlsFile, ioRscFile, iWidget, path);
    }
    /// <summary>
    /// Follows the same key lookup and traversal as UpdateDialogKeyNames, but removes each key it
    /// finds instead of renaming it.
    /// </summary>
    private static void DeleteDialogKeyNames(DLGResourceFile ioNlsFile, DLGResourceFile ioRscFile, DLGWidget iWidget, string iPath)
    {
      foreach (string propertyName in DLGResourcePersistence.NlsResources)
      {
        string sourceKeyName = iPath + "." + propertyName;
        DLGResourceKey propertyItem = ioNlsFile.GetResourceItemWithKey(sourceKeyName);
        if (propertyItem != null)
        {
          ioNlsFile.RemoveItem(propertyItem);
        }
      }
      foreach (string propertyName in DLGResourcePersistence.RscResources)
      {
        string sourceKeyName = iPath + "." + propertyName;
        DLGResourceKey propertyItem = ioRscFile.GetResourceItemWithKey(sourceKeyName);
        if (propertyItem != null)
        {
          ioRscFile.RemoveItem(propertyItem);
        }
      }
      if (iWidget is DLGContainer)
      {
        DLGContainer container = (DLGContainer)iWidget;
        foreach (DLGWidget w in container.Children)
        {
          string newPath = iPath;
          if (newPath != "") newPath += ".";
          newPath += w.Name;
          DeleteDialogKeyNames(ioNlsFile, ioRscFile, w, newPath);
        }
      }
    }
  }
}
