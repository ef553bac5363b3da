/*
 * Pairs a widget behavior kind with an optional icon; both are plain settable properties with no
 * checks.
 */
using System.Drawing;

namespace com.quavanex.alsavel.codegen.Dialog.Model.ComponentModel
{
	public class DLGBehavior
	{
		private DLGBehaviorType	_model;
		private Image			_icon;

		public DLGBehaviorType Model { get { return _model; } set { _model = value; } }
		public Image Icon { get { return _icon; } set { _icon = value; } }
	}
}
