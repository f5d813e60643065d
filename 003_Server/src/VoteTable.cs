/*
 * One row of a results grid: a candidate's name and count, exposed as read-only properties that
 * the DataGrid shows as columns.
 */
using System;

namespace Server
{
    public class VoteTable
    {
        String candidate;
        int vote;

        public VoteTable(String candidate, int vote) 
        {
            this.candidate = candidate;
            this.vote = vote;
        }

        public String Candidate
        {
            get { return candidate; }
        }
 
        public int nVote
        {
            get { return vote; }
        }   
    }
}
