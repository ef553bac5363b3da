/*
 * Holds a dialog's callback code entries in a list searched by name, next to a user codes handler.
 * CreateCallback adds an entry with the default one-newline body, and AddCallback puts in the
 * supplied body. Lookups and deletes act on the first entry whose name matches.
 */
using System.Collections.Generic;
using System.Windows.Forms;

using com.quavanex.alsavel.codegen.Infra.Interfaces;
using com.quavanex.alsavel.codegen.Infra.Interfaces.CodeModel;
using com.quavanex.alsavel.codegen.Infra.Interfaces.ComponentModel;

namespace com.quavanex.alsavel.codegen.Dialog.Model
{
	public class DLGCodeModel
	{
        private DLGUserCodesHandler _userCodes;
        private List<DLGCallbackCode> _callbackCodes;
		public List<DLGCallbackCode> Callbacks
		{
			get { return _callbackCodes; }
		}
        public DLGUserCodesHandler UserCodes
        {
            get { return _userCodes; }
        }
		public DLGCodeModel()
		{
			_userCodes = new DLGUserCodesHandler();
			_callbackCodes = new List<DLGCallbackCode>();
		}
		public void CreateCallback(string iName, VSDDelegate iDelegate)
		{
			DLGCallbackCode callback = new DLGCallbackCode(iName,iDelegate);
			_callbackCodes.Add(callback);
		}
		public void DeleteCallback(string iName)
		{
			foreach(DLGCallbackCode Callback in _callbackCodes)
			{
                if (Callback.Name == iName)
				{
					_callbackCodes.Remove(Callback);
					// Stopping after the removal is required, because continuing a foreach over a
					// list that just changed would throw.
					break;
				}
			}
		}
		public void AddCallback(string iName, string iCode,VSDDelegate iDelegate)
		{
			DLGCallbackCode callback = new DLGCallbackCode(iName,iDelegate);
			callback.UserCode.UserCode= iCode;
			_callbackCodes.Add(callback);
		}
        public DLGCallbackCode FindCallbackCode(string iName)
		{
			foreach(DLGCallbackCode Callback in _callbackCodes)
			{
                if (Callback.Name == iName)
				{
					return Callback ;
				}
			}
			return null;
		}

		internal void Clear()
		{
			// Only the callback entries are cleared; the user codes handler is kept.
			_callbackCodes.Clear();
		}
	}

}
