using System.Windows;

namespace Player.Windows
{
    /// <summary>
    /// The keys of the Player (F1).
    /// </summary>
    public partial class HelpWindow : Window
    {
        public HelpWindow()
        {
            InitializeComponent();
        }
    }
}
