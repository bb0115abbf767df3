using System.Windows;
using PasswordManager.Controls.Settings;
using PasswordManager.Data;
using PasswordManager.Data.Managers.Groups;
using PasswordManager.Windows;

namespace PasswordManager
{
    /// <summary>
    /// The folder tree, the records of the selected folder and the selected record, with the
    /// places that open the other windows.
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// This is the same single instance that App startup opened the data file with.
        /// </summary>
        private MainViewModel Model
        {
            get { return MainViewModel.GetInstance(); }
        }

        public MainWindow()
        {
            InitializeComponent();
            DataContext = Model;
        }

        private void FolderTree_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            Model.SelectedFolder = e.NewValue as FolderNode;
        }

        /// <summary>
        /// Returns the trimmed text, or null if cancelled; callers treat null and an empty name
        /// alike and do nothing.
        /// </summary>
        private string AskName(string name)
        {
            TextInputWindow window = new TextInputWindow() { Owner = this };
            window.Model.Text = name;
            return window.ShowDialog() == true ? window.Model.Text.Trim() : null;
        }

        private void NewFolder_Click(object sender, RoutedEventArgs e)
        {
            string name = AskName("");
            // A new top-level folder; subfolders go through AddChildGroup instead.
            if (!string.IsNullOrEmpty(name)) GroupManager.newCategory(name);
        }

        private void NewSubfolder_Click(object sender, RoutedEventArgs e)
        {
            // Subfolder, rename, delete and new record all need a selected folder; without one
            // they do nothing.
            if (Model.SelectedFolder == null) return;
            string name = AskName("");
            if (!string.IsNullOrEmpty(name)) GroupManager.AddChildGroup(Model.SelectedFolder, name);
        }

        private void RenameFolder_Click(object sender, RoutedEventArgs e)
        {
            if (Model.SelectedFolder == null) return;
            string name = AskName(Model.SelectedFolder.Name);
            // Setting Name is enough, with no separate save; the tests read the new name back from
            // GroupRepository.
            if (!string.IsNullOrEmpty(name)) Model.SelectedFolder.Name = name;
        }

        private void DeleteFolder_Click(object sender, RoutedEventArgs e)
        {
            FolderNode folder = Model.SelectedFolder;
            if (folder == null) return;
            // The resource text holds {{ITEM_NAME}}, which is replaced with the folder's name.
            string question = Properties.Resources.QuestionDeleteItem.Replace("{{ITEM_NAME}}", folder.Name);
            if (MessageBoxResult.Yes == MessageBox.Show(question, Properties.Resources.AppTitle, MessageBoxButton.YesNo, MessageBoxImage.Question))
            {
                GroupManager.DeleteGroup(folder);
                // The selection is cleared because the folder and its records no longer exist.
                Model.SelectedFolder = null;
            }
        }

        private void NewRecord_Click(object sender, RoutedEventArgs e)
        {
            if (Model.SelectedFolder == null) return;
            GroupEditWindow window = new GroupEditWindow() { Owner = this };
            window.ViewModel.CurrentNode = Model.SelectedFolder;
            if (window.ShowDialog() == true)
            {
                // The filter is applied again so the saved record shows in the list.
                Model.ApplyFilter();
            }
        }

        private void Templates_Click(object sender, RoutedEventArgs e)
        {
            new Window() { Owner = this, Title = Properties.Resources.AppTitle, Width = 800, Height = 600, Content = new TemplateSettingsView() }.ShowDialog();
        }

        private void Activate_Click(object sender, RoutedEventArgs e)
        {
            new WelcomeWindow() { Owner = this }.ShowDialog();
            // The licence state is read again because the welcome window may have activated it.
            Model.IsUnlocked = Services.LicenseChecker.IsCurrentUserLicensed();
        }

        private void About_Click(object sender, RoutedEventArgs e)
        {
            new AboutWindow() { Owner = this }.ShowDialog();
        }
    }
}
