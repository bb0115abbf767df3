/*
 * Code-behind that only loads the intro control's markup.
 */
namespace Player.Controls
{
    public partial class IntroControl : System.Windows.Controls.UserControl
    {
        public IntroControl()
        {
            InitializeComponent();
        }
    }
}
