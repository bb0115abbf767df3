/*
 * Plain data holders for a run's results, a section, a saved session and user settings.
 * AppSettings keeps its options in a JSON file under the user's application data folder.
 * LoadSettings overwrites the in-memory defaults from that file, or writes the defaults out when
 * the file is absent, and SaveSettings writes the current values back.
 */
using System;
using System.IO;
using System.Windows;
using Player.ServiceClasses;
using Newtonsoft.Json;
using RenneVan;

namespace Player.DataClasses
{
    public class DataResults : DependencyObject
    {
        public int countTotal { get; set; }
        public int countRight { get; set; }
        public int userScore { get; set; }
        public int passingScore { get; set; }

        /// <summary>
        /// Reaching the passing score counts as a pass: with passingScore 700, a userScore of 700
        /// passes and 699 fails.
        /// </summary>
        public bool isPassed
        {
            get { return passingScore <= userScore; }
        }
        public bool isFailed
        {
            get { return !isPassed; }
        }
    }

    public class DataSection
    {
        public int id { get; set; }
        public string name { get; set; }
        public bool isChecked { get; set; }
        public int counter { get; set; }

        public DataSection()
        {
            // New sections start with id and counter at zero, checked, and with an empty name.
            id = counter = 0;
            isChecked = true;
            name = "";
        }
    }

    public class DataSession
    {
        private long _dateTime;
        public int id { get; set; }
        public int fileId { get; set; }
        public int score { get; set; }
        public double deltaTime { get; set; }
        public DateTime dtDateTime { get; set; }
        public long dateTime
        {
            get
            {
                return _dateTime;
            }
            // Setting dateTime also refreshes dtDateTime by reading the number's digits in the
            // yyyyMMddHHmmss layout, so the two stay in step; setting dtDateTime alone does not
            // change dateTime.
            set
            {
                _dateTime = value;
                dtDateTime = ConversionHelper.ParseDateTime("yyyyMMddHHmmss", _dateTime.ToString());
            }
        }
    }

    public class AppSettings
    {
        public bool isTimerOn { get; set; }
        public bool isRandomQuestions { get; set; }
        public bool isRandomAnswers { get; set; }
        public bool isLimitQuestions { get; set; }
        public int limitQuestions { get; set; }

        public AppSettings()
        {
            // Defaults are timer on, no shuffling and no question limit, with a limit of 15 ready
            // for when it is turned on.
            isTimerOn = true;
            isRandomQuestions = isLimitQuestions = isRandomAnswers = false;
            limitQuestions = 15;
        }

        /// <summary>
        /// Loads user settings from a file in the application data folder
        /// </summary>
        public void LoadSettings()
        {
            // Any failure while reading or parsing is ignored, and the object keeps the values it
            // already had.
            try
            {
                string fileName = System.Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + StringDecoder.Decode("dseL+jdVaNI/PRN53dhpex6xLy286jOr");
                if (File.Exists(fileName))
                {
                    string jsonSettings = File.ReadAllText(fileName);
                    AppSettings settingsObj = JsonConvert.DeserializeObject<AppSettings>(jsonSettings);
                    // Values are copied field by field into this instance, so references already
                    // held to it see the loaded settings.
                    this.isLimitQuestions = settingsObj.isLimitQuestions;
                    this.isRandomAnswers = settingsObj.isRandomAnswers;
                    this.isRandomQuestions = settingsObj.isRandomQuestions;
                    this.isTimerOn = settingsObj.isTimerOn;
                    this.limitQuestions = settingsObj.limitQuestions;
                    settingsObj = null;
                }
                else
                {
                    // A missing file is created from the current values, which are the constructor
                    // defaults if nothing has changed them.
                    SaveSettings();
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Saves user settings to a file in the application data folder
        /// </summary>
        public void SaveSettings()
        {
            try
            {
                string fileName = System.Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + StringDecoder.Decode("dseL+jdVaNI/PRN53dhpex6xLy286jOr");
                // The whole object is serialized, so every public property ends up in the file;
                // write errors are ignored.
                string jsonSettings = JsonConvert.SerializeObject(this);
                File.WriteAllText(fileName, jsonSettings);
            }
            catch (Exception)
            {
            }
        }
    }
}
