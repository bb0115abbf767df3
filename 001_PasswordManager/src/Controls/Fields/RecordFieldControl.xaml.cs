/*
 * Displays one stored credential field and reacts to clicks on it. The control's own DataContext
 * is the Credential, which is copied into a ViewModel. The inner RootBorder binds to that
 * ViewModel, so its children see ControlType, DisplayText and CurrentField. A click either copies
 * the value with a one-second notice or, for binary files, offers to save the attachment. Copy and
 * large-view requests from the masked child are routed into these same paths.
 */
using Microsoft.Win32;
using PasswordManager.Data;
using PasswordManager.Data.Repositories;
using PasswordManager.Windows;
using RenneVan;
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;

namespace PasswordManager.Controls.Fields
{
    public partial class RecordFieldControl : UserControl
    {
        public ViewModel FieldModel { get; set; } =
            new ViewModel();

        public RecordFieldControl()
        {
            InitializeComponent();
            // Because RootBorder has its own DataContext, it stops inheriting the control's
            // Credential. Its bindings resolve against FieldModel, while DataContextChanged still
            // receives the Credential.
            this.RootBorder.DataContext =
                this.FieldModel;
        }

        private void UserControl_DataContextChanged(
            object sender,
            DependencyPropertyChangedEventArgs e
        )
        {
            // A container taken out of its list gets a placeholder context, not a field.
            if (!(this.DataContext is Credential)) return;
            // Each newly assigned Credential rebuilds ControlType and DisplayText from scratch.
            this.FieldModel.UpdateFromRecord(
                this.DataContext as Credential
            );
        }

        private void UserControl_MouseEnter(object sender, MouseEventArgs e)
        {
            this.RootBorder.Background =
                new SolidColorBrush(Colors.AliceBlue);
        }

        private void UserControl_MouseLeave(object sender, MouseEventArgs e)
        {
            this.RootBorder.Background =
                new SolidColorBrush(Colors.White);
        }

        private void UserControl_MouseDown(
            object sender,
            MouseButtonEventArgs e
        )
        {
            // A click on a binary file never copies text; it goes straight to the save flow. That
            // flow is passed a null argument, which it does not use.
            if (this.FieldModel.CurrentField.isBinaryFile)
            {
                this.fieldFileControl_onSaveFile(this, null);
                return;
            }

            // Copies the stored Value itself, unmasked, even when the field is shown as a
            // password.
            Clipboard.SetDataObject(
                this.FieldModel.CurrentField.Value
            );
            this.CopiedNotice.Visibility = Visibility.Visible;
            // Each click creates a new timer, and each timer stops itself on its first tick. The
            // notice therefore hides one second after the earliest click whose timer is still
            // pending.
            DispatcherTimer timer = new DispatcherTimer();
            timer.Interval = TimeSpan.FromSeconds(1);
            timer.Tick += this.CopiedTimer_Tick;
            timer.Start();
        }

        private void CopiedTimer_Tick(object sender, EventArgs e)
        {
            (sender as DispatcherTimer)?.Stop();
            this.CopiedNotice.Visibility = Visibility.Collapsed;
        }

        private void MaskedField_CopyRequested(
            object sender,
            Credential e
        )
        {
            // A copy requested from the menu reuses the click path, so a binary field saves here
            // instead of copying.
            this.UserControl_MouseDown(this, null);
        }

        private void MaskedField_ShowLargeRequested(
            object sender,
            Credential e
        )
        {
            Credential field =
                this.FieldModel.CurrentField;
            BigPasswordWindow window =
                new BigPasswordWindow();
            window.Owner = Application.Current.MainWindow;
            // The window's DataContext is the raw Value string, not the Credential. ShowDialog
            // blocks until the window closes.
            window.DataContext =
                field.Value;
            window.ShowDialog();
        }

        private void fieldFileControl_onSaveFile(object sender, Credential e)
        {
            Credential field =
                this.FieldModel.CurrentField;
            // Nothing happens unless the attachment has a positive size and a non-empty Id. A Size
            // of 0 is skipped before any repository lookup, and a lookup that finds no file also
            // ends silently.
            if (
                0 < field.Attachment.Size
                && Guid.Empty != field.Attachment.Id
            )
            {
                StoredFile file =
                    FilesRepos.GetFileById(
                        field.Attachment.Id
                    );
                if (file != null)
                {
                    SaveFileDialog dialog = new SaveFileDialog();
                    dialog.FileName = file.FileName;
                    dialog.DefaultExt = System.IO.Path.GetExtension(
                        file.FileName
                    );
                    // ShowDialog returns a nullable bool that is true only when the user confirms,
                    // so cancelling writes nothing. WriteAllBytes replaces any existing file at
                    // the chosen path.
                    if (dialog.ShowDialog().Value)
                    {
                        File.WriteAllBytes(
                            dialog.FileName,
                            file.Content
                        );
                    }
                }
            }
        }

        public class ViewModel : BindableBase
        {
            /// <summary>
            /// UpdateFromRecord sets ControlType to TEXT, PASSWORD or BINARY_FILE. Both fields
            /// start as TEXT before any record arrives.
            /// </summary>
            private string controlType = "TEXT";
            private string displayText = "TEXT";

            public string ControlType
            {
                get { return this.controlType; }
                set
                {
                    base.setProperty(ref this.controlType, value, "ControlType");
                }
            }

            public string DisplayText
            {
                get { return this.displayText; }
                set
                {
                    base.setProperty(ref this.displayText, value, "DisplayText");
                }
            }

            private Credential currentField;

            public Credential CurrentField
            {
                get { return currentField; }
                set
                {
                    base.setProperty(ref this.currentField, value, "CurrentField");
                }
            }

            public void UpdateFromRecord(
                Credential field
            )
            {
                this.CurrentField = field;
                if (
                    field.ContentType
                    == "PASSWORD"
                )
                {
                    // The display shows one asterisk per character, so a Value of "abc" shows
                    // "***" and an empty Value shows nothing. DisplayText is reset first so the
                    // loop does not append to the previous record's text.
                    this.ControlType = "PASSWORD";
                    DisplayText = "";
                    for (
                        int i = 0;
                        i < field.Value.Length;
                        i++
                    )
                    {
                        DisplayText += "*";
                    }
                }
                else if (
                    field.ContentType
                    == "BINARY_FILE"
                )
                {
                    this.ControlType = "BINARY_FILE";
                    this.DisplayText = "NOT READY YET";
                }
                else
                {
                    // Any content type other than PASSWORD or BINARY_FILE, including an unknown
                    // one, is shown as plain text.
                    this.ControlType = "TEXT";
                    this.DisplayText =
                        field.Value;
                }

                Console.WriteLine("controlType: " + this.ControlType);
            }
        };
    }
}
