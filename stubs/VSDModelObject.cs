// Stand-in for the designer framework's model object tree and its text form (the maker's framework
// is not to be had): named children, list items and attribute texts, saved as XML.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;

namespace com.quavanex.alsavel.codegen.Infra.Interfaces.ComponentModel
{
  /// <summary>
  /// Folder, class and container nodes are plain objects; an array is a list.
  /// </summary>
  public enum VSDModelObjectType
  {
    Object, List, Attribute, Scalar,
    Container = Object, MOT_Class = Object, VSD_MODEL_OBJECT_FOLDER = Object, VSD_MODEL_OBJECT_ARRAY = List
  }

  /// <summary>
  /// The named children of a node: enumerable with foreach, and convertible to the dictionary
  /// enumerator that the callers walk with MoveNext.
  /// </summary>
  public class VSDModelObjectProperties : IEnumerable<KeyValuePair<string, VSDModelObject>>
  {
    private Dictionary<string, VSDModelObject> _children;

    internal VSDModelObjectProperties(Dictionary<string, VSDModelObject> iChildren)
    {
      _children = iChildren;
    }

    public Dictionary<string, VSDModelObject>.Enumerator GetEnumerator()
    {
      return _children.GetEnumerator();
    }

    IEnumerator<KeyValuePair<string, VSDModelObject>> IEnumerable<KeyValuePair<string, VSDModelObject>>.GetEnumerator()
    {
      return _children.GetEnumerator();
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
      return _children.GetEnumerator();
    }

    public static implicit operator Dictionary<string, VSDModelObject>.Enumerator(VSDModelObjectProperties iProperties)
    {
      return iProperties._children.GetEnumerator();
    }
  }

  public class VSDModelObject
  {
    private VSDModelObjectType _type;
    private string _value;
    private Dictionary<string, VSDModelObject> _children = new Dictionary<string, VSDModelObject>();
    private List<VSDModelObject> _listItems = new List<VSDModelObject>();

    public VSDModelObject(VSDModelObjectType iType)
    {
      _type = iType;
    }

    public VSDModelObjectType ModelObjectType { get { return _type; } }
    public List<VSDModelObject> ListItems { get { return _listItems; } }
    public VSDModelObjectProperties Properties { get { return new VSDModelObjectProperties(_children); } }

    public string GetValue() { return _value; }
    public void SetValue(string iValue) { _value = iValue; }

    public VSDModelObject GetProperty(string iName)
    {
      VSDModelObject lChild;
      return _children.TryGetValue(iName, out lChild) ? lChild : null;
    }

    public void SetProperty(string iName, VSDModelObject iChild)
    {
      _children[iName] = iChild;
    }

    public void SetAttribute(string iName, string iText)
    {
      VSDModelObject lAttribute = new VSDModelObject(VSDModelObjectType.Attribute);
      lAttribute.SetValue(iText);
      _children[iName] = lAttribute;
    }

    /// <summary>
    /// Null when there is no such child or it is not an attribute.
    /// </summary>
    public string GetAttribute(string iName)
    {
      VSDModelObject lChild = GetProperty(iName);
      if (lChild == null || lChild._type != VSDModelObjectType.Attribute) return null;
      return lChild._value;
    }
  }

  /// <summary>
  /// XML form of a node tree: &lt;Node Type=".." Name=".."&gt; with a Value attribute for texts
  /// (absent for null), named children first, then list items under &lt;Items&gt;.
  /// </summary>
  public static class VSDModelObjectPersistence
  {
    private static readonly string[] _typeNames = { "Object", "List", "Attribute", "Scalar" };

    public static string Serialize(VSDModelObject iNode)
    {
      XmlWriterSettings lSettings = new XmlWriterSettings();
      lSettings.Indent = true;
      lSettings.IndentChars = "\t";
      lSettings.OmitXmlDeclaration = true;
      lSettings.NewLineHandling = NewLineHandling.Entitize;
      StringBuilder lText = new StringBuilder();
      using (XmlWriter lWriter = XmlWriter.Create(lText, lSettings))
      {
        WriteNode(lWriter, iNode, null);
      }
      return lText.ToString();
    }

    public static VSDModelObject Deserialize(string iText)
    {
      XmlDocument lDocument = new XmlDocument();
      lDocument.PreserveWhitespace = true;
      lDocument.LoadXml(iText);
      return ReadNode(lDocument.DocumentElement);
    }

    private static void WriteNode(XmlWriter iWriter, VSDModelObject iNode, string iName)
    {
      iWriter.WriteStartElement("Node");
      iWriter.WriteAttributeString("Type", _typeNames[(int)iNode.ModelObjectType]);
      if (iName != null) iWriter.WriteAttributeString("Name", iName);
      if (iNode.GetValue() != null) iWriter.WriteAttributeString("Value", iNode.GetValue());
      foreach (KeyValuePair<string, VSDModelObject> lChild in iNode.Properties)
      {
        WriteNode(iWriter, lChild.Value, lChild.Key);
      }
      if (iNode.ListItems.Count > 0)
      {
        iWriter.WriteStartElement("Items");
        foreach (VSDModelObject lItem in iNode.ListItems) WriteNode(iWriter, lItem, null);
        iWriter.WriteEndElement();
      }
      iWriter.WriteEndElement();
    }

    private static VSDModelObject ReadNode(XmlElement iElement)
    {
      if (iElement.Name != "Node") throw new FormatException("Unexpected element " + iElement.Name);
      VSDModelObjectType lType = (VSDModelObjectType)Enum.Parse(typeof(VSDModelObjectType), iElement.GetAttribute("Type"));
      VSDModelObject lNode = new VSDModelObject(lType);
      if (iElement.HasAttribute("Value")) lNode.SetValue(iElement.GetAttribute("Value"));
      foreach (XmlNode lChild in iElement.ChildNodes)
      {
        XmlElement lElement = lChild as XmlElement;
        if (lElement == null) continue;
        if (lElement.Name == "Items")
        {
          foreach (XmlNode lItem in lElement.ChildNodes)
          {
            if (lItem is XmlElement) lNode.ListItems.Add(ReadNode((XmlElement)lItem));
          }
        }
        else
        {
          lNode.SetProperty(lElement.GetAttribute("Name"), ReadNode(lElement));
        }
      }
      return lNode;
    }
  }
}
