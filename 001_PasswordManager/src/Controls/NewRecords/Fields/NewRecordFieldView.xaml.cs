/*
 * Edits one field of a new record by showing one of four editors: password, file, option list or
 * plain text. The choice depends on the field's content type and its template's options. The
 * control's DataContext is the Credential, while RootGrid binds to a ViewModel holding the same
 * Credential plus an error message. A change of context reloads the field and recomputes which
 * editor is visible. Each text change re-runs required-field validation.
 */
using PasswordManager.Data;
using PasswordManager.Data.Repositories;
using RenneVan;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace PasswordManager.Controls.NewRecords.Fields
{
    /// <summary>
    /// Interaction logic for NewRecordFieldView.xaml
    /// </summary>
    public partial class NewRecordFieldView : UserControl
    {
        public ViewModel FieldModel { get; set; } =
            new ViewModel();

        public NewRecordFieldView()
        {
            InitializeComponent();
            // Because RootGrid has its own DataContext, it stops inheriting the Credential and
            // binds to FieldModel instead.
            this.RootGrid.DataContext =
                this.FieldModel;
        }

        private void UserControl_DataContextChanged(
            object sender,
            DependencyPropertyChangedEventArgs e
        )
        {
            // A non-Credential context returns early and leaves the previous field and editor
            // choice in place.
            if (!(this.DataContext is Credential)) return;
            this.FieldModel.CurrentField =
                this.DataContext as Credential;
            this.UpdateFieldVisibility();
        }

        private void UpdateFieldVisibility()
        {
            List<string> options = new List<string>();
            // The template is looked up by the field's SourceId; with no template or blank Options,
            // the list stays empty.
            FieldEditData template =
                TemplateFieldRepository.GetById(
                    new Section(),
                    this.FieldModel.CurrentField.SourceId
                );
            // Only non-blank Options are split. Split keeps empty pieces, so "Home,,Work" still
            // yields an empty entry between the two names.
            if (
                template != null
                && !string.IsNullOrEmpty(
                    template.Options.Trim()
                )
            )
            {
                // Options "Home, Work" give the list "Home" and "Work", each trimmed.
                options = template
                    .Options.Split(',')
                    .Select(x => x.Trim())
                    .ToList();
            }

            // The branches are checked in order, and each makes exactly one editor visible and
            // collapses the other three.
            if (
                this.FieldModel.CurrentField.ContentType
                == "PASSWORD"
            )
            {
                this.passwordField.Visibility = Visibility.Visible;
                this.textField.Visibility = Visibility.Collapsed;
                this.linesField.Visibility = Visibility.Collapsed;
                this.fieldFile.Visibility = Visibility.Collapsed;
            }
            else if (
                this.FieldModel.CurrentField.ContentType
                == "BINARY_FILE"
            )
            {
                this.fieldFile.Visibility = Visibility.Visible;
                this.textField.Visibility = Visibility.Collapsed;
                this.linesField.Visibility = Visibility.Collapsed;
                this.passwordField.Visibility = Visibility.Collapsed;
            }
            else if (
                this.FieldModel.CurrentField.ContentType
                    == "TEXT"
                && 0 < options.Count
            )
            {
                // The option list is used only for TEXT fields whose template gives at least one
                // option. The options are pushed to the editor again each time visibility is
                // recomputed.
                this.linesField.Visibility = Visibility.Visible;
                this.linesField.SetOptions(
                    options
                );
                this.textField.Visibility = Visibility.Collapsed;
                this.passwordField.Visibility = Visibility.Collapsed;
                this.fieldFile.Visibility = Visibility.Collapsed;
            }
            else
            {
                // This fallback covers TEXT fields without options and any other content type.
                this.textField.Visibility = Visibility.Visible;
                this.passwordField.Visibility = Visibility.Collapsed;
                this.linesField.Visibility = Visibility.Collapsed;
                this.fieldFile.Visibility = Visibility.Collapsed;
            }
        }

        private void TextField_ValueChanged(object sender, EventArgs e)
        {
            // Validation reruns on each ValueChanged, so the message appears or clears as the
            // value changes.
            this.FieldModel.Validate();
        }

        public class ViewModel : BindableBase
        {
            private Credential currentField;

            public Credential CurrentField
            {
                get { return currentField; }
                set
                {
                    base.setProperty(ref this.currentField, value, "CurrentField");
                }
            }

            private string errorMessage = "";

            public string ErrorMessage
            {
                get { return this.errorMessage; }
                set
                {
                    base.setProperty(ref this.errorMessage, value, "ErrorMessage");
                }
            }

            /// <summary>
            /// Clears the message first so a corrected value removes it; the field counts as
            /// required when IsRequired is set and Value is null or empty.
            /// </summary>
            public void Validate()
            {
                this.ErrorMessage = "";
                // CurrentField must already be set, which happens once a Credential context
                // arrives. A whitespace-only Value passes, because only a null or empty value
                // counts as missing.
                if (
                    this.CurrentField.IsRequired
                    && string.IsNullOrEmpty(
                        this.CurrentField.Value
                    )
                )
                {
                    this.ErrorMessage = "Field is required";
                }
            }
        };
    }
}
