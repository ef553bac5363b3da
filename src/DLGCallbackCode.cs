/*
 * Holds one callback method: its name, the delegate that supplies its return type and arguments,
 * and a user code body that starts as a single newline.
 */
using System;
using System.Windows.Forms;

using com.quavanex.alsavel.codegen.Infra.Interfaces;
using com.quavanex.alsavel.codegen.Infra.Interfaces.ComponentModel;
using com.quavanex.alsavel.codegen.Infra.Interfaces.CodeModel;

namespace com.quavanex.alsavel.codegen.Dialog.Model
{
	public class DLGCallbackCode
	{
        private string _name;
		private VSDUserCode _code;
		private VSDDelegate _delegate;
        /// <summary>
        /// Name can be set so that a rename updates the entry in place without rebuilding it.
        /// </summary>
        public string Name { get { return _name; } set { _name = value; } }
		public VSDDelegate Delegate
		{
			get { return _delegate; }
		}
		public string ReturnType
		{
			get { return _delegate.ReturnType; }
		}
		public string Arguments
		{
			get { return _delegate.Arguments; }
		}
		public VSDUserCode UserCode 
		{
			get { return _code; }
		}

        public DLGCallbackCode(string iCallbackName,VSDDelegate iDelegate)
		{
            _name = iCallbackName;
			_code = new VSDUserCode("\n");
			_delegate = iDelegate;
		}
	}
}
