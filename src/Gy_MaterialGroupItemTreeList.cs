/*
 * Tree-and-grid list of material group items belonging to the group selected in a combo box. The
 * list is reloaded by passing a one-row table holding the selected group code to the base
 * QueryOperation, and this happens on load, on Refresh and on every combo selection change.
 * Toolbar clicks and the F3, F5 and Ctrl+C keys go through SecurityOperation and then open
 * Gy_MaterialGroupItemEdit modally in state 0 (new or copy), 1 (update) or 2 (browse). The dialog
 * receives the group, the current row's query condition and the list's QueryReturnTable, so it can
 * refresh that table after a save.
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
    using System.Resources;
    using System.Windows.Forms;

    public class Gy_MaterialGroupItemTreeList : FrmTreeList
    {
        /// <summary>
        /// Each action button's Tag is the string that the click handler and SecurityOperation
        /// compare against.
        /// </summary>
        private ToolBarButton AddButton;
        private ToolBarButton UpdateButton;
        private ToolBarButton DelButton;
        private ToolBarButton ExitButton;
        private ToolBarButton CopyButton;
        private ToolBarButton RefreshButton;
        private ToolBarButton SysHelpButton;
        /// <summary>
        /// The two separators have no Tag, so clicks on them are ignored by the null check in the
        /// click handler.
        /// </summary>
        private ToolBarButton toolBarButton5;
        private ToolBarButton toolBarButton4;
        private ToolBarButton BrowseButton;
        private IContainer components = null;

        public Gy_MaterialGroupItemTreeList()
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

        /// <summary>
        /// The tree is built from the result's ParentCode and MaterialGroupItemCode fields, the
        /// same ParentCode that the edit dialog derives from the code scheme when it saves. EndFlag
        /// is the end-flag field passed to the base tree.
        /// </summary>
        private void InitializeComponent()
        {
            ResourceManager manager = new ResourceManager(typeof(Gy_MaterialGroupItemTreeList));
            this.CopyButton = new ToolBarButton();
            this.AddButton = new ToolBarButton();
            this.UpdateButton = new ToolBarButton();
            this.DelButton = new ToolBarButton();
            this.toolBarButton5 = new ToolBarButton();
            this.RefreshButton = new ToolBarButton();
            this.toolBarButton4 = new ToolBarButton();
            this.SysHelpButton = new ToolBarButton();
            this.ExitButton = new ToolBarButton();
            this.BrowseButton = new ToolBarButton();
            ((ISupportInitialize) base.gridQuery1).BeginInit();
            ((ISupportInitialize) base.BrowseRowQueryCondition).BeginInit();
            base.treeView1.Name = "treeView1";
            base.treeView1.Size = new Size(220, 229);
            base.gridQuery1.Name = "gridQuery1";
            base.gridQuery1.Rows.Count = 1;
            base.gridQuery1.Size = new Size(336, 229);
            base.gridQuery1.DoubleClick += new EventHandler(this.gridBaseSetQuery_DoubleClick);
            base.toolBarBase.Buttons.AddRange(new ToolBarButton[] { this.BrowseButton, this.CopyButton, this.AddButton, this.UpdateButton, this.DelButton, this.toolBarButton5, this.RefreshButton, this.toolBarButton4, this.SysHelpButton, this.ExitButton });
            base.toolBarBase.Name = "toolBarBase";
            base.toolBarBase.Size = new Size(1680, 43);
            base.toolBarBase.ButtonClick += new ToolBarButtonClickEventHandler(this.BaseSettoolBar_ButtonClick);
            base.imageListBase.ImageStream = (ImageListStreamer) manager.GetObject("imageListBase.ImageStream");
            base.TitleBar.Name = "TitleBar";
            base.TitleBar.Size = new Size(560, 62);
            this.CopyButton.ImageIndex = 7;
            this.CopyButton.Tag = "CopyButton";
            this.CopyButton.Text = "复制";
            this.CopyButton.ToolTipText = "通过复制当前记录内容来新增一条记录(Ctrl+C)";
            this.AddButton.ImageIndex = 3;
            this.AddButton.Tag = "AddButton";
            this.AddButton.Text = "新增";
            this.AddButton.ToolTipText = "新增一条记录(F5)";
            this.UpdateButton.ImageIndex = 4;
            this.UpdateButton.Tag = "UpdateButton";
            this.UpdateButton.Text = "修改";
            this.UpdateButton.ToolTipText = "修改当前记录内容(F3)";
            this.DelButton.ImageIndex = 5;
            this.DelButton.Tag = "DelButton";
            this.DelButton.Text = "删除";
            this.toolBarButton5.Pushed = true;
            this.toolBarButton5.Style = ToolBarButtonStyle.Separator;
            this.RefreshButton.ImageIndex = 8;
            this.RefreshButton.Tag = "RefreshButton";
            this.RefreshButton.Text = "刷新";
            this.RefreshButton.ToolTipText = "刷新当前表格内容";
            this.toolBarButton4.Style = ToolBarButtonStyle.Separator;
            this.SysHelpButton.ImageIndex = 9;
            this.SysHelpButton.Tag = "SysHelpButton";
            this.SysHelpButton.Text = "帮助";
            this.SysHelpButton.ToolTipText = "系统帮助信息(F1)";
            this.ExitButton.ImageIndex = 10;
            this.ExitButton.Tag = "ExitButton";
            this.ExitButton.Text = "退出";
            this.BrowseButton.ImageIndex = 6;
            this.BrowseButton.Tag = "BrowseButton";
            this.BrowseButton.Text = "浏览";
            this.BrowseButton.ToolTipText = "浏览当前记录详细内容";
            base.AutoScaleBaseSize = new Size(6, 14);
            base.BrowseQueryConditionColmnsCode = "MaterialGroupItemCode";
            base.BrowseQueryConditionComColmnsCode = "MaterialGroupCode";
            base.ClientSize = new Size(560, 333);
            base.InputControlsStylesCode = "Gy_MaterialGroupItemTreeList";
            base.Name = "Gy_MaterialGroupItemTreeList";
            base.ServerDelOperationObjectCode = "Gy_MaterialGroupItem_Delete";
            base.ServerQueryOperationObjectCode = "Gy_MaterialGroupItem_QueryAll";
            base.StartPosition = FormStartPosition.CenterScreen;
            base.StateExplain = false;
            base.TreeCodeFieldCode = "MaterialGroupItemCode";
            base.TreeEndFlagFieldCode = "EndFlag";
            base.TreeGridConnectCode = "MaterialGroupItemCode";
            base.TreeNameFieldCode = "MaterialGroupItemName";
            base.TreeParentFieldCode = "ParentCode";
            base.TreeRootName = "物料组项目";
            base.KeyDown += new KeyEventHandler(this.Gy_MaterialGroupItemTreeList_KeyDown);
            base.InputComboBoxSelectedIndexChanged += new EventHandler(this.Gy_MaterialGroupItemTreeList_InputComboBoxSelectedIndexChanged);
            base.Load += new EventHandler(this.Gy_MaterialGroupItemTreeList_Load);
            ((ISupportInitialize) base.gridQuery1).EndInit();
            ((ISupportInitialize) base.BrowseRowQueryCondition).EndInit();
        }

        /// <summary>
        /// Convert.ToString yields an empty string when the combo has no selection, so a new record
        /// can be started with an empty group code. No QueryCondition is passed because there is no
        /// existing record to load.
        /// </summary>
        private void AddRowOperation()
        {
            Gy_MaterialGroupItemEdit edit = new Gy_MaterialGroupItemEdit();
            InputComboBox box = (InputComboBox) CommonFunction.FindControl(this, "MaterialGroupCode");
            edit.MaterialGroupCode = Convert.ToString(box.SelectedValue).Trim();
            edit.MaterialGroupName = box.Text.ToString().Trim();
            edit.QueryData = base.QueryReturnTable;
            edit.OperationState = 0;
            edit.ShowDialog();
        }

        private void BrowseRowOperation(int OperationState, bool Copy)
        {
            // Opens only when there are data rows beyond the fixed header rows and the current row
            // is not the last fixed row. For example, with Rows.Fixed 1 and Rows.Count 1 the grid
            // is empty and nothing opens, and with Row 0 the header is current.
            if ((base.gridQuery1.Rows.Count != base.gridQuery1.Rows.Fixed) && (base.gridQuery1.Row != (base.gridQuery1.Rows.Fixed - 1)))
            {
                Gy_MaterialGroupItemEdit edit = new Gy_MaterialGroupItemEdit();
                // The row condition is refreshed from the current grid row before being handed to
                // the dialog, which uses it to fetch the record.
                base.UpdateBrowseRowQueryCondition();
                edit.Copy = Copy;
                InputComboBox box = (InputComboBox) CommonFunction.FindControl(this, "MaterialGroupCode");
                edit.MaterialGroupCode = box.SelectedValue.ToString().Trim();
                edit.MaterialGroupName = box.Text.ToString().Trim();
                edit.QueryCondition = base.BrowseRowQueryCondition;
                edit.OperationState = OperationState;
                edit.QueryData = base.QueryReturnTable;
                edit.ShowDialog();
            }
        }

        private void DeleteButtonOperation()
        {
            base.DeleteOperation();
        }

        private void Gy_MaterialGroupItemTreeList_Load(object sender, EventArgs e)
        {
            this.AddMaterialGroupCode();
        }

        private void gridBaseSetQuery_DoubleClick(object sender, EventArgs e)
        {
            this.BrowseRowOperation(2, false);
        }

        private void BaseSettoolBar_ButtonClick(object sender, ToolBarButtonClickEventArgs e)
        {
            if (e.Button.Tag != null)
            {
                // The permission check runs before dispatch. A false result silently does nothing.
                if (this.SecurityOperation(sender, e.Button.Tag.ToString()))
                {
                    string tag = e.Button.Tag.ToString();
                    if (tag == "CopyButton")
                    {
                        this.BrowseRowOperation(0, true);
                    }
                    else if (tag == "AddButton")
                    {
                        this.AddRowOperation();
                    }
                    else if (tag == "UpdateButton")
                    {
                        this.BrowseRowOperation(1, false);
                    }
                    else if (tag == "BrowseButton")
                    {
                        this.BrowseRowOperation(2, false);
                    }
                    else if (tag == "DelButton")
                    {
                        this.DeleteButtonOperation();
                    }
                    else if (tag == "RefreshButton")
                    {
                        this.AddMaterialGroupCode();
                    }
                    else if (tag == "SysHelpButton")
                    {
                        // Help is routed through the KeyDown path with F1. This form's key handler
                        // has no F1 case, so any help handling rests with the base form.
                        this.OnKeyDown(new KeyEventArgs(Keys.F1));
                    }
                    else if (tag == "ExitButton")
                    {
                        base.Close();
                    }
                }
            }
        }

        private void Gy_MaterialGroupItemTreeList_KeyDown(object sender, KeyEventArgs e)
        {
            switch (e.KeyCode)
            {
                case Keys.F3:
                    // Keyboard shortcuts repeat the toolbar checks and also require the button to
                    // be enabled.
                    if (this.UpdateButton.Enabled && this.SecurityOperation(sender, this.UpdateButton.Tag.ToString()))
                    {
                        this.BrowseRowOperation(1, false);
                    }
                    break;

                case Keys.F5:
                    if (this.AddButton.Enabled && this.SecurityOperation(sender, this.AddButton.Tag.ToString()))
                    {
                        this.AddRowOperation();
                    }
                    break;

                // Ctrl+C copies the current row; plain C falls through with no action.
                case Keys.C:
                    // Control.ModifierKeys is read at the time of the key event, so only Ctrl+C
                    // acts.
                    if ((Control.ModifierKeys & Keys.Control) == Keys.Control)
                    {
                        if (this.CopyButton.Enabled && this.SecurityOperation(sender, this.CopyButton.Tag.ToString()))
                        {
                            this.BrowseRowOperation(0, true);
                        }
                        return;
                    }
                    break;

                default:
                    return;
            }
        }

        /// <summary>
        /// Returns whether the action may go ahead. Copy and Add always need the edit permission.
        /// Update and Delete need it only when a data row is selected; with no row they return
        /// true, and BrowseRowOperation then opens nothing. Empty tags and all other tags (Browse,
        /// Refresh, Help, Exit) are always allowed.
        /// </summary>
        private bool SecurityOperation(object sender, string KeyString)
        {
            if (KeyString.Trim() == "")
            {
                return true;
            }
            // A single permission code guards every action that changes data.
            string securityCode = "Gy_MaterialGroupItem_Edit";
            if (KeyString != "CopyButton")
            {
                if (KeyString == "AddButton")
                {
                    return CommonFunction.Security(securityCode);
                }
                if (KeyString == "UpdateButton")
                {
                    return (((base.gridQuery1.Rows.Count == base.gridQuery1.Rows.Fixed) || (base.gridQuery1.Row == (base.gridQuery1.Rows.Fixed - 1))) || CommonFunction.Security(securityCode));
                }
                if (KeyString == "DelButton")
                {
                    if ((base.gridQuery1.Rows.Count != base.gridQuery1.Rows.Fixed) && (base.gridQuery1.Row != (base.gridQuery1.Rows.Fixed - 1)))
                    {
                        return CommonFunction.Security(securityCode);
                    }
                    return true;
                }
            }
            else
            {
                return CommonFunction.Security(securityCode);
            }
            return true;
        }

        /// <summary>
        /// Does nothing while the combo box has no items. Otherwise it sends the selected group
        /// code as a one-column table named "MaterialGroupCode" to the base query, which reloads
        /// the tree and grid.
        /// </summary>
        private void AddMaterialGroupCode()
        {
            InputComboBox box = (InputComboBox) CommonFunction.FindControl(this, "MaterialGroupCode");
            if (box.Items.Count != 0)
            {
                DataTable table = new DataTable("MaterialGroupCode");
                table.Columns.Add("MaterialGroupCode");
                DataRow row = table.NewRow();
                row["MaterialGroupCode"] = box.SelectedValue.ToString().Trim();
                table.Rows.Add(row);
                base.QueryOperation(table);
            }
        }

        /// <summary>
        /// Changing the group reloads the list, so the grid always shows the items of the selected
        /// group.
        /// </summary>
        private void Gy_MaterialGroupItemTreeList_InputComboBoxSelectedIndexChanged(object sender, EventArgs e)
        {
            this.AddMaterialGroupCode();
        }
    }
}
