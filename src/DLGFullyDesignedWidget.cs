/*
 * Models a container whose content is a single widget built from a design stored in its
 * descriptor. The constructor builds that widget through the persistence layer and places it in a
 * 1x1 grid with no border. That widget is the only displayed child, kept in a list separate from
 * the ordinary children.
 */
using System.Collections.Generic;

using System.Drawing;
using System.Windows.Forms;

using com.quavanex.alsavel.codegen.Infra.Interfaces.ComponentModel;
using com.quavanex.alsavel.codegen.Dialog.Model.ComponentModel;
using com.quavanex.alsavel.codegen.Dialog.Model.Persistence;

namespace com.quavanex.alsavel.codegen.Dialog.Model
{
    public class DLGFullyDesignedWidget : DLGContainer
    {
        private DLGWidget                 _design;
        private List<DLGWidget>           _visibleChild;

        public DLGFullyDesignedWidget( DLGDialogModel iDialogModel, VSDComponentDescriptor iComponentModel ) : base( iDialogModel, iComponentModel )
        {
            _numRows = 1;
            _numCols = 1;
            _borderSize = new Rectangle();
            SetMinimalSize(new Size( 20, 20 ));
            _visibleChild = new List<DLGWidget>();

            // The cast throws InvalidCastException if the descriptor is not a
            // DLGComponentDescriptor.
            DLGComponentDescriptor descriptor = (DLGComponentDescriptor)iComponentModel;
            VSDModelObject designDesc = descriptor.Design;
            _design = DLGModelPersistence.CreateWidgetDesign( designDesc, iDialogModel );

            // The design widget gets a fresh grid constraint so it is laid out in the single cell
            // of this 1x1 grid.
            _design.LayoutConstraint = new DLGGridLayoutConstraint();
            _visibleChild.Add( _design );
        }

        public DLGWidget Design
        {
            get { return _design; }
        }

        public override List<DLGWidget> DisplayedChildren
        {
            get { return _visibleChild; }
        }
    }
}
