/*
 * Main manager window: lists the elections loaded into Server and lets an operator open, close or
 * view the selected one. Server and Election report back through the public put methods, which
 * fill the title, winner, nVotes, votes and elections fields. Each button handler resets the list
 * it needs, calls into Server and then hands the collected fields to a DisplayResults window. A
 * leading '*' on a list entry marks an election opened from this window and is stripped before the
 * name goes to Server. An undefined election is treated as an internal error and ends the
 * application.
 */
namespace Server {
	using System;
	using System.Drawing;
	using System.Collections;
	using System.ComponentModel;
	using System.Windows.Forms;

	public class ServerDisplay : Form {
		private ListBox listBox1;
		private Label label1;
	        private Button button_Open;
		private Button button_Close;
		private Button button_View;
		private Button button_Exit;
		private Server server;
        private ArrayList elections;
		private ArrayList votes;
		private string title;
		private string winner;
		private int nVotes;	

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public ServerDisplay (Server server) {
			this.server = server;
			elections = null;
			votes = null;
			title = null;
			winner = null;
		}
		
		/// <summary>
		/// Controls are built here rather than in the constructor; InitializeComponent creates the
		/// elections list and has server call putElection for each name, so setup must already have
		/// run.
		/// </summary>
		public void start() {
			InitializeComponent ();
		}
				

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose (bool disposing)
		{
			if( disposing && components != null )
				components.Dispose ();
			base.Dispose (disposing);
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() {
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(ServerDisplay));
			this.listBox1 = new System.Windows.Forms.ListBox();
			this.label1 = new System.Windows.Forms.Label();
			this.button_Open = new System.Windows.Forms.Button();
			this.button_Close = new System.Windows.Forms.Button();
			this.button_View = new System.Windows.Forms.Button();
			this.button_Exit = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// listBox1
			// 
			elections = new ArrayList ();
			server.displayElections(this);
			string[] electionNames = new string [elections.Count];
			for(int i = 0; i < elections.Count;i++)
				electionNames[i] = elections[i] as string;
			this.listBox1.Items.AddRange( electionNames );
			this.listBox1.Location = new System.Drawing.Point(8, 24);
			this.listBox1.Name = "listBox1";
			this.listBox1.Size = new System.Drawing.Size(312, 56);
			this.listBox1.TabIndex = 0;
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(104, 0);
			this.label1.Name = "label1";
			this.label1.TabIndex = 1;
			this.label1.Text = "Elections:";
			this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// button_Open
			// 
			this.button_Open.Location = new System.Drawing.Point(8, 96);
			this.button_Open.Name = "button_Open";
			this.button_Open.TabIndex = 2;
			this.button_Open.Text = "Open";
			this.button_Open.Click += new System.EventHandler(this.button_Open_Click);
			// 
			// button_Close
			// 
			this.button_Close.Location = new System.Drawing.Point(88, 96);
			this.button_Close.Name = "button_Close";
			this.button_Close.TabIndex = 3;
			this.button_Close.Text = "Close";
			this.button_Close.Click += new System.EventHandler(this.button_Close_Click);
			// 
			// button_View
			// 
			this.button_View.Location = new System.Drawing.Point(168, 96);
			this.button_View.Name = "button_View";
			this.button_View.TabIndex = 4;
			this.button_View.Text = "View";
			this.button_View.Click += new System.EventHandler(this.button_View_Click);
			// 
			// button_Exit
			// 
			this.button_Exit.Location = new System.Drawing.Point(248, 96);
			this.button_Exit.Name = "button_Exit";
			this.button_Exit.TabIndex = 5;
			this.button_Exit.Text = "Exit";
			this.button_Exit.Click += new System.EventHandler(this.button_Exit_Click);
			// 
			// Form1
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(326, 124);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
						this.button_Exit,
						this.button_View,
						this.button_Close,
						this.button_Open,
						this.label1,
						this.listBox1});
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.MaximizeBox = false;
			this.Name = "Form1";
			this.Text = "Election Server Manager";
			this.ResumeLayout(false);
		}


		#endregion

		private void button_Open_Click (object sender, EventArgs ev) {
			string selectedPoll = (string) listBox1.SelectedItem;
                if( selectedPoll == null )
                        error("To open an election, you you must select one from the list.");
                else {
                    try {
                        int selectionIndex = listBox1.SelectedIndex;

                        // Removes the open marker, so "*X" becomes "X" before the lookup.
                        if ( selectedPoll[0] == '*' ) selectedPoll = selectedPoll.Substring(1,selectedPoll.Length-1);
                        server.openElection(selectedPoll,this);
                        notify ("Election '" + selectedPoll + "' has been opened.");
                        
                        SuspendLayout();
                        // Reached only if openElection did not throw; the entry at the index saved
                        // before the call is replaced by its marked form.
                        listBox1.Items[selectionIndex] = "*" + selectedPoll;
                        ResumeLayout(false);
                    }
                    catch (DisplayException e) { error(e.Message); }
                    catch (UndefinedElectionException e) {
                        error("An internal error has occured:" + e.Message);
                        Application.Exit();
                    }
                }
        }

		private void button_Close_Click(object sender, EventArgs ev) {
			string selectedPoll = (string) listBox1.SelectedItem;
                if( selectedPoll == null )	error("To close an election, you you must select one from the list.");
                else {
                    try {
                        int selectionIndex = listBox1.SelectedIndex;
                        // A fresh list is made before closeElection so that putCandidate collects
                        // only this election's counts for the results grid.
                        votes = new ArrayList(); /* house candidates' votes */
                        if ( selectedPoll[0] == '*' ) selectedPoll = selectedPoll.Substring(1,selectedPoll.Length-1);
                        server.closeElection(selectedPoll,this);
			
			SuspendLayout();
			// Drops the marker from the entry once the election has closed.
			listBox1.Items[selectionIndex] = selectedPoll;
			ResumeLayout(false);
		}
		catch (DisplayException e) { error(e.Message); return;}
		catch (UndefinedElectionException e) { 
			error("An internal error has occured." + e.Message);
			Application.Exit();
			return;
		}
		// Reached only on success, because both catch blocks return; it shows the fields that
		// close's callbacks just filled.
		resultsWindow();
	    }
	}

	private void button_View_Click(object sender, EventArgs ev) {
            string selectedPoll = (string) listBox1.SelectedItem;
		if( selectedPoll == null )
			error("To view an election, you you must select one from the list.");
		else {
			/* create new window for the votes. */
			try {
				if( selectedPoll[0] == '*' ) selectedPoll = selectedPoll.Substring(1,selectedPoll.Length-1);
				// view calls putTitle and putCandidate but not putWinner, so the results label
				// keeps the winner and nVotes from the latest close, or the no-winner text if
				// nothing has been closed yet.
				votes = new ArrayList();
				server.viewElection(selectedPoll,this);
			}
			catch (DisplayException e) { error(e.Message); return;}
			catch (UndefinedElectionException e) { 
				error(e.Message); 
				Application.Exit();                    
				return;
			}
			resultsWindow();
		}
	} 

	private void button_Exit_Click(object sender, EventArgs e) {
                Dispose();
                Application.Exit();
        }

	private void resultsWindow() {
		// Each window takes the current votes list, and the next handler allocates a new one, so
		// an open results window keeps its own rows.
		DisplayResults dp = new DisplayResults(votes, title,winner,nVotes);
		dp.Show();
	}

	public void putTitle (string title) {
		this.title = title;
	}

	public void putWinner (string name, int votes) {
                winner = name;
                nVotes = votes;
        }

	public void putCandidate (string name, int votes) {
		// Needs votes to have been allocated by a handler first; each entry becomes one grid row.
		this.votes.Add( new VoteTable(name,votes) );
	}

	public void putElection (string name) {
                elections.Add(name);
	}
	
	public void error( string text ) {
        	MessageBox.Show(text,"Error");
	}

	public void notify(string text) {
        	MessageBox.Show(text,"Info");
	}
	/// <summary>
	/// Does the same as the Open button but takes the name directly and leaves the list box entry
	/// unchanged.
	/// </summary>
	public void openElection(string election) {
		if( election == null )
                        error("To open an election, you you must select one from the list.");
                else {
                    try {
                        server.openElection(election, this);
                        notify ("Election '" + election + "' has been opened.");
                    }
                    catch (DisplayException e) { error(e.Message); }
                    catch (UndefinedElectionException e) {
                        error("An internal error has occured." + e.Message);
                        Application.Exit();
                    }
                }
	}
	private  void centerFrame (string frame) {
	}
    }    
}
