using System.Windows.Controls;

namespace Player.Controls
{
    /// <summary>
    /// The explanation of the current question in practice mode, under its right answers.
    /// </summary>
    public partial class RichImageEditorPanel : UserControl
    {
        public RichImageEditorPanel()
        {
            InitializeComponent();
        }
    }
}
