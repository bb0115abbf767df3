/*
 * Dialog that edits a record through a MainViewModel it creates, binds and fills with vaults on
 * construction; choosing a template switches tabs, and Save or Escape closes it with a true or
 * false result.
 */
using System.Windows;

// ReSharper disable once CheckNamespace
namespace PasswordManager.Windows
{
  public partial class GroupEditWindow
  {
    public ViewModels.MainViewModel ViewModel { get; set; } = new ViewModels.MainViewModel();

    public GroupEditWindow()
    {
      InitializeComponent();
      DataContext = ViewModel;
      ViewModel.LoadVaults();
    }

    private void Window_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
    {

    }

    private void Templates_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
    {
      // Picking a template moves the view to the second tab.
      MainTabs.SelectedIndex = 1;
    }

    private void SaveButton_Click(object sender, RoutedEventArgs e)
    {
      // A null result from SaveRecord keeps the dialog open with a required-fields message.
      if (ViewModel.SaveRecord() == null)
      {
        StatusText.Text = Properties.Resources.error_FillRequiredFields;
        return;
      }
      DialogResult = true;
    }

    private void Window_KeyUp(object sender, System.Windows.Input.KeyEventArgs e)
    {
      if (e.Key == System.Windows.Input.Key.Escape)
      {
        DialogResult = false;
      }
    }
  }
}
