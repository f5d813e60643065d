/*
 * Holds one election's candidates and a name-to-count table, and switches the election between
 * closed and open. Server fills it with addCandidate, the manager window opens, closes and views
 * it, and worker threads read candidates and cast votes while it is open. The Synchronized
 * attribute makes each marked call hold the instance lock, so votes from client threads do not
 * interleave with open or close. An election starts closed, so a view before any open shows zero
 * counts.
 */
using System.Collections;
using System.Runtime.CompilerServices;

namespace Server {
    public class Election {
        public string name;
        private const int CLOSED = 0;
        private const int OPEN = 1;


        private ArrayList candidates;
        private Hashtable votes;
        private int status;

        public Election(string name) {
            this.name = name;
            candidates = new ArrayList();
            votes = new Hashtable();
            status = CLOSED;
        }
       
        [MethodImpl(MethodImplOptions.Synchronized)]
        public void addCandidate(string name) {
            candidates.Add(name);
            // Every candidate starts with a boxed zero count; a repeated name makes Hashtable.Add
            // throw ArgumentException after the name is already in candidates.
            votes.Add(name, 0);
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public ArrayList getCandidates() {
            if (status == OPEN) return candidates;
            else throw new ElectionNotOpenException();
        }
        
        [MethodImpl(MethodImplOptions.Synchronized)]
        public void open(ServerDisplay display) {
            IEnumerator e;

            if (status == OPEN) throw new DisplayException
                                         ("Error: election is already open.");
            /* Reset votes */
            e = votes.Keys.GetEnumerator();
            // The enumerator belongs to the old table, so its keys are walked there while the
            // zeros go into a fresh table; writing into a Hashtable while enumerating it would
            // throw.
            votes = new Hashtable();
            while(e.MoveNext())
                votes[e.Current] = 0;
            status = OPEN;
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public void close(ServerDisplay display) {
            
            if (status == CLOSED) throw
                new DisplayException("Error: election is alreay closed.");
            
            display.putTitle("Results of " + name);
            IEnumerator e = votes.Keys.GetEnumerator();
           
            int maxVotes = -1;
            string temp;
            string winner = null;
            
            // Candidates with zero votes are skipped, a higher count replaces the winner and an
            // equal count is appended, so A=3, B=5, C=5 in key order gives "B and C" with 5. With
            // no votes at all, winner stays null and maxVotes stays -1.
            while( e.MoveNext() ) {
                temp = e.Current as string;
                int currentVotes = (int) votes[temp];
                if ( currentVotes != 0 )
                        if( currentVotes > maxVotes ) {
                            winner = temp;
                            maxVotes = currentVotes;
                        }
                        else if ( currentVotes == maxVotes ) {
                                winner +=  " and " + temp;
                                maxVotes = currentVotes;
                        }
            }
            display.putWinner(winner,maxVotes);
            
            e = votes.Keys.GetEnumerator();
            while( e.MoveNext() )
                    display.putCandidate (e.Current as string, (int) votes[e.Current]);

            status = CLOSED;           
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public void view(ServerDisplay display) {

            string s;

            if (status == OPEN) throw
            new DisplayException("Error: can only view a closed election.");

            display.putTitle("Votes in " + name);
            IEnumerator e = votes.Keys.GetEnumerator();
    
            while(e.MoveNext()) {
                s = e.Current as string;
                display.putCandidate(s, (int) votes[s]);
            }
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public void vote(string candidate) {
            // An unknown name reads back null from the Hashtable indexer; a known count is
            // unboxed, incremented and stored again.
            if (status == CLOSED) throw new ElectionNotOpenException();
            else if ( votes[candidate] == null ) throw new UndefinedCandidateException();
            else votes[candidate] = (int) votes[candidate] + 1;
        }

        public bool isOpen() {
            return (status == OPEN);
        }

}
}
