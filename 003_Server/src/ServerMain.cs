/*
 * Server keeps the elections by name, loads them and the listening port from an XML file, and
 * serves both the operator window and the network workers. For each request it looks an election
 * up and delegates to it; each method that takes a name raises UndefinedElectionException when the
 * name is unknown. ServerMain wires the parts together. It loads config.xml, builds and fills the
 * window, and starts a TcpListener on the loopback address served by a background thread. It then
 * runs the window's message loop and aborts the network thread when that loop returns.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Collections;
using System.Windows.Forms;
using System.Threading;

namespace Server
{
    public class Server
   {
        private const int DEFAULT_PORT = 6789;
        private int port;
        /// <summary>
        /// Because the listener binds to this loopback address, only connections from the same
        /// machine reach it.
        /// </summary>
        IPAddress localAddr = IPAddress.Parse("127.0.0.1");
        private Hashtable elections;

        public Server()
        {
            elections = new Hashtable();
        }

        public int Port
        {
            get { return port; }
            set { port = value; }
        }

        public IPAddress LocalAddr
        {
            get { return localAddr; }
        }

        /// <summary>
        /// Parses with a fixed sequence of Read calls instead of searching, so it depends on the
        /// exact node layout of the file. That layout includes the whitespace nodes XmlTextReader
        /// reports between tags, and a different layout shifts which node each check sees. The port
        /// comes from the element right after config and keeps its current value if that element is
        /// not where expected. Each later election element yields one Election with its candidates.
        /// </summary>
        public void setup(String file)
        {
            System.Xml.XmlTextReader textReader = new System.Xml.XmlTextReader(file);
            try
            {
                // With no resolver, external references such as DTDs are not fetched while
                // reading.
                textReader.XmlResolver = null;
                // Read the file
                while (textReader.Read())
                {  // file reader
                    textReader.Read();
                    textReader.Read();
                    if (textReader.Name == "config" && textReader.NodeType == System.Xml.XmlNodeType.Element)
                    { // config reader
                        textReader.Read();
                        textReader.Read();
                        if (textReader.Name == "port" && textReader.NodeType == System.Xml.XmlNodeType.Element)
                        {	// Port
                            textReader.Read();
                            port = Convert.ToInt32(textReader.Value);
                        }
                        textReader.Read();
                        textReader.Read();
                        textReader.Read();
                        textReader.Read();
                        while (textReader.Read())
                            if (textReader.Name == "election" && textReader.NodeType ==
                                System.Xml.XmlNodeType.Element)
                            {   // Open election tag
                                Election election = new Election(textReader.GetAttribute("name"));
                                // Advances to the first candidate element, or stops at an end tag
                                // if the election has none.
                                while (textReader.Name != "candidate" && textReader.NodeType != System.Xml.XmlNodeType.EndElement)
                                    textReader.Read();
                                // Each pass handles one candidate. It moves to the candidate's
                                // text and adds it, then moves to its end tag and past it.
                                // MoveToContent then skips whitespace to the next candidate or to
                                // the election's end tag, which ends the loop.
                                while (textReader.NodeType != System.Xml.XmlNodeType.EndElement)
                                {   // candidate tag
                                    while (textReader.NodeType != System.Xml.XmlNodeType.Text)
                                        textReader.Read();
                                    election.addCandidate(textReader.Value);
                                    while (textReader.NodeType != System.Xml.XmlNodeType.EndElement)
                                        textReader.Read();
                                    textReader.Read();  // candidate close tag
                                    textReader.MoveToContent();  // next candidate or the election close tag
                                }   // While (candidate)
                                // A repeated election name makes Hashtable.Add throw
                                // ArgumentException.
                                elections.Add(election.name, election);
                            }   // Elections while
                    }   // Config if
                }
            }
            catch (System.Xml.XmlException e)
            {
                // Only XML errors are converted here, and the finally still closes the reader on
                // every path.
                throw new VotingAppException("Invalid XML format. Stack trace: " + e.StackTrace);
            }
            finally
            {
                textReader.Close();
            }
        }

        public void openElection(String name)
        {
            if(elections[name] != null)
                ((Election)elections[name]).open();
            else
                throw new UndefinedElectionException();
        }

        public void closeElection(String name, ServerDisplay display)
        {
            if(elections[name] != null)
                ((Election)elections[name]).close(display);
            else
                throw new UndefinedElectionException();

        }

        public void viewElection(String name, ServerDisplay display)
        {
            if(elections[name] != null)
                ((Election)elections[name]).view(display);
            else
                throw new UndefinedElectionException("Warning: Election doesn't exist");
        }

        public void displayElections(ServerDisplay display)
        {
            IEnumerator e = elections.Keys.GetEnumerator();
            while (e.MoveNext())
                display.putElection((String)e.Current);
        }

        public ArrayList getElections()
        {
            ArrayList result = new ArrayList();
            IEnumerator e = elections.Keys.GetEnumerator();
            while (e.MoveNext())
            {
                String cur = (String)e.Current;
                // Lists only open elections, whereas displayElections passes every name.
                if (((Election)elections[cur]).isOpen())
                    result.Add(cur);
            }
            return result;
        }

        /// <summary>
        /// Throws UndefinedElectionException for an unknown name, and Election throws
        /// ElectionNotOpenException for a closed one.
        /// </summary>
        public ArrayList getCandidates(String poll)
        {
            if (elections[poll] == null) throw new UndefinedElectionException();
            Election e = (Election) elections[poll];
            return e.getCandidates();
        }

        public void vote(String poll, String candidate)
        {
            if (elections[poll] == null) throw new UndefinedElectionException();
            Election e = (Election) elections[poll];
            e.vote(candidate);
        }


    }

    public class ServerMain
    {
        /// <summary>
        /// Windows Forms needs the single-threaded apartment on the UI thread.
        /// </summary>
        [STAThread]
        private static void Main()
        {
            try
            {
                Server server = new Server();
                try
                {
                    server.setup("config.xml");
                }
                catch (System.IO.IOException e)
                {
                    // A missing file surfaces from the reader as an IOException. After the message
                    // box it becomes a VotingAppException, so the outer handler ends the program.
                    MessageBox.Show("File not found!", "Error");
                    throw new VotingAppException("File was not found. Stack trace: " + e.StackTrace);
                }
                ServerDisplay display = new ServerDisplay(server);
                // Must run before Application.Run so the controls and the election list exist.
                display.start();
                TcpListener listener = new TcpListener(server.LocalAddr, server.Port);
                listener.Start();
                Network network = new Network(server, listener);
                Thread netThread = new Thread(new ThreadStart(network.run));
                netThread.Start();
                // Blocks until the operator window closes; the Abort that follows raises
                // ThreadAbortException inside Network.run.
                Application.Run(display);
                netThread.Abort();
            }
            catch (VotingAppException e)
            {
                MessageBox.Show(e.Message + ": " + e.StackTrace, "Fatal Voting Error");
                Application.Exit();
            }
        }
    }
}
