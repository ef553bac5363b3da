using System;
using System.Collections.Generic;
using com.quavanex.alsavel.codegen.Infra.Interfaces;
using com.quavanex.alsavel.codegen.Dialog.Interfaces;

namespace com.quavanex.alsavel.codegen.Dialog.Model
{
  /// <summary>
  /// Tracks the instance names used in a dialog and generates unique ones. Every recorded name must
  /// be a valid identifier made of ASCII letters, digits and underscores.
  /// </summary>
  public class DLGWidgetNaming
  {
    private Dictionary<string, bool>  _usedNames;

    public DLGWidgetNaming()
    {
      _usedNames = new Dictionary<string, bool>();
    }

    /// <summary>
    /// Returns true if the given name is already used.
    /// </summary>
    /// <param name="iName"></param>
    /// <returns></returns>
    public bool IsNameUsed(string iName)
    {
      return _usedNames.ContainsKey(iName);
    }
    /// <summary>
    /// Renaming to the same name succeeds. If AddName throws, the old name is kept.
    /// </summary>
    public void ChangeName(string iOldName, string iNewName)
    {
      if (iOldName == iNewName) return;
      AddName(iNewName);
      RemoveName(iOldName);
    }
    /// <summary>
    /// Throws on a duplicate or an invalid name. A null name throws from the dictionary lookup.
    /// </summary>
    public void AddName(string iName)
    {
      if (IsNameUsed(iName))
      {
        throw new NotSupportedException("The instance name " + iName + " is already used");
      }
      if (!IsValidInstanceName(iName))
      {
        throw new NotSupportedException("The instance name " + iName + " is not a valid C++ variable name");
      }
      _usedNames[iName] = true;
    }
    /// <summary>
    /// If the name is not used and is valid, this methods keeps this name.
    /// If the name is used (or not valid), a new one is generated.
    /// </summary>
    /// <param name="iName"></param>
    /// <param name="iWidgetType"></param>
    public string InitiateName(string iName, string iWidgetType)
    {
      string newName = iName;
      if (IsNameUsed(iName))
      {
        newName = GenerateName(iWidgetType);
      }
      else if (!IsValidInstanceName(iName))
      {
        newName = GenerateName(iWidgetType);
      }
      return newName;
    }
    public void RemoveName(string iName)
    {
      // Null and unknown names are ignored.
      if (iName == null) return;
      if(_usedNames.ContainsKey(iName))
        _usedNames.Remove(iName);
    }
    /// <summary>
    /// Clear all names known.
    /// </summary>
    public void Clear()
    {
      _usedNames.Clear();
    }
    /// <summary>
    /// Generate a new unique widget instance name from its type
    /// </summary>
    /// <param name="iType"></param>
    /// <returns></returns>
    public string GenerateName(string iType)
    {
      // Strips the first matching prefix, unless the type is only that prefix. For example,
      // "CATDlgPushButton" gives "PushButton" and "CATDlg" stays "CATDlg".
      string appendString;
      if ((iType.StartsWith("CATDlg")) && (iType.Length > "CATDlg".Length))
        appendString = iType.Substring("CATDlg".Length);
      else if ((iType.StartsWith("CATKwd")) && (iType.Length > "CATKwd".Length))
        appendString = iType.Substring("CATKwd".Length);
      else if ((iType.StartsWith("CAT")) && (iType.Length > "CAT".Length))
        appendString = iType.Substring("CAT".Length);
      else
        appendString = iType;
        
      // Picks the smallest free number in 1..n, where n counts all names of every type. With
      // "PushButton1", "PushButton3" and "Label1", n is 3 and 1 and 3 are taken, so the result is
      // "PushButton2". If all of 1..n are taken, n+1 is used.
      int nameCount = _usedNames.Count;
      if (nameCount == 0)
      {
        return appendString + "1";
      }

      bool[] tab = new bool[nameCount];
      for (int i = 0; i < nameCount; i++)
        tab[i] = false;
      foreach (KeyValuePair<string, bool> n in _usedNames)
      {
        string name = n.Key;
        if (name.StartsWith(appendString))
        {
          int suffixLength = name.Length - appendString.Length;
          if (suffixLength > 0)
          {
            string number = name.Substring(appendString.Length, suffixLength);
            int no;
            if (Int32.TryParse(number, out no))
            {
              // Numbers above n can be ignored, because some number in 1..n+1 is always free.
              if ((no <= nameCount) && (no > 0))
              {
                tab[no - 1] = true;
              }
            }
          }
        }
      }
      int index = nameCount;
      for (int i = 0; i < nameCount; i++)
      {
        if (!tab[i])
        {
          index = i;
          break;
        }
      }
      index++;
      return appendString + index;
    }

    /// <summary>
    /// Return widget instance name validity, ie compliant with C++ variable names
    /// </summary>
    public static bool IsValidInstanceName(string iName)
    {
      if ((iName == null) || (iName.Length <= 0)) return false;

      char c = iName[0];
      if (c >= '0' && c <= '9') return false;
      for (int i = 0; i < iName.Length; i++)
      { 
        c = iName[i];
        if (c != '_' && (c < 'a' || c > 'z') && (c < 'A' || c > 'Z') && (c < '0' || c > '9'))
          return false;
      }
      return true;
    }
  }
}
