/*
 * Record-fields view: loads its XAML; its data-context change handler takes no action, so
 * behaviour comes from the markup.
 */
using System.Windows;
using System.Windows.Controls;

namespace PasswordManager.Controls.RecordView
{
    /// <summary>
    /// Interaction logic for RecordViewFieldsControl.xaml
    /// </summary>
    public partial class RecordViewFieldsControl : UserControl
    {

        public RecordViewFieldsControl()
        {
            InitializeComponent();
        }

        private void onDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
           
        }
    }
}
