using Newtonsoft.Json;
using System;
using System.IO;

namespace RSSReader.Data
{
    /// <summary>
    /// Lazily created singleton holding the window placement that is saved between sessions.
    /// </summary>
    public class Settings
    {
        private static Settings _Instance;
        public static Settings Instance
        {
            get
            {
                if (_Instance == null)
                {
                    _Instance = new Settings();
                }
                return _Instance;
            }
        }

        // property to indicate if windows is maximized
        [JsonProperty(PropertyName = "window_max")]
        public bool WindowMaximized { get; set; } = false;

        
        // property to store last value of windows Width
        [JsonProperty(PropertyName = "window_w")]
        public double WindowWidth { get; set; } = 960;

        // property to store last value of windows Height
        [JsonProperty(PropertyName = "window_h")]
        public double WindowHeight { get; set; } = 600;
        // property to store last position of windows X
        [JsonProperty(PropertyName = "window_x")]
        public double WindowX { get; set; }
        // property to store last position of windows Y
        [JsonProperty(PropertyName = "window_y")]
        public double WindowY { get; set; }

        // address of the service that takes crash reports and feedback
        [JsonProperty(PropertyName = "service_url")]
        public string ServiceUrl { get; set; } = "http://127.0.0.1:5080/";

        /// <summary>
        /// Copies the values field by field so that the existing Instance keeps its identity after
        /// a load.
        /// </summary>
        public void setData(Settings theSettings)
        {
            this.WindowMaximized = theSettings.WindowMaximized;
            this.WindowX = theSettings.WindowX;
            this.WindowY = theSettings.WindowY;
            this.WindowWidth = theSettings.WindowWidth;
            this.WindowHeight = theSettings.WindowHeight;
            this.ServiceUrl = theSettings.ServiceUrl;
        }


        /// <summary>
        /// Returns false when the file is missing or cannot be read or parsed; in that case the
        /// current values, defaults on first run, stay in place.
        /// </summary>
        public bool Load()
        {
            
            if (File.Exists(RSSReader.Data.AppPaths.dataSettingsPath))
            {
                try
                {
                    var t = JsonConvert.DeserializeObject<Settings>(File.ReadAllText(RSSReader.Data.AppPaths.dataSettingsPath));
                    this.setData(t);
                    return true;
                } catch (Exception)
                {

                }
            }

            return false;
         
        }

        /// <summary>
        /// Write errors are swallowed, so a failed save is never reported to the user.
        /// </summary>
        public void saveSettings()
        {
            try
            {
                File.WriteAllText(RSSReader.Data.AppPaths.dataSettingsPath, JsonConvert.SerializeObject(this, Newtonsoft.Json.Formatting.Indented));
            }
            catch (Exception)
            {
                
            }
        }




    }
}
