using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Media;
using Player.DataClasses;
using RenneVan;

namespace Player
{
    /// <summary>
    /// The loaded test, the options, and the questions of the test being taken.
    /// </summary>
    public class TestViewModel : BindableBase
    {
        public MainWindow MainWindowInstance;

        private DataTest _dataTestContext = new DataTest();
        public DataTest dataTestContext
        {
            get { return _dataTestContext; }
            set { setProperty(ref _dataTestContext, value); }
        }

        public AppSettings dataSettings { get; set; } = new AppSettings();

        public bool isPracticeExamType { get; set; }

        private DataQuestion _currentQuestion;
        public DataQuestion currentQuestion
        {
            get { return _currentQuestion; }
            set { setProperty(ref _currentQuestion, value); }
        }

        /// <summary>
        /// The questions of the test being taken, in the order they are asked.
        /// </summary>
        public ObservableCollection<DataQuestion> dataQuestionList { get; set; } = new ObservableCollection<DataQuestion>();

        public ObservableCollection<DataQuestion> markedQuestions { get; } = new ObservableCollection<DataQuestion>();

        private DataResults _dataResults;
        public DataResults dataResults
        {
            get { return _dataResults; }
            set { setProperty(ref _dataResults, value); }
        }

        /// <summary>
        /// Lists the question numbers in the question selector.
        /// </summary>
        public void PrepareQuestions(string filter, string file, DataTest test)
        {
            MainWindowInstance.QuestionSelector.ItemsSource = Enumerable.Range(1, dataQuestionList.Count).ToList();
        }

        /// <summary>
        /// Compares each answer with the right one and fills the results: the score is out of 1000,
        /// like the passing score.
        /// </summary>
        public void GradeTest()
        {
            int right = 0;
            foreach (DataQuestion question in dataQuestionList)
            {
                bool isRight = question.type == QuestionType.FillInTheBlank
                    ? string.Equals(question.userAnswer.Trim(), question.rightAnswers.Trim(), System.StringComparison.OrdinalIgnoreCase)
                    : string.Concat(question.userAnswer.OrderBy(c => c)) == string.Concat(question.rightAnswers.OrderBy(c => c));
                question.result = isRight ? Properties.Resources.Text_Correct : Properties.Resources.Text_Incorrect;
                question.resultColor = isRight ? Colors.Green : Colors.Red;
                if (isRight) right++;
            }
            dataResults = new DataResults()
            {
                countTotal = dataQuestionList.Count,
                countRight = right,
                userScore = dataQuestionList.Count == 0 ? 0 : right * 1000 / dataQuestionList.Count,
                passingScore = dataTestContext.passingScore
            };
        }
    }
}
