// Stand-in for the IntegerUpDown control of a WPF toolkit that no registry serves here
// (002 Controls/SettingsControl.xaml). A number box with the members the Player uses: Value and
// Minimum; text that is not a whole number, or is under Minimum, is put back to the last value.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://schemas.xceed.com/wpf/xaml/toolkit", "Xceed.Wpf.Toolkit")]

namespace Xceed.Wpf.Toolkit
{
    public class IntegerUpDown : TextBox
    {
        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register(
            "Value", typeof(int?), typeof(IntegerUpDown),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, (d, e) => ((IntegerUpDown)d).Text = e.NewValue?.ToString() ?? ""));

        public int? Value
        {
            get { return (int?)GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        public int Minimum { get; set; } = int.MinValue;

        protected override void OnLostFocus(RoutedEventArgs e)
        {
            base.OnLostFocus(e);
            if (int.TryParse(Text, out int value) && value >= Minimum)
                Value = value;
            else
                Text = Value?.ToString() ?? "";
        }
    }
}
