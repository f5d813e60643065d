/*
 * Results window built from data that ServerDisplay collects: a grid bound to a list of VoteTable
 * rows, a label naming the winner and vote count or saying there is none, and a Close button that
 * disposes the form.
 */
namespace Server {
    using System;
    using System.Drawing;
    using System.Collections;
    using System.ComponentModel;
    using System.Windows.Forms;

    public class DisplayResults : System.Windows.Forms.Form {
        private System.Windows.Forms.DataGrid dataGrid1;
        private System.Windows.Forms.Button button1;
        private ArrayList table;
        private string title;
        private string winner;
        private int nVotes;
        private System.Windows.Forms.Label label1;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;
  
        public DisplayResults(ArrayList table, string title, string winner, int nVotes) {
            this.table = table;
            this.title = title;
            this.winner = winner;
            this.nVotes = nVotes;
            // InitializeComponent has to run after the fields are set, because it binds table to
            // the grid and builds the label and caption from winner, nVotes and title.
            InitializeComponent ();       
        }
        
        protected override void Dispose (bool disposing)
        {
            if( disposing && components != null )
                components.Dispose ();
            base.Dispose (disposing);
        }
        private void InitializeComponent()
        {
            this.dataGrid1 = new System.Windows.Forms.DataGrid();
            this.button1 = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.dataGrid1)).BeginInit();
            this.SuspendLayout();
            // 
            // dataGrid1
            // 
            this.dataGrid1.DataMember = "";
            this.dataGrid1.HeaderForeColor = System.Drawing.SystemColors.ControlText;
            this.dataGrid1.Location = new System.Drawing.Point(0, 32);
            this.dataGrid1.Name = "dataGrid1";
            this.dataGrid1.Size = new System.Drawing.Size(296, 200);
            this.dataGrid1.TabIndex = 0;
            this.dataGrid1.DataSource = table;
            // 
            // button1
            // 
            this.button1.Location = new System.Drawing.Point(112, 240);
            this.button1.Name = "button1";
            this.button1.TabIndex = 1;
            this.button1.Text = "Close";
            this.button1.Click += new System.EventHandler(this.button1_Click);
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(16, 8);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(256, 23);
            this.label1.TabIndex = 2;
            string statement = "There is no winner for this election";
            if( winner != null )
                    statement = "The winner is " + winner  + " with  " + nVotes + " votes";
            this.label1.Text = statement ;
            // 
            // DisplayResults
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(292, 266);
            this.Controls.AddRange(new System.Windows.Forms.Control[] {
                    this.label1,
                    this.button1,
                    this.dataGrid1});
            this.Name = "DisplayResults";
            this.Text = "Election results for: " + title;
            ((System.ComponentModel.ISupportInitialize)(this.dataGrid1)).EndInit();
            this.ResumeLayout(false);
        }

        private void button1_Click (object sender, EventArgs e)
        {
            Dispose();            
        }
    }
}
