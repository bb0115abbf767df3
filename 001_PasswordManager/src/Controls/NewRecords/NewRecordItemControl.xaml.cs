/*
 * Shows one record item in a list, with hover highlighting, required-field validation and a
 * selection event. The constructor points RootGrid at the nested ControlModel, so the inner
 * bindings read Model while the control's own DataContext stays the record set by its parent.
 * Every DataContext change is copied into Model.Item. Each text change re-runs ValidateField,
 * which sets ErrorMessage. A left-button release raises RecordSelected with the id of the item in
 * the context.
 */
using PasswordManager.Data;
using RenneVan;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace PasswordManager.Controls.NewRecords
{
    /// <summary>
    /// Interaction logic for NewRecordItemControl.xaml
    /// </summary>
    public partial class NewRecordItemControl : UserControl
    {
        public NewRecordItemControl()
        {
            InitializeComponent();
            // Bindings inside RootGrid resolve against Model instead of the inherited record,
            // which is why onDataContextChanged must forward the record into Model.
            RootGrid.DataContext = Model;
        }

        private void onDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // The "as" cast means any context that is not a Credential, including null, sets Item
            // to null, and validation then reports nothing.
            Model.SetItem(DataContext as Credential);
        }

        /// <summary>
        /// The border is fully opaque while the pointer is over it and drops back to half opacity
        /// when the pointer leaves.
        /// </summary>
        private void ItemBorder_MouseEnter(object sender, MouseEventArgs e)
        {
            ItemBorder.Opacity = 1;
        }

        private void ItemBorder_MouseLeave(object sender, MouseEventArgs e)
        {
            ItemBorder.Opacity = .5;
        }


        // Shared
        //--------------------------------------------------------------------------------------

        // Class to hold the current data context
        public ControlModel Model { get; set; } = new ControlModel
        {
        };
        /// <summary>
        /// Raised with the FieldId or Id of the clicked item. Nothing is raised for other context
        /// types.
        /// </summary>
        public event EventHandler<Guid> RecordSelected;


        public class ControlModel : BindableBase
        {
            public void SetItem(Credential credential)
            {
                Item = credential;
            }

            
            private Credential item;
            public Credential Item
            {
                get
                {
                    return item;
                }
                set
                {
                    this.setProperty(ref item, value, "Item");
                }
            }

            public string ErrorMessage
            {
                get
                {
                    return errorMessage;
                }
                set
                {
                    this.setProperty(ref errorMessage, value, "ErrorMessage");
                }
            }

            /// <summary>
            /// The message is cleared first so a corrected value drops its old error. A required
            /// field with an empty or null Value gets "Field is required". Without an Item nothing is
            /// required.
            /// </summary>
            public void ValidateField()
            {
                ErrorMessage = "";
                if(Item != null && Item.IsRequired && string.IsNullOrEmpty(Item.Value))
                {
                    ErrorMessage = "Field is required";
                }
            }

            private string errorMessage = "";

        }

        private void onMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            Guid id = Guid.Empty;
            // FieldEditData is tested first. Any other context, including null, returns without
            // raising the event.
            if (DataContext is FieldEditData)
            {
                id = (DataContext as FieldEditData).FieldId;
            }
            else if (DataContext is Credential)
            {
                id = (DataContext as Credential).Id;
            }
            else return;
              
            RecordSelected?.Invoke(this, id);
        }

        private void TextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Validation runs on every text change, so the required-field message appears or
            // clears as the user types.
            Model.ValidateField();
        }
    }
}
