namespace ZENLEREX.Win.Frm
{
    using C1.Win.C1FlexGrid;
    using ZENLEREX.Win.Common;
    using ZENLEREX.Win.UserControl;
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Windows.Forms;

    /// <summary>
    /// Base of the tree-and-grid lists: a toolbar, the inputs of InputControlsStylesCode in the
    /// title bar, and QueryReturnTable shown as a tree of parent codes beside a grid.
    /// </summary>
    public class FrmTreeList : Form
    {
        protected TreeView treeView1 = new TreeView();
        protected C1FlexGrid gridQuery1 = new C1FlexGrid();
        protected ToolBar toolBarBase = new ToolBar();
        protected ImageList imageListBase = new ImageList();
        protected Panel TitleBar = new Panel();
        /// <summary>
        /// The key of the current grid row, filled by UpdateBrowseRowQueryCondition.
        /// </summary>
        protected DataTable BrowseRowQueryCondition = new DataTable("QueryCondition");

        public event EventHandler InputComboBoxSelectedIndexChanged;

        public FrmTreeList()
        {
            this.toolBarBase.ImageList = this.imageListBase;
            this.TitleBar.Dock = DockStyle.Top;
            this.treeView1.Dock = DockStyle.Left;
            this.gridQuery1.Dock = DockStyle.Fill;
            base.Controls.AddRange(new Control[] { this.gridQuery1, this.treeView1, this.TitleBar, this.toolBarBase });
            // The list's keys reach the form wherever the focus is.
            base.KeyPreview = true;
        }

        public string BrowseQueryConditionColmnsCode { get; set; }
        public string BrowseQueryConditionComColmnsCode { get; set; }
        public string InputControlsStylesCode { get; set; }
        public string ServerDelOperationObjectCode { get; set; }
        public string ServerQueryOperationObjectCode { get; set; }
        public bool StateExplain { get; set; }
        public string TreeCodeFieldCode { get; set; }
        public string TreeEndFlagFieldCode { get; set; }
        public string TreeGridConnectCode { get; set; }
        public string TreeNameFieldCode { get; set; }
        public string TreeParentFieldCode { get; set; }
        public string TreeRootName { get; set; }
        public DataTable QueryReturnTable { get; private set; }

        /// <summary>
        /// Builds the inputs before the Load event, so the form's Load handler finds them.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.Text = this.TreeRootName;
            CommonFunction.CreateInputControls(this.TitleBar, this.InputControlsStylesCode);
            foreach (Control control in this.TitleBar.Controls)
            {
                if (control is InputComboBox)
                {
                    ((InputComboBox) control).SelectedIndexChanged += (sender, args) => this.InputComboBoxSelectedIndexChanged?.Invoke(sender, args);
                }
            }
            base.OnLoad(e);
        }

        /// <summary>
        /// F1 shows the help: the toolbar's buttons with their tips.
        /// </summary>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            if (e.KeyCode == Keys.F1)
            {
                string help = string.Empty;
                foreach (ToolBarButton button in this.toolBarBase.Buttons)
                {
                    help += (button.Text == "") ? "" : (button.Text + "：" + button.ToolTipText + "\n");
                }
                MessageWindow.Show(help, this.TreeRootName + "帮助", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
        }

        /// <summary>
        /// Shows the rows the server returns for the condition in tree and grid. The tree follows
        /// the table, so what the edit dialog saves into it or a delete removes shows at once.
        /// </summary>
        public void QueryOperation(DataTable Condition)
        {
            DataSet set = AccessDataSet.Execute(this.ServerQueryOperationObjectCode, Condition);
            if (set != null)
            {
                this.QueryReturnTable = set.Tables[0];
                this.QueryReturnTable.RowChanged += (sender, e) => this.FillTree();
                this.QueryReturnTable.RowDeleted += (sender, e) => this.FillTree();
                this.gridQuery1.DataSource = this.QueryReturnTable;
                this.FillTree();
            }
        }

        /// <summary>
        /// Sorted by code, each parent comes before its children.
        /// </summary>
        private void FillTree()
        {
            Dictionary<string, TreeNode> nodes = new Dictionary<string, TreeNode>();
            this.treeView1.Nodes.Clear();
            TreeNode root = this.treeView1.Nodes.Add(this.TreeRootName);
            foreach (DataRowView row in new DataView(this.QueryReturnTable, "", this.TreeCodeFieldCode, DataViewRowState.CurrentRows))
            {
                TreeNode parent;
                string code = row[this.TreeCodeFieldCode].ToString();
                nodes[code] = (nodes.TryGetValue(row[this.TreeParentFieldCode].ToString(), out parent) ? parent : root).Nodes.Add(code + " " + row[this.TreeNameFieldCode]);
            }
            root.ExpandAll();
        }

        /// <summary>
        /// The current grid row, or null while no data row is current.
        /// </summary>
        private DataRow CurrentRow
        {
            get
            {
                if ((this.gridQuery1.Rows.Count == this.gridQuery1.Rows.Fixed) || (this.gridQuery1.Row == (this.gridQuery1.Rows.Fixed - 1)))
                {
                    return null;
                }
                return this.QueryReturnTable.DefaultView[this.gridQuery1.Row - this.gridQuery1.Rows.Fixed].Row;
            }
        }

        /// <summary>
        /// Fills BrowseRowQueryCondition with the combo box's value and the current row's code.
        /// </summary>
        public void UpdateBrowseRowQueryCondition()
        {
            InputComboBox box = (InputComboBox) CommonFunction.FindControl(this, this.BrowseQueryConditionComColmnsCode);
            CommonFunction.SetCondition(this.BrowseRowQueryCondition, this.BrowseQueryConditionComColmnsCode, box.SelectedValue.ToString(), this.BrowseQueryConditionColmnsCode, this.CurrentRow[this.BrowseQueryConditionColmnsCode].ToString());
        }

        /// <summary>
        /// Deletes the current row on the server after a confirmation, then from QueryReturnTable.
        /// </summary>
        public void DeleteOperation()
        {
            DataRow row = this.CurrentRow;
            if ((row != null) && (MessageWindow.Show("确实要删除当前记录吗？", StaticVariable.MessageBoxTitle, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes))
            {
                this.UpdateBrowseRowQueryCondition();
                if (AccessDataSet.Execute(this.ServerDelOperationObjectCode, this.BrowseRowQueryCondition) != null)
                {
                    this.QueryReturnTable.Rows.Remove(row);
                }
            }
        }
    }
}
