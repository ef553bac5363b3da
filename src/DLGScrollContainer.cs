/*
 * Models a scroll container with a single 1x1 grid cell and a 60x60 minimal size. Its border
 * values of 5, 5, 20 and 20 are set after the base constructor, so they replace the base values.
 */
using System.Drawing;
using System.Windows.Forms;

using com.quavanex.alsavel.codegen.Infra.Interfaces.ComponentModel;

namespace com.quavanex.alsavel.codegen.Dialog.Model
{
    /// <summary>
    /// Represents an IDD ScrollContainer
    /// </summary>
    public class DLGScrollContainer : DLGContainer
    {
        public DLGScrollContainer( DLGDialogModel iDialogModel, VSDComponentDescriptor iComponentModel )
            : base( iDialogModel, iComponentModel )
        {
            _numRows = 1;
            _numCols = 1;
            SetMinimalSize(new Size( 60, 60 ));
            _borderSize = new Rectangle( 5, 5, 20, 20 );
        }
    }
}
