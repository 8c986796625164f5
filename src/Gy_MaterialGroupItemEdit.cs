/*
 * Edit dialog for one material group item, opened modally by the item list, which sets
 * OperationState, Copy, QueryCondition, QueryData and the group code and name beforehand. On load,
 * states 1 and 2 and copies fetch the record by QueryCondition and show it, and the caller's group
 * code and name are then written into the inputs unless the state is 2. Saving validates the
 * inputs and derives the parent code and level from the entered code through the code scheme. It
 * then sends an insert (state 0) or update (state 1) data set to the web service. After a
 * successful save the record is queried again through the shared QueryOperation so the caller's
 * QueryData table can be updated.
 */
namespace ZENLEREX.Client.Gy
{
    using ZENLEREX.Win.Common;
    using ZENLEREX.Win.Frm;
    using ZENLEREX.Win.UserControl;
    using System;
    using System.ComponentModel;
    using System.Data;
    using System.Drawing;
    using System.Windows.Forms;

    public class Gy_MaterialGroupItemEdit : FrmCodeSchemeInput
    {
        private Container components = null;
        /// <summary>
        /// Set by the caller through MaterialGroupCode before ShowDialog; the Load handler copies
        /// it and the name into inputs in every state except 2.
        /// </summary>
        private string sMaterialGroupCode = string.Empty;
        private string sMaterialGroupName = string.Empty;

        public Gy_MaterialGroupItemEdit()
        {
            this.InitializeComponent();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            CancelOperationButton.Name = "CancelOperationButton";
            CancelOperationButton.Click += new EventHandler(this.CancelOperationButton_Click);
            SaveButton.Name = "SaveButton";
            SaveButton.Click += new EventHandler(this.SaveButton_Click);
            base.AutoScaleBaseSize = new Size(6, 14);
            base.ClientSize = new Size(392, 81);
            base.CodeInputObjectCode = "MaterialGroupItemCode";
            base.CodeLevelObjectCode = "CodeLevel";
            base.CodeSchemeCode = "Gy_MaterialGroupItem";
            base.CodeSchemeShowObjectCode = "ShowCodeScheme";
            base.InputControlsStylesCode = "Gy_MaterialGroupItemEdit";
            base.Name = "Gy_MaterialGroupItemEdit";
            base.ParentCodeObjectCode = "ParentCode";
            base.QueryConditionComObjectCode = "MaterialGroupCode";
            base.QueryConditionObjectCode = "MaterialGroupItemCode";
            base.ServerInsertOperationObjectCode = "Gy_MaterialGroupItem_Insert";
            base.ServerQueryOperationObjectCode = "Gy_MaterialGroupItem_QueryOne";
            base.ServerUpdateOperationObjectCode = "Gy_MaterialGroupItem_Update";
            this.Text = "物料组项目";
            base.OperationStateChange += new EventHandler(this.Gy_MaterialEdit_OperationStateChange);
            base.Load += new EventHandler(this.Gy_MaterialEdit_Load);
        }

        /// <summary>
        /// Returns true only after the web service accepts the data. Every failure path (invalid
        /// input, bad code, service error) shows a message and returns false, which keeps the
        /// dialog open.
        /// </summary>
        private bool SaveOperation()
        {
            string parentCode = null;
            int codeLevel = 0;
            string message = null;
            if (!base.CommonlyInputDataValidity())
            {
                return false;
            }
            CommonFunction function = new CommonFunction();
            MyInputText codeInput = (MyInputText) base.FindControl(base.CodeInputObjectCode);
            // On failure the message is shown and the code box gets focus so the user can correct
            // it. On success the parent code and level are written back into inputs so they travel
            // in the saved data set.
            if (!function.GetParentCode(codeInput.TextBoxText.Trim(), base.CodeScheme, ref parentCode, ref codeLevel, ref message))
            {
                MessageWindow.Show(message, StaticVariable.MessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                codeInput.Focus();
                return false;
            }
            ((MyInputText) base.FindControl(base.ParentCodeObjectCode)).TextBoxText = parentCode;
            ((MyInputText) base.FindControl(base.CodeLevelObjectCode)).TextBoxText = codeLevel.ToString();
            DataSet ds = null;
            // The state chooses the server operation: 0 builds an insert request and 1 an update
            // request, both filled from the inputs by CommonlyInputGetData.
            if (base.OperationState == 0)
            {
                ds = new AccessDataSet().CreatInDataSet(base.ServerInsertOperationObjectCode);
                base.CommonlyInputGetData(ds);
            }
            if (base.OperationState == 1)
            {
                ds = new AccessDataSet().CreatInDataSet(base.ServerUpdateOperationObjectCode);
                base.CommonlyInputGetData(ds);
            }
            DataSet outDataSet = null;
            if (StaticVariable.sZENLEREXWebService.Execute(ds, ref outDataSet))
            {
                // QueryData is the list's result table handed in by the caller; it is refreshed
                // only when the caller supplied one. UpdateQueryCondition runs first because
                // QueryOperation sends base.QueryCondition as the lookup key.
                if (base.QueryData != null)
                {
                    base.UpdateQueryCondition();
                    DataSet queryDataSet;
                    if (this.QueryOperation(base.ServerQueryOperationObjectCode, out queryDataSet))
                    {
                        base.UpdateQueryData(queryDataSet.Tables[base.MainTableName]);
                    }
                }
                MessageWindow.Show("保存完毕！", StaticVariable.MessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return true;
            }
            // A failed call is expected to return an "Exception" table whose first row carries the
            // server message.
            MessageWindow.Show(outDataSet.Tables["Exception"].Rows[0]["Message"].ToString().Trim(), StaticVariable.MessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Hand);
            return false;
        }

        /// <summary>
        /// Succeeds only when the query works and the main table holds a row. An empty result means
        /// the record no longer exists, and this is reported to the user.
        /// </summary>
        private bool BrowseOperation()
        {
            DataSet set;
            if (this.QueryOperation(base.ServerQueryOperationObjectCode, out set))
            {
                if (set.Tables[base.MainTableName].Rows.Count != 0)
                {
                    base.CommonlyInputBrowseData(set);
                    return true;
                }
                MessageWindow.Show("当前记录已被删除！", StaticVariable.MessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
            return false;
        }

        /// <summary>
        /// The caller's QueryCondition table is attached to the request and detached again on both
        /// paths. A DataTable can belong to only one DataSet, so leaving it attached would make the
        /// next query fail when it adds the same table.
        /// </summary>
        private bool QueryOperation(string ObjectCode, out DataSet OutDataSet)
        {
            OutDataSet = null;
            DataSet set = new AccessDataSet().CreatInDataSet(ObjectCode);
            set.Tables.Add(base.QueryCondition);
            if (StaticVariable.sZENLEREXWebService.Execute(set, ref OutDataSet))
            {
                set.Tables.Remove("QueryCondition");
                set = null;
                return true;
            }
            set.Tables.Remove("QueryCondition");
            set = null;
            MessageWindow.Show(OutDataSet.Tables["Exception"].Rows[0]["Message"].ToString().Trim(), StaticVariable.MessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Hand);
            return false;
        }

        private void Gy_MaterialEdit_Load(object sender, EventArgs e)
        {
            // Update, browse and copy start from an existing record. If it cannot be loaded,
            // IsAllowOperation is cleared.
            if (((base.OperationState == 1) || (base.OperationState == 2)) || base.Copy)
            {
                if (!this.BrowseOperation())
                {
                    base.IsAllowOperation = false;
                }
            }
            base.GetCodeScheme(base.CodeSchemeCode, base.CodeSchemeShowObjectCode);
            // For states 0 and 1 the group code and name come from the list's combo box. In state
            // 2 the loaded values are left as shown.
            if (base.OperationState != 2)
            {
                ((MyInputText) base.FindControl("MaterialGroupCode")).TextBoxText = this.sMaterialGroupCode;
                ((MyInputText) base.FindControl("MaterialGroupName")).TextBoxText = this.sMaterialGroupName;
            }
        }

        private void SaveButton_Click(object sender, EventArgs e)
        {
            if (this.SaveOperation())
            {
                // After a plain insert the dialog stays open and OperationState is set to 0 again
                // so another item can be entered. After a copy or an update the dialog closes.
                if ((base.OperationState == 0) && !base.Copy)
                {
                    base.OperationState = 0;
                }
                else
                {
                    base.Close();
                }
            }
        }

        private void CancelOperationButton_Click(object sender, EventArgs e)
        {
            base.Close();
        }

        private void Gy_MaterialEdit_OperationStateChange(object sender, EventArgs e)
        {
            // Only state 2 touches the button. Other states leave its Enabled value unchanged.
            if (base.OperationState == 2)
            {
                this.SaveButton.Enabled = false;
            }
        }

        /// <summary>
        /// Group code the item belongs to, supplied by the list from its combo box selection.
        /// </summary>
        public string MaterialGroupCode
        {
            get
            {
                return this.sMaterialGroupCode;
            }
            set
            {
                this.sMaterialGroupCode = value;
            }
        }

        /// <summary>
        /// Display name of that group, shown read-only alongside the code.
        /// </summary>
        public string MaterialGroupName
        {
            get
            {
                return this.sMaterialGroupName;
            }
            set
            {
                this.sMaterialGroupName = value;
            }
        }
    }
}
