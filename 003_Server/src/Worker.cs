/*
 * Serves one client connection in two exchanges. First it reads a candidates query and replies
 * with the election's candidate list or a bad-election message. Then it reads a vote and replies
 * with an acknowledgement, a bad-election message or a bad-candidate message. Both exchanges use
 * BinaryFormatter over the same NetworkStream, with MessageBinder deciding which types may be
 * bound. The socket is closed when run ends on any path.
 */
using System;
using System.IO;
using System.Net.Sockets;
using System.Collections;
using System.Threading;
using Shared;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;


namespace Server
{
    public class Worker
    {
        Server server;
        Socket socket;
        NetworkStream stm;

        public Worker(Server server, Socket socket)
        {
            this.server=server;
            this.socket=socket;
            stm = new NetworkStream(socket);
        }

        /// <summary>
        /// Handles the two requests in this fixed order. Malformed messages and IO errors are
        /// rethrown as VotingAppException, and a thread abort is absorbed.
        /// </summary>
        public void run()
        {
            try { 
                processCandidatesRequest();
                processVoteRequest();
            }
            catch(MalformedMessageException e) {
                throw new VotingAppException("Invalid Message Format. Stack trace: " + e.StackTrace);
            }
            catch (IOException e)
            {
                throw new VotingAppException("IO Error. Stack trace: " + e.StackTrace);
            }
            catch (ThreadAbortException) { /* ignore it */ }
            finally { socket.Close(); }
        }

        private void processCandidatesRequest()
        {
            Message response = null;
            String election = null;
            BinaryFormatter bf = new BinaryFormatter();
            bf.Binder = new MessageBinder();

            Message message;
            // If the first message cannot be read, no reply is sent and run goes on to the vote
            // step.
            try {  message = (Message)bf.Deserialize(stm); }
            catch (Exception) { return; }

            try {
                if (message.type != Message.QUERY_CANDIDATES) throw new MalformedMessageException("Error: not a candidates query.");
                // items[0] must hold the election name. A wrong type or an empty list raises
                // MalformedMessageException, which is not caught here and reaches run.
                if (message.items == null || message.items.Count < 1) throw new MalformedMessageException("Error: malformed message.");
                election = (String)message.items[0];
                ArrayList candidates = server.getCandidates(election);
                response = new Message(Message.LIST_CANDIDATES, candidates);
            } catch (ElectionNotOpenException e) { response = new Message(Message.BAD_ELECTION);
            } catch (UndefinedElectionException e) { response = new Message(Message.BAD_ELECTION); }

            // Errors while writing the reply are ignored.
            try { bf.Serialize(stm,response); }
            catch (Exception e) { }
        }

        private void processVoteRequest()
        {
            Message response = null;
            String election = null;
            String candidate = null;
          
            BinaryFormatter bf = new BinaryFormatter();
            bf.Binder = new MessageBinder();

            Message message;
            try { message = (Message)bf.Deserialize(stm); }
            catch (Exception e) { return; }

            try {
                if (message.type != Message.SEND_VOTE) throw new MalformedMessageException("Error: not a vote.");
                // items[0] is the election and items[1] the candidate; fewer than two items count
                // as malformed.
                if (message.items==null || message.items.Count < 2) throw new MalformedMessageException("Error: malformed message.");
                election = (String) message.items[0];
                candidate = (String) message.items[1];
                // Each failure from Server.vote maps to its own reply type in the handlers below.
                server.vote(election,candidate);
                response = new Message(Message.ACK_VOTE);
            } catch (ElectionNotOpenException e) { response = new Message(Message.BAD_ELECTION);
            } catch (UndefinedElectionException e) { response = new Message(Message.BAD_ELECTION); 
            } catch (UndefinedCandidateException e) { response = new Message(Message.BAD_CANDIDATE); }
            try { bf.Serialize(stm,response); }
            catch (Exception e) { }
        }
    }

    // Only lets the message types and plain collections through when reading from the network.
    class MessageBinder : SerializationBinder
    {
        /// <summary>
        /// A type passes if its assembly is named Shared, with or without further details after a
        /// comma, or if it is one of the three listed framework types. Any other type aborts
        /// deserialization with SerializationException.
        /// </summary>
        public override Type BindToType(string assemblyName, string typeName)
        {
            bool allowed = assemblyName == "Shared" || assemblyName.StartsWith("Shared,")
                || typeName == "System.Collections.ArrayList"
                || typeName == "System.String"
                || typeName == "System.Int32";
            if (!allowed) throw new SerializationException("Unexpected type in message: " + typeName);
            // Resolves the type from the same assembly-qualified name the stream supplied.
            return Type.GetType(typeName + ", " + assemblyName);
        }
    }

}
