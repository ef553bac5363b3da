/*
 * Selects and runs the versioned persistence for a dialog model. The static facade reads a
 * "Major.Minor" version attribute and falls back to 1.1 when the attribute is absent or malformed.
 * It accepts only 1.1, handing that to the V2 class, and throws for any other version. Save always
 * writes through the V2 class, which stamps its own version. The V2 class owns one design helper
 * and one code helper, and handles the design and code first, then the widget definition, then the
 * types definition, and file info last. Widget string conversions are forwarded to the design
 * persistence statics.
 */
using System;
using com.quavanex.alsavel.codegen.Infra.Interfaces;
using com.quavanex.alsavel.codegen.Infra.Interfaces.ComponentModel;
using System.Reflection;
using System.IO;
using com.quavanex.alsavel.codegen.Dialog.Model.PropertiesEditor;

namespace com.quavanex.alsavel.codegen.Dialog.Model.Persistence
{
	public class DLGModelPersistence
	{
        /// <summary>
        /// Load accepts only a version equal to these defaults, and they match the V2 constants, so
        /// anything written by Save loads back.
        /// </summary>
        public const int DefaultMajorVersion = 1;
        public const int DefaultMinorVersion = 1;
        #region Public methods
		/// <summary>
		/// Loads a design from xml stream
		/// </summary>
		/// <param name="iNode">Xml node </param>
		/// <param name="ioModel">Model object to load into</param>
		public static void Load(VSDModelObject iNode, DLGDialogModel ioModel)
		{
			int majorVersion;
            int minorVersion;
			// GetVersion never fails: a bad or missing attribute yields the 1.1 default, so an
			// unreadable version is loaded as the current format.
			GetVersion(iNode, out majorVersion, out minorVersion);

            if (majorVersion == DLGModelPersistence.DefaultMajorVersion
                && minorVersion == DLGModelPersistence.DefaultMinorVersion)
            {
                DLGModelPersistenceV2 persistence = new DLGModelPersistenceV2();
                persistence.Load(iNode, ioModel);
            }
            else
            {
                // Any other version, for example "2.0" or "1.2", ends here, and nothing in the
                // model has been changed before the throw.
                throw new VSDErrorException("IDDDesignerMsg", "InvalidVersion", new object[0]);
            }
		}

		/// <summary>
		/// Saves the model in an VSD XML data stream
		/// </summary>
		/// <param name="iModel"></param>
		/// <returns></returns>
		public static VSDModelObject Save(DLGDialogModel iModel)
		{
			// Each call creates its own V2 instance along with its design and code helpers.
			DLGModelPersistenceV2 persistence = new DLGModelPersistenceV2();
			VSDModelObject node = persistence.Save(iModel);
			return node;
		}

		//---------------------------------------------------------------------------
		public static string WidgetToString(DLGWidget iWidget)
		{
			return DLGDesignPersistenceV2.WidgetToString(iWidget);
		}

		//---------------------------------------------------------------------------
		public static DLGWidget StringToWidget(string iWidgetCode, DLGDialogModel iDialogModel)
		{
			return DLGDesignPersistenceV2.StringToWidget(iWidgetCode, iDialogModel);
		}

		public static DLGWidget CreateWidgetDesign(VSDModelObject iWidgetNode, DLGDialogModel iDialogModel)
		{
			return DLGDesignPersistenceV2.CreateWidgetDesign(iWidgetNode, iDialogModel);
		}
		#endregion

		#region Private methods
		/// <summary>
		/// Gets the version number of the persistence format from xml node
		/// </summary>
		/// <param name="ioNode">Xml Node to get version from</param>
		private static void GetVersion(VSDModelObject ioNode, out int oMajorVersion, out int oMinorVersion)
		{
            string strVersion = ioNode.GetAttribute("Version");
            // Example: "1.1" gives 1 and 1. A missing attribute, "1" (one part), "1.2.3" (three
            // parts) or "a.1" keeps the 1.1 default. Both parts must parse before either out value
            // is overwritten.
            oMajorVersion = DLGModelPersistenceV2.DDMajorVersion; // for model files without version packaged with v2
            oMinorVersion = DLGModelPersistenceV2.DDMinorVersion;
            if (strVersion != null)
            {
                string[] versions = strVersion.Split('.');
                if (versions != null && versions.Length == 2)
                {
                    int majorVersion, minorVersion;

                    if (Int32.TryParse(versions[0], out majorVersion))
                    {
                        if (Int32.TryParse(versions[1], out minorVersion))
                        {
                            oMajorVersion = majorVersion;
                            oMinorVersion = minorVersion;
                        }
                    }
                }
            }
		}
		#endregion
	}

    /// <summary>
    /// Reads and writes the 1.1 layout: a class node carrying a Version attribute, with
    /// DesignModel, CodeModel and FileInfo child properties present only when the model has a
    /// design.
    /// </summary>
    internal class DLGModelPersistenceV2
    {
        public const int DDMajorVersion = 1;
        public const int DDMinorVersion = 1;

        DLGDesignPersistenceV2 _designPersistence = null;
        DLGCodePersistenceV2 _codePersistence = null;

        public DLGModelPersistenceV2()
        {
            _designPersistence = new DLGDesignPersistenceV2();
            _codePersistence = new DLGCodePersistenceV2();
        }

        public void Load(VSDModelObject iNode, DLGDialogModel ioModel)
        {
            // The capability flags come from the model being filled, not from the HasDesign,
            // HasWidgetDef or HasTypeDef attributes that Save writes, so the node is read
            // according to what the model expects.
            if (ioModel.HasDesign)
            {
                VSDModelObject codeNode = iNode.GetProperty("CodeModel");
                // A missing CodeModel child is skipped, whereas the DesignModel node is passed on
                // even when it is null.
                if (codeNode != null)
                {
                    _codePersistence.Load(ioModel, codeNode);
                }

                VSDModelObject designNode = iNode.GetProperty("DesignModel");
                _designPersistence.Load(ioModel, designNode);
            }

            if (ioModel.HasWidgetDefinition)
            {
                VSDModelObject exportData = iNode.GetProperty("ExportData");
                DLGWidgetDefPersistence.ReadWidget(exportData, ioModel.WidgetDefData);
            }

            if (ioModel.HasTypesDefinition)
            {
                // Direct DLG file can have customTypes description
                DLGTypesDefPersistence.ReadTypesDef(iNode, ioModel.TypesDefData);
            }
            // File info is loaded last, so any resource handling that LoadFileInfo starts runs
            // after the design, code and definitions are already in the model.
            if (ioModel.HasDesign)
            {
                VSDModelObject fileInfoNode = iNode.GetProperty("FileInfo");
                if (fileInfoNode != null)
                {
                    DLGFileInfoPersistence.LoadFileInfo(fileInfoNode, ioModel);
                }
            }
        }

        /// <summary>
		/// Saves the model in an XML data stream
		/// </summary>
		/// <param name="iModel"></param>
		/// <returns></returns>
        public VSDModelObject Save(DLGDialogModel iModel)
        {
            VSDModelObject node = new VSDModelObject(VSDModelObjectType.MOT_Class);
            // Built from the constants, for example "1.1", which GetVersion parses back into 1 and
            // 1.
            string strVersion = DLGModelPersistenceV2.DDMajorVersion + "." + DLGModelPersistenceV2.DDMinorVersion;
            node.SetAttribute("Version", strVersion);

            if (iModel.HasDesign)
            {
                //Ecriture des données concernant le design
                VSDModelObject designNode = _designPersistence.Save(iModel);
                node.SetProperty("DesignModel", designNode);

                VSDModelObject codeModelNode = _codePersistence.Save(iModel.CodeModel);
                node.SetProperty("CodeModel", codeModelNode);

                // These marker attributes are written only as "true", and Load in this class does
                // not read them.
                node.SetAttribute("HasDesign", "true");
            }

            if (iModel.HasWidgetDefinition)
            {
                // The widget and types definitions are written into the root node passed in, not
                // into a child returned to this method.
                DLGWidgetDefPersistence.WriteWidget(iModel.WidgetDefData, node);
                node.SetAttribute("HasWidgetDef", "true");
            }
            if (iModel.HasTypesDefinition)
            {
                DLGTypesDefPersistence.WriteTypesDef(iModel.TypesDefData, node);
                node.SetAttribute("HasTypeDef", "true");
            }
            // File info is written last, matching the order in which Load reads it.
            if (iModel.HasDesign)
            {
                VSDModelObject fileInfoNode = DLGFileInfoPersistence.SaveFileInfo(iModel);
                node.SetProperty("FileInfo", fileInfoNode);
            }

            return node;
        }
    }
}
