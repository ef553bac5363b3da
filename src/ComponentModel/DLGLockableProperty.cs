/*
 * A string property that becomes read-only while the selected widget manages its resources and has
 * them locked.
 */
using com.quavanex.alsavel.codegen.Infra.Interfaces.ComponentModel;

namespace com.quavanex.alsavel.codegen.Dialog.Model.ComponentModel
{
	public class DLGLockableProperty : VSDProperty
	{
		public DLGLockableProperty(string iPropertyName)
			: base(iPropertyName, typeof(string))
		{
		}

		public override bool IsReadOnly
		{
			get
			{
				// Without a descriptor, a controller or a selected DLGWidget, the property stays
				// editable; true needs HandleResources and ResourcesLocked both set.
				if (ComponentDescriptor == null || ComponentDescriptor.ComponentController == null)
				{
					return false;
				}
				DLGWidget	widget = ComponentDescriptor.ComponentController.SelectedComponent as DLGWidget;
				if (widget == null)
				{
					return false;
				}
				if (widget.ResourceController.HandleResources)
				{
					if (widget.ResourcesLocked)
					{
						return true;
					}
				}
				return false;
			}
		}
	}
}
