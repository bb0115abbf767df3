/*
 * Holds one question with its text, type, answers, exhibits and the string of right-answer
 * markers. Exhibits are held twice, as images in _exhibits and as Base64 strings in exhibits.
 * addExhibit fills both lists, getExhibit rebuilds a missing image from its string, and
 * LoadExhibitsFromPaths turns the stored strings into images and then empties the string list.
 * answersShuffle reorders the answers and rebuilds rightAnswers so it still names the same answers
 * at their new positions.
 */
using System.Collections.ObjectModel;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Player.ServiceClasses;

namespace Player.DataClasses
{
    public class DataQuestion
    {
        public int id { get; set; }
        public string name { get; set; }
        public string question { get; set; }
        public string caseStudy { get; set; }
        public string shortCaseStudy { get; set; }
        public string examCaseStudy { get; set; }
        public string questionAsText { get; set; }
        public QuestionType type { get; set; }
        public string explanation { get; set; }
        public string rightAnswers { get; set; }
        public int examId { get; set; }
        public int testletId { get; set; }
        public DataSection section { get; set; }
        public ObservableCollection<DataAnswer> answers
        {
            get
            {
                return _answers;
            }
            set
            {
                _answers = value;
            }
        }
        public ObservableCollection<DataAnswer> _answers = new ObservableCollection<DataAnswer>();
        public ObservableCollection<BitmapImage> _exhibits = new ObservableCollection<BitmapImage>();
        public ObservableCollection<string> exhibits = new ObservableCollection<string>();

        public DataQuestion()
        {
            examId = testletId = id = 0;
            // All text fields start empty rather than null, so string work such as walking
            // rightAnswers succeeds on a new question.
            number = questionAsText = result = rightAnswers = explanation = caseStudy = question = name = userAnswer = "";
            type = QuestionType.None;
            isMarked = false;
            answers.Clear();
        }

        internal void answersShuffle()
        {
            // Only multiple-choice questions with at least two answers are shuffled; any other
            // question keeps its order and its rightAnswers.
            if ((type == QuestionType.MultipleChoiceMultipleSelection || type == QuestionType.MultipleChoiceSingleSelection) && 1 < answers.Count)
            {
                ObservableCollection<int> answersIds = new ObservableCollection<int>();
                // Each character of rightAnswers is turned into an answer position by
                // RichTextUtilities.IndexOfItem, and the id of the answer there is saved, because
                // positions change during the shuffle but ids do not; negative positions are
                // skipped.
                for (int i = 0; i < rightAnswers.Length; i++)
                {
                    int index = RichTextUtilities.IndexOfItem(rightAnswers[i].ToString());
                    if(0<=index) answersIds.Add(answers[index].id);
                }
                ObservableCollection<DataAnswer> answersNew = new ObservableCollection<DataAnswer>();
                System.Random rnd = new System.Random();
                // Inserting answer i at a random spot among the first i+1 gives a random order:
                // for answers A, B, C, A goes in first, B lands before or after it, then C takes
                // any of three places.
                for (int i = 0; i < answers.Count; i++)
                {
                    answersNew.Insert(rnd.Next(0, i + 1), answers[i]);
                }
                answers = answersNew;
                rightAnswers = "";
                // rightAnswers is rebuilt in the new position order, adding GetWrappedItem(i) for
                // each position whose answer id was saved; if the right answer moved from the
                // first place to the third, the marker for index 2 is written.
                for (int i = 0; i < answers.Count; i++)
                {
                    foreach (int answerId in answersIds)
                    {
                        if (answerId.CompareTo(answers[i].id) == 0) rightAnswers += RichTextUtilities.GetWrappedItem(i);
                    }
                }
            }
        }

        public string number { get; set; }
        public string result { get; set; }
        public Color resultColor { get; set; }

        public string userAnswer { get; set; }
        public bool isMarked { get; set; }

        /// <summary>
        /// Clears the answers and both exhibit lists and sets them to null, so the question cannot
        /// be used for answers or exhibits afterwards.
        /// </summary>
        public void clearObject()
        {
            section = null;
            foreach (DataAnswer answer in answers)
            {
                answer.clearObject();
            }
            answers.Clear();
            answers = null;
            _exhibits.Clear();
            _exhibits = null;
            exhibits.Clear();
            exhibits = null;
        }

        /// <summary>
        /// Add image to exhibits list
        /// </summary>
        /// <param name="exhibit">Image to add</param>
        public void addExhibit(BitmapImage exhibit)
        {
            // Both lists grow together, keeping an image and its Base64 text at the same index.
            _exhibits.Add(exhibit);
            exhibits.Add(ConversionHelper.AsBase64String(exhibit));
        }

        /// <summary>
        /// Get exhibit in question view
        /// </summary>
        /// <param name="index">Number of exhibit in list</param>
        public BitmapImage getExhibit(int index)
        {
            // An index past the end returns null; a null slot is filled by converting the string
            // at the same index and kept for later calls.
            if (index < _exhibits.Count)
            {
                if (_exhibits[index] == null) _exhibits[index] = ConversionHelper.AsBitmapImage(exhibits[index]);
                return _exhibits[index];
            }
            else return null;
        }

        public int GetExhibitCount()
        {
            return _exhibits.Count;
        }

        public void LoadExhibitsFromPaths()
        {
            // Null strings are skipped, so the image list may end up shorter than the string list
            // was; the strings are then dropped.
            _exhibits.Clear();
            foreach (string str in exhibits)
            {
                if (str != null) _exhibits.Add(ConversionHelper.AsBitmapImage(str));
            }
            exhibits.Clear();
        }
    }
}
