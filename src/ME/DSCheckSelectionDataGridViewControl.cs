using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using torneTec.PlatformObjects.ME.Resources;

namespace torneTec.PlatformObjects.ME {
	/// <summary>
	/// Defines a selection data grid view control with unique checkable rows.
	/// </summary>
    public class DSCheckSelectionDataGridViewControl : UserControl
    {
        /// <summary>
        /// Set by InitData and stays null until then; it is passed to every interface returned by
        /// GetSelectedInterface.
        /// </summary>
        private PmMeInterfaceSelection m_MEInterfaceSelection;

		/// <summary>
		/// Inititalize an instance of <see cref="DSCheckSelectionDataGridViewControl"/> class and set the columns names.
		/// </summary>
		public DSCheckSelectionDataGridViewControl()
		{
			InitializeComponent();

			// The order of these three columns fixes the cell order used in InitData and
			// GetSelectedInterface.
			m_SelectionDataGridView.Columns.Add(MeResources.IDS_MEInterfaceSelectionDialog_ColumnCaption_Name, MeResources.IDS_MEInterfaceSelectionDialog_ColumnCaption_Name);
			m_SelectionDataGridView.Columns.Add(MeResources.IDS_MEInterfaceSelectionDialog_ColumnCaption_SerialNumber, MeResources.IDS_MEInterfaceSelectionDialog_ColumnCaption_SerialNumber);
			m_SelectionDataGridView.Columns.Add(MeResources.IDS_MEInterfaceSelectionDialog_ColumnCaption_Comment, MeResources.IDS_MEInterfaceSelectionDialog_ColumnCaption_Comment);
			foreach (DataGridViewColumn column in m_SelectionDataGridView.Columns)
			{
				column.ReadOnly = true;
				// Rows stay in insertion order, so the unavailable entry remains at the top.
				column.SortMode = DataGridViewColumnSortMode.NotSortable;
			}
		}

		/// <summary>
		/// Inititalize the <see cref="DSCheckSelectionDataGridViewControl"/>
		/// </summary>
		/// <param name="MEInterfaceSelection"><see cref="PmMeInterfaceSelection"/> object with the available ME interfaces </param>
		public void InitData(PmMeInterfaceSelection MEInterfaceSelection)
		{
			m_MEInterfaceSelection = MEInterfaceSelection;
			// The list is refreshed before it is read, so the grid shows the current interfaces.
			m_MEInterfaceSelection.UpdateAvailableInterfaces();
			PmMeInterfaces availableInterfaces = m_MEInterfaceSelection.GetAvailableInterfaces();
			PmMeInterface selectedInterface = m_MEInterfaceSelection.GetSelectedInterface();

			// Clear the old values.
			m_SelectionDataGridView.Rows.Clear();
			bool bFound = false;
			foreach (PmMeInterface meInterface in availableInterfaces)
			{
				var dataRow = new DataGridViewRow();
				dataRow.CreateCells(m_SelectionDataGridView, meInterface.Name, meInterface.SerialNumber, meInterface.Comment);
				int rowIndex = m_SelectionDataGridView.Rows.Add(dataRow);
				// Matching is by Name only, and bFound keeps the first matching row checked even
				// if a later row repeats the name.
				if ((selectedInterface != null) && (!bFound) && (selectedInterface.Name == meInterface.Name))
				{
					bFound = true;
					m_SelectionDataGridView.SelectedRow = rowIndex;
				}
			}

			// The selected interface is not available anymore.
			if (!bFound)
			{
				if (selectedInterface != null)
				{
					// add it to the grid view, mark it as unavailable and make it checked.
					var dataRow = new DataGridViewRow();
					// The grid's existing font style is kept and italic is added to it.
					dataRow.DefaultCellStyle.Font = new Font(m_SelectionDataGridView.Font, m_SelectionDataGridView.Font.Style | FontStyle.Italic);
					dataRow.DefaultCellStyle.ForeColor = SystemColors.GrayText;
					dataRow.CreateCells(m_SelectionDataGridView, selectedInterface.Name, selectedInterface.SerialNumber, selectedInterface.Comment);
					// Inserting at index 0 shifts the rows added above down by one, so the missing
					// interface is listed first and row 0 is checked.
					m_SelectionDataGridView.Rows.Insert(0, dataRow);
					m_SelectionDataGridView.SelectedRow = 0;
				}
				else
				{
					// there is no a selected ME interface, make the first one checked
					if (0 < m_SelectionDataGridView.Rows.Count)
					{
						m_SelectionDataGridView.SelectedRow = 0;
					}
				}
			}
		}

		/// <summary>
		/// Return the selected interface.
		/// </summary>
		/// <returns>The selected interface.</returns>
		public PmMeInterface GetSelectedInterface()
		{
			if (m_SelectionDataGridView.Rows.Count > 0)
			{
				// Cells 0, 1 and 2 are read as name, serial number and comment, matching the
				// column order added in the constructor.
				DataGridViewRow row = m_SelectionDataGridView.Rows[m_SelectionDataGridView.SelectedRow];
				return new PmMeInterface(m_MEInterfaceSelection, row.Cells[0].Value.ToString(), row.Cells[1].Value.ToString(), row.Cells[2].Value.ToString());
			}
			else
			{
				// With no rows, an interface with empty fields is returned instead of null.
				return new PmMeInterface(m_MEInterfaceSelection, "", "", "");
			}
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
        {
            this.m_SelectionDataGridView = new Controls.CheckSelectionDataGridView();
            ((System.ComponentModel.ISupportInitialize)(this.m_SelectionDataGridView)).BeginInit();
            this.SuspendLayout();
            // 
            // m_SelectionDataGridView
            // 
            this.m_SelectionDataGridView.AllowUserToResizeRows = false;
            this.m_SelectionDataGridView.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.m_SelectionDataGridView.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.m_SelectionDataGridView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_SelectionDataGridView.Location = new System.Drawing.Point(0, 0);
            this.m_SelectionDataGridView.Name = "m_SelectionDataGridView";
            this.m_SelectionDataGridView.Size = new System.Drawing.Size(150, 150);
            this.m_SelectionDataGridView.TabIndex = 0;
            // 
            // DSCheckSelectionDataGridViewControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.m_SelectionDataGridView);
            this.Name = "DSCheckSelectionDataGridViewControl";
            ((System.ComponentModel.ISupportInitialize)(this.m_SelectionDataGridView)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion

        private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// <see cref="torneTec.PlatformObjects.Controls.CheckSelectionDataGridView"/> object which show all available interfaces. 
		/// </summary>
		private torneTec.PlatformObjects.Controls.CheckSelectionDataGridView m_SelectionDataGridView;
    }
}
