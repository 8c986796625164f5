namespace ZENLEREX.Client.Gy
{
    using ZENLEREX.Win.Common;
    using System;
    using System.Windows.Forms;

    public class Program
    {
        /// <summary>
        /// Opens the material group item list for the user code given as the first argument.
        /// </summary>
        [STAThread]
        public static void Main(string[] args)
        {
            StaticVariable.UserCode = (args.Length == 0) ? string.Empty : args[0];
            Application.Run(new Gy_MaterialGroupItemTreeList());
        }
    }
}
