/*
 * Runs a two-player tennis scoreboard that tracks points, games, sets and tiebreaks, with undo.
 * Each point enters through OnPlayerA or OnPlayerB, from the buttons or the arrow keys. These push
 * the prior score onto stacks and call UpdateGame or UpdateTieBreak, which call UpdateSet when a
 * game ends. UpdateSet ends the match by disabling both buttons. Undo pops the same stacks to
 * restore earlier scores. Settings go through settings.xml beside the executable, and menu
 * captions come from a semicolon-separated language text file in that folder.
 */
using System;
using System.IO;
using System.Xml.Serialization;
using System.Reflection;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace TennisTracker {

	public class MainForm : System.Windows.Forms.Form {
		private System.Windows.Forms.MainMenu mainMenu;
		private System.Windows.Forms.Button cmdPlayerA;
		private System.Windows.Forms.Button cmdPlayerB;

		private System.Windows.Forms.Label lblPlayerA;
		private System.Windows.Forms.Label lblA0;
		private System.Windows.Forms.Label lblA1;
		private System.Windows.Forms.Label lblA2;
		private System.Windows.Forms.Label lblA3;
		private System.Windows.Forms.Label lblA4;
		private System.Windows.Forms.Label lblAPoint;

		private System.Windows.Forms.Label lblPlayerB;
		private System.Windows.Forms.Label lblBPoint;
		private System.Windows.Forms.Label lblB4;
		private System.Windows.Forms.Label lblB3;
		private System.Windows.Forms.Label lblB2;
		private System.Windows.Forms.Label lblB1;
		private System.Windows.Forms.Label lblB0;
		
		/// <summary>
		/// Set-score labels indexed as [set, player]: column 0 is player A and column 1 is player
		/// B, with rows 0 to 4 for up to five sets.
		/// </summary>
		private System.Windows.Forms.Label[,] _lblSets = new System.Windows.Forms.Label[5, 2];
		/// <summary>
		/// Display text for a point count used as an index, so 0 shows "0" and 3 shows "40". Index
		/// 4 is advantage, which only the deuce rule lets a score sit at.
		/// </summary>
		private string[] points = new string[] {"0", "15", "30", "40", "A"};

		/// <summary>
		/// Sets a player must win to end the match: 1, 2 or 3 from the new-game menu items. It
		/// stays 0 until a game is started, and InitBoard then hides every score label.
		/// </summary>
		private int _maxSets;	
		/// <summary>
		/// Row of _lblSets for the set in progress; it rises by one on each set won.
		/// </summary>
		private int _curSet;

		private int _curSetsA;
		private int _curSetsB;

		private int _curGamesA;
		private int _curGamesB;

		private int _curPointsA;
		private int _curPointsB;

		/// <summary>
		/// Tiebreak point counters, used in place of _curPointsA and _curPointsB while _isTieBreak
		/// is true.
		/// </summary>
		private int _curPointsTBA;
		private int _curPointsTBB;

		private bool _isTieBreak;
		/// <summary>
		/// Names the player whom the next UpdateLabel call will highlight; UpdateLabel flips it
		/// after each call.
		/// </summary>
		private bool _isPlayerAServing	= true;
		/// <summary>
		/// True while the players' controls are shown in exchanged positions, so the Left and Right
		/// keys still score for whoever is on that side of the screen.
		/// </summary>
		private bool _swapped;

		private Settings _settings;
		private LED _led;
		/// <summary>
		/// Caption strings split from the language file; null until a file loads, which the About
		/// box checks.
		/// </summary>
		private string[] _languageValues;
		private List<string> _languageFileNames	= new List<string>();

		/// <summary>
		/// Undo history with one entry per point: the winner flag (true for A) and the point counts
		/// as they stood before that point. The tiebreak stacks fill only during a tiebreak.
		/// </summary>
		private Stack<bool> _points;
		private Stack<int> _pointsA;
		private Stack<int> _pointsB;
		private Stack<int> _pointsTBA;
		private Stack<int> _pointsTBB;

		private System.Windows.Forms.MenuItem menuItemMenu;
		private System.Windows.Forms.MenuItem menuItemGamePlay;
		private System.Windows.Forms.MenuItem menuItemBestOfThree;
		private System.Windows.Forms.MenuItem menuItemBestOfFive;
		private System.Windows.Forms.MenuItem menuItemAbout;
		private System.Windows.Forms.MenuItem menuItemExit;

		private System.Windows.Forms.MenuItem menuItemSettings;
		private System.Windows.Forms.MenuItem menuItemSwapPlayers;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;


		public MainForm () {	
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent ();

			//
			// Initialize _lblSets multidimensional array
			//
			_lblSets[0 , 0] = this.lblA0;
			_lblSets[0 , 1] = this.lblB0;
			_lblSets[1 , 0] = this.lblA1;
			_lblSets[1 , 1] = this.lblB1;
			_lblSets[2 , 0] = this.lblA2;
			_lblSets[2 , 1] = this.lblB2;
			_lblSets[3 , 0] = this.lblA3;
			_lblSets[3 , 1] = this.lblB3;
			_lblSets[4 , 0] = this.lblA4;
			_lblSets[4 , 1] = this.lblB4;

			// _maxSets is still 0 here, so InitBoard hides all set and point labels until a new
			// game is chosen.
			InitBoard ();
			GetLanguageFiles ();
			// Settings must load before the layout check and SetLanguage below, since both read
			// _settings.
			LoadSettings ();
			if (_settings.VerticalLayout) {
				LayoutVertical ();
			}
			
			SetLanguage ();
			_led = new LED ();
		}

		/// <summary>
		/// GetLanguageFiles
		/// </summary>
		private void GetLanguageFiles () {
			// Collects the base name of every .txt file in the program folder, for example
			// "en.txt" gives "en". These are the language choices handed to SettingsForm.
			DirectoryInfo directoryInfo = new DirectoryInfo (GetApplicationPath ());
			FileInfo[] fileInfo = directoryInfo.GetFiles("*.txt");
			int index;
			foreach (FileInfo file in fileInfo) {
				index = file.Name.LastIndexOf('.');
				// An index of 0 means the name begins with the dot, as in ".txt", so such a file
				// is skipped.
				if (index > 0) {
					_languageFileNames.Add(file.Name.Substring(0, index));
         	}
			}
		}

		/// <summary>
		/// SetLanguage
		/// </summary>
		private void SetLanguage () {
			// The file is <program folder>/<Language>.txt. Without a language or without the file,
			// the designer captions stay.
			if (!string.IsNullOrEmpty (_settings.Language)) {
				FileInfo fileInfo = new FileInfo(string.Format(@"{0}{1}{2}.txt", GetApplicationPath(), Path.DirectorySeparatorChar, _settings.Language));
      	if (fileInfo.Exists) {
        		using (FileStream fs = fileInfo.OpenRead()) {
							byte[] b = new byte[1024];
							// The whole file is decoded as UTF-7 in 1024-byte blocks and then
							// split on ';'.
							System.Text.UTF7Encoding utf7 = new System.Text.UTF7Encoding(true);
							System.Text.StringBuilder sb = new System.Text.StringBuilder(200);
							int bytesRead;
							while ((bytesRead = fs.Read(b, 0, b.Length)) > 0) {
								sb.Append(utf7.GetString(b, 0, bytesRead));
							}
							_languageValues = sb.ToString().Split(';');	
							
							// Cut out \r\n
							for (int i = 0; i < _languageValues.Length; i++) {
								// Line breaks are removed so entries can sit on separate lines of
								// the file. Entries 0 to 7 and 10 become menu captions, so the
								// file needs at least eleven entries.
								_languageValues[i] = _languageValues[i].Replace("\r\n", string.Empty);
							}							
							menuItemMenu.Text = _languageValues[0];
							menuItemGamePlay.Text = _languageValues[1];
							menuItemBestOfThree.Text = _languageValues[2];
							menuItemBestOfFive.Text = _languageValues[3];							
							menuItemSwapPlayers.Text = _languageValues[4];
							menuItemSettings.Text = _languageValues[5] + "...";
							menuItemAbout.Text = _languageValues[6] + "...";
							menuItemExit.Text = _languageValues[7];
							menuItemUndo.Text = _languageValues[10];
						}						
					}					
				}
			}

		/// <summary>
		/// NewGame
		/// </summary>
		private void NewGame () {
			// Resets labels for the chosen _maxSets, then zeroes every counter and clears the undo
			// history.
			InitBoard ();

			_curSet = 0;

			_curSetsA = 0;
			_curSetsB = 0;

			_curGamesA = 0;
			_curGamesB = 0;

			_curPointsA = 0;
			_curPointsB = 0;

			_isTieBreak = false;
			_curPointsTBA = 0;
			_curPointsTBB = 0;

			cmdPlayerA.Enabled = true;
			cmdPlayerB.Enabled = true;
			
			_isPlayerAServing = true;

			// Highlights player A as server and leaves the flag false, so the next highlight goes
			// to B.
			UpdateLabel ();

			// The stacks are created here, so points and Undo rely on a game having been started.
			// The buttons stay disabled until then.
			_points = new Stack<bool> ();
			_pointsA = new Stack<int> ();
			_pointsB = new Stack<int> ();
			_pointsTBA = new Stack<int> ();
			_pointsTBB = new Stack<int> ();
		}

		/// <summary>
		/// UpdateLabel
		/// </summary>
		private void UpdateLabel() {		
			// Serving is shown by background colour: light blue for the server and silver for the
			// receiver.
			if (_isPlayerAServing)	{
				lblPlayerA.BackColor = Color.LightBlue;
				lblPlayerB.BackColor = Color.Silver;
			}
			else {
				lblPlayerA.BackColor = Color.Silver;
				lblPlayerB.BackColor = Color.LightBlue;
			}
			
			// Each call moves the highlight, so callers invoke it once per change of server.
			_isPlayerAServing = !_isPlayerAServing; 
		}

		/// <summary>
		/// InitCounter
		/// </summary>
		private void InitCounter (Label label, bool isVisible) {					
			// Resets a score label to a black "0"; UpdateSet turns a won set's label dark blue.
			label.Text = "0";
			label.ForeColor = Color.Black;
			label.Visible = isVisible;
		}

		/// <summary>
		/// InitBoard
		/// </summary>
		private void InitBoard() {			
			// Hide Sets which won't be used in the game
			for (int i = 0; i < 5; i++) {
				for (int j = 0; j < 2; j++) {
					// Shows 2*(_maxSets-1)+1 set columns. For example, 1 gives one column, 2 gives
					// three and 3 gives five, and the rest are hidden.
					InitCounter (_lblSets[i, j], (i < 2*(_maxSets - 1) + 1));
				}
			}

			// If Game Play, then make resize labels
			if (_maxSets == 1) {
				// In single-set play, only column 0 is shown, so it is doubled in width to hold
				// two-digit game counts.
				lblA0.Width = lblA1.Width * 2;
				lblB0.Width = lblB1.Width * 2;
			}
			else {
				lblA0.Width = lblA1.Width;
				lblB0.Width = lblB1.Width;
			}

			// Point labels appear only once a game has been chosen.
			InitCounter (lblAPoint, (_maxSets > 0));
			InitCounter (lblBPoint, (_maxSets > 0));			
		}

		/// <summary>
		/// LayoutVertical
		/// </summary>		
		private void LayoutVertical () {
			// Player A
			this.lblPlayerA.Bounds = new Rectangle (0, 0, 115, 28);
			// Vertical layout puts player A's five set labels in rows of three and two on the left
			// and B's matching block from x=125. Points sit underneath.
			this.lblA0.Bounds = new Rectangle (0, 28, 30, 50);
			this.lblA1.Bounds = new Rectangle (36, 28, 30, 50);
			this.lblA2.Bounds = new Rectangle (72, 28, 30, 50);
			this.lblA3.Bounds = new Rectangle (0, 78, 30, 50);			
			this.lblA4.Bounds = new Rectangle (36, 78, 30, 50);
			this.lblAPoint.Bounds = new Rectangle (24, 135, 63, 50);			
			// Player B
			this.lblPlayerB.Bounds = new Rectangle (125, 0, 115, 28);
			this.lblB0.Bounds = new Rectangle (125, 28, 30, 50);
			this.lblB1.Bounds = new Rectangle (161, 28, 30, 50);
			this.lblB2.Bounds = new Rectangle (197, 28, 30, 50);
			this.lblB3.Bounds = new Rectangle (125, 78, 30, 50);			
			this.lblB4.Bounds = new Rectangle (161, 78, 30, 50);
			this.lblBPoint.Bounds = new Rectangle (150, 135, 63, 50);
		}

		/// <summary>
		/// LayoutHorizontal
		/// </summary>
		private void LayoutHorizontal () {
			// Player A
			this.lblPlayerA.Bounds = new Rectangle (0, 0, 240, 28);
			// Horizontal layout stacks A above B, each with a row of five set labels and the point
			// label on the right, matching the designer positions.
			this.lblA0.Bounds = new Rectangle (3, 28, 30, 50);
			this.lblA1.Bounds = new Rectangle (30, 28, 30, 50);
			this.lblA2.Bounds = new Rectangle (57, 28, 30, 50);
			this.lblA3.Bounds = new Rectangle (85, 28, 30, 50);
			this.lblA4.Bounds = new Rectangle (112, 28, 30, 50);
			this.lblAPoint.Bounds = new Rectangle (174, 28, 63, 50);			
			// Player B
			this.lblPlayerB.Bounds = new Rectangle (0, 107, 240, 28);
			this.lblB0.Bounds = new Rectangle (3, 135, 30, 50);
			this.lblB1.Bounds = new Rectangle (30, 135, 30, 50);
			this.lblB2.Bounds = new Rectangle (57, 135, 30, 50);
			this.lblB3.Bounds = new Rectangle (85, 135, 30, 50);
			this.lblB4.Bounds = new Rectangle (112, 135, 30, 50);
			this.lblBPoint.Bounds = new Rectangle (174, 135, 63, 50);			
		}

		/// <summary>
		/// ChangeLayout
		/// </summary>
		private void ChangeLayout () {
			// Both layouts assign absolute bounds to the score labels.
			if (_settings.VerticalLayout) {
				LayoutVertical();
			}
			else {
				LayoutHorizontal (); 
			}
		}

		/// <summary>
		/// SwapControls
		/// </summary>
		private void SwapControls (Control a, Control b) {
			// Only locations are exchanged; sizes and contents stay with each control.
			Point temp = a.Location;
			a.Location = b.Location;
			b.Location = temp;
		}

		/// <summary>
		/// SwapPlayers
		/// </summary>
		private void SwapPlayers () {
			// Swap Sets
			for (int i = 0; i < 5; i++) {
					// Swaps each set's A and B labels. Then the point labels, name labels and
					// buttons are swapped, so each player's whole column moves.
					SwapControls (_lblSets[i, 0], _lblSets[i, 1]);														
			}	

			// Swap APoint and Bpoint
			SwapControls (lblAPoint, lblBPoint);

			SwapControls (lblPlayerA, lblPlayerB);
			SwapControls (cmdPlayerA, cmdPlayerB);

			_swapped = !_swapped;
		}

		/// <summary>
		/// Undo
		/// </summary>
		private void Undo () {
			// Null before the first new game, so Undo does nothing then. An empty stack, such as
			// after a set is won, also does nothing.
			if (_points != null) {
				if (_points.Count > 0) {
					// The popped flag says who won the point being undone.
					bool playerA = _points.Pop ();
					// If a tiebreak has no tiebreak history, the point being undone is the one
					// that reached 6-6. The code leaves tiebreak mode and restores it from the
					// normal stacks.
					if ( _isTieBreak && _pointsTBA.Count == 0) {
						_isTieBreak = false;
					}
					if (_isTieBreak) {
						// Restores both tiebreak counters from the values saved before the point.
						// UpdateTieBreak then redraws them and may move the serve highlight.
						_curPointsTBA = _pointsTBA.Pop ();
						if (playerA && _pointsTBA.Count == 0) {
							_curPointsTBA = 0;
							_curPointsTBB = 0;
						}
						_curPointsTBB = _pointsTBB.Pop ();
						if (!playerA && _pointsTBB.Count == 0) {
							_curPointsTBA = 0;
							_curPointsTBB = 0;
						}
						UpdateLabel ();
						UpdateTieBreak ();
					}
					else {
						// A saved count above the current one means the point won a game and reset
						// the counts to 0. For example, A at 40-15 wins the game, and undo pops 3
						// > 0. The game count drops by one and the serve highlight moves back.
						int pointsA = _pointsA.Pop ();
						// Game point wasn't made by the current player						
						if (playerA && pointsA > _curPointsA && _curPointsB < 4) {
							_curGamesA--;
							_lblSets[_curSet, 0].Text = _curGamesA.ToString ();
							UpdateLabel ();
						}
						_curPointsA = pointsA;
						
						int pointsB = _pointsB.Pop ();
						// Game point wasn't made by the current player						
						if (!playerA && pointsB > _curPointsB && _curPointsA < 4) {
							_curGamesB--;
							_lblSets[_curSet, 1].Text = _curGamesB.ToString ();
							UpdateLabel ();
						}
						_curPointsB = pointsB;

						// Redraws the restored points; a restored score never completes a game
						// here.
						UpdateGame ();						
					}
	        // Three short vibrations mark an undo, unlike the single longer one for a scored
	        // point.
	        if (_settings.Vibrate) {
		        _led.Vibrate (50);
						_led.Vibrate (50);
						_led.Vibrate (50);
					}
				}
			}
		}

		/// <summary>
		/// UpdateSet
		/// </summary>
		private void UpdateSet() {						  
			// Writes the current set's game counts before any set-end check resets them.
			_lblSets[_curSet, 0].Text = _curGamesA.ToString ();
			_lblSets[_curSet, 1].Text = _curGamesB.ToString ();

			// Single-set play with Infinite set counts games without end: no tiebreak and no set
			// win.
			if (_maxSets == 1 && _settings.Infinite) {
				return;
			} 
		
			// At 6-6, play switches to tiebreak scoring; OnPlayerA and OnPlayerB then route points
			// to UpdateTieBreak.
			if (!_isTieBreak && _curGamesA == 6 && _curGamesB == 6 ) {			
				_isTieBreak = true;
				return;
			}

			// Check player A winner
			if (_curGamesA > 5 && _curGamesB < 5 || _curGamesA == 7) {	
				// Clear undo history
				_points = new Stack<bool> ();
				// Winning a set discards all undo history, so Undo never crosses a set boundary.
				_pointsA = new Stack<int> ();
				_pointsB = new Stack<int> ();
				_pointsTBA = new Stack<int> ();
				_pointsTBB = new Stack<int> ();

				// A set is won at six games with the opponent below five, or at seven. For
				// example, 6-4 wins, 6-5 plays on, and 7-5 or 7-6 wins.
				_curSetsA++;			
				_curGamesA = 0;
				_curGamesB = 0;
				_lblSets [_curSet, 0].ForeColor = Color.DarkBlue;
				_curSet++;
				
				if (_settings.Vibrate) {
		        _led.Vibrate (50);
						_led.Vibrate (50);
						_led.Vibrate (50);
				}	
			}

			// Check player B winner
			if (_curGamesB > 5 && _curGamesA < 5 || _curGamesB == 7) {
				// Clear undo history
				_points = new Stack<bool> ();
				_pointsA = new Stack<int> ();
				_pointsB = new Stack<int> ();
				_pointsTBA = new Stack<int> ();
				_pointsTBB = new Stack<int> ();

				_curSetsB++;
				_curGamesA = 0;
				_curGamesB = 0;
				_lblSets[_curSet, 1].ForeColor = Color.DarkBlue;
				_curSet++;
				
				if (_settings.Vibrate) {
		        _led.Vibrate (50);
						_led.Vibrate (50);
						_led.Vibrate (50);
				}	
			}

			// Shows 0-0 in the next set's column; after a fifth set, no column is left.
			if (_curSet < 5) {
				_lblSets[_curSet, 0].Text = _curGamesA.ToString ();
				_lblSets[_curSet, 1].Text = _curGamesB.ToString ();
			}

			// The match ends when either player reaches the needed set count. Disabled buttons
			// also make OnPlayerA and OnPlayerB ignore keys.
			if (_curSetsA == _maxSets || _curSetsB == _maxSets) {			
				cmdPlayerA.Enabled = false;
				cmdPlayerB.Enabled = false;
			}
		}

		/// <summary>
		/// UpdateGame
		/// </summary>
		private void UpdateGame() {
			// Both at advantage (4) return to deuce, 3-3, so a score of 4 means advantage.
			if (_curPointsA == 4 && _curPointsB == 4) {				
				_curPointsA = 3;
				_curPointsB = 3;
			}
			else if (!_settings.Deuce) {
				// Without the Deuce setting, the first player to four points takes the game, even
				// from 40-40.
				if (_curPointsA == 4) {
					_curPointsA = 0;
					_curPointsB = 0;
					_curGamesA++;
					UpdateLabel ();
					UpdateSet ();					
				}
				
				if (_curPointsB == 4) {
					_curPointsA = 0;
					_curPointsB = 0;
					_curGamesB++;
					UpdateLabel ();
					UpdateSet ();					
				}
			}
			else {
				// With deuce, four points win only against a score below 40. Otherwise, a fifth
				// point (a point won from advantage) wins.
				if (_curPointsA == 4 && _curPointsB < 3 || _curPointsA == 5) {
					_curPointsA = 0;
					_curPointsB = 0;
					_curGamesA++;
					UpdateLabel ();
					UpdateSet ();					
				}
				
				if (_curPointsB == 4 && _curPointsA < 3 || _curPointsB == 5) {
					_curPointsA = 0;
					_curPointsB = 0;
					_curGamesB++;
					UpdateLabel ();
					UpdateSet ();
				}
			}

			// The counts index the points array, so they must stay between 0 and 4 when this runs.
			lblAPoint.Text = points[_curPointsA];
			lblBPoint.Text = points[_curPointsB];
		}

		/// <summary>
		/// UpdateTieBreak
		/// </summary>
		private void UpdateTieBreak () {
			// The server changes after the first tiebreak point and then after every two, when the
			// total of points becomes odd.
			if ((_curPointsTBA + _curPointsTBB) % 2 == 1) {
				UpdateLabel ();
			}

			// A tiebreak is won at seven or more points with a lead of two. For example, 7-5 wins,
			// 7-6 plays on and 8-6 wins. The game count then reaches seven, so UpdateSet closes
			// the set.
			if (_curPointsTBA > 6 && (_curPointsTBA - _curPointsTBB) > 1) {
				_curGamesA++;
				_curPointsTBA = 0;
				_curPointsTBB = 0;
      	UpdateSet ();
				_isTieBreak = false;
			}
			else if (_curPointsTBB > 6 && (_curPointsTBB - _curPointsTBA) > 1) {
				_curGamesB++;		
				_curPointsTBA = 0;
				_curPointsTBB = 0;
      	UpdateSet ();
				_isTieBreak = false;
			}

			// Tiebreak history is dropped once the tiebreak ends; UpdateSet has already cleared
			// the other stacks.
			if (!_isTieBreak) {
				_pointsTBA = new Stack<int> ();
				_pointsTBB = new Stack<int> ();
			}

     	lblAPoint.Text = _curPointsTBA.ToString();
     	lblBPoint.Text = _curPointsTBB.ToString();
		}

		/// <summary>
		/// GetApplicationPath
		/// </summary>
		private static string GetApplicationPath() {
			// The folder of the running assembly, from its CodeBase URI turned into a local path;
			// both settings.xml and the language files are looked up there.
			return Path.GetDirectoryName(new Uri(Assembly.GetExecutingAssembly().GetName().CodeBase).LocalPath);
		}

		/// <summary>
		/// LoadSettings
		/// </summary>
		private void LoadSettings () {
			// Defaults apply when settings.xml is absent; only a loaded file changes the player
			// name captions.
			_settings = new Settings();
			string fullPath = Path.Combine (GetApplicationPath (), "settings.xml");
			if (System.IO.File.Exists (fullPath)) {
				XmlSerializer serializer = new XmlSerializer (typeof (Settings));
      	using (TextReader tr = new StreamReader (fullPath)) {
      		_settings = (Settings) serializer.Deserialize (tr);
					lblPlayerA.Text = _settings.PlayerA;
					lblPlayerB.Text = _settings.PlayerB;
					cmdPlayerA.Text = _settings.PlayerA;
					cmdPlayerB.Text = _settings.PlayerB;				
				}
	    }
		}

		/// <summary>
		/// SaveSettings
		/// </summary>
		private void SaveSettings () {
			// Overwrites settings.xml with the full current settings.
			string fullPath = Path.Combine(GetApplicationPath(), "settings.xml");
      XmlSerializer serializer = new XmlSerializer(typeof(Settings));
      using (TextWriter tw = new StreamWriter (fullPath)) {
      	serializer.Serialize (tw, _settings);
			}
   	}		

		private void cmdPlayerA_Click(object sender, System.EventArgs e) {
			OnPlayerA ();
		}
		
		private void OnPlayerA () {
			// Guards keyboard entry, since key presses reach here even after the match has ended.
			if (!cmdPlayerA.Enabled) {
				return;
			}

			// The winner flag and both prior counts are pushed before the increment, so Undo can
			// restore the exact score.
			_points.Push(true);	

			if (!_isTieBreak) {
				_pointsA.Push(_curPointsA);
				_pointsB.Push(_curPointsB);
				_curPointsA++;
				UpdateGame();			
			}
			else {
				_pointsTBA.Push(_curPointsTBA);
				_pointsTBB.Push(_curPointsTBB);
				_curPointsTBA++;
				UpdateTieBreak();
			}
			
			if (_settings.Vibrate) {
          _led.Vibrate (100);
      }		
		}

		private void cmdPlayerB_Click(object sender, System.EventArgs e) {
			OnPlayerB ();
		}

		/// <summary>
		/// Mirrors OnPlayerA for player B, pushing false as the winner flag.
		/// </summary>
		private void OnPlayerB () {
			if (!cmdPlayerB.Enabled) {
				return;
			}

			_points.Push(false);
			
			if (!_isTieBreak) {
				_pointsA.Push(_curPointsA);
				_pointsB.Push(_curPointsB);
				_curPointsB++;
				UpdateGame();			
			}
			else {
				_pointsTBA.Push(_curPointsTBA);
				_pointsTBB.Push(_curPointsTBB);
				_curPointsTBB++;
				UpdateTieBreak();
			}

      if (_settings.Vibrate) {
          _led.Vibrate (100);
      }		
		}

		/// <summary>
		/// _maxSets counts the sets needed to win: 1 here, 2 for best of three and 3 for best of
		/// five.
		/// </summary>
		private void menuItemGamePlay_Click(object sender, System.EventArgs e) {
			_maxSets = 1;			
			NewGame ();
		}

		private void menuItemBestOfThree_Click(object sender, System.EventArgs e) {
			_maxSets = 2;			
			NewGame ();
		}

		private void menuItemBestOfFive_Click(object sender, System.EventArgs e) {
			_maxSets = 3;
			NewGame ();
		}

		private void menuItemAbout_Click(object sender, System.EventArgs e) {			
			// The dialog title uses language entry 6 when a file has loaded, or "About" otherwise.
			MessageBox.Show ("      Tennis Tracker\r\n\r\ncontact@scoreboard.example", _languageValues != null ? _languageValues[6] : "About");			
		}

		private void menuItemExit_Click(object sender, System.EventArgs e) {
			this.Close ();
		}

		private void menuItemSettings_Click(object sender, System.EventArgs e) {
			bool isModified = false;
			bool isLanguageModified = false;
			bool isLayoutModified = false;
			using (SettingsForm settingsForm = new SettingsForm ()) {
				// The old language and layout are captured before the dialog, so changes can be
				// detected after OK.
				string language = _settings.Language;
				bool VerticalLayout = _settings.VerticalLayout;
				settingsForm.SetParameters (_settings, _languageFileNames, _languageValues);				
				DialogResult dialogResult = settingsForm.ShowDialog ();
				// Only OK copies values back. Cancel changes nothing, and nothing is saved.
				if (dialogResult == System.Windows.Forms.DialogResult.OK) {
					_settings.PlayerA = settingsForm.PlayerA;
					_settings.PlayerB = settingsForm.PlayerB;
					_settings.Deuce = settingsForm.Deuce;
					_settings.Infinite = settingsForm.Infinite;
					_settings.Vibrate = settingsForm.Vibrate;
					_settings.Language = settingsForm.Language;
					_settings.VerticalLayout = settingsForm.VerticalLayout;

					lblPlayerA.Text = _settings.PlayerA;
					lblPlayerB.Text = _settings.PlayerB;
					cmdPlayerA.Text = _settings.PlayerA;
					cmdPlayerB.Text = _settings.PlayerB;

					isModified = true;
					isLanguageModified = (language != _settings.Language);
					isLayoutModified = (VerticalLayout != _settings.VerticalLayout);
				}
			}

			if (isModified) {
				Cursor.Current = Cursors.WaitCursor; 
				SaveSettings ();
				Cursor.Current = Cursors.Default; 
			}

			// Captions are reloaded only when the language choice changed.
			if (isLanguageModified) {
				Cursor.Current = Cursors.WaitCursor; 
				SetLanguage ();
				Cursor.Current = Cursors.Default; 
			}

			if (isLayoutModified) {
				ChangeLayout ();
			}			
		}

		private void menuItemSwapPlayers_Click(object sender, System.EventArgs e) {
			SwapPlayers ();			
		}

		/// <summary>
		/// Up undoes, Down swaps sides, Left and Right score for the player on that side, and Enter
		/// toggles the layout and saves it.
		/// </summary>
		private void MainForm_KeyDown(object sender, KeyEventArgs e) {
			if (e.KeyCode == Keys.Up) {
				Undo ();
				e.Handled = true;
			}

			if (e.KeyCode == Keys.Down) {
				SwapPlayers ();
				e.Handled = true;
			}

			// When _swapped is true, player B's controls are on the left, so Left scores for B.
			if (e.KeyCode == Keys.Left) {
				if (_swapped) {
					OnPlayerB ();
				}
				else {
					OnPlayerA ();
				}
				e.Handled = true;
			}

			if (e.KeyCode == Keys.Right) {
				if (_swapped) {
					OnPlayerA ();
				}
				else {
					OnPlayerB ();
				}
				e.Handled = true;
			}

			if (e.KeyCode == Keys.Enter) {
				_settings.VerticalLayout = !_settings.VerticalLayout;
				SaveSettings ();
				ChangeLayout ();
				e.Handled = true;
			}

		}

		/// <summary>
		/// ProcessCmdKey: hands the keys to MainForm_KeyDown before the focused button takes them
		/// </summary>
		protected override bool ProcessCmdKey (ref Message msg, Keys keyData) {
			KeyEventArgs e = new KeyEventArgs (keyData);
			MainForm_KeyDown (this, e);
			// A key handled by MainForm_KeyDown returns true, which stops the focused button from
			// acting on it. Other keys pass to the base handling.
			return e.Handled || base.ProcessCmdKey (ref msg, keyData);
		}

		private void menuItemUndo_Click(object sender, System.EventArgs e) {			
			Undo ();
		}
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing ) {
			// The components container is released only during an explicit Dispose, not from a
			// finalizer.
			if( disposing ) {
				if (components != null) {
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code

		private System.Windows.Forms.MenuItem menuItemUndo;

			/// <summary>
			/// Required method for Designer support - do not modify
			/// the contents of this method with the code editor.
			/// </summary>
		private void InitializeComponent() {
			this.mainMenu = new System.Windows.Forms.MainMenu();
			this.menuItemMenu = new System.Windows.Forms.MenuItem();
			this.menuItemGamePlay = new System.Windows.Forms.MenuItem();
			this.menuItemBestOfThree = new System.Windows.Forms.MenuItem();
			this.menuItemBestOfFive = new System.Windows.Forms.MenuItem();
			this.menuItemSwapPlayers = new System.Windows.Forms.MenuItem();
			this.menuItemSettings = new System.Windows.Forms.MenuItem();
			this.menuItemAbout = new System.Windows.Forms.MenuItem();
			this.menuItemExit = new System.Windows.Forms.MenuItem();
			this.cmdPlayerA = new System.Windows.Forms.Button();
			this.cmdPlayerB = new System.Windows.Forms.Button();
			this.lblPlayerA = new System.Windows.Forms.Label();
			this.lblA0 = new System.Windows.Forms.Label();
			this.lblA1 = new System.Windows.Forms.Label();
			this.lblA2 = new System.Windows.Forms.Label();
			this.lblA3 = new System.Windows.Forms.Label();
			this.lblA4 = new System.Windows.Forms.Label();
			this.lblAPoint = new System.Windows.Forms.Label();
			this.lblPlayerB = new System.Windows.Forms.Label();
			this.lblBPoint = new System.Windows.Forms.Label();
			this.lblB4 = new System.Windows.Forms.Label();
			this.lblB3 = new System.Windows.Forms.Label();
			this.lblB2 = new System.Windows.Forms.Label();
			this.lblB1 = new System.Windows.Forms.Label();
			this.lblB0 = new System.Windows.Forms.Label();
			this.menuItemUndo = new System.Windows.Forms.MenuItem();
			this.SuspendLayout();
			// 
			// mainMenu
			// 
			this.mainMenu.MenuItems.Add(this.menuItemMenu);
			this.mainMenu.MenuItems.Add(this.menuItemUndo);
			// 
			// menuItemMenu
			// 
			this.menuItemMenu.MenuItems.Add(this.menuItemGamePlay);
			this.menuItemMenu.MenuItems.Add(this.menuItemBestOfThree);
			this.menuItemMenu.MenuItems.Add(this.menuItemBestOfFive);
			this.menuItemMenu.MenuItems.Add(this.menuItemSwapPlayers);
			this.menuItemMenu.MenuItems.Add(this.menuItemSettings);
			this.menuItemMenu.MenuItems.Add(this.menuItemAbout);
			this.menuItemMenu.MenuItems.Add(this.menuItemExit);
			this.menuItemMenu.Text = "Menu";
			// 
			// menuItemGamePlay
			// 
			this.menuItemGamePlay.Text = "New Game Play";
			this.menuItemGamePlay.Click += new System.EventHandler(this.menuItemGamePlay_Click);
			// 
			// menuItemBestOfThree
			// 
			this.menuItemBestOfThree.Text = "New Best of Three";
			this.menuItemBestOfThree.Click += new System.EventHandler(this.menuItemBestOfThree_Click);
			// 
			// menuItemBestOfFive
			// 
			this.menuItemBestOfFive.Text = "New Best of Five";
			this.menuItemBestOfFive.Click += new System.EventHandler(this.menuItemBestOfFive_Click);
			// 
			// menuItemSwapPlayers
			// 
			this.menuItemSwapPlayers.Text = "Swap Players";
			this.menuItemSwapPlayers.Click += new System.EventHandler(this.menuItemSwapPlayers_Click);			
			// 
			// menuItemSettings
			// 
			this.menuItemSettings.Text = "Settings...";
			this.menuItemSettings.Click += new System.EventHandler(this.menuItemSettings_Click);	

			// 
			// menuItemAbout
			// 
			this.menuItemAbout.Text = "About...";
			this.menuItemAbout.Click += new System.EventHandler(this.menuItemAbout_Click);
			// 
			// menuItemExit
			// 
			this.menuItemExit.Text = "Exit";
			this.menuItemExit.Click += new System.EventHandler(this.menuItemExit_Click);
			// 
			// cmdPlayerA
			// 
			this.cmdPlayerA.Anchor = ((System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.cmdPlayerA.Enabled = false;
			this.cmdPlayerA.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Bold);
			this.cmdPlayerA.Location = new System.Drawing.Point(0, 188);
			this.cmdPlayerA.Name = "cmdPlayerA";
			this.cmdPlayerA.Size = new System.Drawing.Size(115, 80);
			this.cmdPlayerA.TabIndex = 0;
			this.cmdPlayerA.Text = "Player A";
			this.cmdPlayerA.Click += new System.EventHandler(this.cmdPlayerA_Click);
			// 
			// cmdPlayerB
			// 
			this.cmdPlayerB.Anchor = ((System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.cmdPlayerB.Enabled = false;
			this.cmdPlayerB.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Bold);
			this.cmdPlayerB.Location = new System.Drawing.Point(125, 188);
			this.cmdPlayerB.Name = "cmdPlayerB";
			this.cmdPlayerB.Size = new System.Drawing.Size(115, 80);
			this.cmdPlayerB.TabIndex = 1;
			this.cmdPlayerB.Text = "Player B";
			this.cmdPlayerB.Click += new System.EventHandler(this.cmdPlayerB_Click);
			// 
			// lblPlayerA
			// 
			this.lblPlayerA.Anchor = ((System.Windows.Forms.AnchorStyles) (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.lblPlayerA.BackColor = System.Drawing.Color.Silver;
			this.lblPlayerA.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Bold);
			this.lblPlayerA.Location = new System.Drawing.Point(0, 0);
			this.lblPlayerA.Name = "lblPlayerA";
			this.lblPlayerA.Size = new System.Drawing.Size(240, 28);
			this.lblPlayerA.Text = "Player A";
			// 
			// lblA0
			// 
			this.lblA0.Anchor = ((System.Windows.Forms.AnchorStyles) (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.lblA0.Font = new System.Drawing.Font("Tahoma", 28F, System.Drawing.FontStyle.Regular);
			this.lblA0.Location = new System.Drawing.Point(3, 28);
			this.lblA0.Name = "lblA0";
			this.lblA0.Size = new System.Drawing.Size(30, 50);
			this.lblA0.Text = "0";
			// 
			// lblA1
			// 
			this.lblA1.Anchor = ((System.Windows.Forms.AnchorStyles) (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.lblA1.Font = new System.Drawing.Font("Tahoma", 28F, System.Drawing.FontStyle.Regular);
			this.lblA1.Location = new System.Drawing.Point(30, 28);
			this.lblA1.Name = "lblA1";
			this.lblA1.Size = new System.Drawing.Size(30, 50);
			this.lblA1.Text = "0";
			// 
			// lblA2
			// 
			this.lblA2.Anchor = ((System.Windows.Forms.AnchorStyles) (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.lblA2.Font = new System.Drawing.Font("Tahoma", 28F, System.Drawing.FontStyle.Regular);
			this.lblA2.Location = new System.Drawing.Point(57, 28);
			this.lblA2.Name = "lblA2";
			this.lblA2.Size = new System.Drawing.Size(30, 50);
			this.lblA2.Text = "0";
			// 
			// lblA3
			// 
			this.lblA3.Anchor = ((System.Windows.Forms.AnchorStyles) (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.lblA3.Font = new System.Drawing.Font("Tahoma", 28F, System.Drawing.FontStyle.Regular);
			this.lblA3.Location = new System.Drawing.Point(85, 28);
			this.lblA3.Name = "lblA3";
			this.lblA3.Size = new System.Drawing.Size(30, 50);
			this.lblA3.Text = "0";
			// 
			// lblA4
			// 
			this.lblA4.Anchor = ((System.Windows.Forms.AnchorStyles) (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.lblA4.Font = new System.Drawing.Font("Tahoma", 28F, System.Drawing.FontStyle.Regular);
			this.lblA4.Location = new System.Drawing.Point(112, 28);
			this.lblA4.Name = "lblA4";
			this.lblA4.Size = new System.Drawing.Size(30, 50);
			this.lblA4.Text = "0";
			// 
			// lblAPoint
			// 
			this.lblAPoint.Anchor = ((System.Windows.Forms.AnchorStyles) (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.lblAPoint.Font = new System.Drawing.Font("Tahoma", 28F, System.Drawing.FontStyle.Regular);
			this.lblAPoint.Location = new System.Drawing.Point(174, 28);
			this.lblAPoint.Name = "lblAPoint";
			this.lblAPoint.Size = new System.Drawing.Size(63, 50);
			this.lblAPoint.Text = "40";
			// 
			// lblPlayerB
			// 
			this.lblPlayerB.Anchor = ((System.Windows.Forms.AnchorStyles) (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.lblPlayerB.BackColor = System.Drawing.Color.Silver;
			this.lblPlayerB.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Bold);
			this.lblPlayerB.Location = new System.Drawing.Point(0, 107);
			this.lblPlayerB.Name = "lblPlayerB";
			this.lblPlayerB.Size = new System.Drawing.Size(240, 28);
			this.lblPlayerB.Text = "Player B";
			// 
			// lblBPoint
			// 
			this.lblBPoint.Anchor = ((System.Windows.Forms.AnchorStyles) (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.lblBPoint.Font = new System.Drawing.Font("Tahoma", 28F, System.Drawing.FontStyle.Regular);
			this.lblBPoint.Location = new System.Drawing.Point(174, 135);
			this.lblBPoint.Name = "lblBPoint";
			this.lblBPoint.Size = new System.Drawing.Size(63, 50);
			this.lblBPoint.Text = "40";
			// 
			// lblB4
			// 
			this.lblB4.Anchor = ((System.Windows.Forms.AnchorStyles) (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.lblB4.Font = new System.Drawing.Font("Tahoma", 28F, System.Drawing.FontStyle.Regular);
			this.lblB4.Location = new System.Drawing.Point(112, 135);
			this.lblB4.Name = "lblB4";
			this.lblB4.Size = new System.Drawing.Size(30, 50);
			this.lblB4.Text = "0";
			// 
			// lblB3
			// 
			this.lblB3.Anchor = ((System.Windows.Forms.AnchorStyles) (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.lblB3.Font = new System.Drawing.Font("Tahoma", 28F, System.Drawing.FontStyle.Regular);
			this.lblB3.Location = new System.Drawing.Point(85, 135);
			this.lblB3.Name = "lblB3";
			this.lblB3.Size = new System.Drawing.Size(30, 50);
			this.lblB3.Text = "0";
			// 
			// lblB2
			// 
			this.lblB2.Anchor = ((System.Windows.Forms.AnchorStyles) (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.lblB2.Font = new System.Drawing.Font("Tahoma", 28F, System.Drawing.FontStyle.Regular);
			this.lblB2.Location = new System.Drawing.Point(57, 135);
			this.lblB2.Name = "lblB2";
			this.lblB2.Size = new System.Drawing.Size(30, 50);
			this.lblB2.Text = "0";
			// 
			// lblB1
			// 
			this.lblB1.Anchor = ((System.Windows.Forms.AnchorStyles) (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.lblB1.Font = new System.Drawing.Font("Tahoma", 28F, System.Drawing.FontStyle.Regular);
			this.lblB1.Location = new System.Drawing.Point(30, 135);
			this.lblB1.Name = "lblB1";
			this.lblB1.Size = new System.Drawing.Size(30, 50);
			this.lblB1.Text = "0";
			// 
			// lblB0
			// 
			this.lblB0.Anchor = ((System.Windows.Forms.AnchorStyles) (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.lblB0.Font = new System.Drawing.Font("Tahoma", 28F, System.Drawing.FontStyle.Regular);
			this.lblB0.Location = new System.Drawing.Point(3, 135);
			this.lblB0.Name = "lblB0";
			this.lblB0.Size = new System.Drawing.Size(30, 50);
			this.lblB0.Text = "0";
			// 
			// menuItemUndo
			// 			
			this.menuItemUndo.Text = "Undo";
			this.menuItemUndo.Click += new System.EventHandler(this.menuItemUndo_Click);
			// 
			// MainForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.AutoScroll = true;
			this.ClientSize = new System.Drawing.Size(240, 268);
			this.Controls.Add(this.lblBPoint);
			this.Controls.Add(this.lblB4);
			this.Controls.Add(this.lblB3);
			this.Controls.Add(this.lblB2);
			this.Controls.Add(this.lblB1);
			this.Controls.Add(this.lblB0);
			this.Controls.Add(this.lblPlayerB);
			this.Controls.Add(this.lblAPoint);
			this.Controls.Add(this.lblA4);
			this.Controls.Add(this.lblA3);
			this.Controls.Add(this.lblA2);
			this.Controls.Add(this.lblA1);
			this.Controls.Add(this.lblA0);
			this.Controls.Add(this.lblPlayerA);
			this.Controls.Add(this.cmdPlayerB);
			this.Controls.Add(this.cmdPlayerA);
			this.KeyPreview = true;
			this.Menu = this.mainMenu;
			this.Name = "MainForm";			
			this.Text = "Tennis Tracker";
			this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.MainForm_KeyDown);
			this.ResumeLayout(false);

		}
		#endregion
	}
}
