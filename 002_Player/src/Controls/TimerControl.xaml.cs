using System;
using System.Windows.Controls;

namespace Player.Controls
{
    /// <summary>
    /// Counts down the seconds left in a timed test.
    /// </summary>
    public partial class TimerControl : UserControl
    {
        public int timeRemaining = 0;

        public TimerControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// One second has passed: counts it off and shows the time left.
        /// </summary>
        public void UpdateTime()
        {
            timeRemaining--;
            textTime.Text = TimeSpan.FromSeconds(Math.Max(0, timeRemaining)).ToString(@"hh\:mm\:ss");
        }
    }
}
