// Stand-in for the ZENLEREX web service, the server host that the client reaches through
// StaticVariable.sZENLEREXWebService. It keeps the server's tables in memory, seeded from
// ZENLEREXData.xml beside the program, and runs each operation on them.
namespace ZENLEREX.Win.Common
{
    using System;
    using System.Data;
    using System.IO;
    using System.Linq;

    public class ZENLEREXWebService
    {
        private DataSet data = new DataSet();

        public ZENLEREXWebService()
        {
            this.data.ReadXml(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ZENLEREXData.xml"));
            foreach (DataRow key in this.data.Tables["Keys"].Rows)
            {
                DataTable table = this.data.Tables[key["Table"].ToString()];
                table.PrimaryKey = key["Columns"].ToString().Split(',').Select(name => table.Columns[name]).ToArray();
            }
        }

        /// <summary>
        /// Runs the operation that the request's name gives as Table_Operation. A query or delete
        /// takes the rows matching every column of the tables sent; an insert or update takes the
        /// rows of the table named like the data table. A refusal returns false with an
        /// Exception table whose Message says why.
        /// </summary>
        public bool Execute(DataSet InDataSet, ref DataSet OutDataSet)
        {
            string name = InDataSet.DataSetName;
            DataTable table = this.data.Tables[name.Substring(0, Math.Max(name.LastIndexOf('_'), 0))];
            string operation = name.Substring(name.LastIndexOf('_') + 1);
            OutDataSet = new DataSet();
            if (table == null)
            {
                return Refuse(OutDataSet, "未知的服务操作：" + name);
            }
            if ((operation == "Insert") || (operation == "Update"))
            {
                foreach (DataRow row in InDataSet.Tables[table.TableName].Rows)
                {
                    DataRow target = table.Rows.Find(table.PrimaryKey.Select(column => row[column.ColumnName]).ToArray());
                    if ((operation == "Insert") && (target != null))
                    {
                        return Refuse(OutDataSet, "编码[" + row[table.PrimaryKey.Last().ColumnName] + "]已存在！");
                    }
                    if ((operation == "Update") && (target == null))
                    {
                        return Refuse(OutDataSet, "编码[" + row[table.PrimaryKey.Last().ColumnName] + "]的记录不存在！");
                    }
                    DataRow values = target ?? table.NewRow();
                    foreach (DataColumn column in row.Table.Columns)
                    {
                        if (table.Columns.Contains(column.ColumnName))
                        {
                            values[column.ColumnName] = row[column];
                        }
                    }
                    if (target == null)
                    {
                        table.Rows.Add(values);
                    }
                }
                return true;
            }
            DataRow[] rows = table.Rows.Cast<DataRow>().Where(row => InDataSet.Tables.Cast<DataTable>().All(condition => condition.Columns.Cast<DataColumn>().All(column => row[column.ColumnName].ToString() == condition.Rows[0][column].ToString()))).ToArray();
            if (operation == "Delete")
            {
                Array.ForEach(rows, row => table.Rows.Remove(row));
                return true;
            }
            DataTable result = table.Clone();
            OutDataSet.Tables.Add(result);
            Array.ForEach(rows, row => result.ImportRow(row));
            return true;
        }

        private static bool Refuse(DataSet OutDataSet, string Message)
        {
            OutDataSet.Tables.Add("Exception").Columns.Add("Message");
            OutDataSet.Tables["Exception"].Rows.Add(Message);
            return false;
        }
    }
}
