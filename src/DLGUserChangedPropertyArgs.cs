/*
 * Carries one user property edit — widget name, property name, old and new value — as values fixed
 * at construction and exposed read-only.
 */
namespace com.quavanex.alsavel.codegen.Dialog.Model
{
	public class DLGUserChangedPropertyArgs : com.quavanex.alsavel.codegen.Dialog.Interfaces.DLGCommandExecutionArgs
	{
		private string _widgetName;
		private string _propertyName;
		private object _oldValue;
		private object _newValue;

		public string	WidgetName			{ get { return _widgetName; } }
		public string	PropertyName		{ get { return _propertyName; } }
		public object	OldValue			{ get { return _oldValue; } }
		public object	NewValue			{ get { return _newValue; } }

		public DLGUserChangedPropertyArgs(string iWidgetName, string iPropertyName, object iOldValue, object iNewValue)
		{
			_widgetName			= iWidgetName;
			_propertyName		= iPropertyName;
			_oldValue			= iOldValue;
			_newValue			= iNewValue;
		}
	}
}
