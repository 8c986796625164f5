namespace ZENLEREX.Win.UserControl
{
    using System.Windows.Forms;

    /// <summary>
    /// A text input; the base forms make one for each text style and find it by its Name.
    /// </summary>
    public class MyInputText : TextBox
    {
        public string TextBoxText
        {
            get { return base.Text; }
            set { base.Text = value; }
        }
    }

    /// <summary>
    /// A combo box filled by the query of its style.
    /// </summary>
    public class InputComboBox : ComboBox
    {
    }
}
