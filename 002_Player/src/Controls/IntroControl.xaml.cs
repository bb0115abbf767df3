using System.Windows;
using System.Windows.Controls;
using Controls = System.Windows.Controls;
using System.Windows.Media.Animation;
using Player.DataClasses;
namespace Player.Controls
{
    public partial class IntroControl : System.Windows.Controls.UserControl
    {
        /// <summary>
        /// Only loads the XAML; the text and rectangles get no values here.
        /// </summary>
        public IntroControl()
        {
            InitializeComponent();
        }
    }
}
