/*
 * Drives MainForm end to end through its menus, player buttons, key presses and modal dialogs,
 * then checks the visible score labels, colours, positions and captions. Each test starts with no
 * settings.xml beside the assembly, can write one through Start with XmlSerializer, and builds a
 * fresh form. Dispose deletes that file and any Test.txt language file. Parallel runs are turned
 * off because the tests share these files, Console.Out and Application.OpenForms.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Serialization;
using Xunit;

[assembly: CollectionBehavior (DisableTestParallelization = true)]

namespace TennisTracker.Tests {

	public class MainFormTests : IDisposable {
		/// <summary>
		/// The folder of the assembly that holds MainForm, where the tests expect settings.xml and
		/// the language text files such as English.txt.
		/// </summary>
		private static readonly string _folder = Path.GetDirectoryName (new Uri (typeof (MainForm).Assembly.CodeBase).LocalPath);
		private static readonly string _settingsPath = Path.Combine (_folder, "settings.xml");
		private static readonly string _languagePath = Path.Combine (_folder, "Test.txt");
		private MainForm _form;

		public MainFormTests () {
			// A file left over from an earlier run would change the defaults, and File.Delete does
			// not throw when the file is absent.
			File.Delete (_settingsPath);
		}

		public void Dispose () {
			_form.Dispose ();
			File.Delete (_settingsPath);
			File.Delete (_languagePath);
		}

		/// <summary>
		/// Start: stores the settings given, then builds MainForm as Program does and shows it
		/// </summary>
		private void Start (Settings settings = null) {
			// With null nothing is written, and because the constructor deleted the file, the form
			// starts from its defaults.
			if (settings != null) {
				using (TextWriter tw = new StreamWriter (_settingsPath)) {
					new XmlSerializer (typeof (Settings)).Serialize (tw, settings);
				}
			}
			_form = new MainForm ();
			_form.Show ();
		}

		private void Menu (int index) {
			// As the tests use them, indexes 0, 1 and 2 start a match with one, three or five set
			// columns, 3 swaps players, 4 opens Settings, 5 opens About and 6 exits.
			_form.Menu.MenuItems[0].MenuItems[index].PerformClick ();
		}

		private void Undo () {
			_form.Menu.MenuItems[1].PerformClick ();
		}

		private Control Find (string name) {
			// Looks only among the form's direct children by Name, and returns null for any other
			// name.
			return _form.Controls[name];
		}

		/// <summary>
		/// Play: one click on the player button for each letter, A or B
		/// </summary>
		private void Play (string players, int times = 1) {
			// For example, Play("AB", 3) clicks A, B, A, B, A, B. PerformClick does nothing on a
			// disabled button.
			foreach (char player in string.Concat (Enumerable.Repeat (players, times))) {
				((Button) Find ("cmdPlayer" + player)).PerformClick ();
			}
		}

		/// <summary>
		/// Score: the player's visible set columns, then his points
		/// </summary>
		private string Score (string player) {
			string score = "";
			// Hidden columns are skipped. With three sets and A one game up, this reads "1 0 0 0".
			for (int i = 0; i < 5; i++) {
				if (Find ("lbl" + player + i).Visible) {
					score += Find ("lbl" + player + i).Text + " ";
				}
			}
			return score + Find ("lbl" + player + "Point").Text;
		}

		/// <summary>
		/// Press: a key down on the focused player button, as the window's message loop hands it on
		/// </summary>
		private void Press (Keys key) {
			// Sends 0x100 (WM_KEYDOWN) with the key code as wParam. PreProcessMessage lets the
			// form's key handling see it without a real keyboard event.
			Message msg = Message.Create (Find ("cmdPlayerA").Handle, 0x100, (IntPtr) key, IntPtr.Zero);
			Find ("cmdPlayerA").PreProcessMessage (ref msg);
		}

		/// <summary>
		/// OnDialog: hands the modal window that open shows to handle, from inside its message loop
		/// </summary>
		private static void OnDialog (Action open, Action<Form> handle) {
			// A Windows Forms timer ticks only while a message loop runs. ShowDialog runs its own
			// loop, so the tick reaches the dialog while open() is still blocked.
			using (Timer timer = new Timer ()) {
				timer.Tick += delegate {
					Form dialog = Application.OpenForms.Cast<Form> ().FirstOrDefault (form => form.Modal);
					if (dialog != null) {
						// The timer stops before handle runs, so a later tick cannot hand the same
						// dialog over a second time.
						timer.Stop ();
						handle (dialog);
					}
				};
				timer.Start ();
				open ();
			}
		}

		[Fact]
		public void StartShowsLanguageCaptionsAndWaitsForAMatch () {
			Start ();
			Assert.Equal ("Menu", _form.Menu.MenuItems[0].Text);
			Assert.Equal ("Settings...", _form.Menu.MenuItems[0].MenuItems[4].Text);
			Assert.Equal ("Undo", _form.Menu.MenuItems[1].Text);
			Assert.False (Find ("cmdPlayerA").Enabled);
			// Before a menu choice the buttons are disabled, so these clicks and the undo change
			// nothing.
			Play ("AB");
			Undo ();
			Assert.False (Find ("lblAPoint").Visible);
		}

		[Fact]
		public void NewMatchShowsItsSetColumns () {
			Start ();
			Menu (0);
			Assert.Equal ("0 0", Score ("A"));
			Assert.Equal (2 * Find ("lblA1").Width, Find ("lblA0").Width);
			Menu (1);
			Assert.Equal ("0 0 0 0", Score ("B"));
			Menu (2);
			Assert.Equal ("0 0 0 0 0 0", Score ("A"));
			Assert.True (Find ("cmdPlayerA").Enabled);
		}

		[Fact]
		public void InfiniteGamePlayGoesOnPastSix () {
			Start (new Settings { Infinite = true });
			Menu (0);
			// Eight rounds of four A points give 8 games with no set end at six.
			Play ("AAAA", 8);
			Assert.Equal ("8 0", Score ("A"));
			Assert.True (Find ("cmdPlayerA").Enabled);
		}

		[Fact]
		public void PointsCountToAGameAndTheServerChanges () {
			Start ();
			Menu (1);
			// LightBlue marks the server and Silver the other player. A serves first.
			Assert.Equal (Color.LightBlue, Find ("lblPlayerA").BackColor);
			Play ("AB");
			Assert.Equal ("0 0 0 15", Score ("A"));
			Play ("AA");
			Assert.Equal ("0 0 0 40", Score ("A"));
			Play ("A");
			Assert.Equal ("1 0 0 0", Score ("A"));
			Assert.Equal ("0 0 0 0", Score ("B"));
			Assert.Equal (Color.LightBlue, Find ("lblPlayerB").BackColor);
			Assert.Equal (Color.Silver, Find ("lblPlayerA").BackColor);
		}

		[Fact]
		public void DeuceGoesToAdvantageAndBack () {
			Start ();
			Menu (1);
			// At 40-40 a point gives advantage "A", and a point for the other player returns both
			// to 40.
			Play ("AAABBB");
			Play ("A");
			Assert.Equal ("0 0 0 A", Score ("A"));
			Play ("B");
			Assert.Equal ("0 0 0 40", Score ("A"));
			Assert.Equal ("0 0 0 40", Score ("B"));
			Play ("BB");
			Assert.Equal ("1 0 0 0", Score ("B"));
		}

		[Fact]
		public void WithoutDeuceThePointAtFortyAllWins () {
			Start (new Settings { Deuce = false });
			Menu (1);
			Play ("AAABBBB");
			Assert.Equal ("1 0 0 0", Score ("B"));
		}

		[Fact]
		public void TieBreakNeedsSevenPointsAndATwoPointLead () {
			Start ();
			Menu (1);
			// Six rounds of alternating games give 6-6 and a tie-break. The serve changes after
			// its first point and then every two points. The points then reach 6-6, 7-6 does not
			// end the set, and 8-6 wins it 7-6.
			Play ("AAAABBBB", 6);
			Play ("A");
			Assert.Equal ("6 0 0 1", Score ("A"));
			Assert.Equal (Color.LightBlue, Find ("lblPlayerB").BackColor);
			Play ("BA");
			Assert.Equal (Color.LightBlue, Find ("lblPlayerA").BackColor);
			Play ("BABABABAB");
			Assert.Equal ("6 0 0 6", Score ("A"));
			Play ("A");
			Assert.Equal ("6 0 0 7", Score ("A"));
			Play ("A");
			Assert.Equal ("7 0 0 0", Score ("A"));
			Assert.Equal ("6 0 0 0", Score ("B"));
			Assert.Equal (Color.DarkBlue, Find ("lblA0").ForeColor);
		}

		[Fact]
		public void SetsNeedTwoGamesLeadAndTheMatchEndsTheButtons () {
			Start ();
			Menu (1);
			// 5-5, then 6-5 still leaves the column Black, and 7-5 turns it DarkBlue. A second set
			// won 6-0 wins two of three sets, and both buttons are disabled.
			Play ("AAAABBBB", 5);
			Play ("AAAA");
			Assert.Equal ("6 0 0 0", Score ("A"));
			Assert.Equal (Color.Black, Find ("lblA0").ForeColor);
			Play ("AAAA");
			Assert.Equal (Color.DarkBlue, Find ("lblA0").ForeColor);
			Assert.Equal ("7 0 0 0", Score ("A"));
			Play ("AAAA", 6);
			Assert.Equal ("7 6 0 0", Score ("A"));
			Assert.Equal (Color.DarkBlue, Find ("lblA1").ForeColor);
			Assert.False (Find ("cmdPlayerA").Enabled);
			Assert.False (Find ("cmdPlayerB").Enabled);
		}

		[Fact]
		public void UndoTakesBackTheLastPointAGameWinningOneIncluded () {
			Start ();
			Menu (1);
			// Undo with no points leaves the score. Undoing a game-winning point restores 40 and
			// the serve to A.
			Undo ();
			Assert.Equal ("0 0 0 0", Score ("A"));
			Play ("AAAA");
			Undo ();
			Assert.Equal ("0 0 0 40", Score ("A"));
			Assert.Equal (Color.LightBlue, Find ("lblPlayerA").BackColor);
			Undo ();
			Assert.Equal ("0 0 0 30", Score ("A"));
		}

		[Fact]
		public void SwapPlayersTradesTheirPlaces () {
			Start ();
			Point playerA = Find ("lblPlayerA").Location;
			Point buttonB = Find ("cmdPlayerB").Location;
			Menu (3);
			Assert.Equal (playerA, Find ("lblPlayerB").Location);
			Assert.Equal (buttonB, Find ("cmdPlayerA").Location);
		}

		[Fact]
		public void SettingsAreAppliedStoredAndLoadedAtTheNextStart () {
			// Copies English.txt with "Menu" replaced by "Game", so the new caption shows that the
			// Test language was applied.
			File.WriteAllText (_languagePath, File.ReadAllText (Path.Combine (_folder, "English.txt")).Replace ("Menu", "Game"));
			Start ();
			OnDialog (() => Menu (4), dialog => {
				dialog.Controls["txtPlayerA"].Text = "Ann";
				((CheckBox) dialog.Controls["chkVerticalLayout"]).Checked = true;
				((ComboBox) dialog.Controls["cboLanguage"]).SelectedItem = "Test";
				((Button) dialog.Controls["cmdOK"]).PerformClick ();
			});
			Assert.Equal ("Ann", Find ("cmdPlayerA").Text);
			Assert.Equal ("Game", _form.Menu.MenuItems[0].Text);
			Assert.Equal (new Point (125, 0), Find ("lblPlayerB").Location);
			OnDialog (() => Menu (4), dialog => {
				dialog.Controls["txtPlayerA"].Text = "Bob";
				((Button) dialog.Controls["cmdCancel"]).PerformClick ();
			});
			Assert.Equal ("Ann", Find ("lblPlayerA").Text);
			_form.Dispose ();
			// No settings are passed here, so the new form reads the settings.xml that the
			// accepted dialog stored, while the cancelled change is gone.
			Start ();
			Assert.Equal ("Ann", Find ("lblPlayerA").Text);
			Assert.Equal ("Game", _form.Menu.MenuItems[0].Text);
			Assert.Equal (new Point (125, 0), Find ("lblPlayerB").Location);
		}

		[Fact]
		public void VibrateBuzzesOnceForAPointAndThriceForAnUndoOrASet () {
			TextWriter console = Console.Out;
			StringWriter output = new StringWriter ();
			// Captures the LED lines, and the finally block restores Console.Out even if an
			// assertion fails.
			Console.SetOut (output);
			try {
				Start (new Settings { Vibrate = true });
				Menu (1);
				Play ("A");
				Assert.Equal ("LED: vibrate 100 ms", output.ToString ().Trim ());
				Undo ();
				Play ("AAAA", 6);
			}
			finally {
				Console.SetOut (console);
			}
			string[] lines = output.ToString ().Split (new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries);
			// One point plus 24 points gives 25 lines of 100 ms. The undo and the set win each
			// give three lines of 50 ms, 6 in all.
			Assert.Equal (6, lines.Count (line => line == "LED: vibrate 50 ms"));
			Assert.Equal (25, lines.Count (line => line == "LED: vibrate 100 ms"));
		}

		[Fact]
		public void KeysScoreUndoSwapAndSwitchTheLayout () {
			Start ();
			// Before a match Left does nothing. After Left, Left, Right the score is 30-15, Up
			// undoes B's point, Down swaps the players so Left then scores B, and Enter switches
			// the layout, which is stored.
			Press (Keys.Left);
			Menu (1);
			Press (Keys.Left);
			Press (Keys.Left);
			Press (Keys.Right);
			Assert.Equal ("0 0 0 30", Score ("A"));
			Assert.Equal ("0 0 0 15", Score ("B"));
			Press (Keys.Up);
			Assert.Equal ("0 0 0 0", Score ("B"));
			Press (Keys.Down);
			Press (Keys.Left);
			Assert.Equal ("0 0 0 15", Score ("B"));
			Press (Keys.Enter);
			Assert.Equal ("0 0 0 15", Score ("B"));
			_form.Dispose ();
			Start ();
			Assert.Equal (new Point (125, 0), Find ("lblPlayerB").Location);
		}

		[Fact]
		public void AboutShowsItsBoxAndExitCloses () {
			Start ();
			string title = null;
			OnDialog (() => Menu (5), box => {
				title = box.Text;
				box.Close ();
			});
			Assert.Equal ("About", title);
			Menu (6);
			Assert.True (_form.IsDisposed);
			// A language name with no matching file must still let the form start and About open
			// and close.
			Start (new Settings { Language = "Missing" });
			OnDialog (() => Menu (5), box => box.Close ());
		}
	}
}
