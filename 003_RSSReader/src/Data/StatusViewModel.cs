/*
 * Bindable status-bar state made of a text, a progress value and a progress visibility. Each
 * setter goes through BindableBase.setProperty, and progress starts Collapsed.
 */
using System.Windows;

namespace RSSReader.Data
{
    public class StatusViewModel : RenneVan.BindableBase
    {

        private string _statusText = "";
        public string statusText
        {
            get
            {
                return this._statusText;
            }
            set
            {
                // The name is passed as a literal, so it has to match the property name exactly
                // for the change to reach listeners.
                this.setProperty(ref this._statusText, value, "statusText");
            }
        }
        private int _progressValue = 0;
        public int progressValue
        {
            get
            {
                return this._progressValue;
            }
            set
            {
                this.setProperty(ref this._progressValue, value, "progressValue");
            }
        }
        private Visibility _progressVisible = System.Windows.Visibility.Collapsed;
        public Visibility progressVisible
        {
            get
            {
                return this._progressVisible;
            }
            set
            {
                this.setProperty(ref this._progressVisible, value, "progressVisible");
            }
        }
    }

}
