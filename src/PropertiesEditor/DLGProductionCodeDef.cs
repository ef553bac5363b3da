/*
 * Keeps named production code blocks. It starts with four names, each holding an empty DLGCode.
 */
using System;
using System.Collections.Generic;

namespace com.quavanex.alsavel.codegen.Dialog.Model.PropertiesEditor
{
  public class DLGProductionCodeDef
  {
    private Dictionary<string, DLGCode> _productionCodes;

    public string[] SupportedProductionCodes
    {
      get
      {
        // Returns null rather than an empty array when the dictionary is empty.
        if (_productionCodes.Count == 0)
          return null;
        // The array follows the dictionary's key order.
        string[] productionCodes = new string[_productionCodes.Count];
        _productionCodes.Keys.CopyTo(productionCodes, 0);
        return productionCodes;
      }
    }
    public DLGCode GetProductionCode(string iCodeName)
    {
      DLGCode code;
      if (_productionCodes.TryGetValue(iCodeName, out code))
        return code;
      return null;
    }
    internal void SetProductionCode(string iCodeName, string iCodeContent)
    {
      DLGCode code;
      if(_productionCodes.TryGetValue(iCodeName, out code))
      {
        // An existing block is updated in place, so a DLGCode already returned by
        // GetProductionCode sees the new content. Unknown names get a new entry.
        code.Code = iCodeContent;
      }
      else
      {
        _productionCodes[iCodeName] = new DLGCode(iCodeContent);
      }
    }

    public DLGProductionCodeDef()
    {
      _productionCodes = new Dictionary<string,DLGCode>();
      _productionCodes["Instantiation"] = new DLGCode();
      _productionCodes["Build"] = new DLGCode();
      _productionCodes["Declarations"] = new DLGCode();
      _productionCodes["Includes"] = new DLGCode();
    }
  }
}
