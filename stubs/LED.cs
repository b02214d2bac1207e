// Stand-in for the handheld's vibration device: nothing buzzes here, each call writes
// one line to standard output naming the duration, so a run shows when the device would buzz.
using System;

namespace TennisTracker {

	public class LED {
		/// <summary>
		/// Vibrate
		/// </summary>
		public void Vibrate (int milliseconds) {
			Console.WriteLine ("LED: vibrate {0} ms", milliseconds);
		}
	}
}
