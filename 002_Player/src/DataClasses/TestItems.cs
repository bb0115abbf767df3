using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Windows.Documents;
using System.Windows.Media.Imaging;

namespace Player.DataClasses
{
    public enum QuestionType
    {
        None,
        MultipleChoiceMultipleSelection,
        MultipleChoiceSingleSelection,
        FillInTheBlank
    }

    /// <summary>
    /// On: the texts are RTF; Off: they are HTML.
    /// </summary>
    public enum ToggleState
    {
        On,
        Off
    }

    public class TestKeys
    {
        public string fileKey { get; set; } = "";
        public string resultKey { get; set; } = "";
    }

    public class DataAnswer
    {
        public int id { get; set; }
        public string answer { get; set; } = "";

        public void clearObject()
        {
            answer = "";
        }
    }

    public class DataExam
    {
        public int id { get; set; }
        public string name { get; set; } = "";
        public string caseStudy { get; set; } = "";
        public ObservableCollection<DataQuestion> questions { get; set; } = new ObservableCollection<DataQuestion>();

        /// <summary>
        /// Each question clears its own data before the list is emptied.
        /// </summary>
        public void clearObject()
        {
            foreach (DataQuestion question in questions)
            {
                question.clearObject();
            }
            questions.Clear();
        }
    }

    /// <summary>
    /// An image the texts name with [@_img_NAME_@]; imageDump is the image file as Base64.
    /// </summary>
    public class ContentImage
    {
        public string imageName { get; set; } = "";
        public string imageDump { get; set; } = "";

        public byte[] GetImageData()
        {
            // Convert.FromBase64String throws FormatException if imageDump isn't valid Base64, for
            // example when it is left as "".
            return Convert.FromBase64String(imageDump);
        }

        public BitmapImage GetImage()
        {
            BitmapImage image = new BitmapImage();
            image.BeginInit();
            // OnLoad decodes the whole stream during EndInit, so the image doesn't read from the
            // stream after this method returns.
            image.CacheOption = BitmapCacheOption.OnLoad;
            image.StreamSource = new MemoryStream(GetImageData());
            image.EndInit();
            return image;
        }
    }

    public class DataFlowDocument
    {
        /// <summary>
        /// The property can only be replaced through set.
        /// </summary>
        public FlowDocument document { get; private set; }

        public void set(FlowDocument flowDocument)
        {
            document = flowDocument;
        }
    }
}
