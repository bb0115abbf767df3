/*
 * Feedback form that sends a report through FeedbackSender. Four bordered choices work as a
 * single-select group: the Tag of the chosen border becomes the report's reaction, and borderBug
 * is preselected when the window loads. Sending requires a title and puts the email in front of
 * the description when one is given. The window closes only when the send succeeds, and the button
 * label goes back to normal in either case.
 */
using System;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using RenneVan;

namespace RSSReader.Windows
{
    public partial class SettingsWindow
    {
        public string TagName = "";
        public SettingsWindow()
        {
            InitializeComponent();
        }

        private void myWindow_Loaded(object sender, RoutedEventArgs e)
        {
            // This matches the highlight applied next, so the initial reaction and the highlighted
            // border agree before any click.
            TagName = borderBug.Tag as string; 
            borderBug.BorderBrush = new SolidColorBrush(Colors.CornflowerBlue);
        }

        private void Border_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Only a Border sender carries a reaction tag, so any other sender is ignored.
            var element = sender as Border;
            if (element == null)
            {
                return;
            }

            TagName = element.Tag as string;

            // All four borders are cleared before the clicked one is highlighted, so only that one
            // stays marked.
            borderBug.BorderBrush = new SolidColorBrush(Colors.Transparent);
            borderSuggestion.BorderBrush = new SolidColorBrush(Colors.Transparent);
            borderLike.BorderBrush = new SolidColorBrush(Colors.Transparent);
            borderDislike.BorderBrush = new SolidColorBrush(Colors.Transparent);

            element.BorderBrush = new SolidColorBrush(Colors.CornflowerBlue);
        }
        private void buttonWindowStateClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void Window_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                Close();
            }
        }

        private void Border_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            DragMove();
        }

        private void sendButton_Click(object sender, RoutedEventArgs e)
        {
            // Only the title is required, so an empty description or email still sends.
            if(string.IsNullOrEmpty(textTitle.Text))
            {
                MessageBox.Show(Properties.Resources.ErrorFieldIsRequired.Replace("{{FIELD}}", "Title"), Properties.Resources.AppName, MessageBoxButton.OK, MessageBoxImage.Asterisk);
                return;
            }

            sendButton.Content = Properties.Resources.ButtonSending;

            // With email X and description D, the body is "Email: X", then CRLF, then D. An email
            // of only whitespace counts as empty, but a non-empty email is added without trimming.
            string body = string.IsNullOrEmpty(textEmail.Text.Trim()) ? textDescription.Text : "Email: " + textEmail.Text + "\r\n" + textDescription.Text;

            FeedbackReport reaction = new FeedbackReport();
            reaction.api_token = Guid.Empty.ToString();
            reaction.feedback = body;
            reaction.reaction = TagName;
            reaction.title = textTitle.Text;
            reaction.app_name = Properties.Resources.AppCodeName;
            reaction.app_version = AssemblyName.GetAssemblyName(Assembly.GetExecutingAssembly().Location).Version.ToString();

            bool sent = FeedbackSender.sendReaction(reaction);
            if (sent)
            {
                MessageBox.Show(Properties.Resources.MsgThankFeedback, Properties.Resources.AppName, MessageBoxButton.OK, MessageBoxImage.Asterisk);
                Close();
            }

            sendButton.Content = Properties.Resources.ButtonSend;
        }
    }
}
