/*
 * Modal window that lists the names of definition files that failed to load, under a message and
 * window title taken from the global resource catalogs.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using com.quavanex.alsavel.codegen.Infra.Interfaces;

namespace com.quavanex.alsavel.codegen.Dialog.Model.ComponentModel
{
	internal class DLGDefLoadingErrorWnd : VSDDialog
	{
		private System.Windows.Forms.Label _errorLabel;
		private System.Windows.Forms.ListBox _failedList;
		
		public DLGDefLoadingErrorWnd()
		{
			InitializeComponent();
			_errorLabel.Text = VSDGlobalResourceHandler.GetMessage("IDDDesignerMsg", "DefinitionsNotLoaded");
			this.Text = VSDGlobalResourceHandler.GetMessage("VSDPlatformMsg", "ProductName");
		}

		public void AddFailedItem(string iName, string iError)
		{
			// Only the name reaches the list box; one line is added per call, in call order.
			_failedList.Items.Add(iName);
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this._errorLabel = new System.Windows.Forms.Label();
			this._failedList = new System.Windows.Forms.ListBox();
			this.SuspendLayout();
			// 
			// _errorLabel
			// 
			this._errorLabel.AutoSize = true;
			this._errorLabel.Location = new System.Drawing.Point(12, 9);
			this._errorLabel.Name = "_errorLabel";
			this._errorLabel.Size = new System.Drawing.Size(35, 13);
			this._errorLabel.TabIndex = 0;
			// 
			// _failedList
			// 
			this._failedList.FormattingEnabled = true;
			this._failedList.Location = new System.Drawing.Point(12, 33);
			this._failedList.Name = "_failedList";
			this._failedList.Size = new System.Drawing.Size(314, 238);
			this._failedList.TabIndex = 1;
			this._failedList.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom
					| System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			// 
			// DLGDefLoadingErrorWnd
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(338, 300);
			this.Controls.Add(this._failedList);
			this.Controls.Add(this._errorLabel);
			this.Name = "DLGDefLoadingErrorWnd";
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion
	}
}
