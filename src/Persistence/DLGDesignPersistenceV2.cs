/*
 * Converts a dialog's design widget tree to and from a tree of generic VSDModelObject nodes, which
 * VSDModelObjectPersistence turns into a string and back. Saving walks the tree depth-first. For
 * each widget it writes the Type and ID, the component properties (by reflection), a layout
 * constraint, the children, and grid or tabulation data for layout containers. Loading rebuilds
 * widgets through DLGWidgetFactory, loading children before the parent's own properties. This
 * fills the shared _loadedWidgets name table before any tabulation line looks a name up. Each
 * static helper makes a fresh instance, so the table starts empty for it.
 */
using System;
using System.Collections.Generic;

using com.quavanex.alsavel.codegen.Infra.Interfaces.ComponentModel;

using System.ComponentModel;

using System.Reflection;

namespace com.quavanex.alsavel.codegen.Dialog.Model.Persistence
{
	internal class DLGDesignPersistenceV2
	{
		/// <summary>
		/// Maps widget names to the widgets loaded as children during one load, so tab lines, which
		/// store only names, can be resolved; a later widget with the same name replaces the
		/// earlier entry.
		/// </summary>
		private Dictionary< string, DLGWidget > _loadedWidgets;
		
		public DLGDesignPersistenceV2()
		{
			_loadedWidgets = new Dictionary< string, DLGWidget >();
		}
		
		public void Load( DLGDialogModel iDialogModel, VSDModelObject iNode )
		{
			// Clearing first keeps names from an earlier Load on this instance from resolving tab
			// lines in the new tree.
			_loadedWidgets.Clear();
			
			// If the factory does not know the root node's Type, NodeToWidget returns null and the
			// design gets a null root.
			DLGWidget lWidget = NodeToWidget( iDialogModel, iNode.GetProperty( "RootWidget" ) );
			
			iDialogModel.DesignModel.RootWidget = lWidget;
		}
		
		public VSDModelObject	Save( DLGDialogModel iDialogModel )
		{
			VSDModelObject lNode = new VSDModelObject( VSDModelObjectType.Object );
			
			VSDModelObject lWidgetNode = WidgetToNode( iDialogModel.DesignModel.RootWidget );
			
			// RootWidget is the key Load reads the root from.
			lNode.SetProperty( "RootWidget", lWidgetNode );
			
			return lNode;
		}

		public static string WidgetToString( DLGWidget iWidget )
		{
			DLGDesignPersistenceV2 p = new DLGDesignPersistenceV2();
			VSDModelObject lNode = p.WidgetToNode( iWidget );

			return VSDModelObjectPersistence.Serialize( lNode );
		}

		public static DLGWidget StringToWidget( String iWidgetCode, DLGDialogModel iDialogModel )
		{
			// The string is parsed back into a node tree and rebuilt by a fresh instance, so tab
			// lines inside it resolve only the names of widgets in that same string.
			VSDModelObject lNode = VSDModelObjectPersistence.Deserialize( iWidgetCode );

			DLGDesignPersistenceV2 p = new DLGDesignPersistenceV2();
			return p.NodeToWidget( iDialogModel, lNode );
		}

		public static DLGWidget CreateWidgetDesign(VSDModelObject iWidgetNode, DLGDialogModel iDialogModel)
		{
			DLGDesignPersistenceV2 p = new DLGDesignPersistenceV2();
			// Same as StringToWidget, but for a node that is already parsed.
			DLGWidget lWidget = p.NodeToWidget(iDialogModel, iWidgetNode);
			
			return lWidget;
		}

		/// <summary>
		/// Builds one widget and its subtree from a node in a fixed order: create by Type, set the
		/// ID, build and register the children, load the properties, fill in a missing name, read
		/// the layout constraint, then read grid or tabulation data, which needs the children
		/// already registered.
		/// </summary>
		private DLGWidget NodeToWidget( DLGDialogModel ioDialogModel, VSDModelObject iNode )
		{
			string lType = iNode.GetAttribute( "Type" );
			
			DLGWidget lWidget = DLGWidgetFactory.CreateWidget( lType, ioDialogModel, false );

			// An unknown Type yields null, and the calling parent then drops this node with its
			// whole subtree.
			if( lWidget == null )
				return null;
			
			string lID = iNode.GetAttribute( "ID" );
			// A node without an ID gets a fresh GUID string, so each load of such a node yields a
			// different ID.
			if( lID != null )
			{
				lWidget.ID = lID;
			}
			else
			{
				lWidget.ID = System.Guid.NewGuid().ToString();
			}
			
			
			//
			// Load Children
			//
			if( lWidget.IsContainer )
			{
				DLGContainer lContainerDLG = (DLGContainer)lWidget;
				
				VSDModelObject lChildrenNode = iNode.GetProperty( "Children" );
				if( lChildrenNode != null )
				{
					foreach( VSDModelObject lWidgetNode in lChildrenNode.ListItems )
					{
						DLGWidget lChildWidget = NodeToWidget( ioDialogModel, lWidgetNode );
						
						if( lChildWidget != null )
						{
							lContainerDLG.AddChild( lChildWidget );
							
							// The child's own NodeToWidget has already returned here, so an empty
							// stored name has already been replaced by a generated one before this
							// check.
							if( lChildWidget.Name != null && lChildWidget.Name != "" )
							{
								_loadedWidgets[ lChildWidget.Name ] = lChildWidget;
							}
						}
					}
				}
			}
			

			// Properties are loaded after the children, so a container's stored properties are
			// applied once its children are attached.
			AutoLoadObject( iNode, lWidget );
			
			// A name is generated only when none was stored, so a saved name always wins over a
			// generated one.
			if( lWidget.Name == null || lWidget.Name == "" )
			{
				lWidget.Name = ioDialogModel.DesignModel.GenerateName( lWidget.Type );
			}
			
			
			// The GridLayoutConstraint key takes precedence; the LayoutConstraint key is read only
			// when it is absent, and both load into the same LayoutConstraint property.
			VSDModelObject lLayoutConstraintNode = iNode.GetProperty( "GridLayoutConstraint" );
			if( lLayoutConstraintNode != null )
			{
				lWidget.LayoutConstraint = LoadGridLayoutConstraint( lLayoutConstraintNode );
			}
			else
			{
				VSDModelObject lLayoutConstraintNodeLegacy = iNode.GetProperty( "LayoutConstraint" );
				if( lLayoutConstraintNodeLegacy != null )
				{
					lWidget.LayoutConstraint = LoadGridLayoutConstraint( lLayoutConstraintNodeLegacy );
				}
			}

			
			//
			// Load GridLayoutData
			//
			if( lWidget.IsLayoutContainer )
			{
				DLGLayoutContainer lLayoutContainer = (DLGLayoutContainer)lWidget;
				
				if( lLayoutContainer.LayoutType == DlgLayoutType.Grid )
				{
					VSDModelObject lGridLayoutModel = iNode.GetProperty( "GridResizableData" );
					if( lGridLayoutModel != null )
					{
						LoadGridResizableData( lGridLayoutModel, lLayoutContainer.GridModel );
					}
				}
				else
				{
					// For a non-grid container, the resizable rows and columns and the tab lines
					// are both read, as Save writes both.
					VSDModelObject lGridLayoutModel = iNode.GetProperty( "ResizableData" );
					if( lGridLayoutModel != null )
					{
						LoadGridResizableData( lGridLayoutModel, lLayoutContainer.GridModel );
					}
					VSDModelObject lTabLayoutData = iNode.GetProperty( "TabulationLayoutData" );
					if( lTabLayoutData != null )
					{
						LoadTabLayout( lTabLayoutData, lLayoutContainer.TabulationLayoutData );
						// FromTabulationLayout runs only after the lines and widget attachments
						// are set, so it works from the loaded tabulation state.
						lLayoutContainer.LayoutManager.FromTabulationLayout();
					}
				}
			}
			
			return lWidget;
		}
		
		/// <summary>
		/// Produces the node shape NodeToWidget reads: Type and ID attributes, property attributes
		/// and sub-objects, a layout constraint, a Children list in child order, and layout data
		/// keyed by layout type.
		/// </summary>
		private VSDModelObject WidgetToNode( DLGWidget iWidget )
		{
			VSDModelObject lWidgetNode = new VSDModelObject( VSDModelObjectType.Object );
			
			lWidgetNode.SetAttribute( "Type", iWidget.Type );
			lWidgetNode.SetAttribute( "ID", iWidget.ID );

			//
			// Auto save properties
			//			
			AutoSaveObject( iWidget, lWidgetNode );
			
			VSDModelObject lLayoutConstraintNode;
			// A widget with a GridLayoutConstraint is written under that key; otherwise a
			// LayoutConstraint node is written for every widget but the root, so the root may
			// carry no constraint at all.
			if( iWidget.GridLayoutConstraint != null )
			{
				lLayoutConstraintNode = new VSDModelObject( VSDModelObjectType.Object );
				SaveGridLayoutConstraint( iWidget.GridLayoutConstraint, lLayoutConstraintNode );				

				lWidgetNode.SetProperty( "GridLayoutConstraint", lLayoutConstraintNode );
			}
			else
			{
				// Legacy
				if( !iWidget.IsRootWidget() )
				{
					lLayoutConstraintNode = new VSDModelObject( VSDModelObjectType.Object );
					SaveGridLayoutConstraint( iWidget.LayoutConstraint, lLayoutConstraintNode );

					lWidgetNode.SetProperty( "LayoutConstraint", lLayoutConstraintNode );				
				}
			}
			
			//
			// Create Widget Children
			//
			if( iWidget.IsContainer )
			{
				DLGContainer lContainerDLG = (DLGContainer)iWidget;
				
				VSDModelObject lChildrenModelList = new VSDModelObject( VSDModelObjectType.List );
				// Children are written in container order, and NodeToWidget adds them back with
				// AddChild in that same order.
				foreach( DLGWidget lChild in lContainerDLG.Children )
				{
					VSDModelObject lChildObjectNode = WidgetToNode( lChild );
					
					lChildrenModelList.ListItems.Add( lChildObjectNode );
				}
				
				lWidgetNode.SetProperty( "Children", lChildrenModelList );	
			}
			
			if( iWidget.IsLayoutContainer )
			{
				DLGLayoutContainer lLayoutContainerDLG = (DLGLayoutContainer)iWidget;
				
				// Grid containers write only GridResizableData, tabulation containers write
				// ResizableData plus TabulationLayoutData, and any other layout type writes
				// neither.
				if( lLayoutContainerDLG.LayoutType == DlgLayoutType.Grid )
				{
					VSDModelObject lResizableDataModel = SaveGridResizableData( lLayoutContainerDLG.GridModel );
					lWidgetNode.SetProperty( "GridResizableData", lResizableDataModel );
				}
				else if( lLayoutContainerDLG.LayoutType == DlgLayoutType.Tabulation )
				{
					VSDModelObject lResizableDataModel = SaveGridResizableData( lLayoutContainerDLG.GridModel );
					lWidgetNode.SetProperty( "ResizableData", lResizableDataModel );
					SaveTabLayout( lLayoutContainerDLG.TabulationLayoutData, lWidgetNode );
				}
			}
			
			return lWidgetNode;
		}
		
		/// <summary>
		/// Copies values from a node onto an object. A VSDComponent is driven by its own property
		/// descriptors, and only names present in the node are touched; any other object is driven
		/// by the node's keys through reflection. Object-valued entries recurse into the instance
		/// the property already holds rather than creating one.
		/// </summary>
		private void AutoLoadObject( VSDModelObject iNode, object ioObject )
		{
			if( ioObject is VSDComponent )
			{
				VSDComponent lComponent = (VSDComponent)ioObject;
				
				PropertyDescriptorCollection lProperties = lComponent.GetProperties();
				
				DLGWidget lWidget = ioObject as DLGWidget;
				
				foreach( PropertyDescriptor lPropertyDesc in lProperties )
				{
					String lName = lPropertyDesc.Name;
					
					// Floating properties are skipped here as they are in AutoSaveObject, so they
					// are never stored or restored by this format.
					if( lWidget != null && lWidget.IsFloatingProperty(lName) )
					{
						continue;
					}
					
					VSDModelObject lModelItem = iNode.GetProperty( lName );
					
					// A property missing from the node keeps its current value.
					if( lModelItem == null )
						continue;
					
					object lValue = null;
					
					if( lModelItem.ModelObjectType == VSDModelObjectType.Attribute )
					{
						string lValueStr = lModelItem.GetValue();
						
						lValue = AttributeFromString( lValueStr, lPropertyDesc.PropertyType );
					}
					else if( lModelItem.ModelObjectType == VSDModelObjectType.Object )
					{
						// The nested object is filled in place and the same instance is then
						// passed to InitializeValue.
						lValue = lPropertyDesc.GetValue( ioObject );

						AutoLoadObject( lModelItem, lValue );
					}
					
					// A null value, from a missing string or from a List entry that neither branch
					// reads, leaves the property unchanged.
					if( lValue != null )
						lComponent.InitializeValue( lPropertyDesc.Name, lValue );
				}
				
				lProperties = lComponent.GetEventProperties();
				foreach( PropertyDescriptor lPropertyDesc in lProperties )
				{
					// Only VSDCallbackProperty descriptors are restored, and callbacks are read as
					// plain attributes on this node, not as child objects.
					VSDCallbackProperty lCallbackProperty = lPropertyDesc as VSDCallbackProperty;
					if( lCallbackProperty == null )
						continue;
					
					String lValueStr = iNode.GetAttribute( lCallbackProperty.Name );
					
					object lValue = AttributeFromString( lValueStr, lCallbackProperty.PropertyType );
					
					// An absent callback attribute gives null and leaves the callback as it was;
					// AutoSaveObject writes no attribute for an empty callback.
					if( lValue != null )
						lCallbackProperty.ChangeValue( ioObject, lValue );
				}
			}
			else
			{
				foreach( KeyValuePair< string, VSDModelObject > lKeyValue in iNode.Properties )
				{
					string		lPropertyName	= lKeyValue.Key;
					VSDModelObject	lModel		= lKeyValue.Value;
					
					// Each stored key is looked up as a public property of the object's runtime
					// type by its exact name.
					PropertyInfo lPropertyInfo = ioObject.GetType().GetProperty( lPropertyName );
					
					if( lModel.ModelObjectType == VSDModelObjectType.Attribute )
					{
						lPropertyInfo.SetValue(ioObject,
						                 AttributeFromString( lModel.GetValue(), lPropertyInfo.PropertyType ),
						                 null );
					}
					else if( lModel.ModelObjectType == VSDModelObjectType.Object )
					{
						object lValue = lPropertyInfo.GetValue( ioObject, null );
						
						AutoLoadObject( lModel, lValue );
					}
				}
			}
		}
		
		/// <summary>
		/// Writes an object's values onto a node, choosing for each value between an attribute and
		/// a nested Object node. A value whose type has no public properties, or a string, becomes
		/// an attribute, and anything else recurses. An int or bool has no public properties and
		/// becomes an attribute; a string has Length, so it needs the explicit check.
		/// </summary>
		private void AutoSaveObject( object iObject, VSDModelObject ioNode )
		{
			if( iObject is VSDComponent )
			{
				VSDComponent lComponent = (VSDComponent)iObject;
				
				// Use our own object PropertyDescriptorCollection
				// This allows to have floating properties
				PropertyDescriptorCollection lProperties = lComponent.GetProperties();
				
				DLGWidget lWidget = lComponent as DLGWidget;
				if( lWidget != null )
				{
					// The widget's Version is written as an attribute beside its properties.
					ioNode.SetAttribute( "Version", lWidget.Version );
				}


				foreach( PropertyDescriptor lPropertyDesc in lProperties )
				{
					// Each descriptor from GetProperties is cast to VSDProperty, so that
					// collection is expected to hold only VSDProperty entries.
					VSDProperty lProperty = (VSDProperty)lPropertyDesc;

					if( lWidget != null && lWidget.IsFloatingProperty(lProperty.Name) )
					{
						continue;
					}
					
					// Values for which ShouldSerializeValue is false are left out, so on load
					// those properties keep whatever the factory gave them.
					if( lProperty.ShouldSerializeValue(iObject) )
					{
						object lObjValue = lProperty.GetValue( iObject );

						PropertyInfo[] lPropertiesInfos = lObjValue.GetType().GetProperties();
						if( lPropertiesInfos == null || lPropertiesInfos.Length == 0 || lObjValue is string )
						{
							String lValueStr = AttributeToString( lObjValue );
							
							ioNode.SetAttribute( lProperty.Name, lValueStr );
						}
						else
						{
							// Object
							VSDModelObject lObjectModel = new VSDModelObject( VSDModelObjectType.Object );
							
							AutoSaveObject( lObjValue, lObjectModel );
							
							ioNode.SetProperty( lProperty.Name, lObjectModel );
							
						}
					}
				}
				
				lProperties = lComponent.GetEventProperties();
				foreach( PropertyDescriptor lPropertyDesc in lProperties )
				{
					object lObjValue = lPropertyDesc.GetValue( iObject );
					
					string lValueStr = AttributeToString( lObjValue );
					
					// Empty callbacks, including null ones that AttributeToString maps to an empty
					// string, are not written.
					if( lValueStr != "" )
						ioNode.SetAttribute( lPropertyDesc.Name, lValueStr );
				}
			}
			else
			{
				// Plain objects, such as a grid layout constraint, are written with every property
				// TypeDescriptor reports and no serialize filter.
				PropertyDescriptorCollection lProperties = TypeDescriptor.GetProperties( iObject.GetType() );
				
				foreach( PropertyDescriptor lPropertyDesc in lProperties )
				{
					object lObjValue = lPropertyDesc.GetValue( iObject );
					
					PropertyInfo[] lPropertiesInfos = lObjValue.GetType().GetProperties();
					if( lPropertiesInfos == null || lPropertiesInfos.Length == 0 || lObjValue is string )
					{
						String lValueStr = AttributeToString( lObjValue );
						
						ioNode.SetAttribute( lPropertyDesc.Name, lValueStr );
					}
					else
					{
						// Object
						VSDModelObject lObjectModel = new VSDModelObject( VSDModelObjectType.Object );
						
						AutoSaveObject( lObjValue, lObjectModel );
						
						ioNode.SetProperty( lPropertyDesc.Name, lObjectModel );
						
					}
				}
				
			}
		}
		
		/// <summary>
		/// A bool becomes lowercase true or false, the exact text AttributeFromString accepts,
		/// since Convert.ToString would give True. Other values use the invariant culture, so 1.5
		/// is written as 1.5 even where the local decimal separator is a comma. Null becomes an
		/// empty string.
		/// </summary>
		private string AttributeToString( object iValue )
		{
			if( iValue == null )
				return "";
			
			Type lType = iValue.GetType();
			
			if( lType == typeof( bool ) )
			{
				bool lValue = (bool)iValue;
				if( lValue )
					return "true";
				else
					return "false";
			}
			else
				return Convert.ToString( iValue, System.Globalization.CultureInfo.InvariantCulture );
		}
		
		/// <summary>
		/// Reverses AttributeToString for the types listed here; any other type throws
		/// NotSupportedException, and a null string gives null so callers can skip the value.
		/// </summary>
		private object AttributeFromString( string iValue, Type iType )
		{
			if( iValue == null )
				return null;
			
			if( iType == typeof( string ) )
			{
				return iValue;
			}
			else if( iType == typeof( int ) )
			{
				// Numbers are parsed with the invariant culture, the same culture AttributeToString
				// used when saving.
				return int.Parse( iValue, System.Globalization.CultureInfo.InvariantCulture );
			}
			else if( iType == typeof( double ) )
			{
				return double.Parse( iValue, System.Globalization.CultureInfo.InvariantCulture );
			}
			else if( iType == typeof( bool ) )
			{
				// Only the exact text true gives true; True, 1 or any other text gives false.
				if( iValue == "true" )
					return true;
				else
					return false;
			}
			else if( iType.IsSubclassOf( typeof( System.Enum ) ) )
			{
				// Enum.Parse here is case-sensitive and accepts member names as well as numeric
				// text.
				return Enum.Parse( iType, iValue );
			}
			else if( iType == typeof( VSDEnumItem ) )
			{
				return new VSDEnumItem( iValue );
			}
			else
				throw new System.NotSupportedException( "Trying to parse unknown type " + iType.ToString() );
		}
		
		/// <summary>
		/// The constraint starts from its default constructor, and only properties present in the
		/// node overwrite those defaults.
		/// </summary>
		private DLGGridLayoutConstraint LoadGridLayoutConstraint( VSDModelObject iNode )
		{
			DLGGridLayoutConstraint lConstraint = new DLGGridLayoutConstraint();
			AutoLoadObject( iNode, lConstraint );

			return lConstraint;
		}
		private void SaveGridLayoutConstraint( DLGGridLayoutConstraint iConstraint, VSDModelObject ioNode )
		{
			AutoSaveObject( iConstraint, ioNode );
		}
		
		
		//
		// Tabulation Layout
		//
		// Horizontal Lines : 
		/*
		 * <Tabulation ...>
		 *   <HorizontalLines>
		 *     <TabulationLine Num="0", Attachment="TopAbsolute">
		 *       <AttachedWidgets>
		 *         <GuiClassName Name="WIDGET_NAME"/>
		 *       <AttachedWidgets>
		 *     </TabulationLine>
		 *   </HorizontalLines>
		 *   
		 *   <VerticalLines>
		 *   </VerticalLines>
		 * <Tabulation>
		 */
		private void LoadTabLayout( VSDModelObject iTabulationNode, DLGTabLayoutManager ioTabLayoutManager )
		{
			// The line counts are read first because InitLayout sizes the drawing line arrays that
			// the Num values below index into; int.Parse throws if either count is missing or not
			// numeric.
			int lHNbLines = int.Parse( iTabulationNode.GetAttribute( "NumHorizontalLines" ) );
			int lVNbLines = int.Parse( iTabulationNode.GetAttribute( "NumVerticalLines" ) );
			
			ioTabLayoutManager.InitLayout( lHNbLines, lVNbLines );
			
			DLGTabulationLine[] lHDrawingLines = ioTabLayoutManager.DrawingHorizontalLines;
			DLGTabulationLine[] lVDrawingLines = ioTabLayoutManager.DrawingVerticalLines;
			
			VSDModelObject lHLineListNode = iTabulationNode.GetProperty( "HorizontalLines" );
			foreach( VSDModelObject lModelLine in lHLineListNode.ListItems )
			{
				// Num is the line's index in the full array; SaveTabLayout skips lines without
				// widgets, so the stored list can be sparse.
				int lNum = int.Parse( lModelLine.GetAttribute( "Num" ) );
				
				DLGTabulationLine lLine = lHDrawingLines[ lNum ];
				
				lLine.Attachment = lModelLine.GetAttribute( "Attachment" );
				
				if( lNum > 0 && lLine.Relative )
				{
					ioTabLayoutManager.GridResizableModel.SetResizableRow( lNum-1, true );
				}
				
				VSDModelObject lAttachListNode = lModelLine.GetProperty( "AttachedWidgets" );
				foreach( VSDModelObject lAttachListItem in lAttachListNode.ListItems )
				{
					string lWidgetName = lAttachListItem.GetValue();
					
					// Names resolve through _loadedWidgets. NodeToWidget fills it with this
					// container's children before this method runs, so a tab line can reference
					// only widgets loaded as children somewhere in the tree; any other name is
					// skipped. The root is never registered.
					DLGWidget lWidget;
					_loadedWidgets.TryGetValue( lWidgetName, out lWidget );
					
					if( lWidget != null )
					{
						// A horizontal line sets the top, horizontal center or bottom attachment
						// according to its attachment type; any other type sets nothing.
						DLGTabulationConstraint lConstraint = lWidget.TabulationLayoutPosition;
						
						// LoadTabLayout can only be called after all children have been loaded.
						if( lLine.AttachmentType == DLGTabulationAttachmentType.TopOrLeft )
						{
							lConstraint.TopAttachment = new DLGTabulationAttachment( lNum );
						}
						else
						{
							if( lLine.AttachmentType == DLGTabulationAttachmentType.Center )
							{
								lConstraint.HorizontalCenterAttachment = new DLGTabulationAttachment( lNum );
							}
							else
							{
								if( lLine.AttachmentType == DLGTabulationAttachmentType.BottomOrRight )
								{
									lConstraint.BottomAttachment = new DLGTabulationAttachment( lNum );
								}
							}
						}
					}
				}
			}
			
			VSDModelObject lVLineListNode = iTabulationNode.GetProperty( "VerticalLines" );
			foreach( VSDModelObject lModelLine in lVLineListNode.ListItems )
			{
				int lNum = int.Parse( lModelLine.GetAttribute( "Num" ) );
				
				DLGTabulationLine lLine = lVDrawingLines[ lNum ];
				
				lLine.Attachment = lModelLine.GetAttribute( "Attachment" );
				
				// The vertical pass mirrors the horizontal one: a relative line n marks column n-1
				// resizable, and widgets get left, vertical center or right attachments.
				if( lNum > 0 && lLine.Relative )
				{
					ioTabLayoutManager.GridResizableModel.SetResizableCol( lNum-1, true );
				}
				
				VSDModelObject lAttachListNode = lModelLine.GetProperty( "AttachedWidgets" );
				foreach( VSDModelObject lAttachListItem in lAttachListNode.ListItems )
				{
					string lWidgetName = lAttachListItem.GetValue();
					
					DLGWidget lWidget;
					_loadedWidgets.TryGetValue( lWidgetName, out lWidget );
					
					if( lWidget != null )
					{
						DLGTabulationConstraint lConstraint = lWidget.TabulationLayoutPosition;
						
						// LoadTabLayout can only be called after all children have been loaded.
						if( lLine.AttachmentType == DLGTabulationAttachmentType.TopOrLeft )
						{
							lConstraint.LeftAttachment = new DLGTabulationAttachment( lNum );
						}
						else
						{
							if( lLine.AttachmentType == DLGTabulationAttachmentType.Center )
							{
								lConstraint.VerticalCenterAttachment = new DLGTabulationAttachment( lNum );
							}
							else
							{
								if( lLine.AttachmentType == DLGTabulationAttachmentType.BottomOrRight )
								{
									lConstraint.RightAttachment = new DLGTabulationAttachment( lNum );
								}
							}
						}
					}
				}
			}
		}
		
		/// <summary>
		/// Writes the full line counts, then for each direction a list holding only the lines that
		/// have attached widgets, each with its number, attachment text and the names of its
		/// attached widgets.
		/// </summary>
		private void SaveTabLayout( DLGTabLayoutManager iTabLayoutManager, VSDModelObject ioNode )
		{
			VSDModelObject lTabulationNode = new VSDModelObject( VSDModelObjectType.Object );
			
			DLGTabulationLine[] lHLines = iTabLayoutManager.DrawingHorizontalLines;
			DLGTabulationLine[] lVLines = iTabLayoutManager.DrawingVerticalLines;
			
			lTabulationNode.SetAttribute( "NumHorizontalLines", lHLines.Length.ToString() );
			lTabulationNode.SetAttribute( "NumVerticalLines", lVLines.Length.ToString() );
			
			ioNode.SetProperty( "TabulationLayoutData", lTabulationNode );
			
			if( lHLines != null )
			{
				VSDModelObject lHLineListNode = new VSDModelObject( VSDModelObjectType.List );
				for( int i=0; i<lHLines.Length; i++ )
				{
					DLGTabulationLine lLine = lHLines[ i ];

					if( lLine.AttachedWidgets.Count == 0 )
						continue;
					
					VSDModelObject lModelLine = new VSDModelObject( VSDModelObjectType.Object );
					
					lModelLine.SetAttribute( "Num", lLine.Num.ToString() );
					lModelLine.SetAttribute( "Attachment", lLine.Attachment );
					
					VSDModelObject lAttachListNode = new VSDModelObject( VSDModelObjectType.List );
					foreach( DLGWidget lAttachWidget in lLine.AttachedWidgets )
					{
						VSDModelObject lAttachListItem = new VSDModelObject( VSDModelObjectType.Attribute );
						
						// Widgets are referenced by Name only, so on load they resolve only
						// through names registered in _loadedWidgets.
						lAttachListItem.SetValue( lAttachWidget.Name );
						
						lAttachListNode.ListItems.Add( lAttachListItem );
					}
					lModelLine.SetProperty( "AttachedWidgets", lAttachListNode );
					
					lHLineListNode.ListItems.Add( lModelLine );
				}
				
				lTabulationNode.SetProperty( "HorizontalLines", lHLineListNode );
			}
			
			if( lVLines != null )
			{
				VSDModelObject lVLineListNode = new VSDModelObject( VSDModelObjectType.List );
				for( int i=0; i<lVLines.Length; i++ )
				{
					DLGTabulationLine lLine = lVLines[ i ];

					if( lLine.AttachedWidgets.Count == 0 )
						continue;
					
					VSDModelObject lModelLine = new VSDModelObject( VSDModelObjectType.Object );
					
					// The vertical pass numbers each line by its position in the array.
					lModelLine.SetAttribute( "Num", i.ToString() );
					lModelLine.SetAttribute( "Attachment", lLine.Attachment );
					
					VSDModelObject lAttachListNode = new VSDModelObject( VSDModelObjectType.List );
					foreach( DLGWidget lAttachWidget in lLine.AttachedWidgets )
					{
						VSDModelObject lAttachListItem = new VSDModelObject( VSDModelObjectType.Attribute );
						
						lAttachListItem.SetValue( lAttachWidget.Name );
						
						lAttachListNode.ListItems.Add( lAttachListItem );
					}
					lModelLine.SetProperty( "AttachedWidgets", lAttachListNode );
					
					lVLineListNode.ListItems.Add( lModelLine );
				}

				lTabulationNode.SetProperty( "VerticalLines", lVLineListNode );
			}
		}
		
		
		
		//
		// Grid Layout
		//
		private void LoadGridResizableData( VSDModelObject iGridNode, DLGGridResizableModel iGridModel )
		{
			// A missing row or column list is skipped, and entries that do not parse as integers
			// are ignored, so a bad entry drops only that index.
			VSDModelObject lRowsNode = iGridNode.GetProperty( "ResizableRows" );
			if( lRowsNode != null )
			{
				foreach( VSDModelObject lModelObj in lRowsNode.ListItems )
				{
					int lRow;
					if( int.TryParse( lModelObj.GetValue(), out lRow ) )
						iGridModel.SetResizableRow( lRow, true );
				}
			}
			
			VSDModelObject lColsNode = iGridNode.GetProperty( "ResizableColumns" );
			if( lColsNode != null )
			{
				foreach( VSDModelObject lModelObj in lColsNode.ListItems )
				{
					int lCol;
					if( int.TryParse( lModelObj.GetValue(), out lCol ) )
						iGridModel.SetResizableCol( lCol, true );
				}
			}
		}
		
		/// <summary>
		/// Writes rows and columns as lists of decimal index strings in the order the model returns
		/// them, for LoadGridResizableData to read back with TryParse; both lists are written even
		/// when empty.
		/// </summary>
		private VSDModelObject SaveGridResizableData( DLGGridResizableModel iGridModel )
		{
			VSDModelObject lGridRootNode = new VSDModelObject( VSDModelObjectType.Object );
			
			List< int > lList = iGridModel.ResizableRows;
			
			VSDModelObject lRowsNode = new VSDModelObject( VSDModelObjectType.List );
			foreach( int lRow in lList )
			{
				VSDModelObject lModelObj = new VSDModelObject( VSDModelObjectType.Attribute );
				lModelObj.SetValue( lRow.ToString() );
				
				lRowsNode.ListItems.Add( lModelObj );
			}
			
			lGridRootNode.SetProperty( "ResizableRows", lRowsNode );
			
			
			List< int > lList2 = iGridModel.ResizableColumns;
			
			VSDModelObject lColsNode = new VSDModelObject( VSDModelObjectType.List );
			foreach( int lCol in lList2 )
			{
				VSDModelObject lModelObj = new VSDModelObject( VSDModelObjectType.Attribute );
				lModelObj.SetValue( lCol.ToString() );
				
				lColsNode.ListItems.Add( lModelObj );
			}
			
			lGridRootNode.SetProperty( "ResizableColumns", lColsNode );
			
			return lGridRootNode;
		}
	}
}
