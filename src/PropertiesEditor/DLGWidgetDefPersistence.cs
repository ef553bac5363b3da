/*
 * Converts a DLGWidgetDef to and from a VSDModelObject tree. WriteWidget puts everything under an
 * ExportData container inside the node it is given. Flags and names are stored as attributes, and
 * Behavior, Toolbox, MetaModel and Production are stored as child containers. ReadWidget reads
 * that same shape directly from the node it receives, so reading back a written widget means
 * passing it the ExportData child. Properties and callbacks are keyed by name, and the key becomes
 * the Name again on reading.
 */
using System.Collections.Generic;

using com.quavanex.alsavel.codegen.Infra.Interfaces.ComponentModel;

namespace com.quavanex.alsavel.codegen.Dialog.Model.PropertiesEditor
{
    public class DLGWidgetDefPersistence
    {
        /// <summary>
        /// Fills ioWidgetData in place. Name, Inheritable, Version and LightSimulationOnly are
        /// always assigned, Inherits only when the attribute is present, and the property and
        /// callback lists are appended to rather than cleared.
        /// </summary>
        public static void ReadWidget(VSDModelObject iNode, DLGWidgetDef ioWidgetData)
        {
            ioWidgetData.Name = iNode.GetAttribute("Name");

            string vInheritStr = iNode.GetAttribute("Inheritable");
            // Only the exact lowercase text true turns the flag on; any other value, or no
            // attribute at all, gives false.
            if (vInheritStr != null && vInheritStr == "true") ioWidgetData.Inheritable = true;
            else ioWidgetData.Inheritable = false;

            string vInheritsStr = iNode.GetAttribute("Inherits");
            if (vInheritsStr != null) ioWidgetData.Inherits = vInheritsStr;

            string vVersionStr = iNode.GetAttribute("Version");
            // An absent Version falls back to 1.0, matching the DLGWidgetDef default.
            if (vVersionStr == null) ioWidgetData.Version = "1.0";
            else ioWidgetData.Version = vVersionStr;

            string vLightSimulationOnly = iNode.GetAttribute("LightSimulationOnly");
            // LightSimulationOnly follows the same rule as Inheritable.
            if (vLightSimulationOnly != null && vLightSimulationOnly == "true")
                ioWidgetData.LightSimulationOnly = true;
            else ioWidgetData.LightSimulationOnly = false;

            VSDModelObject vBehaviorNode = iNode.GetProperty("Behavior");
            // Without a Behavior node, the existing Model and IconName are left unchanged.
            if (vBehaviorNode != null)
            {
                ioWidgetData.Behavior.Model = vBehaviorNode.GetAttribute("Model");

                ioWidgetData.Behavior.IconName = vBehaviorNode.GetAttribute("IconName");
            }

            VSDModelObject vToolboxNode = iNode.GetProperty("Toolbox");
            // A Toolbox node replaces any existing toolbox item with a new one; without that node,
            // the current item is kept, even when it is null.
            if (vToolboxNode != null)
            {
                ioWidgetData.ToolboxItem = new DLGToolboxItemDef();
                ioWidgetData.ToolboxItem.DisplayName = vToolboxNode.GetAttribute("DisplayName");
                ioWidgetData.ToolboxItem.IconName = vToolboxNode.GetAttribute("IconName");
                ioWidgetData.ToolboxItem.Category = vToolboxNode.GetAttribute("Category");
                ioWidgetData.ToolboxItem.Description = vToolboxNode.GetAttribute("Description");
            }

            VSDModelObject vMetaModelNode = iNode.GetProperty("MetaModel");
            if (vMetaModelNode != null)
            {
                VSDModelObject vPropertiesNode = vMetaModelNode.GetProperty("Properties");
                if (vPropertiesNode != null)
                {
                    // Each child of Properties is one property definition keyed by its name; Type,
                    // Default, Category and Description are copied as stored.
                    foreach (KeyValuePair<string, VSDModelObject> c in vPropertiesNode.Properties)
                    {
                        string vPropName = c.Key;
                        VSDModelObject vPropInfoNode = c.Value;

                        DLGPropertyDef vPropDesc = new DLGPropertyDef();
                        vPropDesc.Name = vPropName;
                        vPropDesc.Type = vPropInfoNode.GetAttribute("Type");
                        vPropDesc.DefaultValue = vPropInfoNode.GetAttribute("Default");
                        vPropDesc.Category = vPropInfoNode.GetAttribute("Category");

                        vPropDesc.Description = vPropInfoNode.GetAttribute("Description");
                        string vMergeable = vPropInfoNode.GetAttribute("Mergeable");
                        // Mergeable and Visible default to true: only the exact text false turns
                        // them off, which is the reverse of the Inheritable rule.
                        if (vMergeable != null && vMergeable == "false" ) vPropDesc.Mergeable = false;
                        else vPropDesc.Mergeable = true;
                        
						string vVisible = vPropInfoNode.GetAttribute("Visible");
                        if (vVisible != null && vVisible == "false" ) vPropDesc.Visible = false;
                        else vPropDesc.Visible = true;

                        ioWidgetData.Properties.Add(vPropDesc);
                    }
                }

                VSDModelObject vCallbacksNode = vMetaModelNode.GetProperty("Callbacks");
                if (vCallbacksNode != null)
                {
                    // Callbacks are read the same way, except that the Type attribute holds the
                    // delegate name.
                    foreach (KeyValuePair<string, VSDModelObject> c in vCallbacksNode.Properties)
                    {
                        string vCbName = c.Key;
                        VSDModelObject vCbInfoNode = c.Value;

                        DLGCallbackDef vCbDesc = new DLGCallbackDef();
                        vCbDesc.Name = vCbName;
                        vCbDesc.Description = vCbInfoNode.GetAttribute("Description");
                        vCbDesc.Delegate = vCbInfoNode.GetAttribute("Type");
                        vCbDesc.Category = vCbInfoNode.GetAttribute("Category");
						
						string vMergeable = vCbInfoNode.GetAttribute("Mergeable");
                        if (vMergeable != null && vMergeable == "false" ) vCbDesc.Mergeable = false;
                        else vCbDesc.Mergeable = true;

						string vVisible = vCbInfoNode.GetAttribute("Visible");
                        if (vVisible != null && vVisible == "false" ) vCbDesc.Visible = false;
                        else vCbDesc.Visible = true;

                        ioWidgetData.Callbacks.Add(vCbDesc);
                    }
                }
            }
            
            VSDModelObject vProductionNode = iNode.GetProperty("Production");
            // Returning here ends the read, so this part must stay last. Each child of Production
            // maps a production name to the text of its Code attribute.
            if (vProductionNode == null) return;
            foreach( KeyValuePair<string, VSDModelObject> vKeyVal in vProductionNode.Properties )
            {
            	VSDModelObject vCodeNode = vKeyVal.Value;
            	string vProdName = vKeyVal.Key;
                string vCode = vCodeNode.GetAttribute("Code");
            	ioWidgetData.ProductionCode.SetProductionCode(vProdName,
            	                                              vCode);
            }

        }

        /// <summary>
        /// Adds an ExportData container to ioContentNode and fills it. The boolean flags are always
        /// written as true or false, and Version is written as is.
        /// </summary>
        public static void WriteWidget(DLGWidgetDef iWidgetData, VSDModelObject ioContentNode)
        {
            VSDModelObject vExportDataNode = new VSDModelObject(VSDModelObjectType.Container);
            ioContentNode.SetProperty("ExportData", vExportDataNode);
            vExportDataNode.SetAttribute("Name", iWidgetData.Name);

            if (iWidgetData.Inheritable)
            {
                vExportDataNode.SetAttribute("Inheritable", "true");
            }
            else
            {
                vExportDataNode.SetAttribute("Inheritable", "false");
            }
            vExportDataNode.SetAttribute("Version", iWidgetData.Version);

            if (iWidgetData.LightSimulationOnly)
            {
                vExportDataNode.SetAttribute("LightSimulationOnly", "true");
            }
            else
            {
                vExportDataNode.SetAttribute("LightSimulationOnly", "false");
            }

            if (iWidgetData.Behavior != null)
            {
                VSDModelObject vBehaviorNode = new VSDModelObject(VSDModelObjectType.Container);
                // Null or empty Behavior values are left out, but the Behavior node itself is
                // still written whenever Behavior is set.
                if (iWidgetData.Behavior.Model != null && iWidgetData.Behavior.Model != "")
                {
                    vBehaviorNode.SetAttribute("Model", iWidgetData.Behavior.Model);
                }
                if (iWidgetData.Behavior.IconName != null && iWidgetData.Behavior.IconName != "")
                {
                    vBehaviorNode.SetAttribute("IconName", iWidgetData.Behavior.IconName);
                }
                vExportDataNode.SetProperty("Behavior", vBehaviorNode);
            }

            // A Toolbox node is written only when a toolbox item exists, and null or empty fields
            // inside it are skipped.
            if (iWidgetData.ToolboxItem != null)
            {
                VSDModelObject vToolboxNode = new VSDModelObject(VSDModelObjectType.Container);
                if (iWidgetData.ToolboxItem.DisplayName != null && iWidgetData.ToolboxItem.DisplayName != "")
                {
                    vToolboxNode.SetAttribute("DisplayName", iWidgetData.ToolboxItem.DisplayName);
                }
                if (iWidgetData.ToolboxItem.IconName != null && iWidgetData.ToolboxItem.IconName != "")
                {
                    vToolboxNode.SetAttribute("IconName", iWidgetData.ToolboxItem.IconName);
                }
                if (iWidgetData.ToolboxItem.Category != null && iWidgetData.ToolboxItem.Category != "")
                {
                    vToolboxNode.SetAttribute("Category", iWidgetData.ToolboxItem.Category);
                }
                if (iWidgetData.ToolboxItem.Description != null && iWidgetData.ToolboxItem.Description != "")
                {
                    vToolboxNode.SetAttribute("Description", iWidgetData.ToolboxItem.Description);
                }
                vExportDataNode.SetProperty("Toolbox", vToolboxNode);
            }
            
            // The MetaModel node is always written, and it contains Properties and Callbacks
            // containers even when they have no entries.
            VSDModelObject vMetaModelNode = new VSDModelObject(VSDModelObjectType.Container);
            vExportDataNode.SetProperty("MetaModel", vMetaModelNode);
            {
                GetPropertiesNode(iWidgetData, vMetaModelNode);
            }

            VSDModelObject vProductionNode = new VSDModelObject(VSDModelObjectType.Container);
            // The Production node is always written and stays empty when no production names are
            // returned. Each name becomes a child container that holds the Code of its DLGCode.
            string[] vProductionCodes = iWidgetData.ProductionCode.SupportedProductionCodes;
            if (vProductionCodes != null)
            {
            	foreach (string vProductionName in vProductionCodes )
            	{
            		DLGCode vProductionCode = iWidgetData.ProductionCode.GetProductionCode( vProductionName );

            		VSDModelObject vCodeInfoNode = new VSDModelObject(VSDModelObjectType.Container);
            		vCodeInfoNode.SetAttribute("Code", vProductionCode.Code);
            		vProductionNode.SetProperty(vProductionName, vCodeInfoNode);
            	}
            }
            vExportDataNode.SetProperty("Production", vProductionNode);
        }

        /// <summary>
        /// Writes each property under its name with Type, Default, Mergeable, Visible, Category and
        /// Description. Each callback is written the same way, with its delegate stored as Type.
        /// ReadWidget turns these keys back into names.
        /// </summary>
        private static void GetPropertiesNode(DLGWidgetDef widgetDesc,
                                              VSDModelObject ioMetaModelNode)
        {
            VSDModelObject vPropertiesNode = new VSDModelObject(VSDModelObjectType.Container);
            ioMetaModelNode.SetProperty("Properties", vPropertiesNode);
            foreach (DLGPropertyDef p in widgetDesc.Properties)
            {
                VSDModelObject vPropDefNode = new VSDModelObject(VSDModelObjectType.Container);
                vPropDefNode.SetAttribute("Type", p.Type);
                vPropDefNode.SetAttribute("Default", p.DefaultValue);
                // Both booleans are always written explicitly, so reading them back never relies
                // on the default-true rule.
                if (p.Mergeable) vPropDefNode.SetAttribute("Mergeable", "true");
                else vPropDefNode.SetAttribute("Mergeable", "false");
                if (p.Visible) vPropDefNode.SetAttribute("Visible", "true");
                else vPropDefNode.SetAttribute("Visible", "false");
    			vPropDefNode.SetAttribute("Category", p.Category);
    			vPropDefNode.SetAttribute("Description", p.Description);
                vPropertiesNode.SetProperty(p.Name, vPropDefNode);
                
            }

            VSDModelObject vCallbacksNode = new VSDModelObject(VSDModelObjectType.Container);
            ioMetaModelNode.SetProperty("Callbacks", vCallbacksNode);
            foreach (DLGCallbackDef p in widgetDesc.Callbacks)
            {
            	VSDModelObject vCallbackDefNode = new VSDModelObject(VSDModelObjectType.Container);
                // The delegate name goes into the Type attribute, which ReadWidget maps back to
                // Delegate.
                vCallbackDefNode.SetAttribute("Type", p.Delegate);
                if (p.Mergeable) vCallbackDefNode.SetAttribute("Mergeable", "true");
                else vCallbackDefNode.SetAttribute("Mergeable", "false");
                if (p.Visible) vCallbackDefNode.SetAttribute("Visible", "true");
                else vCallbackDefNode.SetAttribute("Visible", "false");
                vCallbackDefNode.SetAttribute("Category", p.Category);
                vCallbackDefNode.SetAttribute("Description", p.Description);
                vCallbacksNode.SetProperty(p.Name, vCallbackDefNode);
            }
        }
    }
}
