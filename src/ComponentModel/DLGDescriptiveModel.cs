/*
 * Builds the dialog designer's catalog of widget descriptors from definition files found under
 * each root directory in the workspace concatenation list. The constructor makes two passes over
 * the same folders. The first pass registers enums and delegates from .dlgenum and .dlgdel files
 * into the shared VSDComponentController. The second turns .dlgcmp files into
 * DLGComponentDescriptor entries. The order matters, because widget callbacks look up delegates
 * that must already be registered. Display texts come from a per-widget .CATNls catalog when one
 * exists and otherwise from the definition itself. Files that fail are collected and shown in
 * DLGDefLoadingErrorWnd once both passes finish.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using com.quavanex.alsavel.codegen.Infra.Interfaces;
using com.quavanex.alsavel.codegen.Infra.Interfaces.ComponentModel;
using com.quavanex.alsavel.codegen.Infra.Tools;
using com.quavanex.alsavel.codegen.Dialog.Model.PropertiesEditor;
using System.Drawing;
using com.quavanex.alsavel.codegen.Dialog.Interfaces;

namespace com.quavanex.alsavel.codegen.Dialog.Model.ComponentModel
{
	public class DLGDescriptiveModel
	{
		/// <summary>
		/// Shared by every loaded widget: it receives enums, delegates and toolbox items, and each
		/// descriptor gets a reference to it.
		/// </summary>
		private VSDComponentController		_componentController;
		/// <summary>
		/// Keyed by the widget name declared in the definition; a later widget with the same name
		/// replaces the earlier entry.
		/// </summary>
		private Dictionary<string, DLGComponentDescriptor>	
											_componentModels;
		/// <summary>
		/// Root directories searched in order; when null, the constructor returns early and the
		/// model stays empty.
		/// </summary>
		private string[]					_concatenation;
		private VSDICustoSwitcherService	_custoSwitcherService;
		private VSDIEngineServiceProvider	_serviceProvider;
		private DLGDialogConfiguration		_dialogConfiguration;

		public string[]						Concatenation				{ get { return _concatenation; } }
		public VSDComponentController		ComponentsData				{ get { return _componentController; } }
		public DLGComponentDescriptor []	SupportedComponents 
		{ 
			get 
			{ 
				// Gives null rather than an empty array when nothing loaded; otherwise a fresh
				// copy, so changing the array leaves the dictionary untouched.
				int			nb			= _componentModels.Values.Count;
				if (nb == 0)
				{
					return null;
				}

				DLGComponentDescriptor[]	components	= new DLGComponentDescriptor[nb];
				_componentModels.Values.CopyTo(components, 0);

				return components;
			} 
		}

		public DLGDescriptiveModel(VSDIEngineServiceProvider iServiceProvider)
		{
			_serviceProvider			   = iServiceProvider;

			// Workspace info supplies the concatenation roots.
			VSDIEngineV5WorkspaceInfo ei = iServiceProvider.GetVSDService(typeof(VSDIEngineV5WorkspaceInfo)) as VSDIEngineV5WorkspaceInfo;
			_custoSwitcherService		   = iServiceProvider.GetVSDService(typeof(VSDICustoSwitcherService)) as VSDICustoSwitcherService;
			_concatenation				   = ei.Concatenation;
			_componentController		   = new VSDComponentController();
			_componentModels			   = new Dictionary<string, DLGComponentDescriptor>();

			if (_concatenation == null)
			{
				// We are not in a Infrastructure, DLG is not registered, ...
				return;
			}
			// Shared by both passes and all roots and keyed by lower-cased file name, so the first
			// root holding a name wins: "Button.dlgcmp" in the first root hides "button.dlgcmp" in
			// the second.
			Dictionary<string, bool>	loadedResources	= new Dictionary<string, bool>();
			// Kept in step with failureReasons: both lists get one entry per failed file, at the
			// same index.
			List<string>				failedFiles		= new List<string>();
			List<string>				failureReasons	= new List<string>();

			// Enumerate all the directories that are listed in the concatenation file
			// Read enumerations and data types first
			string suffix = @"\resources\VisualDesigners\DialogDesigner\";

			_dialogConfiguration = iServiceProvider.GetVSDService(typeof(DLGDialogConfiguration)) as DLGDialogConfiguration;
			// A default configuration is used when no DLGDialogConfiguration service is
			// registered.
			if (_dialogConfiguration == null)
			{
				_dialogConfiguration = new DLGDialogConfiguration();
			}

			// The scanned folder is each root plus the designer path plus the configured
			// DefinitionsPath.
			suffix += _dialogConfiguration.DefinitionsPath;
			foreach (var dirPath in _concatenation)
			{
				string				fullPath	= dirPath + suffix;
				DirectoryInfo		dir			= new DirectoryInfo(fullPath);
				if (!dir.Exists)
				{
					continue;
				}

				foreach (FileInfo file in dir.GetFiles())
				{
					// Extensions are compared lower-cased, so ".DLGENUM" is accepted too.
					if (file.Extension.ToLower() != ".dlgenum" && file.Extension.ToLower() != ".dlgdel")
					{
						// Don't even try to read other file
						continue;
					}

					string		fileName		= file.Name.ToLower();
					if (loadedResources.ContainsKey(fileName))
					{
						// File already loaded
						continue;
					}
					// The name is marked before reading, so a file that fails is not retried from
					// a later root.
					loadedResources[fileName] = true;

					StreamReader	reader	= null;

					// Any exception from reading, parsing or registering is recorded and the scan
					// continues. Enums or delegates registered from the file before the throw stay
					// in the controller.
					try
					{
						reader			    = new StreamReader(file.FullName);
						
						string				text	= reader.ReadToEnd();
						VSDModelObject		desc	= VSDModelObjectPersistence.Deserialize(text);
						VSDModelObject		content	= desc.GetProperty("Content");
						ReadTypeDefinitionFile(content);
					}
					catch (Exception e)
					{
						failedFiles.Add(file.Name);
						failureReasons.Add(e.Message);
					}
					// Reached on both success and failure; if the StreamReader constructor threw,
					// reader is still null.
					if (reader != null)
					{
						reader.Close();
					}
				}
			}
			
			VSDDelegate []	delegates	= _componentController.SupportedDelegates;
			// With no delegates at all, loading stops with an error listing every root followed by
			// ";". For example, roots A and B give "A;B;". This throw skips the failed-files
			// dialog.
			if (delegates == null)
			{
				string	directories		= "";
				for (int i = 0; i < _concatenation.Length; ++i)
				{
					directories		   += _concatenation[i];
					directories		   += ";";
				}
				string message = VSDGlobalResourceHandler.GetMessage("IDDDesignerMsg", "NoDefinitionsFound", directories);
				throw new VSDErrorException(message);
			}

			// Enumerate all the directories that are listed in the concatenation file
			// Read widget definitions now
			foreach (var dirPath in _concatenation)
			{
				string				fullPath	= dirPath + suffix;
				DirectoryInfo		dir			= new DirectoryInfo(fullPath);
				if (!dir.Exists)
				{
					continue;
				}

				foreach (FileInfo file in dir.GetFiles())
				{
					// Only widget definitions are read in this pass; the extensions differ from
					// the first pass, so the shared name set never blocks a widget file.
					if (file.Extension.ToLower() != ".dlgcmp")
					{
						// Don't even try to read other file
						continue;
					}
					
					string		fileName		= file.Name.ToLower();
					if (loadedResources.ContainsKey(fileName))
					{
						// File already loaded
						continue;
					}
					loadedResources[fileName] = true;

					StreamReader	reader	= null;

					try
					{
						reader			    = new StreamReader(file.FullName);
						
						string				text	= reader.ReadToEnd();
						VSDModelObject		desc	= VSDModelObjectPersistence.Deserialize(text);
						VSDModelObject		content	= desc.GetProperty("Content");
						ReadWidgetDefinitionFile(content);
					}
					catch (Exception e)
					{
						failedFiles.Add(file.Name);
						failureReasons.Add(e.Message);
					}
					if (reader != null)
					{
						reader.Close();
					}
				}
			}

			// Shown modally only after both passes. Both enumerators advance together because the
			// two lists always have equal length.
			if (failedFiles.Count > 0)
			{
				DLGDefLoadingErrorWnd	dialog		= new DLGDefLoadingErrorWnd();

				IEnumerator<String>		en1			= failedFiles.GetEnumerator();
				IEnumerator<String>		en2			= failureReasons.GetEnumerator();
				while (en1.MoveNext() && en2.MoveNext())
				{
					dialog.AddFailedItem(en1.Current, en2.Current);
				}
				dialog.ShowDialog();
			}
		}

		/// <summary>
		/// Walks Content → TypesDefinition → Enums and Delegates, skipping any node that is absent;
		/// within one file, enums are registered before delegates.
		/// </summary>
		private void ReadTypeDefinitionFile(VSDModelObject iContentNode)
		{
			VSDModelObject	typesDefinition		= iContentNode.GetProperty("TypesDefinition");
			if (typesDefinition == null)
			{
				return;
			}
			VSDModelObject	enums				= typesDefinition.GetProperty("Enums");
			if (enums != null)
			{
				foreach (VSDModelObject enumNode in enums.ListItems)
				{
					DLGEnumDef		enumDef		= DLGTypesDefPersistence.ReadEnum(enumNode);
					ReadEnum(enumDef);
				}
			}

			VSDModelObject	delegates			= typesDefinition.GetProperty("Delegates");
			if (delegates != null)
			{
				foreach (VSDModelObject delegateNode in delegates.ListItems)
				{
					DLGDelegateDef	delegateDef = DLGTypesDefPersistence.ReadDelegate(delegateNode);
					ReadDelegate(delegateDef);
				}
			}
		}
		
		/// <summary>
		/// Files without an ExportData node are silently ignored; DesignModel is optional and may
		/// be null.
		/// </summary>
		private void ReadWidgetDefinitionFile(VSDModelObject iContentNode)
		{
			VSDModelObject		dlgNode			= iContentNode.GetProperty("ExportData");
			if (dlgNode != null)
			{
				// Not all files contain this node
				DLGWidgetDef		widgetDesc	= new DLGWidgetDef();
				DLGWidgetDefPersistence.ReadWidget(dlgNode, widgetDesc);
				VSDModelObject		designNode	= iContentNode.GetProperty("DesignModel");
				ReadWidget(widgetDesc, designNode);
			}
		}

		/// <summary>
		/// Builds one descriptor in this order: behavior, toolbox item, the fixed Name property,
		/// declared properties, callbacks, production code, design. It is stored only at the very
		/// end, so any throw leaves no partial widget in the dictionary.
		/// </summary>
		private void ReadWidget(DLGWidgetDef iWidgetDesc, VSDModelObject iFullDesignNode)
		{
			if (iWidgetDesc.Name == null)
			{
				throw new NotSupportedException("Widget declaration without name");
			}

			// Read the strings and create the string catalog
			Dictionary<string, string>	catalog	= GetWidgetResources(iWidgetDesc.Name);

			DLGComponentDescriptor	widgetDesc	= new DLGComponentDescriptor(iWidgetDesc.Name, _serviceProvider);
			widgetDesc.Inheritable				= iWidgetDesc.Inheritable;
			widgetDesc.Version					= iWidgetDesc.Version;
			// Enum.Parse throws when the string is not a DLGBehaviorType member, and the
			// constructor then lists the whole file as failed.
			widgetDesc.Behavior.Model			= (DLGBehaviorType)Enum.Parse(typeof(DLGBehaviorType), iWidgetDesc.Behavior.Model);
			if (widgetDesc.Behavior.Model == DLGBehaviorType.CustomWrapped && iWidgetDesc.Behavior.IconName != null)
			{
				string	path = LocateIcon(iWidgetDesc.Behavior.IconName);
				if (path != null)
				{
					// The loaded image is copied into a new Bitmap and then disposed, which
					// releases the file that Image.FromFile holds open.
					Image	image	= Image.FromFile(path);
					Bitmap	bitmap	= new Bitmap(image);
					image.Dispose();
					image			= null;
					widgetDesc.Behavior.Icon	= bitmap;
				}
			}

			if (iWidgetDesc.ToolboxItem != null)
			{
				// A display name and a category are both required; each can come from the catalog
				// keys "Toolbox.DisplayName" and "Toolbox.Category".
				string	displayName	= GetWidgetToolboxProperty(iWidgetDesc.ToolboxItem.DisplayName, catalog, "DisplayName");
				if (displayName == null)
				{
					// Toolbox item must have a display name
					throw new NotSupportedException("A toolbox item must have a name");
				}
				string	category		= GetWidgetToolboxProperty(iWidgetDesc.ToolboxItem.Category, catalog, "Category");
				if (category	== null)
				{
					// Toolbox item must have a category
					throw new NotSupportedException("A toolbox item must have a category");
				}

				VSDToolboxItem	toolBoxItem = new VSDToolboxItem(displayName, category);
				toolBoxItem.Data = new VSDDataObject("VSDToolboxItem", iWidgetDesc.Name);
				// Tagging the data with its own item lets a holder of the data reach the toolbox
				// item.
				toolBoxItem.Data.Tag = toolBoxItem;

				string	iconName	= iWidgetDesc.ToolboxItem.IconName;
				if (iconName != null)
				{
					// Icons are first looked up under the roots; failing that, the global resource
					// "icons\<name>.bmp" is tried. In both cases magenta (255, 0, 255) is treated
					// as transparent.
					string	fileName = LocateIcon(iconName);
					if (fileName != null)
					{
						Image	image	= Image.FromFile(fileName);
						Bitmap	bitmap	= new Bitmap(image);
						image.Dispose();
						image			= null;
						Color	transparence = Color.FromArgb(255, 0, 255);
						toolBoxItem.SetIconData(bitmap, transparence);
					}
					else
					{
						Bitmap	bitmap	= VSDGlobalResourceHandler.GetImage(@"icons\" + iconName + ".bmp");
						if (bitmap != null)
						{
							Color	transparence = Color.FromArgb(255, 0, 255);
							toolBoxItem.SetIconData(bitmap, transparence);
						}
					}
				}

				string	description	= GetWidgetToolboxProperty(iWidgetDesc.ToolboxItem.Description, catalog, "Description");
				if (description != null)
				{
					toolBoxItem.Description = description;
				}

				// The item is registered under its display name, not the widget name.
				_componentController.RegisterToolboxItem(displayName, toolBoxItem);
			}

			// Every widget gets a Name property first, typed string, empty by default and not
			// mergeable; its category and description can be overridden by
			// "Property.Name.Category" and "Property.Name.Description".
			DLGLockableProperty		namePropertyDescriptor	= new DLGLockableProperty("Name");
			namePropertyDescriptor.SetDefaultValue("");
			namePropertyDescriptor.SetCategory(GetWidgetProperty("General", catalog, "Name", "Category"));
			namePropertyDescriptor.SetDescription(GetWidgetProperty("The name of the Dialog object. It's also used to generate the C++ instance name of the widget", catalog, "Name", "Description"));
			namePropertyDescriptor.Mergeable = false;
			widgetDesc.RegisterProperty(namePropertyDescriptor);

			foreach (var propDesc in iWidgetDesc.Properties)
			{
				string		propName			= propDesc.Name;
				string		propType			= propDesc.Type;

				if (propName == null || propType == null)
				{
					throw new NotSupportedException("Property declaration without name or type");
				}
				
				VSDProperty	propertyDescriptor	= null;
				// The type "DLGIcon" gets an icon property and names recognised as NLS get a
				// resource property; every other property is built by the controller from its type
				// string.
				if (propType == "DLGIcon")
				{
					propertyDescriptor =  new DLGIconProperty(propName);
				}
				else if (DLGResourcePersistence.IsNlsProperties(propName))
				{
					propertyDescriptor = new DLGResourceProperty(propName);
				}
				else
				{
					propertyDescriptor = _componentController.CreateProperty(propName, propType);
				}

				// With no catalog entry, the display name is the property name itself.
				propertyDescriptor.SetDisplayName(GetWidgetProperty(propName, catalog, propName, "DisplayName"));
				propertyDescriptor.SetDefaultValue(propDesc.DefaultValue);
				propertyDescriptor.SetCategory(GetWidgetProperty(propDesc.Category, catalog, propName, "Category"));
				propertyDescriptor.SetDescription(GetWidgetProperty(propDesc.Description, catalog, propName, "Description"));
				propertyDescriptor.Mergeable	= propDesc.Mergeable;

				widgetDesc.RegisterProperty(propertyDescriptor);
			}

			foreach (DLGCallbackDef callbackDesc in iWidgetDesc.Callbacks)
			{
				string	callbackName = callbackDesc.Name;
				if (callbackName == null)
				{
					throw new NotSupportedException("Callback declaration without name");
				}
				
				string	delegateName = callbackDesc.Delegate;
				if (delegateName == null)
				{
					throw new NotSupportedException("Callback declaration without delegate");
				}
				
				// Delegates come from the first pass; an unknown name throws and fails the whole
				// widget file.
				VSDDelegate	del    = _componentController.GetDelegate(delegateName);

				if (del == null)
				{
					throw new NotSupportedException("Unknown delegate " + delegateName);
				}

				VSDCallbackProperty		callbackDescriptor = new VSDCallbackProperty(callbackName, del);
				callbackDescriptor.SetDisplayName(GetWidgetProperty(callbackName, catalog, callbackName, "DisplayName"));
				callbackDescriptor.SetCategory(GetWidgetProperty(callbackDesc.Category, catalog, callbackName, "Category"));
				callbackDescriptor.SetDescription(GetWidgetProperty(callbackDesc.Description, catalog, callbackName, "Description"));
				callbackDescriptor.Mergeable = callbackDesc.Mergeable;
				widgetDesc.RegisterCallback(callbackDescriptor);
			}

			// Languages without code are skipped, yet CompleteProductionCode and Finish run even
			// when no language is declared.
			string[]	codificationLanguages	= iWidgetDesc.ProductionCode.SupportedProductionCodes;
			if (codificationLanguages != null)
			{
				foreach (string language in codificationLanguages)
				{
					DLGCode			productionCodeDesc	= iWidgetDesc.ProductionCode.GetProductionCode(language);
					string			codification		= productionCodeDesc.Code;
					if (codification == null)
					{
						// If we have no code injection element, don't try to inject code
						continue;
					}
					widgetDesc.ProductionCode.CreateCodeProcessor(language, codification);
				}
			}
			widgetDesc.ProductionCode.CompleteProductionCode();
			widgetDesc.Finish();

			// Read the design now, as we need to know the widget name, icon, etc. for locating a Diagram host when reading constraints
			if (iFullDesignNode != null)
			{
				// Only the "RootWidget" child of the design model is kept.
				VSDModelObject		designNode	= iFullDesignNode.GetProperty("RootWidget");
				widgetDesc.Design				= designNode;
			}

			widgetDesc.ComponentController		= _componentController;
			// Stored last, so a widget that threw earlier never appears here.
			_componentModels[iWidgetDesc.Name]	= widgetDesc;
		}

		private Dictionary<string, string> GetWidgetResources(string iWidgetName)
		{
			if (_concatenation == null)
			{
				return null;
			}

			// The catalog is named "IDD_" + DefinitionsPath + "_" + widget name + ".CATNls"; the
			// first root whose msgcatalog folder holds it is loaded, else null.
			string	resourceFile	= "IDD_" + _dialogConfiguration.DefinitionsPath + "_" + iWidgetName + ".CATNls";
			foreach (var dirPath in _concatenation)
			{
				string		path	= dirPath + @"\resources\msgcatalog\" + resourceFile;
				if (File.Exists(path))
				{
					return VSDICatalog.Load(path);
				}
			}
			return null;
		}

		private string GetWidgetProperty(string iDefaultValue, Dictionary<string, string> iCatalog, string iPropertyName, string iRequiredValue)
		{
			if (iCatalog == null)
			{
				return iDefaultValue;
			}

			// For example, property "Text" and value "DisplayName" give the key
			// "Property.Text.DisplayName"; a null catalog or a missing key returns the default.
			string			nlsValueName	= "Property." + iPropertyName + "." + iRequiredValue;
			string			result;
			if (iCatalog.TryGetValue(nlsValueName, out result))
			{
				return result;
			}
			return iDefaultValue;
		}

		private string GetWidgetToolboxProperty(string iDefaultValue, Dictionary<string, string> iCatalog, string iRequiredValue)
		{
			if (iCatalog == null)
			{
				return iDefaultValue;
			}

			// Same fallback as GetWidgetProperty, keyed "Toolbox.<value>", e.g.
			// "Toolbox.Category".
			string			nlsValueName	= "Toolbox." + iRequiredValue;
			string			result;
			if (iCatalog.TryGetValue(nlsValueName, out result))
			{
				return result;
			}
			return iDefaultValue;
		}

		private void ReadEnum(DLGEnumDef iEnumDesc)
		{
			string			name		= iEnumDesc.Name;
			if (name == null)
			{
				throw new NotSupportedException("Enum declaration without name");
			}

			// "DLGLayoutType" is special: when the authorization switcher reports any level other
			// than the one compared here, the enum is registered with the single item "Grid" and
			// the file's own items are ignored.
			if (name == "DLGLayoutType")
			{
				// We know that 'DLGLayoutType' is a special enum. We need to hide the Grid widget from the end user if V6R2011 
				// standard authorization level.
				if (_custoSwitcherService.GetAuthorizationLevelSwitcher() != VSDAddinAuthorizationLevel.V6R2011Standard)
				{
					List<string>			items			= new List<string>();
					List<string>			generatedItems	= new List<string>();

					items.Add("Grid");
					generatedItems.Add("CATDlgGridLayout");					

					DLGEnum	dlgEnum = new DLGEnum(name, items, generatedItems);
					_componentController.RegisterEnum(name, dlgEnum);
					return;
				}
			}

			// Items missing either name are dropped; if none remain, the DLGEnum constructor
			// throws and the file is reported as failed.
			List<string>			properItems		= new List<string>();
			List<string>			properGenItems	= new List<string>();
			foreach (DLGEnumItem itemDesc in iEnumDesc.Items)
			{
				string	item		= itemDesc.Name;
				string	genItem		= itemDesc.FinalName;
				if (item != null && genItem != null)
				{
					properItems.Add(item);
					properGenItems.Add(genItem);
				}
			}
			
			DLGEnum	unmergeableEnum = new DLGEnum(name, properItems, properGenItems);
			_componentController.RegisterEnum(name, unmergeableEnum);
		}

		private void ReadDelegate(DLGDelegateDef delegateDesc)
		{
			// Delegates need only a name; return type and arguments are copied as given.
			string			name		 = delegateDesc.Name;
			if (name == null)
			{
				throw new NotSupportedException("Delegate declaration without name");
			}

			VSDDelegate		vsdDelegate	 = new VSDDelegate(name);
			vsdDelegate.ReturnType			 = delegateDesc.ReturnType;
			vsdDelegate.Arguments			 = delegateDesc.Arguments;
			_componentController.RegisterDelegate(name, vsdDelegate);
		}

		internal VSDComponentDescriptor GetWidgetDescriptor(string iWidgetType)
		{
			DLGComponentDescriptor	desc;
			// Lookup is by the exact widget name; an unknown type returns null.
			if (!_componentModels.TryGetValue(iWidgetType, out desc))
			{
				return null;
			}
			return desc;
		}

		private string LocateIcon(string iFileTitle)
		{
			foreach (var dirPath in _concatenation)
			{
				// Each root is checked in icons\ and then icons\normal\; the first existing .bmp
				// wins, and null means no root has it.
				string		path	= dirPath + @"\resources\graphic\icons\" + iFileTitle + ".bmp";
				if (File.Exists(path))
				{
					return path;
				}
				path			   = dirPath + @"\resources\graphic\icons\normal\" + iFileTitle + ".bmp";
				if (File.Exists(path))
				{
					return path;
				}
			}
			return null;
		}
	}
}
