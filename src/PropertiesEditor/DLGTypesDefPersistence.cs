/*
 * Converts enum and delegate type definitions between a DLGTypesDef and a VSDModelObject tree.
 * Writing creates a TypesDefinition container that holds an Enums list and a Delegates list, with
 * each entry stored as a container of attributes. Reading walks the same shape and appends what it
 * finds. An enum's items are stored in a nested Items list, and its include code is stored as an
 * Includes attribute.
 */
using System.Collections.Generic;

using com.quavanex.alsavel.codegen.Infra.Interfaces.ComponentModel;

namespace com.quavanex.alsavel.codegen.Dialog.Model.PropertiesEditor
{
    public class DLGTypesDefPersistence
    {
        /// <summary>
        /// Appends to the lists already held by ioTypesDef rather than replacing them, so reading
        /// into a filled object adds to its entries. A missing TypesDefinition, Enums or Delegates
        /// node is skipped.
        /// </summary>
        public static void ReadTypesDef(VSDModelObject iContentNode, DLGTypesDef ioTypesDef)
        {
            VSDModelObject vTypesNode = iContentNode.GetProperty("TypesDefinition");
            if (vTypesNode != null)
            {
                VSDModelObject vEnumsNode = vTypesNode.GetProperty("Enums");
                if (vEnumsNode != null)
                {
                    foreach (VSDModelObject vEnumNode in vEnumsNode.ListItems)
                    {
                        DLGEnumDef enumDef = ReadEnum(vEnumNode);
                        ioTypesDef.EnumsList.Add(enumDef);
                    }
                }

                VSDModelObject vDelegatesNode = vTypesNode.GetProperty("Delegates");
                if (vDelegatesNode != null)
                {
                    foreach (VSDModelObject vDelegateNode in vDelegatesNode.ListItems)
                    {
                        DLGDelegateDef delegateDef = ReadDelegate(vDelegateNode);
                        ioTypesDef.DelegatesList.Add(delegateDef);
                    }
                }
            }
        }

        /// <summary>
        /// Expects every enum node to carry an Items property, which GetEnumNode always writes; the
        /// items are added in the order the list yields them.
        /// </summary>
        public static DLGEnumDef ReadEnum(VSDModelObject iNode)
        {
            DLGEnumDef oEnumDef = new DLGEnumDef();
            oEnumDef.Name = iNode.GetAttribute("Name");

            VSDModelObject vItemsNode = iNode.GetProperty("Items");
            foreach (VSDModelObject vItemNode in vItemsNode.ListItems)
            {
                DLGEnumItem vNewValue = new DLGEnumItem();
                vNewValue.Name = vItemNode.GetAttribute("Name");
                vNewValue.FinalName = vItemNode.GetAttribute("FinalName");
                oEnumDef.Items.Add(vNewValue);
            }

            // The include code is overwritten only when the attribute exists; otherwise the value
            // the new DLGEnumDef starts with is kept.
            string vIncludesStr = iNode.GetAttribute("Includes");
            if (vIncludesStr != null)
            {
                oEnumDef.IncludesCode.Code = vIncludesStr;
            }

            return oEnumDef;
        }

        /// <summary>
        /// A delegate signature is kept as three plain strings: its name, its return type and its
        /// argument text.
        /// </summary>
        public static DLGDelegateDef ReadDelegate(VSDModelObject iNode)
        {
            DLGDelegateDef oDelegateDef = new DLGDelegateDef();
            oDelegateDef.Name = iNode.GetAttribute("Name");
            oDelegateDef.ReturnType = iNode.GetAttribute("ReturnType");
            oDelegateDef.Arguments = iNode.GetAttribute("Arguments");

            return oDelegateDef;
        }

        /// <summary>
        /// Sets a new TypesDefinition container on ioContentNode. The Enums and Delegates lists are
        /// written even when they are empty, and entries are added in list order so ReadTypesDef
        /// rebuilds them in the same order.
        /// </summary>
        public static void WriteTypesDef(DLGTypesDef iTypesData, VSDModelObject ioContentNode)
        {
            VSDModelObject vTypesDefNode = new VSDModelObject(VSDModelObjectType.Container);
            ioContentNode.SetProperty("TypesDefinition", vTypesDefNode);
            {
                VSDModelObject vEnumsListNode = new VSDModelObject(VSDModelObjectType.List);
                vTypesDefNode.SetProperty("Enums", vEnumsListNode);
                {
                    foreach (DLGEnumDef d in iTypesData.EnumsList)
                    {
                        VSDModelObject vEnumDefNode = GetEnumNode(d);
                        vEnumsListNode.ListItems.Add(vEnumDefNode);
                    }
                }

                VSDModelObject vDelegatesListNode = new VSDModelObject(VSDModelObjectType.List);
                vTypesDefNode.SetProperty("Delegates", vDelegatesListNode);
                {
                    foreach (DLGDelegateDef d in iTypesData.DelegatesList)
                    {
                        VSDModelObject vDelegateDefNode = GetDelegateNode(d);
                        vDelegatesListNode.ListItems.Add(vDelegateDefNode);
                    }
                }
            }
        }

        /// <summary>
        /// Builds one enum entry in the shape ReadEnum expects: Name and Includes attributes, plus
        /// an Items list of containers each holding a Name and a FinalName.
        /// </summary>
        private static VSDModelObject GetEnumNode(DLGEnumDef enumDesc)
        {
            VSDModelObject oNode = new VSDModelObject(VSDModelObjectType.Container);
            oNode.SetAttribute("Name", enumDesc.Name);
            {
                VSDModelObject vItemsListNode = new VSDModelObject(VSDModelObjectType.List);
                foreach (DLGEnumItem i in enumDesc.Items)
                {
                    VSDModelObject vValue = new VSDModelObject(VSDModelObjectType.Container);
                    vValue.SetAttribute("Name", i.Name);
                    vValue.SetAttribute("FinalName", i.FinalName);
                    vItemsListNode.ListItems.Add(vValue);
                }
                oNode.SetProperty("Items", vItemsListNode);
            }
            oNode.SetAttribute("Includes", enumDesc.IncludesCode.Code);
            return oNode;
        }

        /// <summary>
        /// Writes the same three attributes that ReadDelegate reads back.
        /// </summary>
        private static VSDModelObject GetDelegateNode(DLGDelegateDef delegateDesc)
        {
            VSDModelObject oNode = new VSDModelObject(VSDModelObjectType.Container);
            oNode.SetAttribute("Name", delegateDesc.Name);
            oNode.SetAttribute("ReturnType", delegateDesc.ReturnType);
            oNode.SetAttribute("Arguments", delegateDesc.Arguments);
            return oNode;
        }
    }
}
