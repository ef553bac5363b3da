using System;

namespace com.quavanex.alsavel.codegen.Dialog.Model
{
  /// <summary>
  /// Representation of a callback acting on a specific widget destination
  /// </summary>
  public class DLGSitedCallback : IComparable
  {
    private DLGWidget _owner;
    private string _callbackName;

    /// <summary>
    /// DLGWidget reprentation of the site where the callback occurs
    /// </summary>
    public DLGWidget Owner
    {
      get { return _owner; }
    }
    /// <summary>
    /// The callback name
    /// </summary>
    public string CallbackName
    {
      get { return _callbackName; }
    }

    /// <summary>
    /// Constructor with a specific widget where the callback is active
    /// </summary>
    /// <param name="iOwner"></param>
    /// <param name="iCallbackName"></param>
    public DLGSitedCallback(DLGWidget iOwner, string iCallbackName)
    {
      _owner = iOwner;
      _callbackName = iCallbackName;
    }

    /// <summary>
    /// Two sited callbacks are equal when they share owner and callback name
    /// </summary>
    /// <param name="obj"></param>
    /// <returns></returns>
    public override bool Equals(object obj)
    {
      if (obj == null || obj.GetType() != typeof(DLGSitedCallback))
        return false;

      DLGSitedCallback c = (DLGSitedCallback)obj;
      // Owners are compared by reference. Two distinct widget instances with the same name
      // therefore give unequal callbacks.
      return (_owner == c._owner && _callbackName == c._callbackName);
    }
    public override int GetHashCode()
   {
    // Built from the same owner reference and name that Equals compares.
    return (_owner == null ? 0 : _owner.GetHashCode()) ^ (_callbackName == null ? 0 : _callbackName.GetHashCode());
   }
    /// <summary>
    /// Sorts by the owner's site name, then by callback name. Both owners and their sites must be
    /// non-null. An object of any other type compares as 0.
    /// </summary>
    public int CompareTo(object obj)
    {
      if (obj.GetType() != typeof(DLGSitedCallback))
        return 0;

      DLGSitedCallback c = (DLGSitedCallback)obj;
      int result = _owner.Site.Name.CompareTo(c._owner.Site.Name);
      if (result != 0)
        return result;
      else
        return _callbackName.CompareTo(c._callbackName);
    }
  }
}
