/*
 * Holds the definition of a widget: its name, inheritance flags, version, behavior, optional
 * toolbox entry, property and callback definitions, and per-production code. The constructor
 * creates the lists, the behavior and the production code, and these members have only getters, so
 * they are never null. ToolboxItem stays null until one is assigned.
 */
using System.Collections.Generic;

namespace com.quavanex.alsavel.codegen.Dialog.Model.PropertiesEditor
{
    public class DLGWidgetDef
    {
        private bool _lightSimulationOnly;
        private string _name;
        private bool _inheritable;
        private string _inherits;
        private string _version;
        private List<DLGPropertyDef> _properties;
        private List<DLGCallbackDef> _callbacks;
        private DLGBehaviorDef _behavior;
        /// <summary>
        /// Null means the widget has no toolbox entry; DLGWidgetDefPersistence writes a Toolbox
        /// node only when this is set.
        /// </summary>
        private DLGToolboxItemDef _toolboxItem = null;
		private DLGProductionCodeDef _productionCode;

        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        public bool Inheritable
        {
            get { return _inheritable; }
            set { _inheritable = value; }
        }

        public string Inherits
        {
            get { return _inherits; }
            set { _inherits = value; }
        }

        public string Version
        {
            get { return _version; }
            set { _version = value; }
        }

        public bool LightSimulationOnly
        {
            get { return _lightSimulationOnly; }
            set { _lightSimulationOnly = value; }
        }
        
        public DLGBehaviorDef Behavior
        {
            get { return _behavior; }
        }

        public List<DLGPropertyDef> Properties
        {
            get { return _properties; }
        }

        public List<DLGCallbackDef> Callbacks
        {
            get { return _callbacks; }
        }

        public DLGToolboxItemDef ToolboxItem
        {
        	get { return _toolboxItem; }
            set { _toolboxItem = value; }
        }

		public DLGProductionCodeDef ProductionCode
		{
			get { return _productionCode; }
		}
		
        public DLGWidgetDef()
        {
            _properties = new List<DLGPropertyDef>();
            _callbacks = new List<DLGCallbackDef>();
            _behavior = new DLGBehaviorDef();
            _productionCode = new DLGProductionCodeDef();
            // The same default that ReadWidget uses when the Version attribute is absent.
            _version = "1.0";
            _lightSimulationOnly = false;
            _inherits = null;
        }

        /// <summary>
        /// Empties only the property and callback lists; the name, flags, behavior, toolbox item
        /// and production code are kept.
        /// </summary>
        internal void Clear()
        {
            _properties.Clear();
            _callbacks.Clear();
        }
    }
}
