using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Win32;
using PasswordManager.Controls.NewRecords.Fields;
using PasswordManager.Data;
using PasswordManager.Data.Repositories;

namespace PasswordManager.Controls.Fields
{
    /// <summary>
    /// Edits a BINARY_FILE field: the chosen file is stored with FilesRepos and the field keeps
    /// its id.
    /// </summary>
    public partial class BinaryFieldControl : UserControl
    {
        public BinaryFieldControl()
        {
            InitializeComponent();
        }

        private void AttachButton_Click(object sender, RoutedEventArgs e)
        {
            // With no field in the data context, no file is read or stored.
            var field = (DataContext as NewRecordFieldView.ViewModel)?.CurrentField;
            OpenFileDialog dialog = new OpenFileDialog();
            if (field != null && dialog.ShowDialog() == true)
            {
                // The whole file is read into memory, and Size is its byte count.
                byte[] content = File.ReadAllBytes(dialog.FileName);
                StoredFile file = new StoredFile() { Id = Guid.NewGuid(), FileName = Path.GetFileName(dialog.FileName), Size = content.Length, Content = content };
                // The file is stored first; the field's Value then holds the file's Guid as text,
                // which is how the field refers to it.
                FilesRepos.InsertFile(file);
                field.Attachment = file;
                field.Value = file.Id.ToString();
            }
        }
    }
}
