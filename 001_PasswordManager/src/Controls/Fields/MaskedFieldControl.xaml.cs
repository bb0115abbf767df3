/*
 * Shows a field value behind a fixed mask and lets the user reveal it, copy it or ask for a large
 * view. Copy and large-view requests leave the control as events. Showing and hiding happens here
 * by swapping the text and the two icons. The menu's SHOW_HIDE item reuses the button handler, so
 * both paths toggle the same IsMasked flag.
 */
using PasswordManager.Data;
using System;
using System.Windows;
using System.Windows.Controls;

namespace PasswordManager.Controls.Fields
{
    /// <summary>
    /// Interaction logic for MaskedFieldControl.xaml
    /// </summary>
    public partial class MaskedFieldControl : UserControl
    {
        public event EventHandler<Credential>
            CopyRequested;

        public event EventHandler<Credential>
            ShowLargeRequested;

        /// <summary>
        /// Starts true, so the first toggle reveals the value.
        /// </summary>
        public bool IsMasked = true;

        public MaskedFieldControl()
        {
            InitializeComponent();
        }

        private void UserControl_DataContextChanged(
            object sender,
            DependencyPropertyChangedEventArgs e
        ) { }

        private void MenuButton_Click(object sender, RoutedEventArgs e)
        {
            (sender as Button).ContextMenu.IsOpen = true;
        }

        private void MenuItem_Click(object sender, RoutedEventArgs e)
        {
            // Only the tags COPY, SHOW_LARGE and SHOW_HIDE are acted on; any other tag does
            // nothing.
            string tag = (sender as MenuItem).Tag.ToString();
            if ("COPY" == tag)
            {
                // The argument is the DataContext cast with as, so handlers receive null whenever
                // the context is not a Credential.
                this.CopyRequested?.Invoke(this, this.DataContext as Credential);
            }
            else if ("SHOW_LARGE" == tag)
            {
                this.ShowLargeRequested?.Invoke(this, this.DataContext as Credential);
            }
            else if ("SHOW_HIDE" == tag)
            {
                ShowHideButton_Click(this, null);
            }
        }

        private void ShowHideButton_Click(object sender, RoutedEventArgs e)
        {
            this.IsMasked = !this.IsMasked;
            if (this.IsMasked)
            {
                // The mask is always six characters, so it does not reveal the length of the
                // value.
                this.ValueText.Text = "●●●●●●";
                this.ShowIcon.Visibility = Visibility.Collapsed;
                this.HideIcon.Visibility = Visibility.Visible;
            }
            else
            {
                // DataContext here is RecordFieldControl's view model, inherited through its
                // RootBorder; the revealed text is the stored Value.
                this.ValueText.Text =
                    (this.DataContext as RecordFieldControl.ViewModel).CurrentField.Value;
                this.ShowIcon.Visibility = Visibility.Visible;
                this.HideIcon.Visibility = Visibility.Collapsed;
            }
        }
    }
}
