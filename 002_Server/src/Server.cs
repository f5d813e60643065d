/*
 * Owns every election loaded from an XML file, keyed by name, and routes requests to them. setup
 * must run first to fill the table; the manager window then opens, closes and views elections by
 * name, and client workers ask for candidates and cast votes through getCandidates and vote. Each
 * lookup turns a missing name into UndefinedElectionException, while state errors come from
 * Election itself. The port defaults to 6789 and is read when the listener starts.
 */
using System;
using System.Collections;

using System.Xml;

namespace Server {
    public class Server {
       public  short Port {
                get {return port;}
                set {port = value;}
        }

        private const int DEFAULT_PORT = 6789;
        private short port;
        private Hashtable elections;

        public Server() {
            port = DEFAULT_PORT;
            elections = new Hashtable();
        }

        public Server(short port) {
            this.port = port;
            elections = new Hashtable();
        }

        public void setup (String file) {
                XmlTextReader textReader = new XmlTextReader (file);

                try {
                        // With XmlResolver set to null, the reader does not fetch external
                        // resources that the document references.
                        textReader.XmlResolver = null;
                        while ( textReader.Read() ) {                                
                                /* read an election */
                                if ( textReader.Name  == "election" &&
                                     textReader.NodeType == XmlNodeType.Element ) {
                                             // Each election element is expected to carry a name
                                             // attribute and to contain text-only candidate
                                             // elements, as in <election
                                             // name="X"><candidate>A</candidate><candidate>B</candidate></election>.
                                             Election e = new Election (textReader.GetAttribute ("name"));
                                                while (textReader.Name != "candidate" && textReader.NodeType != XmlNodeType.EndElement) textReader.Read();
                                                // Each pass reads to the candidate's text, records
                                                // it, reads to its closing tag and steps past it,
                                                // then MoveToContent skips whitespace to the next
                                                // candidate or to the election's closing tag, whose
                                                // EndElement ends the loop.
                                                while (textReader.NodeType != XmlNodeType.EndElement) {
                                                        while (textReader.NodeType != XmlNodeType.Text) textReader.Read();
                                                        e.addCandidate (textReader.Value);
                                                        while (textReader.NodeType != XmlNodeType.EndElement) textReader.Read();
                                                        textReader.Read();
                                                        textReader.MoveToContent();
                                                }
                                                // A repeated election name makes Hashtable.Add throw
                                                // ArgumentException, which the XmlException handler
                                                // does not catch.
                                                elections.Add(e.name,e);
                                }
                        }
                }
                catch( XmlException) {
                        // Malformed XML is rethrown as a plain Exception with a fixed message, and
                        // the finally block still closes the reader.
                        throw new Exception ("Invalid XML format");
                }
                finally {
                        textReader.Close();
                }
        }

        public  void openElection(string name, ServerDisplay display) {
            if( elections[name] != null )
                    ((Election) elections[name]).open(display);
            else throw(new UndefinedElectionException());
            
        }

        public  void closeElection(string name, ServerDisplay display) {
            if( elections[name] != null  )
                    ((Election) elections[name]).close(display);
            else throw(new UndefinedElectionException());
        }

        public void viewElection(string name, ServerDisplay display) {
            if ( elections[name] != null ) {
                    ((Election) elections[name]).view(display);
            }
            else throw (new UndefinedElectionException("Warning: Election doesn't exist"));
        }
        
        public void displayElections (ServerDisplay display) {
                // Hashtable key order is not defined, so elections reach the display in no
                // particular order.
                IEnumerator em = elections.Keys.GetEnumerator();
                while (em.MoveNext())
                        display.putElection(em.Current as string);
        }
        
        public ArrayList getElections() {
            ArrayList open = new ArrayList();
            string currentKey;
            IEnumerator enumerator;
            enumerator = elections.Keys.GetEnumerator();
            
            while ( enumerator.MoveNext() ) {
                    currentKey = enumerator.Current as string;
                    // Only open elections are returned, in the table's unspecified key order.
                    if (((Election)elections[currentKey]).isOpen() )
                            open.Add(currentKey);
            }
            return open;
        }
        public ArrayList getCandidates(string poll) {
            // An unknown name throws here; a known but closed election throws
            // ElectionNotOpenException from Election.getCandidates, and Worker answers both with
            // INVALID_ELC.
            if ( elections[poll] == null ) throw new UndefinedElectionException();  
            else {       
                Election e = (Election) elections[poll];
                return e.getCandidates();
            }
        }
        
        public void vote(string poll, string candidate) {
            if ( elections[poll] == null ) throw new UndefinedElectionException();
            else {
                        Election e = (Election) elections[poll];
                        e.vote(candidate);
                }
        }

    }

}
