/*
 * Code-behind for a dot with two ellipses. One shows while the pointer is over the border, and the
 * other shows while the left button is held on it.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Player.Controls
{
    public partial class HoverDotControl : UserControl
    {
        public HoverDotControl()
        {
            InitializeComponent();
        }

        private void Border_MouseEnter(object sender, MouseEventArgs e)
        {
            this.PrimaryEllipse.Visibility = Visibility.Visible;
        }

        private void Border_MouseLeave(object sender, MouseEventArgs e)
        {
            this.PrimaryEllipse.Visibility = Visibility.Hidden;
        }

        private void Border_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            this.SecondaryEllipse.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// Paired with the button-up handler, this shows the secondary ellipse only from press to
        /// release over the border.
        /// </summary>
        private void Border_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.SecondaryEllipse.Visibility = Visibility.Visible;
        }
    }
}
