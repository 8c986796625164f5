namespace ZENLEREX.Win.Frm
{
    using ZENLEREX.Win.Common;
    using ZENLEREX.Win.UserControl;
    using System;
    using System.Data;
    using System.Drawing;
    using System.Windows.Forms;

    /// <summary>
    /// Base of the dialogs that enter one record whose code follows a code scheme: the inputs of
    /// InputControlsStylesCode above Save and Cancel. OperationState 0 adds, 1 updates, 2 browses.
    /// </summary>
    public class FrmCodeSchemeInput : Form
    {
        protected Button SaveButton = new Button();
        protected Button CancelOperationButton = new Button();
        private int operationState;

        public event EventHandler OperationStateChange;

        public FrmCodeSchemeInput()
        {
            this.SaveButton.Text = "保存";
            this.CancelOperationButton.Text = "取消";
            base.Controls.AddRange(new Control[] { this.SaveButton, this.CancelOperationButton });
            base.StartPosition = FormStartPosition.CenterParent;
        }

        public string CodeInputObjectCode { get; set; }
        public string CodeLevelObjectCode { get; set; }
        public string CodeSchemeCode { get; set; }
        public string CodeSchemeShowObjectCode { get; set; }
        public string InputControlsStylesCode { get; set; }
        public string ParentCodeObjectCode { get; set; }
        public string QueryConditionComObjectCode { get; set; }
        public string QueryConditionObjectCode { get; set; }
        public string ServerInsertOperationObjectCode { get; set; }
        public string ServerQueryOperationObjectCode { get; set; }
        public string ServerUpdateOperationObjectCode { get; set; }
        public bool Copy { get; set; }
        /// <summary>
        /// The key of the record to read, in a table named QueryCondition.
        /// </summary>
        public DataTable QueryCondition { get; set; }
        /// <summary>
        /// The list's table, which takes each record saved.
        /// </summary>
        public DataTable QueryData { get; set; }
        public string CodeScheme { get; private set; }

        /// <summary>
        /// The server's table: the operation codes less their last part.
        /// </summary>
        public string MainTableName
        {
            get { return this.ServerQueryOperationObjectCode.Remove(this.ServerQueryOperationObjectCode.LastIndexOf('_')); }
        }

        public bool IsAllowOperation
        {
            get { return this.SaveButton.Enabled; }
            set { this.SaveButton.Enabled = value; }
        }

        /// <summary>
        /// State 0 empties the inputs a user types into, for the next record; state 2 makes every
        /// input read-only.
        /// </summary>
        public int OperationState
        {
            get
            {
                return this.operationState;
            }
            set
            {
                this.operationState = value;
                foreach (Control control in base.Controls)
                {
                    MyInputText text = control as MyInputText;
                    if ((text != null) && (value == 0) && !text.ReadOnly)
                    {
                        text.TextBoxText = string.Empty;
                    }
                    if ((text != null) && (value == 2))
                    {
                        text.ReadOnly = true;
                    }
                }
                this.OperationStateChange?.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Builds the inputs and applies the state set before showing, then raises Load.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            int top = CommonFunction.CreateInputControls(this, this.InputControlsStylesCode);
            this.SaveButton.SetBounds(130, top + 4, 80, 26);
            this.CancelOperationButton.SetBounds(220, top + 4, 80, 26);
            base.ClientSize = new Size(base.ClientSize.Width, top + 40);
            this.OperationState = this.operationState;
            base.OnLoad(e);
        }

        public Control FindControl(string Code)
        {
            return CommonFunction.FindControl(this, Code);
        }

        /// <summary>
        /// Names the first required input left empty and gives it the focus.
        /// </summary>
        public bool CommonlyInputDataValidity()
        {
            foreach (Control control in base.Controls)
            {
                DataRow style = control.Tag as DataRow;
                if ((style != null) && (style["Required"].ToString() == "1") && (control.Text.Trim() == ""))
                {
                    MessageWindow.Show(style["Caption"] + "不能为空！", StaticVariable.MessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    control.Focus();
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Adds to the request a MainTableName table with one row of every input's text.
        /// </summary>
        public void CommonlyInputGetData(DataSet InDataSet)
        {
            DataTable table = InDataSet.Tables.Add(this.MainTableName);
            foreach (Control control in base.Controls)
            {
                if (control is MyInputText)
                {
                    table.Columns.Add(control.Name);
                }
            }
            DataRow row = table.Rows.Add();
            foreach (DataColumn column in table.Columns)
            {
                row[column] = this.FindControl(column.ColumnName).Text.Trim();
            }
        }

        /// <summary>
        /// Shows the first row of the MainTableName table in the inputs of the same names.
        /// </summary>
        public void CommonlyInputBrowseData(DataSet OutDataSet)
        {
            DataTable table = OutDataSet.Tables[this.MainTableName];
            foreach (DataColumn column in table.Columns)
            {
                MyInputText text = this.FindControl(column.ColumnName) as MyInputText;
                if (text != null)
                {
                    text.TextBoxText = table.Rows[0][column].ToString();
                }
            }
        }

        /// <summary>
        /// Reads the code scheme (such as 2-2) from the server into CodeScheme and shows it in the
        /// input ShowCode.
        /// </summary>
        public void GetCodeScheme(string Code, string ShowCode)
        {
            DataSet set = AccessDataSet.Execute("Gy_CodeScheme_QueryOne", CommonFunction.SetCondition(new DataTable("QueryCondition"), "CodeSchemeCode", Code));
            if ((set != null) && (set.Tables[0].Rows.Count != 0))
            {
                this.CodeScheme = set.Tables[0].Rows[0]["CodeScheme"].ToString();
                ((MyInputText) this.FindControl(ShowCode)).TextBoxText = this.CodeScheme;
            }
        }

        /// <summary>
        /// Points QueryCondition at the record in the inputs, so a save can read back what the
        /// server stored.
        /// </summary>
        public void UpdateQueryCondition()
        {
            this.QueryCondition = CommonFunction.SetCondition(this.QueryCondition ?? new DataTable("QueryCondition"), this.QueryConditionComObjectCode, this.FindControl(this.QueryConditionComObjectCode).Text.Trim(), this.QueryConditionObjectCode, this.FindControl(this.QueryConditionObjectCode).Text.Trim());
        }

        /// <summary>
        /// Puts the rows into QueryData, in place of a row with the same key.
        /// </summary>
        public void UpdateQueryData(DataTable Table)
        {
            this.QueryData.Merge(Table);
        }
    }
}
