/*
 * Plain data object holding preferences as public fields, defaulting to generic player names,
 * deuce on and English.
 */
using System.Drawing.Printing;
using System.Windows.Forms;
using System.Xml.Serialization;
using System.Media;

namespace TennisTracker
{
    public class Settings
    {
        /// <summary>
        /// Bool fields without initializers start false.
        /// </summary>
        public bool Infinite;
        public bool Vibrate;
        public bool VerticalLayout;
        public string PlayerA = "Player A";
        public string PlayerB = "Player B";
        public bool Deuce = true;
        public string Language = "English";
    }
}
