/*
 * Read-only row holding a candidate name and a vote count; DisplayResults binds a list of these,
 * so Candidate and nVote appear as grid columns.
 */
namespace Server {
    public class VoteTable {
    
        public string Candidate {
            get {
                return candidate;
            }
        }
        
        public int nVote {
            get {
                return vote;
            }
        }
        
        private string candidate;
        private int vote;
	
	public VoteTable(string candidate, int vote) {
		this.candidate = candidate;
		this.vote = vote;
	}
    }
}
