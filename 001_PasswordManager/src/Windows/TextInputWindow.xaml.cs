/*
 * Modal prompt for one line of text: the nested ViewModel holds the text bound to the input box,
 * OK or Return accepts only non-empty text, and Cancel or Escape closes with false.
 */
using System.Windows;
using System.Windows.Input;
using RenneVan;
using Key = System.Windows.Input.Key;

// ReSharper disable once CheckNamespace
namespace PasswordManager.Windows
{
  public partial class TextInputWindow
  {
    public ViewModel Model { get; set; } = new ViewModel();
    public TextInputWindow()
    {
      InitializeComponent();
      DataContext = Model;
    }

    private void Window_Loaded(object sender, RoutedEventArgs e)
    {
      InputBox.Focus();
    }

    private void CancelButton_Click(object sender, RoutedEventArgs e)
    {
      DialogResult = false;
    }

    private void OkButton_Click(object sender, RoutedEventArgs e)
    {
      // Empty text leaves the dialog open, so a true result means Text was non-empty when
      // accepted.
      if (string.IsNullOrEmpty(Model.Text)) { return; }
      DialogResult = true;
    }

    private void Window_KeyUp(object sender, KeyEventArgs e)
    {
      if (e.Key == Key.Escape)
      {
        // Keys reuse the button handlers with null arguments, which they do not read.
        CancelButton_Click(this, null);
      }
      else
        if (e.Key == Key.Return)
        {
          OkButton_Click(this, null);
        }
    }

    public class ViewModel : BindableBase
    {
      private string text = "";
      public string Text
      {
        get { return text; }
        set { setProperty(ref text, value); }
      }
    }
  }
}
