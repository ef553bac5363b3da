/*
 * Converts a dialog model's file information to and from a model object node. Saving writes the
 * visibility, a resource-handling flag and the module resources as string attributes. Loading
 * parses the visibility back, and when the flag is set it may start resource handling and reload
 * the resource model, depending on why the model is being loaded.
 */
using System;
using com.quavanex.alsavel.codegen.Infra.Interfaces;
using com.quavanex.alsavel.codegen.Infra.Interfaces.ComponentModel;

namespace com.quavanex.alsavel.codegen.Dialog.Model.Persistence
{
	class DLGFileInfoPersistence
	{
		internal static VSDModelObject SaveFileInfo(DLGDialogModel iDialogModel)
		{
			DLGDialogFileInfo dialogFileInfo = iDialogModel.DialogFileInfo;

			VSDModelObject fileInfoNode = new VSDModelObject(VSDModelObjectType.MOT_Class);
			fileInfoNode.SetAttribute("Visibility", dialogFileInfo.Visibility.ToString());

			// The flag is stored as the lowercase string "true" or "false", and loading recognizes
			// only the exact string "true".
			if (dialogFileInfo.HandleResources)
				fileInfoNode.SetAttribute("HandleResources", "true");
			else
				fileInfoNode.SetAttribute("HandleResources", "false");

			fileInfoNode.SetAttribute("ModuleResources", dialogFileInfo.ModuleResources.ToString());

			return fileInfoNode;
		}

		//---------------------------------------------------------------------------
		internal static void LoadFileInfo(VSDModelObject iNode, DLGDialogModel ioDialogModel)
		{
			string strVisibility = iNode.GetAttribute("Visibility");

			// Enum.Parse throws on a null or unknown name, and the empty catch then leaves the
			// model's current visibility unchanged.
			try
			{
				VSDFileVisibility visibility = (VSDFileVisibility)System.Enum.Parse(typeof(VSDFileVisibility), strVisibility);
				ioDialogModel.DialogFileInfo.Visibility = visibility;
			}
			catch { }

			string strHandleResources = iNode.GetAttribute("HandleResources");
			if (strHandleResources != null && strHandleResources == "true")
			{
				// Prevents inappropriate call of InitResourceHandling
				if (!ioDialogModel.LoadingOptions.IsReloading || ioDialogModel.LoadingOptions.ReloadCause == VSDReloadCause.RC_ContentModif)
				{
					string strModuleResources = iNode.GetAttribute("ModuleResources");
					// A missing attribute is passed on as an empty string rather than null.
					if (strModuleResources == null)
						strModuleResources = "";
					ioDialogModel.ResourceFilesController.InitResourceHandling(strModuleResources);
				}

				// This tests the flag already held by the model, not the attribute just read, and
				// this method never assigns that flag.
				if (ioDialogModel.DialogFileInfo.HandleResources)
				{
					ioDialogModel.ResourceFilesController.ReloadModel();
				}
			}
		}
	}
}
