using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using C1.Win.C1FlexGrid;
using Xunit;
using ZENLEREX.Win.Common;

// The forms share one UI thread.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ZENLEREX.Client.Gy.Tests
{
    /// <summary>
    /// Opens the list as the start does, on a fresh copy of the server's data. The windows it
    /// opens get the queued answers, one each time another window comes on top; a window left
    /// unanswered is noted in Messages and cancelled after five seconds.
    /// </summary>
    public abstract class FormTest : IDisposable
    {
        protected Gy_MaterialGroupItemTreeList List;
        protected List<string> Messages = new List<string>();
        private Queue<Action<Form>> answers = new Queue<Action<Form>>();
        private Timer timer = new Timer { Interval = 50 };
        private Form last;
        private int waited;

        protected FormTest(string user = "admin")
        {
            StaticVariable.sZENLEREXWebService = new ZENLEREXWebService();
            StaticVariable.UserCode = user;
            this.List = new Gy_MaterialGroupItemTreeList();
            this.List.Show();
            Application.DoEvents();
            this.timer.Tick += this.AnswerTop;
            this.timer.Start();
        }

        public void Dispose()
        {
            this.timer.Dispose();
            this.List.Dispose();
        }

        private void AnswerTop(object sender, EventArgs e)
        {
            Form top = Application.OpenForms.Cast<Form>().Last();
            if ((top != this.last) && (top != this.List) && (this.answers.Count != 0))
            {
                top.BeginInvoke(this.answers.Dequeue(), top);
                this.waited = 0;
            }
            else if ((top != this.List) && (++this.waited > 100))
            {
                this.Messages.Add("unanswered " + top.Text);
                top.DialogResult = DialogResult.Cancel;
            }
            this.last = top;
        }

        protected void Answer(params Action<Form>[] answers)
        {
            Array.ForEach(answers, this.answers.Enqueue);
        }

        /// <summary>
        /// Notes a message box's text and closes it with the answer.
        /// </summary>
        protected Action<Form> Reply(DialogResult answer = DialogResult.OK)
        {
            return form =>
            {
                this.Messages.Add((string) form.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(form));
                form.DialogResult = answer;
            };
        }

        protected C1FlexGrid Grid => (C1FlexGrid) CommonFunction.FindControl(this.List, "gridQuery1");
        protected TreeNode Root => ((TreeView) CommonFunction.FindControl(this.List, "treeView1")).Nodes[0];

        protected string Codes()
        {
            return string.Join(",", this.List.QueryReturnTable.DefaultView.Cast<DataRowView>().Select(row => row["MaterialGroupItemCode"]));
        }

        protected void Choose(string code)
        {
            DataGridView grid = this.Grid;
            grid.CurrentCell = grid.Rows[this.Codes().Split(',').ToList().IndexOf(code)].Cells[0];
        }

        protected void Click(string text)
        {
            ToolBar bar = (ToolBar) CommonFunction.FindControl(this.List, "toolBarBase");
            typeof(ToolBar).GetMethod("OnButtonClick", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(bar, new object[] { new ToolBarButtonClickEventArgs(bar.Buttons.Cast<ToolBarButton>().First(b => b.Text == text)) });
        }

        /// <summary>
        /// Presses the keys in the grid through the X server and lets the list take them.
        /// </summary>
        protected void Press(string keys)
        {
            this.Grid.Focus();
            Process.Start("xdotool", "key --window " + this.List.Handle + " " + keys).WaitForExit();
            for (int i = 0; i < 20; i++)
            {
                Application.DoEvents();
                System.Threading.Thread.Sleep(20);
            }
        }

        protected static void DeleteOnServer(string code)
        {
            AccessDataSet.Execute("Gy_MaterialGroupItem_Delete", CommonFunction.SetCondition(new DataTable("QueryCondition"), "MaterialGroupCode", "01", "MaterialGroupItemCode", code));
        }

        /// <summary>
        /// The text of the dialog's input, after setting it when a text is given.
        /// </summary>
        protected static string Value(Form form, string code, string text = null)
        {
            Control input = CommonFunction.FindControl(form, code);
            input.Text = text ?? input.Text;
            return input.Text;
        }

        protected static void Push(Form form, string button)
        {
            ((Button) CommonFunction.FindControl(form, button)).PerformClick();
        }

        protected static void Cancel(Form form)
        {
            Push(form, "CancelOperationButton");
        }
    }
}
