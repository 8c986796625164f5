/*
 * Drives the material group item list through its toolbar, grid keys and group box, checking the
 * tree, the grid and the texts that windows show. Each test class builds a fresh list through
 * FormTest, as admin here and as guest in GuestTests. Windows that open are answered in the order
 * their answers are queued, and their texts are gathered in Messages for the assertions.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using Xunit;
using ZENLEREX.Win.UserControl;
using ZENLEREX.Win.Common;

namespace ZENLEREX.Client.Gy.Tests
{
    public class ListTests : FormTest
    {
        private InputComboBox Groups => (InputComboBox) CommonFunction.FindControl(this.List, "MaterialGroupCode");

        [Fact]
        public void StartShowsTheFirstGroupsItemsAsTreeAndGrid()
        {
            Assert.Equal(2, this.Groups.Items.Count);
            Assert.Equal("原材料", this.Groups.Text);
            Assert.Equal("物料组项目", this.Root.Text);
            Assert.Equal(new[] { "01 金属", "02 塑料" }, this.Root.Nodes.Cast<TreeNode>().Select(n => n.Text));
            Assert.Equal(new[] { "0101 钢材", "0102 铝材" }, this.Root.Nodes[0].Nodes.Cast<TreeNode>().Select(n => n.Text));
            // Four item rows under the first group, besides the grid's fixed header rows.
            Assert.Equal(4 + this.Grid.Rows.Fixed, this.Grid.Rows.Count);
        }

        [Fact]
        public void ChoosingAGroupOrRefreshingReloads()
        {
            this.Groups.SelectedIndex = 1;
            Assert.Equal("01,0101", this.Codes());
            Assert.Equal("0101 标准机柜", this.Root.Nodes[0].Nodes[0].Text);
            this.Groups.SelectedIndex = 0;
            // The deletion on the server shows only after the refresh, and the first group is
            // chosen again so that the refresh reloads it.
            DeleteOnServer("0102");
            this.Click("刷新");
            Assert.Equal("01,0101,02", this.Codes());
        }

        [Fact]
        public void DeleteRemovesTheConfirmedRowAndNothingWithoutARow()
        {
            this.Choose("02");
            this.Answer(this.Reply(DialogResult.Yes));
            this.Click("删除");
            Assert.Single(this.Root.Nodes);
            this.Click("刷新");
            Assert.Equal("01,0101,0102", this.Codes());
            ((DataGridView) this.Grid).CurrentCell = null;
            // With no current cell, delete asks nothing, so Messages keeps only the first
            // confirmation.
            this.Click("删除");
            Assert.Equal(new[] { "确实要删除当前记录吗？" }, this.Messages);
        }

        [Fact]
        public void KeysInTheGridAddUpdateAndCopy()
        {
            // Each edit window adds its OperationState joined to its Copy flag, so "0True" is
            // state 0 with Copy set, and is then cancelled.
            Action<Form> note = form => { Gy_MaterialGroupItemEdit edit = (Gy_MaterialGroupItemEdit) form; this.Messages.Add(edit.OperationState + "" + edit.Copy); Cancel(form); };
            this.Answer(note, note, note);
            this.Press("F5");
            this.Press("F3");
            this.Press("ctrl+c");
            // A plain c is expected to open no window, since only three notes are expected.
            this.Press("c");
            Assert.Equal(new[] { "0False", "1False", "0True" }, this.Messages);
        }

        [Fact]
        public void HelpButtonAndF1ShowTheButtonsWithTheirTips()
        {
            this.Answer(this.Reply(), this.Reply());
            this.Click("帮助");
            this.Press("F1");
            Assert.Equal(2, this.Messages.Count(m => m.Contains("新增：新增一条记录(F5)")));
        }

        [Fact]
        public void ExitClosesTheList()
        {
            this.Click("退出");
            Assert.True(this.List.IsDisposed);
        }
    }

    public class GuestTests : FormTest
    {
        public GuestTests() : base("guest")
        {
        }

        [Fact]
        public void WithoutTheEditRightChangesAreRefusedAndBrowsingWorks()
        {
            // Five refusal boxes are answered with OK, then the browse window's title is noted and
            // the window is cancelled.
            this.Answer(this.Reply(), this.Reply(), this.Reply(), this.Reply(), this.Reply(), form => { this.Messages.Add(form.Text); Cancel(form); });
            this.Click("新增");
            this.Click("复制");
            this.Click("修改");
            this.Click("删除");
            this.Press("F5");
            this.Click("浏览");
            Assert.Equal(Enumerable.Repeat("用户[guest]没有此操作的权限(Gy_MaterialGroupItem_Edit)！", 5).Concat(new[] { "物料组项目" }), this.Messages);
        }
    }
}
