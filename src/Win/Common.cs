namespace ZENLEREX.Win.Common
{
    using ZENLEREX.Win.UserControl;
    using System;
    using System.Data;
    using System.IO;
    using System.Windows.Forms;

    public class StaticVariable
    {
        public static string MessageBoxTitle = "系统提示";
        public static ZENLEREXWebService sZENLEREXWebService = new ZENLEREXWebService();
        /// <summary>
        /// The user signed in, from the start's first argument; the rights are asked for it.
        /// </summary>
        public static string UserCode = string.Empty;
    }

    public class MessageWindow
    {
        public static DialogResult Show(string Text, string Caption, MessageBoxButtons Buttons, MessageBoxIcon Icon)
        {
            return MessageBox.Show(Text, Caption, Buttons, Icon);
        }
    }

    /// <summary>
    /// Builds the data sets sent to the web service; a data set's name is its server operation.
    /// </summary>
    public class AccessDataSet
    {
        public DataSet CreatInDataSet(string ObjectCode)
        {
            return new DataSet(ObjectCode);
        }

        /// <summary>
        /// Sends the operation with the tables and returns the answer, or null after showing the
        /// server's message when it refuses.
        /// </summary>
        public static DataSet Execute(string ObjectCode, params DataTable[] Tables)
        {
            DataSet set = new AccessDataSet().CreatInDataSet(ObjectCode);
            DataSet outSet = null;
            set.Tables.AddRange(Tables);
            bool done = StaticVariable.sZENLEREXWebService.Execute(set, ref outSet);
            // Frees the tables, since the callers send the same condition tables again.
            set.Tables.Clear();
            if (!done)
            {
                MessageWindow.Show(outSet.Tables["Exception"].Rows[0]["Message"].ToString().Trim(), StaticVariable.MessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
            return done ? outSet : null;
        }
    }

    public class CommonFunction
    {
        private static DataTable styles;

        /// <summary>
        /// A code scheme such as 2-2 gives the length each level adds: the level is the one whose
        /// total length the code has, the parent the code cut to the level above.
        /// </summary>
        public bool GetParentCode(string Code, string CodeScheme, ref string ParentCode, ref int CodeLevel, ref string Message)
        {
            int length = 0;
            string[] lengths = CodeScheme.Split('-');
            for (int i = 0; i < lengths.Length; length += int.Parse(lengths[i++]))
            {
                if (Code.Length == length + int.Parse(lengths[i]))
                {
                    ParentCode = Code.Substring(0, length);
                    CodeLevel = i + 1;
                    return true;
                }
            }
            Message = "编码[" + Code + "]的长度不符合编码方案 " + CodeScheme + "！";
            return false;
        }

        public static Control FindControl(Control Parent, string Name)
        {
            Control[] found = Parent.Controls.Find(Name, true);
            return (found.Length == 0) ? null : found[0];
        }

        /// <summary>
        /// Asks the server whether the current user holds the right; says so when not.
        /// </summary>
        public static bool Security(string SecurityCode)
        {
            DataSet set = AccessDataSet.Execute("Gy_UserRight_QueryOne", SetCondition(new DataTable("QueryCondition"), "UserCode", StaticVariable.UserCode, "RightCode", SecurityCode));
            bool held = (set != null) && (set.Tables[0].Rows.Count != 0);
            if ((set != null) && !held)
            {
                MessageWindow.Show("用户[" + StaticVariable.UserCode + "]没有此操作的权限(" + SecurityCode + ")！", StaticVariable.MessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }
            return held;
        }

        /// <summary>
        /// Refills the table in place with one row of the given column and value pairs.
        /// </summary>
        public static DataTable SetCondition(DataTable Table, params string[] ColumnValues)
        {
            Table.Rows.Clear();
            Table.Columns.Clear();
            object[] values = new object[ColumnValues.Length / 2];
            for (int i = 0; i < values.Length; i++)
            {
                Table.Columns.Add(ColumnValues[2 * i]);
                values[i] = ColumnValues[(2 * i) + 1];
            }
            Table.Rows.Add(values);
            return Table;
        }

        /// <summary>
        /// Adds a caption and an input for each style of StylesCode in InputControlsStyles.xml,
        /// one line each; an input's Tag is its style. Returns the height they take.
        /// </summary>
        public static int CreateInputControls(Control Parent, string StylesCode)
        {
            if (styles == null)
            {
                DataSet set = new DataSet();
                set.ReadXml(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "InputControlsStyles.xml"));
                styles = set.Tables[0];
            }
            int top = 8;
            foreach (DataRow style in styles.Rows)
            {
                if (style["Form"].ToString() != StylesCode)
                {
                    continue;
                }
                bool shown = style["Kind"].ToString() != "Hidden";
                Control input = (style["Kind"].ToString() == "Combo") ? (Control) new InputComboBox() : new MyInputText();
                input.Name = style["Code"].ToString();
                input.Tag = style;
                input.SetBounds(100, top, 200, 22);
                Parent.Controls.Add(input);
                if (input is InputComboBox)
                {
                    InputComboBox box = (InputComboBox) input;
                    box.DropDownStyle = ComboBoxStyle.DropDownList;
                    box.DataSource = AccessDataSet.Execute(style["Query"].ToString()).Tables[0];
                    box.ValueMember = style["ValueMember"].ToString();
                    box.DisplayMember = style["DisplayMember"].ToString();
                }
                else
                {
                    ((MyInputText) input).ReadOnly = style["ReadOnly"].ToString() == "1";
                }
                // A hidden input carries a value that the form derives itself.
                input.Visible = shown;
                if (shown)
                {
                    Label label = new Label();
                    label.Text = style["Caption"].ToString();
                    label.SetBounds(10, top + 3, 90, 20);
                    Parent.Controls.Add(label);
                    top += 28;
                }
            }
            return top;
        }
    }
}
