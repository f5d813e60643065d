/*
 * Operator window that lists the configured elections and lets the operator open, close or view
 * the selected one. start must run before the form is shown: it builds the controls and collects
 * the names through server.displayElections, which calls putElection back. For a close or view,
 * the handler clears votes, and the Election then pushes title, winner and counts through
 * putTitle, putWinner and putCandidate. resultsWindow then hands those fields to a DisplayResults
 * window. A leading '*' on a list entry marks an election this window has opened.
 */
using System;
using System.Drawing;
using System.Collections;
using System.Windows.Forms;
using System.Runtime.Serialization.Formatters.Binary;
using System.Net.Sockets;


namespace Server
{
    public class ServerDisplay : System.Windows.Forms.Form
    {
        private System.Windows.Forms.ListBox listBox1;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Button button_Open;
        private System.Windows.Forms.Button button_Close;
        private System.Windows.Forms.Button button_View;
        private System.Windows.Forms.Button button_Exit;
        private Server server;
        /// <summary>
        /// Filled by putElection during start and then copied into the list box.
        /// </summary>
        private ArrayList elections;
        /// <summary>
        /// VoteTable rows for the next results window. It must be a fresh list before each close or
        /// view, so that putCandidate has a list to add to.
        /// </summary>
        private ArrayList votes;
        private String title, winner;
        private int nVotes;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;

        /// <summary>
        /// Only stores the server; the controls and the election list are created later by start.
        /// </summary>
        public ServerDisplay(Server server)
        {
            this.server = server;
            this.elections=null;
            this.votes=null;
            this.title=null;
            this.winner=null;
        }

        public void start()
        {
            InitializeComponent();
            elections = new ArrayList();
            server.displayElections(this);
            String[] electionNames = new String[elections.Count];
            for (int i=0; i<elections.Count; i++) electionNames[i] = (String)elections[i];
            listBox1.Items.AddRange(electionNames);
        }

        /// <summary>
        /// Cleanup any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing) if (components != null) components.Dispose();
            base.Dispose(disposing);
        }

		#region Windows Form Designer generated code
        private void InitializeComponent()
        {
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
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Fixed3D;
            this.MaximizeBox = false;
            this.Name = "Form1";
            this.Text = "Election Server Manager";
            this.ResumeLayout(false);

        }
		#endregion

        private void button_Open_Click(object sender, System.EventArgs ev)
        {
            String election = (String)listBox1.SelectedItem;
            if (election == null)
                error("To open an election, you you must select one from the list.");
            else {
                try
                {
                    // The index is captured now so the same entry can be rewritten after the
                    // server call. The '*' marker is stripped so the Server receives the plain
                    // election name.
                    int i = listBox1.SelectedIndex;
                    if (election[0]=='*') election = election.Substring(1,election.Length-1);
                    server.openElection(election);

                    notify("Election '" + election + "' has been opened.");
                    SuspendLayout();
                    listBox1.Items[i] = "*" + election;
                    ResumeLayout(false);
                }
                catch (DisplayException e)
                {
                    error(e.Message);
                }
                catch (UndefinedElectionException e)
                {
                    // A name from the list that the server does not know is treated as fatal.
                    error("An internal error has occured:" + e.Message);
                    Application.Exit();
                }
            }
        }

        private void button_Close_Click(object sender, System.EventArgs ev)
        {
            String election = (String)listBox1.SelectedItem;
            if (election == null)
                error("To close an election, you you must select one from the list.");
            else {
                try
                {
                    int i = listBox1.SelectedIndex;
                    // The list is replaced before the call because Election.close reports each
                    // candidate through putCandidate, which appends to votes.
                    votes = new ArrayList();
                    if(election[0]=='*') election = election.Substring(1,election.Length-1);
                    server.closeElection(election, this);
                    SuspendLayout();
                    // Rewriting the entry without its '*' marker shows that the election is closed
                    // again.
                    listBox1.Items[i] = election;
                    ResumeLayout(false);
                }
                catch(DisplayException e)
                {
                    error(e.Message);
                    // A failed close shows no results window.
                    return;
                }
                catch (UndefinedElectionException e)
                {
                    error("An internal error has occured." + e.Message);
                    Application.Exit();
                    return;
                }

                // Reached only after a successful close, using the title, winner and rows that
                // Election.close just pushed.
                resultsWindow();
            }
        }

        private void button_View_Click(object sender, System.EventArgs ev)
        {
            String election = (String)listBox1.SelectedItem;
            if (election == null)
                error("To view an election, you you must select one from the list.");
            else {
                try
                {
                    if(election[0]=='*') election = election.Substring(1,election.Length-1);
                    votes = new ArrayList();
                    // view sends the title and candidates but no winner. The results window
                    // therefore shows the winner and nVotes left by the last close, or null and 0
                    // if no close has run yet.
                    server.viewElection(election, this);
                }
                catch(DisplayException e)
                {
                    error(e.Message);
                    return;
                }
                catch(UndefinedElectionException e) {
                    error(e.Message);
                    Application.Exit();
                    return;
                }
               resultsWindow();
            }
        }

        private void button_Exit_Click(object sender, System.EventArgs e)
        {
            this.Dispose();
            Application.Exit();
        }
        
        private void resultsWindow() {
            DisplayResults r = new DisplayResults(votes,title,winner,nVotes);
            r.Show();
        }


        public void putTitle(String title) 
        {
            this.title = title;
        }

        public void putWinner(String name, int votes)
        {
               winner = name;
               nVotes = votes;
        }

        /// <summary>
        /// Needs votes to be non-null; the Close and View handlers create it before calling the
        /// server.
        /// </summary>
        public void putCandidate(String name, int votes)
        {
            this.votes.Add(new VoteTable(name,votes));
        }

        public void putElection(String name)
        {
            elections.Add(name);
        }

        public void error(String text)
        {
            MessageBox.Show(text, "Error");
        }

        public void notify(String text)
        {
            MessageBox.Show(text, "Info");
        }



        /// <summary>
        /// Opens an election by name without touching the list box, so no '*' marker is added. A
        /// null name gets the same message the Open button gives.
        /// </summary>
        public void openElection(string election)
        {
            if (election == null)
                error("To open an election, you you must select one from the list.");
            else {
                try
                {
                    server.openElection(election);
                    notify("Election '" + election + "' has been opened.");
                }
                catch (DisplayException e)
                {
                    error(e.Message);
                }
                catch (UndefinedElectionException e)
                {
                    error("An internal error has occured." + e.Message);
                    Application.Exit();
                }
            }

        }
    }
}
