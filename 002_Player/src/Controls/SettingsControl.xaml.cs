using System;
using System.Windows;
using System.Windows.Controls;
using Player.Controls;
using System.Collections.ObjectModel;
using Player.ServiceClasses;
using System.Linq;
using System.Windows.Resources;
using Player.DataClasses;
using Microsoft.Win32;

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
			var appHandlerFunc = this.DataContext as TestViewModel;
			if(appHandlerFunc == null) return;
			appHandlerFunc.MainWindowInstance.questionPanel.Margin = new Thickness(50,50,30,14);
			appHandlerFunc.isPracticeExamType = false;
			StartExam();
		}

		private void PracticeExamButton_Click(object sender, RoutedEventArgs e)
		{  
			var appHandlerFunc = this.DataContext as TestViewModel;
			if (appHandlerFunc == null) return;
			appHandlerFunc.MainWindowInstance.questionPanel.Margin = new Thickness(50, 50, 120, 14);
			appHandlerFunc.isPracticeExamType = true;
			StartExam();
		}

		private void RadioExam_Checked(object sender, RoutedEventArgs e)
		{
			// Checked fires while InitializeComponent parses IsChecked="True", before the
			// later-declared controls exist, so both may still be null.
			if(this.ExamComboBox!=null)this.ExamComboBox.IsEnabled = true;
			if(this.SectionListBox!=null)this.SectionListBox.IsEnabled = false;
		}

		/// <summary>
		/// Start Exam
		/// </summary>
		private void StartExam(){
			var appHandlerFunc = this.DataContext as TestViewModel;
			if(appHandlerFunc == null) return;
			// Without the -1 mode, at most the first 5 matching questions are collected. With it,
			// the cap is the total of all exams, e.g. 30 + 20 = 50.
			int questionsPerPage = 5;
			if(-1 == CurrentApp.questionLimitMode){
				questionsPerPage = 0;
				foreach(DataExam dr in CurrentApp.ViewModel.dataTestContext.exams)
					questionsPerPage+=dr.questions.Count;
			}			
			appHandlerFunc.dataSettings.SaveSettings();
			appHandlerFunc.markedQuestions.Clear();
			appHandlerFunc.dataQuestionList.Clear();
			var displayNumbers = new ObservableCollection<int>();// Display list
			var questionIds = new ObservableCollection<int>();// Question list
			if(this.RadioExam.IsChecked.Value){
				int qcount = 0;
				var item = this.ExamComboBox.SelectedItem as DataExam;
				// No exam selected: no questions, so the test is not started.
				if(item == null) return;
				foreach (var x in item.questions){
					qcount++;
					// The cap is applied before shuffling, so shuffling only reorders the
					// questions already collected.
					if(qcount > questionsPerPage) continue;
					// Only exam mode copies the case study; section mode leaves it as it was.
					x.examCaseStudy = item.caseStudy;
					questionIds.Add(x.id);
				}
			}else{
				int qcount = 0;

				foreach(var dr in appHandlerFunc.dataTestContext.exams){
					foreach (var x in dr.questions){
						foreach (DataSection xi in this.SectionListBox.Items){
							if(xi.name == x.section.name && xi.isChecked){
								qcount++;
								if(qcount > questionsPerPage) continue;
								questionIds.Add(x.id);
							}
						}
					}
				}
			}
			
			if(appHandlerFunc.dataSettings.isRandomQuestions){
				ListExtensions.Shuffle<int>(questionIds);
			}
			// The limit applies only if it is smaller. With 40 ids, a limit of 25 takes 25 and a
			// limit of 60 takes 40.
			questionsPerPage = questionIds.Count;
			if(appHandlerFunc.dataSettings.isLimitQuestions){
				if(questionsPerPage>appHandlerFunc.dataSettings.limitQuestions &&
					appHandlerFunc.dataSettings.limitQuestions < questionIds.Count)
					questionsPerPage = appHandlerFunc.dataSettings.limitQuestions;
            }
            for (int i = 0; i < questionsPerPage; i++){
				var question = appHandlerFunc.dataTestContext.questionById(questionIds[i]);
				if(question!=null){
					// Question objects are reused between runs, so answers, results and marks from
					// the last test are reset.
					question.userAnswer = "";
					question.number = (i+1).ToString();
					question.result = "";
					question.isMarked = false;
					appHandlerFunc.dataQuestionList.Add(question);
					displayNumbers.Add(i+1);
				}
            }
            if (appHandlerFunc.dataSettings.isRandomAnswers){
				foreach (var x in appHandlerFunc.dataQuestionList){
					if(1 < x.answers.Count)
						x.answersShuffle();
				}
            }
            // With no questions the test is not started and the panel stays as it is.
            if(appHandlerFunc.dataQuestionList.Count == 0) {
            }else{					
				appHandlerFunc.MainWindowInstance.StartNewTest();
			}
        }
    }
}
