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
            Assert.Equal(4 + this.Grid.Rows.Fixed, this.Grid.Rows.Count);
        }

        [Fact]
        public void ChoosingAGroupOrRefreshingReloads()
        {
            this.Groups.SelectedIndex = 1;
            Assert.Equal("01,0101", this.Codes());
            Assert.Equal("0101 标准机柜", this.Root.Nodes[0].Nodes[0].Text);
            this.Groups.SelectedIndex = 0;
            DeleteOnServer("0102");
            this.Click("刷新");
            Assert.Equal("01,0101,02", this.Codes());
        }
    }
}
