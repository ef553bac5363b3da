/*
 * Wraps one code string that callers can read or replace through Code.
 */
namespace com.quavanex.alsavel.codegen.Dialog.Model.PropertiesEditor
{
  public class DLGCode
  {
    private string _code=null;

    public string Code
    {
      get { return _code; }
      set { _code = value; }
    }

    /// <summary>
    /// Constructor
    /// </summary>
    public DLGCode()
    {
      _code = "";
    }
    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="iCode"></param>
    public DLGCode(string iCode)
    {
      // Stores the given string as it is, including null.
      _code = iCode;
    }
  }
}
