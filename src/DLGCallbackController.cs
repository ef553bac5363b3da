/*
 * Tracks which callback method names a dialog uses and which widget event properties refer to each
 * name, and keeps that registry in step with the code model's callback entries. Names from loaded
 * code are registered through CreateCallbackCode. InitializeCallbacks then walks the widget tree
 * and records each property that refers to a name. Editing an event property goes through
 * UpdateCallbackName, which releases the old name, asks the user whether to delete code that is no
 * longer used, and adds the new name. Rename and delete rewrite every referencing property.
 * DLGCallbackConverter turns the registered names into the property grid's drop-down.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using System.ComponentModel;

using com.quavanex.alsavel.codegen.Infra.Interfaces;
using com.quavanex.alsavel.codegen.Infra.Interfaces.ComponentModel;
using com.quavanex.alsavel.codegen.Infra.Interfaces.CodeModel;

namespace com.quavanex.alsavel.codegen.Dialog.Model
{
	public class DLGCallbackController : VSDICallbackController
	{
		private VSDIEngineServiceProvider _serviceProvider;
		private DLGCodeModel _codeModel;
        private DLGDialogModel _dialogModel;
		/// <summary>
		/// Maps each registered name to the widget and event pairs that refer to it. A name can be
		/// present with an empty list when no event uses it yet.
		/// </summary>
		private Dictionary<string, List<DLGSitedCallback>> _usedNames;

        public string[] CallbackNamesUsed
        {
            get
            {
				// Returns null rather than an empty array when no names are registered;
				// GetStandardValues checks for that.
				if (_usedNames.Keys.Count == 0)
					return null;
				string[] names = new string[_usedNames.Keys.Count];
				int count =0;
				foreach(string name in _usedNames.Keys)
				{
					names[count] = name;
					count ++;
				}
				return names;
            }
        }

        public DLGCallbackController(VSDIEngineServiceProvider iServiceProvider, DLGDialogModel iDialogModel)
		{
			_serviceProvider = iServiceProvider;
            _dialogModel = iDialogModel;
			_codeModel = iDialogModel.CodeModel;
			_usedNames = new Dictionary<string, List<DLGSitedCallback>>();
		}
		// --------------------------------------------
		public void CreateCallbackCode(string iName, string iCode,VSDDelegate iDelegate)
		{
            // The name is registered before the code entry is added, so an invalid name throws
            // before either happens. A null or empty name is skipped by CreateName, but the code
            // entry is still added.
            CreateName(iName);
			_codeModel.AddCallback(iName,iCode,iDelegate);
		}
		// --------------------------------------
		public bool IsNameUsed(string iName)
		{
			return _usedNames.ContainsKey(iName);
		}
		// --------------------------------------
        private void CreateName(string iName)
		{
			if ((iName == null) || (iName == "")) return;

            if (!IsValidName(iName))
			{
                throw new NotSupportedException("The callback name " + iName + " is not a valid method name");
			}

			// A name that already exists keeps its list, so registering it twice doesn't drop its
			// recorded sites.
			if (!IsNameUsed(iName))
			{
				_usedNames[iName] = new List<DLGSitedCallback>();
			}
		}
		// --------------------------------------
		public DLGSitedCallback[] GetCallbacksList(string iCallbackName)
		{
			// Returns null both for an unknown name and for a name that no event uses. Otherwise
			// it returns a copy, so callers can't change the registry through the array.
			if (!IsNameUsed(iCallbackName)) return null;
			List<DLGSitedCallback> list = _usedNames[iCallbackName];
			if (list.Count == 0) return null;
			DLGSitedCallback[] array = new DLGSitedCallback[list.Count] ;
			list.CopyTo(array );
			return array ;
		}
		// --------------------------------------
        private void RemoveName(string iName)
		{
            _usedNames.Remove(iName);
		}

		// --------------------------------------
		public void Clear()
		{
			// Only the name registry is emptied; the code model's callback entries are left as
			// they are.
			_usedNames.Clear();
		}

        public string GenerateCallbackName(string iWidgetName,string iCallbackName)
        {
            // Example: widget button1 and callback Click give button1_Click. If that is taken,
            // button1_Click1, button1_Click2 and so on are tried until a free name turns up. The
            // result is not registered here.
            string toTest = iWidgetName + '_' + iCallbackName;
            if (!IsNameUsed(toTest)) return toTest;
            for (int count = 1; true; count++)
            {
                string toTestWithNumber = toTest + count;
                if (!IsNameUsed(toTestWithNumber)) return toTestWithNumber;
            }

        }
        // ----------------------------
        private bool IsValidName(string iName)
        {
            // Accepts only ASCII letters, digits and underscores, with no digit first. _a1 and Ok2
            // pass; 2ok, my-name and names with accented letters fail.
            if (iName == null || iName.Length <= 0) return false;
            char firstChar = iName[0];
            if (firstChar != '_' && (firstChar < 'a' || firstChar > 'z') && (firstChar < 'A' || firstChar > 'Z')) return false;
            for (int count = 1; count < iName.Length; count++)
            {
                char currentChar = iName[count];
                if (currentChar != '_' && (currentChar < 'a' || currentChar > 'z') && (currentChar < 'A' || currentChar > 'Z') && (currentChar < '0' || currentChar > '9')) return false;
            }
            return true;
        }

		// --------------------------------------
		private void AddRefName(string iName, DLGWidget iWidget, string iCallbackName)
		{
			// Null or empty names record nothing. An unknown name is registered first so that the
			// site can be added.
			if ((iName == null) || (iName == "")) return;
			if (!IsNameUsed(iName))
			{
				CreateName(iName);
			}
            List<DLGSitedCallback> callbacksSite = _usedNames[iName];
            callbacksSite.Add(new DLGSitedCallback(iWidget, iCallbackName));
		}
		// --------------------------------------
		private bool ReleaseName(string iName, DLGWidget iWidget, string iCallbackName)
		{
			// Returns true when no referencing sites remain after this removal, which tells
			// UpdateCallbackName to offer deleting the code. The name itself stays registered.
			if (!IsNameUsed(iName)) return false;
            List<DLGSitedCallback> callbacksSite = _usedNames[iName];
			try
			{
                // Any exception from the removal is ignored, and the remaining count is still
                // checked.
                callbacksSite.Remove(new DLGSitedCallback(iWidget, iCallbackName));
			}
			catch{}
            if (callbacksSite.Count == 0)
			{
				return true;
			}
			return false;
		}

        /// <summary>
        /// Recurses through containers, so one call on the root covers every widget. Names must
        /// already be registered, because an event value that names an unregistered callback is
        /// cleared instead of registered.
        /// </summary>
        public void InitializeCallbacks(DLGWidget iRootWidget)
        {
            PropertyDescriptorCollection eventProperties = iRootWidget.GetEventProperties();
            foreach (PropertyDescriptor pd in eventProperties)
            {
                // Event properties that aren't callback properties are skipped.
                VSDCallbackProperty vsdPropDesc = pd as VSDCallbackProperty;
                if (vsdPropDesc == null)
                {
                    continue;
                }
                string toCheck = (string)vsdPropDesc.GetValue(iRootWidget);
                if ((toCheck != null) && (toCheck != ""))
                {
                    if (IsNameUsed(toCheck))
                        AddRefName(toCheck, iRootWidget, vsdPropDesc.Name);
                    else
                    {
                        // Should not happen
                        vsdPropDesc.ChangeValue(iRootWidget, "");
                    }
                }
            }

            if (iRootWidget.IsContainer)
            {
                DLGContainer cont = (DLGContainer)iRootWidget;
                foreach (DLGWidget child in cont.Children)
                {
                    InitializeCallbacks(child);
                }
            }
        }

        public void TryCallbackName(string iName)
        {
            if (!IsValidName(iName))
            {
                // Unlike the private checks, this one takes its failure message from the resource
                // table.
                string message = VSDGlobalResourceHandler.GetMessage("IDDDesignerMsg", "InvalidCallbackName", iName);
                throw new NotSupportedException(message);            
            }
        }
        //
        public void UpdateCallbackName(DLGWidget iComponent, string iCallbackName, string iNewName)
        {
			// The event property must already hold a string, possibly empty; null throws before
			// anything changes. An empty new name detaches the event.
			string oldName =iComponent.GetValue(iCallbackName) as string;
			if (oldName == null) throw new InvalidOperationException();
			string callbackWidgetModelName = iComponent.Site.Name;
			bool newNameCreated = false;

            if (iNewName == oldName) return;

            // add new name
            if (iNewName != "")
			{
                // Validation runs first, so an invalid name throws before the old name is
                // released. Whether the new name needs a fresh code entry is recorded now, before
                // the registry changes.
                TryCallbackName(iNewName);
				if (!IsNameUsed(iNewName))
				{
					newNameCreated = true;
				}
            }

            if (oldName != "")
            {
                // When the old name has no users left, the user is asked, with No as the default,
                // whether to drop the name and its code. Answering No keeps both, registered but
                // unused.
                if (ReleaseName(oldName, iComponent, iCallbackName))
                {
                    if (VSDMessaging.ShowNLSYesNoMessage("IDDDesignerMsg", "CallbackNotUsed", DialogResult.No, oldName) == DialogResult.Yes)
                    {
                        RemoveName(oldName);
						_codeModel.DeleteCallback(oldName);
                    }
                }
            }
			// The property changes after the old reference is released and before the new
			// reference is added.
			iComponent.ChangeValue(iCallbackName, iNewName);
		
			if (newNameCreated)
            {
                // A new name gets a registry entry and also an empty code entry built from the
                // event's delegate.
                CreateName(iNewName);
                VSDCallbackProperty VSDCallback = iComponent.FindProperty(iCallbackName) as VSDCallbackProperty;
                _codeModel.CreateCallback(iNewName, VSDCallback.Delegate);
            }

            if (iNewName != "")
            {
                AddRefName(iNewName, iComponent, iCallbackName);
            }

        }
		// --------------
        public void RenameCallbackFunction(string iOldName, string iNewName)
        {
            if (iOldName == iNewName) return;

            if (iNewName == "") throw new NotSupportedException("The name of a callback function can't be empty");
            // All checks run before any change, so a used or invalid new name throws and leaves
            // everything as it was.
            if (IsNameUsed(iNewName))
            {
                throw new NotSupportedException("The callback name " + iNewName + " is already used");
            }

            if (!IsValidName(iNewName))
            {
                throw new NotSupportedException("The callback name " + iNewName + " is not a valid method name");
            }
            // iOldName must be registered, or this indexer throws. Each referencing property is
            // rewritten, and the site list moves to the new key unchanged.
            List<DLGSitedCallback> callbacksSite = _usedNames[iOldName];
            if (callbacksSite != null)
            {
                foreach (DLGSitedCallback SitedCallback in callbacksSite)
                {
                    SitedCallback.Owner.ChangeValue(SitedCallback.CallbackName, iNewName);
                }
            }
            _usedNames.Remove(iOldName);
            _usedNames[iNewName] = callbacksSite;

			// update name of callback function
			DLGCallbackCode CallbackCode = _codeModel.FindCallbackCode(iOldName);
			// The code entry is renamed in place when one exists; otherwise only the registry
			// changes.
			if (CallbackCode != null) CallbackCode.Name = iNewName;
       }
      

		// --------------
        public void DeleteCallbackFunction(string iName)
        {
            // iName must be registered, or this indexer throws. Every referencing property is
            // cleared before the name and its code are removed.
            List<DLGSitedCallback> callbacksSite = _usedNames[iName];
            if (callbacksSite != null)
            {
                foreach (DLGSitedCallback SitedCallback in callbacksSite)
                {
                    SitedCallback.Owner.ChangeValue(SitedCallback.CallbackName, "");
                }
            }
            _usedNames.Remove(iName);
			_codeModel.DeleteCallback(iName);
        }

		// --------------
		public string GetCallbackCode(string iMethodName)
		{
			DLGCallbackCode callback = _codeModel.FindCallbackCode(iMethodName);
			// Returns an empty string when the name has no code entry or no body.
			if (callback == null) return "";
			if (callback.UserCode == null) return "";
			return callback.UserCode.UserCode;
		}
		// -----------------
		public void GoToCallbackDefinition(string iMethodName)
		{
			// Does nothing when there is no service provider or no code entry for the name.
			if (_serviceProvider == null) return;
            DLGCallbackCode callback = _codeModel.FindCallbackCode(iMethodName);
            if (callback == null) return;
            VSDIEngineEditorController controller = (VSDIEngineEditorController)_serviceProvider.GetVSDService(typeof(VSDIEngineEditorController));
            controller.ShowCodeView(callback.UserCode, "Implementation");
		}
		// ---------------
		public ICollection GetCompatibleMethods()
		{
			// Returns the dictionary's live key view, so later registrations and removals show up
			// in it.
			return _usedNames.Keys;
		}

		// -------------------------
		// call this method when the component is delete or object ids are removed
		public void ReleaseWidgetCallbacks(DLGWidget iWidget)
		{
			PropertyDescriptorCollection eventProperties = iWidget.GetEventProperties();
			foreach (PropertyDescriptor pd in eventProperties)
			{
				// Each set event goes through UpdateCallbackName with an empty name. A callback
				// left with no users may therefore prompt the user about deleting its code.
				string toCheck = (string)pd.GetValue(iWidget);
				// An event with no value (null or "") has nothing to release.
				if (!string.IsNullOrEmpty(toCheck))
				{
					UpdateCallbackName(iWidget, pd.Name ,"");
				}
			}
		}
	}

    /// <summary>
    /// Lets a callback property be edited as plain text while offering the registered names as a
    /// drop-down. Values pass through both conversions unchanged.
    /// </summary>
    public class DLGCallbackConverter : TypeConverter
	{
		public DLGCallbackConverter()
		{
		}
		// ------------------
		public override bool CanConvertFrom(ITypeDescriptorContext context,	Type sourceType)
		{
			if (sourceType == typeof(string)) return true;
			return false;
		}
		// ------------------
		public override bool CanConvertTo(ITypeDescriptorContext context,	Type destinationType)
		{
			if (destinationType == typeof(string)) return true;
			return false;
		}
		// ------------------
		public override object ConvertFrom(ITypeDescriptorContext context,	System.Globalization.CultureInfo culture,	object value)
		{
			return value;
		}
		// ------------------
		public override object ConvertTo(ITypeDescriptorContext context,System.Globalization.CultureInfo culture,	object value,	Type destinationType)
		{
			return value;
		}

		// -------------------------------------------------------
		public override TypeConverter.StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
		{
			// The edited instance must be a widget, and its controller supplies the names. A null
			// list from CallbackNamesUsed gives an empty drop-down.
			DLGWidget widget = (DLGWidget)context.Instance;
			DLGCallbackController controller = widget.CallbackController;
			List<string> callbackNames = new List<string>();
			// fill with all valid functions
			string[] callbacks = controller.CallbackNamesUsed;
			if (callbacks != null)
			{
				foreach (string SingleCallback in callbacks)
				{
					callbackNames.Add(SingleCallback);
				}
			}
			return new TypeConverter.StandardValuesCollection(callbackNames);
		}
		// --------------------
		public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
		{
			// Returning false lets the user type a name that isn't in the list.
			return false;
		}
		//----------------------
		public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
		{
			return true;
		}

	}



}
