/*
 * Record-title view: loads its XAML, and its data-context change handler takes no action, so
 * behaviour comes from markup.
 */
using System.Windows;
using System.Windows.Controls;

namespace PasswordManager.Controls.RecordView
{
    /// <summary>
    /// Interaction logic for RecordViewTitleControl.xaml
    /// </summary>
    public partial class RecordViewTitleControl : UserControl
    {
        public RecordViewTitleControl()
        {
            InitializeComponent();
        }

        private void onDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            
        }
    }
}
