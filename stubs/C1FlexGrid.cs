// Stand-in for ComponentOne's C1FlexGrid grid control, which no package registry serves: a
// DataGridView with the members the list uses. As in C1FlexGrid, the rows count the one fixed
// header row, and Row counts from the header, Fixed - 1 while no data row is current.
namespace C1.Win.C1FlexGrid
{
    using System.Windows.Forms;

    public class C1FlexGrid : DataGridView
    {
        public C1FlexGrid()
        {
            base.ReadOnly = true;
            base.AllowUserToAddRows = false;
            base.MultiSelect = false;
            base.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            this.Rows = new RowCollection { Grid = this };
        }

        public new RowCollection Rows { get; private set; }

        public int Row
        {
            get { return (base.CurrentCell == null) ? (this.Rows.Fixed - 1) : (base.CurrentCell.RowIndex + this.Rows.Fixed); }
        }

        public class RowCollection
        {
            internal DataGridView Grid;
            public int Fixed = 1;

            public int Count
            {
                get { return this.Grid.RowCount + this.Fixed; }
                set { this.Grid.RowCount = value - this.Fixed; }
            }
        }
    }
}
