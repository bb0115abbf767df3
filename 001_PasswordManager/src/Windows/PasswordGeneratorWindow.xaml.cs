/*
 * Generates a random password from the character groups the user selects and keeps the chosen
 * options in a JSON settings file. The constructor restores saved options when the file can be
 * read and parsed, otherwise it keeps the defaults, then binds the view model and generates once.
 * Every option setter calls Regenerate, which rebuilds the password and saves the settings again,
 * so each change in the UI gives a fresh password and is stored at once. NextIndex supplies
 * unbiased random indexes from a cryptographic generator, both for choosing positions and for
 * choosing characters.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows;
using System.IO;
using Newtonsoft.Json;
using System.Security.Cryptography;
using RenneVan;
using System.Windows.Input;
using PasswordManager.Services;

namespace PasswordManager.Windows
{
    public partial class PasswordGeneratorWindow : Window
    {
        public ViewModel Settings { get; set; } = new ViewModel();

        public PasswordGeneratorWindow()
        {
            InitializeComponent();
            // Any exception while reading or parsing falls back to default options instead of
            // failing the window.
            try
            {
                if (File.Exists(AppPaths.GeneratorSettingsPath))
                {
                    string json = File.ReadAllText(AppPaths.GeneratorSettingsPath);
                    // Deserializing goes through the property setters, so each restored option
                    // also triggers Regenerate and a settings save.
                    Settings = JsonConvert.DeserializeObject<ViewModel>(
                        json);
                }
            }
            catch
            {
                Settings = new ViewModel();
            }

            DataContext = Settings;
            // Regenerate runs again after binding so that a password exists even when no settings
            // file was found.
            Settings.Regenerate();
        }

        private void Cancel_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }

        private void OK_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }

        public class ViewModel : BindableBase
        {
            private int _length = 16;
            [JsonProperty(PropertyName = "length")]
            public int Length
            {
                get { return _length; }
                set
                {
                    base.setProperty<int>(ref _length, value);
                    Regenerate();
                }
            }

            private bool _uppercase = true;
            [JsonProperty(PropertyName = "uppercase")]
            public bool Uppercase
            {
                get { return _uppercase; }
                set
                {
                    base.setProperty<bool>(ref _uppercase, value);
                    Regenerate();
                }
            }

            private bool _lowercase = true;
            [JsonProperty(PropertyName = "lowercase")]
            public bool Lowercase
            {
                get { return _lowercase; }
                set
                {
                    base.setProperty<bool>(ref _lowercase, value);
                    Regenerate();
                }
            }

            private bool _digits = true;
            [JsonProperty(PropertyName = "digits")]
            public bool Digits
            {
                get { return _digits; }
                set
                {
                    base.setProperty<bool>(ref _digits, value);
                    Regenerate();
                }
            }

            private bool _brackets = true;
            [JsonProperty(PropertyName = "brackets")]
            public bool Brackets
            {
                get { return _brackets; }
                set
                {
                    base.setProperty<bool>(ref _brackets, value);
                    Regenerate();
                }
            }

            private bool _special = true;
            [JsonProperty(PropertyName = "special")]
            public bool Special
            {
                get { return _special; }
                set
                {
                    base.setProperty<bool>(ref _special, value);
                    Regenerate();
                }
            }

            private bool _ambiguous = true;
            [JsonProperty(PropertyName = "ambiguous")]
            public bool Ambiguous
            {
                get { return _ambiguous; }
                set
                {
                    base.setProperty<bool>(ref _ambiguous, value);
                    Regenerate();
                }
            }

            private string _password = "";
            public string Password
            {
                get { return _password; }
                set { base.setProperty<string>(ref _password, value); }
            }

            public void Regenerate()
            {
                List<string> characterGroups = new List<string>();
                if (Uppercase)
                {
                    characterGroups.Add("ABCDEFGHJKLMNPQRSTUVWXYZ");
                }
                if (Lowercase)
                {
                    characterGroups.Add("abcdefghijkmnpqrstuvwxyz");
                }
                if (Digits)
                {
                    characterGroups.Add("123456789");
                }
                if (Brackets)
                {
                    characterGroups.Add("(){}[]<>");
                }
                if (Ambiguous)
                {
                    characterGroups.Add("0oOIl");
                }
                if (Special)
                {
                    characterGroups.Add("!@#$%^&*_+-=,./?;:`\"~'\\");
                }

                StringBuilder password = new StringBuilder();
                // With no group enabled, or with a Length of zero or less, the password becomes
                // empty and is still saved.
                if (0 < characterGroups.Count && 0 < Length)
                {
                    using (RandomNumberGenerator random = RandomNumberGenerator.Create())
                    {
                        // Groups take turns; each turn claims a random free position
                        int[] slots = new int[Length];
                        for (int i = 0; i < Length; i++)
                        {
                            slots[i] = -1;
                        }

                        // Groups are assigned in turn. With Length 4 and three groups the slots
                        // hold groups 0, 1, 2, 0 at random positions, and every enabled group
                        // appears at least once whenever Length is at least the group count.
                        int group = 0;
                        for (int i = 0; i < Length; i++)
                        {
                            int slot = NextIndex(random, Length);
                            // Probing forward to the next free slot always ends, because fewer
                            // than Length slots are taken while this loop runs.
                            while (slots[slot] != -1)
                            {
                                slot = (slot + 1) % Length;
                            }
                            slots[slot] = group;
                            group = (group + 1) % characterGroups.Count;
                        }

                        foreach (int slotGroup in slots)
                        {
                            // Every slot was filled above, so slotGroup is never -1 here, and each
                            // character is picked uniformly within its slot's group.
                            string characters = characterGroups[slotGroup];
                            password.Append(characters[NextIndex(random, characters.Length)]);
                        }
                    }
                }

                Password = password.ToString();
                SaveSettings();
            }

            /// <summary>
            /// maxExclusive must be positive; the callers pass Length or the length of a non-empty
            /// group.
            /// </summary>
            private static int NextIndex(RandomNumberGenerator random, int maxExclusive)
            {
                byte[] buffer = new byte[4];
                // Rejection sampling removes modulo bias: limit is the largest multiple of
                // maxExclusive that does not exceed uint.MaxValue. For maxExclusive 9,
                // uint.MaxValue % 9 is 3, so limit is 4294967292 and the four values from there up
                // are drawn again.
                uint limit = uint.MaxValue - uint.MaxValue % (uint)maxExclusive;
                uint value;
                do
                {
                    random.GetBytes(buffer);
                    value = BitConverter.ToUInt32(buffer, 0);
                }
                while (value >= limit);
                return (int)(value % (uint)maxExclusive);
            }

            private void SaveSettings()
            {
                // A failed write is ignored, so saving never interrupts generation.
                try
                {
                    string text = JsonConvert.SerializeObject(this);
                    File.WriteAllText(AppPaths.GeneratorSettingsPath, text);
                }
                catch
                {
                }
            }
        }

        private void Refresh_Click(object sender, RoutedEventArgs e)
        {
            Settings.Regenerate();
        }

        private void Copy_Click(object sender, RoutedEventArgs e)
        {
            Clipboard.SetDataObject(Settings.Password);
        }

        private void Window_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                // Setting DialogResult closes a window shown with ShowDialog and reports it as
                // cancelled.
                DialogResult = false;
            }
        }
    }
}
