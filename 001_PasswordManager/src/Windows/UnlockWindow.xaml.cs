/*
 * Dialog offering continue, cancel or order: Continue sets a true result, Cancel and Escape set
 * false, and Order opens a resource URL without closing the window.
 */
using System.Diagnostics;
using System.Windows;
using System.Windows.Input;
using PasswordManager.Properties;

// ReSharper disable once CheckNamespace
namespace PasswordManager.Windows
{
  public partial class UnlockWindow
  {
    public UnlockWindow()
    {
      InitializeComponent();
    }

    private void OrderButton_Click(object sender, RoutedEventArgs e)
    {
      // UseShellExecute makes the system's default handler open the URL rather than starting it as
      // a program.
      Process.Start(new ProcessStartInfo(Properties.Resources.OrderUrl) { UseShellExecute = true });
    }

    private void ContinueButton_Click(object sender, RoutedEventArgs e)
    {
      DialogResult = true;
    }

    private void CancelButton_Click(object sender, RoutedEventArgs e)
    {
      DialogResult = false;
    }

    private void Window_KeyUp(object sender, KeyEventArgs e)
    {
      if (e.Key == Key.Escape)
      {
        DialogResult = false;
      }
    }
  }
}
