// Part of the Team Foundation stand-in (see TeamFoundationServer.cs): plain replacements for the
// work item controls. The result grid lists a query's work items with the display fields as
// columns; the form control is a grid of the item's fields, editable where the field is.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.TeamFoundation.WorkItemTracking.Client;

namespace Microsoft.TeamFoundation.WorkItemTracking.Controls
{
    public class DisplayField
    {
        public DisplayField(string name, int width) { Name = name; Width = width; }
        public string Name { get; private set; }
        public int Width { get; private set; }
    }

    public class DisplayFieldCollection : IEnumerable
    {
        private readonly List<DisplayField> m_List = new List<DisplayField>();
        public int Count { get { return m_List.Count; } }
        public void Clear() { m_List.Clear(); }
        public void Add(DisplayField field) { m_List.Add(field); }
        public IEnumerator GetEnumerator() { return m_List.GetEnumerator(); }
    }

    public class SortFieldCollection : ArrayList { }

    public class ResultOptions
    {
        public ResultOptions(DisplayFieldCollection displayFields, SortFieldCollection sortFields)
        {
            DisplayFields = displayFields;
            SortFields = sortFields;
        }
        public DisplayFieldCollection DisplayFields { get; private set; }
        public SortFieldCollection SortFields { get; private set; }
    }

    public class WorkItemResultGrid : DataGridView
    {
        private WorkItemCollection m_Items;
        private bool m_Filling;

        /// <summary>
        /// This property and the others down to VirtualThumbTracking are only stored in this stub,
        /// and nothing here reads them, so dirty items are not bolded and no dirty column, sort
        /// colours or fill delay appear, unlike the Team Foundation result grid, which uses them in
        /// its display.
        /// </summary>
        public bool BoldDirtyItems { get; set; }
        public bool DisplayIsDirtyColumn { get; set; }
        public int PauseBeforeFill { get; set; }
        public ResultOptions ResultOptions { get; set; }
        public Color SortBackcolor { get; set; }
        public Color SortForecolor { get; set; }
        public bool StretchLastColumn { get; set; }
        public object ValueProvider { get; set; }
        public bool VirtualThumbTracking { get; set; }

        public WorkItemCollection WorkItemCollection
        {
            get { return m_Items; }
            set
            {
                // SelectionChanged is held back while the old rows go (their indexes would point
                // into the new collection) and the new ones come in. As a filled DataGridView
                // does, the first row is then selected, which raises SelectionChanged once.
                m_Filling = true;
                RowCount = 0;
                m_Items = value;
                Columns.Clear();
                if (value != null && ResultOptions != null)
                {
                    foreach (DisplayField df in ResultOptions.DisplayFields)
                    {
                        DataGridViewTextBoxColumn col = new DataGridViewTextBoxColumn();
                        col.Name = col.HeaderText = df.Name;
                        col.Width = df.Width;
                        Columns.Add(col);
                    }
                    RowCount = value.Count;
                    ClearSelection();
                }
                m_Filling = false;
                if (RowCount > 0)
                    Rows[0].Selected = true;
            }
        }

        protected override void OnSelectionChanged(EventArgs e)
        {
            if (!m_Filling)
                base.OnSelectionChanged(e);
        }

        protected override void OnCellValueNeeded(DataGridViewCellValueEventArgs e)
        {
            if (m_Items != null && e.RowIndex < m_Items.Count)
            {
                FieldCollection fields = m_Items[e.RowIndex].Fields;
                string name = Columns[e.ColumnIndex].Name;
                e.Value = fields.Contains(name) ? fields[name].Value : null;
            }
            base.OnCellValueNeeded(e);
        }
    }

    public class WorkItemFormControl : UserControl
    {
        private readonly DataGridView m_Grid = new DataGridView();
        private WorkItem m_Item;
        private bool m_ReadOnly;

        public WorkItemFormControl()
        {
            m_Grid.Dock = DockStyle.Fill;
            m_Grid.AllowUserToAddRows = false;
            m_Grid.AllowUserToDeleteRows = false;
            m_Grid.RowHeadersVisible = false;
            m_Grid.Columns.Add("Field", "Field");
            m_Grid.Columns.Add("Value", "Value");
            m_Grid.Columns[0].ReadOnly = true;
            m_Grid.Columns[1].AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            m_Grid.CellValueChanged += Grid_CellValueChanged;
            Controls.Add(m_Grid);
        }

        /// <summary>
        /// FormDefinition, LayoutTargetName and ServiceProvider are only stored: this stub always
        /// shows the item as a grid of fields and values, where the Team Foundation form control
        /// lays out the form that its definition describes.
        /// </summary>
        public object FormDefinition { get; set; }
        public string LayoutTargetName { get; set; }
        public IServiceProvider ServiceProvider { get; set; }
        public Color UserActionRequiredBackColor { get; set; }
        public Color UserActionRequiredForeColor { get; set; }
        public bool ReadOnly { get { return m_ReadOnly; } set { m_ReadOnly = value; Item = m_Item; } }

        public WorkItem Item
        {
            get { return m_Item; }
            set
            {
                if (m_Item != null)
                    m_Item.FieldChanged -= Item_FieldChanged;
                m_Item = null;
                m_Grid.Rows.Clear();
                if (value != null)
                    foreach (Field f in value.Fields)
                    {
                        int row = m_Grid.Rows.Add(f.Name, f.Value);
                        m_Grid.Rows[row].Cells[1].ReadOnly = m_ReadOnly || !f.IsEditable;
                        m_Grid.Rows[row].Tag = f;
                    }
                m_Item = value;
                // The form shows the item's current values, also those the program sets.
                if (value != null)
                    value.FieldChanged += Item_FieldChanged;
            }
        }

        private void Item_FieldChanged(object sender, WorkItemEventArgs e)
        {
            foreach (DataGridViewRow row in m_Grid.Rows)
                if (row.Tag == e.Field && !Equals(row.Cells[1].Value, e.Field.Value))
                    row.Cells[1].Value = e.Field.Value;
        }

        private void Grid_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            if (m_Item == null || e.RowIndex < 0 || e.ColumnIndex != 1)
                return;
            Field f = (Field)m_Grid.Rows[e.RowIndex].Tag;
            f.Value = m_Grid.Rows[e.RowIndex].Cells[1].Value;
        }
    }
}
