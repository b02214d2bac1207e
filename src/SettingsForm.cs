/*
 * Shows the match settings as a dialog that a caller fills from a Settings object and a list of
 * language names, then reads back through read-only properties. SetParameters has to run before
 * the form is shown so the controls start with the stored values and, when captions are given,
 * translated labels. OK and Cancel only set DialogResult, and nothing is saved here.
 */
using System.Collections.Generic;
using System.Windows.Forms;

namespace TennisTracker {

	public class SettingsForm : System.Windows.Forms.Form {
		private System.Windows.Forms.TextBox txtPlayerA;
		private System.Windows.Forms.TextBox txtPlayerB;
		private System.Windows.Forms.CheckBox chkDeuce;
		private System.Windows.Forms.CheckBox chkInfinite;
		private System.Windows.Forms.CheckBox chkVibrate;
		private System.Windows.Forms.CheckBox chkVerticalLayout;
		private System.Windows.Forms.ComboBox cboLanguage;
		private System.Windows.Forms.Button cmdOK;
		private System.Windows.Forms.Button cmdCancel;

		public SettingsForm () {
			InitializeComponent ();
		}

		/// <summary>
		/// Each property reads its control at the moment it is called, so after the dialog closes
		/// it returns what was on screen, whether OK or Cancel closed it.
		/// </summary>
		public string PlayerA {
			get { return txtPlayerA.Text; }
		}

		public string PlayerB {
			get { return txtPlayerB.Text; }
		}

		public string Language {
			get { return cboLanguage.Text; }
		}

		public bool Deuce {
			get { return chkDeuce.Checked; }
		}

		public bool Infinite {
			get { return chkInfinite.Checked; }
		}

		public bool Vibrate {
			get { return chkVibrate.Checked; }
		}

		public bool VerticalLayout {
			get { return chkVerticalLayout.Checked; }
		}

		/// <summary>
		/// SetParameters
		/// </summary>
		public void SetParameters (Settings settings, List<string> languageFileNames, string[] languageValues) {
			txtPlayerA.Text = settings.PlayerA;
			txtPlayerB.Text = settings.PlayerB;
			chkDeuce.Checked = settings.Deuce;
			chkInfinite.Checked = settings.Infinite;
			chkVibrate.Checked = settings.Vibrate;
			chkVerticalLayout.Checked = settings.VerticalLayout;
			// Items are appended to whatever the list already holds, so a second call on the same
			// form would list each name twice.
			cboLanguage.Items.AddRange (languageFileNames.ToArray ());
			// The list is a DropDownList, so a stored name that is not among the items selects
			// nothing and Language then reads as empty.
			cboLanguage.SelectedItem = settings.Language;

			// With null the designer's English captions stay; otherwise the array needs at least
			// 15 entries, because fixed positions 5 to 14 are read.
			if (languageValues != null) {
				this.Text = languageValues[5];
				cmdOK.Text = languageValues[8];
				cmdCancel.Text = languageValues[9];
				chkDeuce.Text = languageValues[11];
				chkInfinite.Text = languageValues[12];
				chkVibrate.Text = languageValues[13];
				chkVerticalLayout.Text = languageValues[14];
			}
		}

		#region Windows Form Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() {
			this.txtPlayerA = new System.Windows.Forms.TextBox();
			this.txtPlayerB = new System.Windows.Forms.TextBox();
			this.chkDeuce = new System.Windows.Forms.CheckBox();
			this.chkInfinite = new System.Windows.Forms.CheckBox();
			this.chkVibrate = new System.Windows.Forms.CheckBox();
			this.chkVerticalLayout = new System.Windows.Forms.CheckBox();
			this.cboLanguage = new System.Windows.Forms.ComboBox();
			this.cmdOK = new System.Windows.Forms.Button();
			this.cmdCancel = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// txtPlayerA
			// 
			this.txtPlayerA.Location = new System.Drawing.Point(8, 8);
			this.txtPlayerA.Name = "txtPlayerA";
			this.txtPlayerA.Size = new System.Drawing.Size(224, 24);
			// 
			// txtPlayerB
			// 
			this.txtPlayerB.Location = new System.Drawing.Point(8, 36);
			this.txtPlayerB.Name = "txtPlayerB";
			this.txtPlayerB.Size = new System.Drawing.Size(224, 24);
			// 
			// chkDeuce
			// 
			this.chkDeuce.Location = new System.Drawing.Point(8, 64);
			this.chkDeuce.Name = "chkDeuce";
			this.chkDeuce.Size = new System.Drawing.Size(224, 24);
			this.chkDeuce.Text = "Deuce";
			// 
			// chkInfinite
			// 
			this.chkInfinite.Location = new System.Drawing.Point(8, 88);
			this.chkInfinite.Name = "chkInfinite";
			this.chkInfinite.Size = new System.Drawing.Size(224, 24);
			this.chkInfinite.Text = "Infinite";
			// 
			// chkVibrate
			// 
			this.chkVibrate.Location = new System.Drawing.Point(8, 112);
			this.chkVibrate.Name = "chkVibrate";
			this.chkVibrate.Size = new System.Drawing.Size(224, 24);
			this.chkVibrate.Text = "Vibrate";
			// 
			// chkVerticalLayout
			// 
			this.chkVerticalLayout.Location = new System.Drawing.Point(8, 136);
			this.chkVerticalLayout.Name = "chkVerticalLayout";
			this.chkVerticalLayout.Size = new System.Drawing.Size(224, 24);
			this.chkVerticalLayout.Text = "Vertical layout";
			// 
			// cboLanguage
			// 
			this.cboLanguage.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cboLanguage.Location = new System.Drawing.Point(8, 166);
			this.cboLanguage.Name = "cboLanguage";
			this.cboLanguage.Size = new System.Drawing.Size(224, 24);
			// 
			// cmdOK
			// 
			this.cmdOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.cmdOK.Location = new System.Drawing.Point(8, 200);
			this.cmdOK.Name = "cmdOK";
			this.cmdOK.Size = new System.Drawing.Size(108, 32);
			this.cmdOK.Text = "OK";
			// 
			// cmdCancel
			// 
			this.cmdCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.cmdCancel.Location = new System.Drawing.Point(124, 200);
			this.cmdCancel.Name = "cmdCancel";
			this.cmdCancel.Size = new System.Drawing.Size(108, 32);
			this.cmdCancel.Text = "Cancel";
			// 
			// SettingsForm
			// 
			this.AcceptButton = this.cmdOK;
			this.CancelButton = this.cmdCancel;
			this.ClientSize = new System.Drawing.Size(240, 240);
			this.Controls.Add(this.txtPlayerA);
			this.Controls.Add(this.txtPlayerB);
			this.Controls.Add(this.chkDeuce);
			this.Controls.Add(this.chkInfinite);
			this.Controls.Add(this.chkVibrate);
			this.Controls.Add(this.chkVerticalLayout);
			this.Controls.Add(this.cboLanguage);
			this.Controls.Add(this.cmdOK);
			this.Controls.Add(this.cmdCancel);
			this.Name = "SettingsForm";
			this.Text = "Settings";
			this.ResumeLayout(false);

		}
		#endregion
	}
}
