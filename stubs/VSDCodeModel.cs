// Stand-in for the designer framework's code model (the maker's framework is not to be had): user
// code blocks and the generic model objects that code generation reads.
using System;
using System.Reflection;
using com.quavanex.alsavel.codegen.Infra.Interfaces.ComponentModel;

namespace com.quavanex.alsavel.codegen.Infra.Interfaces.CodeModel
{
  public class VSDUserCode
  {
    public VSDUserCode(string iText) { UserCode = iText; }

    public string UserCode { get; set; }
  }

  public interface VSDIModelObject
  {
    VSDModelObjectType ModelObjectType { get; }
    VSDIModelObject GetProperty(string propertyName);
    int GetListSize();
    VSDIModelObject GetListElement(int position);
    string GetScalarValue(string cast);
    object GetValue();
  }

  /// <summary>
  /// Exposes an object's public properties as model object properties; a string or a value type is
  /// a scalar.
  /// </summary>
  public class VSDGenericObject : VSDIModelObject
  {
    private object _object;

    private VSDGenericObject(object iObject) { _object = iObject; }

    public static VSDIModelObject BuildGenericModelObject(object iObject)
    {
      return iObject == null ? null : new VSDGenericObject(iObject);
    }

    public VSDModelObjectType ModelObjectType
    {
      get { return (_object is string || _object.GetType().IsValueType) ? VSDModelObjectType.Scalar : VSDModelObjectType.Object; }
    }

    public VSDIModelObject GetProperty(string propertyName)
    {
      PropertyInfo lProperty = _object.GetType().GetProperty(propertyName);
      return lProperty == null ? null : BuildGenericModelObject(lProperty.GetValue(_object, null));
    }

    public int GetListSize() { return 0; }
    public VSDIModelObject GetListElement(int position) { return null; }
    public string GetScalarValue(string cast) { return _object.ToString(); }
    public object GetValue() { return _object; }
  }
}
