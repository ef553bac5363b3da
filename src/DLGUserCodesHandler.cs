/*
 * Keeps a fixed set of named user-code blocks, each starting as a VSDUserCode built from "\n". It
 * exposes them through the model-object interface as a scalar whose properties are these blocks.
 * GetProperty wraps a block with VSDGenericObject, and unknown names give null.
 */
using System.Collections.Generic;
using com.quavanex.alsavel.codegen.Infra.Interfaces.CodeModel;
using com.quavanex.alsavel.codegen.Infra.Interfaces.ComponentModel;

namespace com.quavanex.alsavel.codegen.Dialog.Model
{
  public class DLGUserCodesHandler : VSDIModelObject
  {
    Dictionary<string, VSDUserCode> _userCodes;

    /// <summary>
    /// The enumerator walks the live dictionary. Calling RegisterUserCode while enumerating
    /// invalidates it.
    /// </summary>
    public Dictionary<string, VSDUserCode>.Enumerator UserCodesEnumerator
    {
      get { return _userCodes.GetEnumerator(); }
    }

    public DLGUserCodesHandler()
    {
      // Create supported user codes
      _userCodes = new Dictionary<string, VSDUserCode>();
      RegisterUserCode("ClassIncludes");
      RegisterUserCode("ClassMembers");
      RegisterUserCode("ImplementIncludes");
      RegisterUserCode("DialogConstructor");
      RegisterUserCode("DialogDefaultConstructor");
      RegisterUserCode("DialogDestructor");
      RegisterUserCode("PreBuildCode");
      RegisterUserCode("BuildAdditionalCode");
      RegisterUserCode("UserActivateCode");
      RegisterUserCode("UserDesactivateCode");
      RegisterUserCode("UserCancelCode");
      RegisterUserCode("UserImplementCode");
    }

    public void RegisterUserCode(string iName)
    {
      // Registering a name that already exists replaces its block with a new one, so any content
      // it held is dropped.
      _userCodes[iName] = new VSDUserCode("\n");
    }

    public VSDUserCode GetUserCode(string iName)
    {
      VSDUserCode code;
      // An unknown name returns null rather than throwing.
      if (_userCodes.TryGetValue(iName, out code)) return code;
      return null;
    }

    #region VSDModelObject
    public VSDModelObjectType ModelObjectType
    {
      get { return VSDModelObjectType.Scalar; }
    }

    public VSDIModelObject GetProperty(string propertyName)
    {
      VSDUserCode code;
      if (_userCodes.TryGetValue(propertyName, out code))
        return VSDGenericObject.BuildGenericModelObject(code);
      return null;
    }
    /// <summary>
    /// The handler reports itself as a scalar, so it has no list elements.
    /// </summary>
    public int GetListSize()
    {
      return 0;
    }
    public VSDIModelObject GetListElement(int position)
    {
      return null;
    }
    public string GetScalarValue(string cast)
    {
      return null;
    }
    public object GetValue()
    {
      return this;
    }
    #endregion
  }
}
