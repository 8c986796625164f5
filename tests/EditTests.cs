/*
 * Drives the material group item list through its edit dialog. Each test hands Answer the steps
 * for the dialogs, clicks a toolbar button or the grid, and then checks several things: the values
 * the dialog showed (gathered in seen), the messages, the rows of QueryReturnTable and the tree
 * nodes. Item flattens one row into a string so that a single assert covers every column.
 */
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Forms;
using Xunit;
using ZENLEREX.Win.Common;

namespace ZENLEREX.Client.Gy.Tests
{
    public class EditTests : FormTest
    {
        /// <summary>
        /// Each dialog step appends what it read, so an assert on the whole list also checks how
        /// many dialogs ran and in what order.
        /// </summary>
        private List<string> seen = new List<string>();

        /// <summary>
        /// Fills the item code and name, then presses the dialog's SaveButton by its name.
        /// </summary>
        private static void Save(Form form, string code, string name)
        {
            Value(form, "MaterialGroupItemCode", code);
            Value(form, "MaterialGroupItemName", name);
            Push(form, "SaveButton");
        }

        /// <summary>
        /// Find takes the table's two key columns, group code 01 first. Joining ItemArray with
        /// spaces shows an empty column as a doubled space.
        /// </summary>
        private string Item(string code)
        {
            return string.Join(" ", this.List.QueryReturnTable.Rows.Find(new[] { "01", code }).ItemArray);
        }

        [Fact]
        public void AddDerivesParentAndLevelAndStaysOpenForTheNextItem()
        {
            // After the first save the dialog stays in add state. So the second step sees the item
            // code and name emptied while the group code and the scheme 2-2 are kept.
            this.Answer(
                form => { this.seen.Add(Value(form, "MaterialGroupCode") + Value(form, "MaterialGroupName") + Value(form, "ShowCodeScheme") + ((TextBox) CommonFunction.FindControl(form, "MaterialGroupCode")).ReadOnly); Save(form, "0103", "铜材"); },
                this.Reply(),
                form => { this.seen.Add(Value(form, "MaterialGroupCode") + Value(form, "ShowCodeScheme") + Value(form, "MaterialGroupItemCode") + Value(form, "MaterialGroupItemName")); Save(form, "03", "木材"); },
                this.Reply(),
                Cancel);
            this.Click("新增");
            Assert.Equal(new[] { "01原材料2-2True", "012-2" }, this.seen);
            Assert.Equal(new[] { "保存完毕！", "保存完毕！" }, this.Messages);
            // Code 0103 under scheme 2-2 has length 4, the total of level 2, so its parent is 01
            // and its level 2. Code 03 has length 2, so its level is 1 and its parent is empty.
            Assert.Equal("01 原材料 0103 铜材 01 2 ", this.Item("0103"));
            Assert.Equal("01 原材料 03 木材  1 ", this.Item("03"));
            // Sorted by code, 0103 comes after 0101 and 0102 under node 01, and 03 after 01 and 02
            // at the root.
            Assert.Equal("0103 铜材", this.Root.Nodes[0].Nodes[2].Text);
            Assert.Equal("03 木材", this.Root.Nodes[2].Text);
            // With no material group the dialog still opens, with an empty group.
            ((System.Data.DataTable) ((ComboBox) CommonFunction.FindControl(this.List, "MaterialGroupCode")).DataSource).Clear();
            this.Answer(form => { this.seen.Add("无" + Value(form, "MaterialGroupCode")); Cancel(form); });
            this.Click("新增");
            Assert.Equal("无", this.seen[2]);
        }

        [Fact]
        public void SaveRefusesAnEmptyInputACodeOffTheSchemeAndAnExistingCode()
        {
            // Code 012 has length 3, matching neither total 2 nor 4 of scheme 2-2.
            this.Answer(form => Save(form, "0104", ""), this.Reply(), form => Save(form, "012", "铜材"), this.Reply(), form => Save(form, "0101", "铜材"), this.Reply(), Cancel);
            this.Click("新增");
            Assert.Equal(new[] { "项目名称不能为空！", "编码[012]的长度不符合编码方案 2-2！", "编码[0101]已存在！" }, this.Messages);
            // None of the refused saves reached the list's table.
            Assert.Equal("01,0101,0102,02", this.Codes());
        }

        [Fact]
        public void CopyAddsANewItemFromTheCurrentRow()
        {
            this.Choose("0101");
            this.Answer(form => { this.seen.Add(Value(form, "MaterialGroupItemCode") + Value(form, "MaterialGroupItemName")); Save(form, "0103", Value(form, "MaterialGroupItemName")); }, this.Reply());
            this.Click("复制");
            Assert.Equal("0101钢材", this.seen[0]);
            // The copy keeps the source name, and row 0101 keeps its own values.
            Assert.Equal("01 原材料 0103 钢材 01 2 ", this.Item("0103"));
            Assert.Equal("01 原材料 0101 钢材 01 2 1", this.Item("0101"));
        }

        [Fact]
        public void UpdateSavesTheChangeAndCloses()
        {
            this.Choose("0102");
            this.Answer(form => { this.seen.Add(Value(form, "MaterialGroupItemName")); Save(form, "0102", "铝合金"); }, this.Reply());
            this.Click("修改");
            Assert.Equal("铝材", this.seen[0]);
            Assert.Equal("0102 铝合金", this.Root.Nodes[0].Nodes[1].Text);
            // After an update save only the list stays open.
            Assert.Single(Application.OpenForms);
        }

        [Fact]
        public void BrowseShowsTheRowReadOnlyOrSaysItIsDeleted()
        {
            this.Choose("0101");
            this.Answer(form => { this.seen.Add(Value(form, "MaterialGroupName") + Value(form, "MaterialGroupItemName") + ((TextBox) CommonFunction.FindControl(form, "MaterialGroupItemName")).ReadOnly + CommonFunction.FindControl(form, "SaveButton").Enabled); Cancel(form); });
            // OnDoubleClick is protected, so it is reached through reflection to browse the
            // current row.
            typeof(Control).GetMethod("OnDoubleClick", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(this.Grid, new object[] { null });
            // With the row gone on the server, browsing it shows the deleted message and opens the
            // dialog with Save disabled.
            DeleteOnServer("0102");
            this.Choose("0102");
            this.Answer(this.Reply(), form => { this.seen.Add("" + CommonFunction.FindControl(form, "SaveButton").Enabled); Cancel(form); });
            this.Click("浏览");
            Assert.Equal(new[] { "原材料钢材TrueFalse", "False" }, this.seen);
            Assert.Equal(new[] { "当前记录已被删除！" }, this.Messages);
        }

        [Fact]
        public void GetParentCodeFollowsTheLevelsOfTheScheme()
        {
            string parent = null, message = null;
            int level = 0;
            CommonFunction function = new CommonFunction();
            // Length 2 ends level 1 with an empty parent; length 4 gives level 2 and parent 02;
            // length 5 matches no total.
            Assert.True(function.GetParentCode("02", "2-2", ref parent, ref level, ref message));
            Assert.Equal("1", parent + level);
            Assert.True(function.GetParentCode("0201", "2-2", ref parent, ref level, ref message));
            Assert.Equal("022", parent + level);
            Assert.False(function.GetParentCode("02011", "2-2", ref parent, ref level, ref message));
            Assert.Equal("编码[02011]的长度不符合编码方案 2-2！", message);
        }
    }
}
