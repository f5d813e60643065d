/*
 * Holds one election's candidates and vote counts and moves the election between closed and open.
 * Workers call getCandidates and vote while it is open. The operator window calls open, close and
 * view, and close and view push the title, winner and per-candidate counts into a ServerDisplay
 * through its put methods. Every public method is marked Synchronized, so calls on one instance
 * from the network and UI threads run one at a time.
 */
using System;
using System.Collections;
using System.Runtime.CompilerServices;

namespace Server
{
    public class Election
    {
        private const int CLOSED = 0;
        private const int OPEN = 1;
        public Election(String name)
        {
            this.name = name;
            candidates = new ArrayList();
            votes = new Hashtable();
            // A new election starts closed and is filled through addCandidate before anyone opens
            // it.
            status = CLOSED;
        }
        public String name;
        private ArrayList candidates;
        private Hashtable votes;
        private int status;

        [MethodImplAttribute(MethodImplOptions.Synchronized)]
        public void addCandidate(String name)
        {
           candidates.Add(name);
           // The name goes into both collections, and a repeated name makes Hashtable.Add throw
           // ArgumentException.
           votes.Add(name,0);
        }

        [MethodImplAttribute(MethodImplOptions.Synchronized)]
        public ArrayList getCandidates()
        {
            // Returns the election's own list object, not a copy.
            if (status == OPEN) return candidates; else throw new ElectionNotOpenException();
        }

        [MethodImplAttribute(MethodImplOptions.Synchronized)]
        public void open()
        {
            if (status == OPEN) throw new DisplayException("Error: election is already open.");
            // The keys are taken from the old table before it is replaced. The loop therefore
            // reads an unchanged table while writing zeros into the new one, so every reopening
            // restarts each count at 0.
            IEnumerator e = votes.Keys.GetEnumerator();
            votes = new Hashtable();
            while (e.MoveNext())
                votes[e.Current] = 0;
            status=OPEN;
        }

        [MethodImplAttribute(MethodImplOptions.Synchronized)]
        public void close(ServerDisplay display)
        {
            if (status == CLOSED) throw new DisplayException("Error: election is alreay closed.");
            display.putTitle("Results of " + this.name);
            IEnumerator e = votes.Keys.GetEnumerator();
            // Candidates with 0 votes are skipped and ties are joined. Counts A=3, B=3, C=1 give
            // winner "A and B" (joined in hashtable order) with max 3. If every count is 0, the
            // winner stays null and max stays -1.
            int max = -1;
            String name, winner=null;
            while(e.MoveNext())
            {
                name = (String)e.Current;
                int v = (int)votes[name];
                if (v!=0)
                    if (v>max)
                    {
                        winner=name;
                        max=v;
                    }
                    else if (v==max)
                    {
                        winner += " and "+name;
                        max=v;
                    }
            }
            display.putWinner(winner,max);
            e = votes.Keys.GetEnumerator();
            while(e.MoveNext())
                display.putCandidate((String)e.Current, (int)votes[e.Current]);
            status=CLOSED;
        }

        [MethodImplAttribute(MethodImplOptions.Synchronized)]
        public void view(ServerDisplay display)
        {
            if (status == OPEN) throw new DisplayException("Error: can only view a closed election.");
            display.putTitle("Votes in " + name);
            IEnumerator e = votes.Keys.GetEnumerator();
            while(e.MoveNext())
                display.putCandidate((String)e.Current, (int)votes[e.Current]);
        }


        [MethodImplAttribute(MethodImplOptions.Synchronized)]
        public void vote(String candidate)
        {
            if (status == CLOSED) throw new ElectionNotOpenException();
            if (votes[candidate]==null) throw new UndefinedCandidateException();
            votes[candidate] = (int)votes[candidate]+1;
        }



        [MethodImplAttribute(MethodImplOptions.Synchronized)]
        public bool isOpen()
        {
            return (status == OPEN);
        }


    }
}
