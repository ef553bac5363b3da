/*
 * Extends the platform component descriptor with three things: an inheritable flag, a behavior
 * record, and the design node of a dialog widget. DLGDescriptiveModel fills these in while it
 * reads a widget definition file.
 */
using com.quavanex.alsavel.codegen.Infra.Interfaces.ComponentModel;
using com.quavanex.alsavel.codegen.Infra.Interfaces;
using System.Windows.Forms;

namespace com.quavanex.alsavel.codegen.Dialog.Model.ComponentModel
{
	public class DLGComponentDescriptor : VSDComponentDescriptor
	{
		private DLGBehavior		_behavior;
		private VSDModelObject	_design;
		private bool			_inheritable;

		public bool					Inheritable						{ get { return _inheritable; } set { _inheritable = value; } }
		public DLGBehavior			Behavior						{ get { return _behavior; } }
		public VSDModelObject		Design							{ get { return _design; } set { _design = value; } }

		public DLGComponentDescriptor(string iClassName, VSDIEngineServiceProvider iServiceProvider)
			: base(iClassName, iServiceProvider)
		{
			// The behavior object is created here and exposes no setter, so Behavior is never
			// null; callers fill in its Model and Icon directly.
			_behavior = new DLGBehavior();
		}
	}
}
