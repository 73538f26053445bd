using System.Drawing;
using System.Windows.Forms;

namespace TorbeRo.Shared.Controls
{
    /// <summary>
    /// A read-only rich text box that keeps the look of an editable one, so its text can be
    /// selected and copied.
    /// </summary>
    public class TextBoxReadOnly : RichTextBox
    {
        public TextBoxReadOnly()
        {
            ReadOnly = true;
            BackColor = SystemColors.Window;
        }
    }
}
