/*
 * Dialog code-behind that only loads its markup and reacts to no key.
 */
using System.Windows.Input;

// ReSharper disable once CheckNamespace
namespace PasswordManager.Windows
{
  public partial class InfoWindow
  {
    public InfoWindow()
    {
      InitializeComponent();
    }

    private void Window_KeyUp(object sender, KeyEventArgs e)
    {
    }
  }
}
