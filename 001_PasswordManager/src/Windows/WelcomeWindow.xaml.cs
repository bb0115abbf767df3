/*
 * Activation window: the entered name and key are checked against a key computed from that name,
 * and a match writes a file tied to the current Windows account, then closes. On closing, a
 * message appears whenever LicenseChecker reports the user licensed, even if nothing was activated
 * now.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Windows;
using System.Windows.Input;
using PasswordManager.Properties;
using RenneVan;

// ReSharper disable once CheckNamespace
namespace PasswordManager.Windows
{
  public partial class WelcomeWindow
  {
    public WelcomeWindow()
    {
      InitializeComponent();
    }

    private void CloseButton_Click(object sender, RoutedEventArgs e)
    {
      Close();
    }

    private void OrderButton_Click(object sender, RoutedEventArgs e)
    {
      Process.Start(new ProcessStartInfo(Properties.Resources.OrderUrl) { UseShellExecute = true });
    }

    private void ActivateButton_Click(object sender, RoutedEventArgs e)
    {
      StatusText.Text = "";

      // Trimming and lower-casing make the computed key ignore case and surrounding spaces.
      var userName = UserNameBox.Text.Trim().ToLower();
      var key = textKey.Text.Trim();

      if (string.IsNullOrEmpty(userName) || string.IsNullOrEmpty(key))
      {
        StatusText.Text = Properties.Resources.error_FillRequiredFields;
        return;
      }

      var parts = new System.Collections.Generic.List<string>();
      // Five five-character slices of the upper-cased hash are joined by dashes, giving 29
      // characters as XXXXX-XXXXX-XXXXX-XXXXX-XXXXX; the hash needs at least 31 characters or
      // Substring throws.
      var hash = ValueConverter.ToHash(StringLookup.Get("4VMercqEnADC8L46EwXidQ==") + userName + StringLookup.Get("hoZr+ouizTMGJSESL4Huuw==")).ToUpper();
      parts.Add(hash.Substring(2, 5));
      parts.Add(hash.Substring(8, 5));
      parts.Add(hash.Substring(15, 5));
      parts.Add(hash.Substring(21, 5));
      parts.Add(hash.Substring(26, 5));
      var expectedKey = string.Join("-", parts);
      if (key == expectedKey)
      {
        // The variable is reused for the file content: the name as typed, a fixed separator, and a
        // hash of the lower- and upper-cased Windows user name.
        expectedKey = UserNameBox.Text.Trim() + StringLookup.Get("u9FiTWsWIPo=") + ValueConverter.ToHash(Environment.UserName.ToLower() + Environment.UserName.ToUpper());
        FileHelper.CreateFolder(Services.AppPaths.AppFolderName);
        FileHelper.PrepareFile(Services.AppPaths.SecretsFilePath);
        File.WriteAllText(Services.AppPaths.SecretsFilePath, expectedKey);
        Close();
      }
      else
      {
        StatusText.Text = Properties.Resources.error_ActivationKeyWrong;
      }
    }

    private void Window_KeyUp(object sender, KeyEventArgs e)
    {
      if (e.Key == Key.Escape)
      {
        CloseButton_Click(null, null);
      }
      else
        if (e.Key == Key.Return)
        {
          ActivateButton_Click(null, null);
        }
    }

    private void Window_Loaded(object sender, RoutedEventArgs e)
    {
      UserNameBox.Focus();
    }

    private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
    {
      if (Services.LicenseChecker.IsCurrentUserLicensed())
      {
        MessageBox.Show(Properties.Resources.message_ActivationComplete, Properties.Resources.AppTitle, MessageBoxButton.OK, MessageBoxImage.Information);
      }
    }
  }
}
