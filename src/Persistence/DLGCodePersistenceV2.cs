/*
 * Converts a dialog's code model to and from a tree of VSDModelObject nodes. Save builds a folder
 * with two children. "UserCodes" is a folder keyed by user code name, each entry holding a
 * "UserCode" attribute. "Callbacks" is an array whose items carry Name, Type and a nested UserCode
 * folder. Load reads the same shape, updates existing user codes and recreates callbacks through
 * the dialog model's callback controller, skipping any section that is absent.
 */
using System;
using System.Collections.Generic;
using com.quavanex.alsavel.codegen.Dialog.Model.ComponentModel;
using com.quavanex.alsavel.codegen.Infra.Interfaces.CodeModel;
using com.quavanex.alsavel.codegen.Infra.Interfaces.ComponentModel;

namespace com.quavanex.alsavel.codegen.Dialog.Model.Persistence
{
	internal class DLGCodePersistenceV2
	{
		public void Load (DLGDialogModel iDialogModel, VSDModelObject iNode)
		{
			DLGCodeModel codeModel = iDialogModel.CodeModel;
			DLGCallbackController callbackController = iDialogModel.CallbackController;

			DLGDescriptiveModel descriptiveModel = iDialogModel.DesignModel.DescriptiveModel;

			VSDModelObject userCodesNode = iNode.GetProperty ("UserCodes");
			// A node without "UserCodes" leaves every user code in the code model as it was.
			if (userCodesNode != null)
			{
				Dictionary<string, VSDModelObject>.Enumerator properties = userCodesNode.Properties;
				while (properties.MoveNext ())
				{
					string propertyKey = properties.Current.Key;
					VSDModelObject childItem = properties.Current.Value;

					if (childItem != null)
					{
						string userCodeValue = childItem.GetAttribute ("UserCode");

						// Only keys the code model already knows are updated, so saved entries
						// with no matching user code are ignored and Load never adds user codes.
						VSDUserCode userCode = codeModel.UserCodes.GetUserCode (propertyKey);
						if (userCode != null)
						{
							userCode.UserCode = userCodeValue;
						}
					}
				}
			}

			VSDModelObject callbacksNode = iNode.GetProperty ("Callbacks");
			if (callbacksNode != null)
			{
				foreach (VSDModelObject callbackModelObject in callbacksNode.ListItems)
				{
					// A callback with no UserCode child, or a child lacking the attribute, ends up
					// with an empty string rather than null.
					string userCode = "";
					VSDModelObject userCodeForCallback = callbackModelObject.GetProperty ("UserCode");
					if (userCodeForCallback != null)
					{
						userCode = userCodeForCallback.GetAttribute ("UserCode");
						if (userCode == null)
						{
							userCode = "";
						}
					}

					string callbackName = callbackModelObject.GetAttribute ("Name");

					string delegateName = callbackModelObject.GetAttribute ("Type");
					VSDDelegate callbackDelegate = descriptiveModel.ComponentsData.GetDelegate (delegateName);
					// A Type that the components data does not resolve falls back to the
					// "CATCommandMethod" delegate.
					if (callbackDelegate == null)
					{
						callbackDelegate = descriptiveModel.ComponentsData.GetDelegate("CATCommandMethod");
					}

					// Callbacks are created one by one in the order of the saved array.
					callbackController.CreateCallbackCode (callbackName, userCode, callbackDelegate);
				}
			}
		}

		public VSDModelObject Save (DLGCodeModel iCodeModel)
		{
			VSDModelObject codeModelNode = new VSDModelObject (VSDModelObjectType.VSD_MODEL_OBJECT_FOLDER);
			VSDModelObject userCodesNode = new VSDModelObject (VSDModelObjectType.VSD_MODEL_OBJECT_FOLDER);

			// Each dictionary key becomes the property name of its node, which Load later passes
			// to GetUserCode.
			Dictionary<string, VSDUserCode>.Enumerator userCodes = iCodeModel.UserCodes.UserCodesEnumerator;
			while (userCodes.MoveNext ())
			{
				VSDModelObject userCodeNode = new VSDModelObject (VSDModelObjectType.VSD_MODEL_OBJECT_FOLDER);
				userCodeNode.SetAttribute ("UserCode", userCodes.Current.Value.UserCode);

				userCodesNode.SetProperty (userCodes.Current.Key, userCodeNode);
			}

			codeModelNode.SetProperty ("UserCodes", userCodesNode);

			// An array node keeps callbacks in list order, which Load replays in the same order.
			VSDModelObject callbacksNode = new VSDModelObject (VSDModelObjectType.VSD_MODEL_OBJECT_ARRAY);

			List<DLGCallbackCode> callbacks = iCodeModel.Callbacks;
			foreach (DLGCallbackCode callback in callbacks)
			{
				VSDModelObject callbackNode = new VSDModelObject (VSDModelObjectType.VSD_MODEL_OBJECT_FOLDER);

				callbackNode.SetAttribute ("Name", callback.Name);
				// The delegate name stored here is the key Load uses to look the delegate up
				// again.
				callbackNode.SetAttribute ("Type", callback.Delegate.Name);

				VSDModelObject callbackUserCodeNode = new VSDModelObject (VSDModelObjectType.VSD_MODEL_OBJECT_FOLDER);
				callbackUserCodeNode.SetAttribute ("UserCode", callback.UserCode.UserCode);
				callbackNode.SetProperty ("UserCode", callbackUserCodeNode);

				callbacksNode.ListItems.Add (callbackNode);
			}
			codeModelNode.SetProperty ("Callbacks", callbacksNode);

			return (codeModelNode);
		}
	}
}
