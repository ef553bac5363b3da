using System;
using System.Drawing;
using System.Drawing.Design;
using System.ComponentModel;

using com.quavanex.alsavel.codegen.Infra.Interfaces.ComponentModel;
using com.quavanex.alsavel.codegen.Infra.Interfaces;

namespace com.quavanex.alsavel.codegen.Dialog.Model.ComponentModel
{
    /// <summary>
    /// Represents a resource file property.
    /// </summary>
    public class DLGResourceProperty : DLGLockableProperty
    {
        /// <summary>
        /// Resource property constructor
        /// </summary>
        /// <param name="iPropertyName">Resource property name</param>
        public DLGResourceProperty(string iPropertyName)
            : base(iPropertyName)
        {
        }

        /// <summary>
        /// Sets the value
        /// </summary>
        /// <param name="component">Component the property belongs to</param>
        /// <param name="value">New value of the property</param>
        public override void SetValue(object component, object value)
        {
            // A value ending in a backslash is refused; null, empty and non-string values pass
            // straight to the base setter.
            string sValue = value as string;
            if( (sValue != null) && (sValue.Length > 0) && (sValue[sValue.Length-1] == '\\') )
            {
                string msg   = VSDGlobalResourceHandler.GetMessage("IDDDesignerMsg", "InvalidResourceValue");
                // Throwing here leaves the stored value unchanged, because the base setter is
                // never reached.
                throw new NotSupportedException(msg);
            }

            base.SetValue(component, value);
        }
    }

    /// <summary>
    /// Represents an icon resource file property
    /// </summary>
    public class DLGIconProperty : DLGResourceProperty
    {
        /// <summary>
        /// Resource Icon constructor
        /// </summary>
        /// <param name="iPropertyName">Resource name</param>
        public DLGIconProperty(string iPropertyName)
            : base(iPropertyName)
        {
        }

        /// <summary>
        /// Gets the resource editor
        /// </summary>
        /// <param name="editorBaseType">Type of the editor</param>
        public override object GetEditor(Type editorBaseType)
        {
            // A read-only icon property keeps the base editor, so the icon picker is offered only
            // when the value can be edited.
            if (IsReadOnly)
                return base.GetEditor(editorBaseType);

            return new DLGIconEditor();
        }
    }
}
