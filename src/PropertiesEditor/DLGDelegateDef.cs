/*
 * Describes a delegate signature as a name, a return type and an argument text.
 */
using System;

namespace com.quavanex.alsavel.codegen.Dialog.Model.PropertiesEditor
{
  /// <summary>
  /// Delegate class
  /// </summary>
  public class DLGDelegateDef
  {
    private string _name;
    private string _returnType;
    private string _arguments;

    public string Name
    {
      get { return _name; }
      set { _name = value; }
    }
    public string ReturnType
    {
      get { return _returnType; }
      set { _returnType = value; }
    }
    public string Arguments
    {
      get { return _arguments; }
      set { _arguments = value; }
    }

    public DLGDelegateDef()
    {
      // Return type defaults to "void" and arguments to empty text. Name stays null until it is
      // set.
      _returnType = "void";
      _arguments = "";
    }
  }
}
