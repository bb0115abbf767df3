/*
 * Asks for a folder name: a view model holding folderName is the window's DataContext, the name
 * field gets focus on open, and OK or Cancel set DialogResult; the entered name stays in
 * viewModel.folderName afterward.
 */
using System.Windows;

namespace RSSReader.Windows
{
    public partial class FolderNameDialog : Window
    {
        public FolderViewModel viewModel { get; set; } = new FolderViewModel();

        public class FolderViewModel : RenneVan.BindableBase
        {
            public string folderName { get { return _folderName; } set { setProperty(ref _folderName, value); } }
            private string _folderName = "";
        }

        public FolderNameDialog()
        {
            InitializeComponent();
            this.DataContext = viewModel;
            this.textName.Focus();
        }

        private void cancel_Clicked(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }

        private void ok_Clicked(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
        }
    }
}
