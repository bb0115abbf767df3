/*
 * Builds and starts a test from the settings panel. Each exam button sets the question panel
 * margin and the practice flag on the TestViewModel taken from the DataContext, then calls
 * StartExam. StartExam collects question ids either from the selected exam or from every exam's
 * questions in checked sections. It then optionally shuffles and limits them, resets each chosen
 * question and fills the view model's question list. The main window starts a new test only when
 * that list is not empty.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Collections.ObjectModel;
using Player.ServiceClasses;
using Player.DataClasses;

namespace Player.Controls
{
    public partial class SettingsControl : UserControl
    {
		// Локализация текста
		private String _L(String _l) { return _l; }
		// Приложение
		public static App CurrentApp{ get { return (App)Application.Current; } }

		public SettingsControl()
		{
			InitializeComponent();
		}

		private void SettingsControl_Loaded(object sender, RoutedEventArgs e)
		{

		}

		private void VirtualExamButton_Click(object sender, RoutedEventArgs e)
		{
			var viewModel = this.DataContext as TestViewModel;
			if(viewModel == null) return;
			viewModel.MainWindowInstance.questionPanel.Margin = new Thickness(50,50,30,14);
			viewModel.isPracticeExamType = false;
			StartExam();
		}

		private void PracticeExamButton_Click(object sender, RoutedEventArgs e)
		{  
			var viewModel = this.DataContext as TestViewModel;
			if (viewModel == null) return;
			viewModel.MainWindowInstance.questionPanel.Margin = new Thickness(50, 50, 120, 14);
			viewModel.isPracticeExamType = true;
			StartExam();
		}

		private void RadioExam_Checked(object sender, RoutedEventArgs e)
		{
			if(this.ExamComboBox!=null)this.ExamComboBox.IsEnabled = true;
			if(this.SectionListBox!=null)this.SectionListBox.IsEnabled = false;
		}

		/// <summary>
		/// Start Exam
		/// </summary>
		private void StartExam(){
			var viewModel = this.DataContext as TestViewModel;
			if(viewModel == null) return;
			// The default cap is 5 questions. When the app's questionLimitMode is -1, the cap
			// becomes the total question count over all exams.
			int maxQuestions = 5;
			if(-1 == CurrentApp.questionLimitMode){
				maxQuestions = 0;
				foreach(DataExam exam in CurrentApp.ViewModel.dataTestContext.exams)
					maxQuestions+=exam.questions.Count;
			}			
			// Settings are saved and the lists cleared before any question is found, so this
			// happens even when no test is started.
			viewModel.dataSettings.SaveSettings();
			viewModel.markedQuestions.Clear();
			viewModel.dataQuestionList.Clear();
			var displayNumbers = new ObservableCollection<int>();// Display list
			var questionIds = new ObservableCollection<int>();// Question list
			if(this.RadioExam.IsChecked.Value){
				int qcount = 0;
				var item = this.ExamComboBox.SelectedItem as DataExam;
				// No exam selected: no questions, so the test is not started.
				if(item == null) return;
				foreach (var question in item.questions){
					qcount++;
					// Questions past the cap are counted but skipped. With a cap of 5 and 8
					// questions, only the first five ids are kept.
					if(qcount > maxQuestions) continue;
					question.examCaseStudy = item.caseStudy;
					questionIds.Add(question.id);
				}
			}else{
				int qcount = 0;

				foreach(var exam in viewModel.dataTestContext.exams){
					foreach (var question in exam.questions){
						foreach (DataSection section in this.SectionListBox.Items){
							// A question is added once for each checked section whose name matches
							// its own.
							if(section.name == question.section.name && section.isChecked){
								qcount++;
								if(qcount > maxQuestions) continue;
								questionIds.Add(question.id);
							}
						}
					}
				}
			}
			
			if(viewModel.dataSettings.isRandomQuestions){
				ListExtensions.Shuffle<int>(questionIds);
			}
			// From here maxQuestions is the number of collected ids, and the user limit can only
			// lower it. For example, 12 ids with a limit of 10 gives 10.
			maxQuestions = questionIds.Count;
			if(viewModel.dataSettings.isLimitQuestions){
				if(maxQuestions>viewModel.dataSettings.limitQuestions &&
					viewModel.dataSettings.limitQuestions < questionIds.Count)
					maxQuestions = viewModel.dataSettings.limitQuestions;
            }
            for (int i = 0; i < maxQuestions; i++){
				var question = viewModel.dataTestContext.questionById(questionIds[i]);
				// Ids with no matching question are skipped, but numbering still follows i, so
				// numbers can have gaps.
				if(question!=null){
					question.userAnswer = "";
					question.number = (i+1).ToString();
					question.result = "";
					question.isMarked = false;
					viewModel.dataQuestionList.Add(question);
					displayNumbers.Add(i+1);
				}
            }
            if (viewModel.dataSettings.isRandomAnswers){
				foreach (var question in viewModel.dataQuestionList){
					// Only questions with at least two answers are shuffled.
					if(1 < question.answers.Count)
						question.answersShuffle();
				}
            }
            // With an empty list the test is not started.
            if(viewModel.dataQuestionList.Count == 0) {
            }else{					
				viewModel.MainWindowInstance.StartNewTest();
			}
        }
    }
}
