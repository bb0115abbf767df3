/*
 * Shows one answer of a question with both a radio button and a check box. A button click flips
 * whichever box matches the question type, unless the item is read-only, and clear unchecks both.
 */
using System.Windows.Controls;
using System.Windows;

namespace Player.Controls
{
    public partial class AnswerItemControl : UserControl
    {
        /// <summary>
        /// When true, ToggleAnswer ignores clicks, so the answer's checked state stays as it is.
        /// </summary>
        public bool isReadOnly = false;
        public AnswerItemControl()
        {
            InitializeComponent();
        }

        public static App CurrentApp
        {
            get
            {
                return (App)Application.Current;
            }
        }

        /// <summary>
        /// Invert checking
        /// </summary>
        public void ToggleAnswer(object sender, RoutedEventArgs e)
        {
            // The clicking button must carry the question in its Tag; any other sender or tag does
            // nothing.
            if (isReadOnly) return;
            Button button = sender as Button;
            if (button == null) return;
            DataClasses.DataQuestion dataQuestion = button.Tag as DataClasses.DataQuestion;
            if (dataQuestion == null) return;
            // Single-selection questions use the radio button; every other type, including None,
            // flips the check box.
            if (dataQuestion.type == DataClasses.QuestionType.MultipleChoiceSingleSelection)
                radioButtonAnswer.IsChecked = !radioButtonAnswer.IsChecked;
            else
                checkBoxAnswer.IsChecked = !checkBoxAnswer.IsChecked;
        }

        /// <summary>
        /// Clear template
        /// </summary>
        public void clear()
        {
            radioButtonAnswer.IsChecked = false;
            checkBoxAnswer.IsChecked = false;
        }
    }
}
