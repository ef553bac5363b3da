/*
 * A layout container used as a tab page, starting with a 50 by 50 minimal size, 5-unit borders and
 * 5-unit gaps between rows and columns.
 */
using System.Drawing;

using com.quavanex.alsavel.codegen.Infra.Interfaces.ComponentModel;

namespace com.quavanex.alsavel.codegen.Dialog.Model
{
	public class DLGTabPage : DLGLayoutContainer
	{
		/**
		 * Assume that descriptor is a tab page descriptor
		 */
		public DLGTabPage(DLGDialogModel iDialogModel, VSDComponentDescriptor iComponentModel) : base(iDialogModel,iComponentModel) 
		{
			SetMinimalSize(new Size(50,50));
			_borderSize= new Rectangle(5,5,5,5);
			_interRowSize = 5;
			_interColSize = 5;
		}
	}
}
