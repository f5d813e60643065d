/*
 * Serves one client connection with a fixed two-step exchange of binary-serialized Shared.Message
 * objects. run first reads a candidates request (CANDS_REQ with the poll name in items[0]) and
 * answers CANDS_LIST with the candidate list, or INVALID_ELC. It then reads a vote request
 * (VOTE_REQ with poll and candidate) and answers SUCCESS, INVALID_ELC or INVALID_CAND, and finally
 * closes the socket. Both steps use a BinaryFormatter whose MessageBinder limits which types a
 * request may contain. Errors that map to no reply code are swallowed, and the reply then stays
 * null.
 */
namespace Server {
        using System;
        using System.IO;
        using System.Reflection;
        using System.Collections;
        using System.Net.Sockets;
        using System.Runtime.Serialization;
        using System.Runtime.Serialization.Formatters;
        using System.Runtime.Serialization.Formatters.Binary;
        using System.Windows.Forms;

        public class Worker {
                /// <summary>
                /// Type codes carried in Message.type, for both requests and replies.
                /// </summary>
                private const int INVALID_ELC = 1;
                private const int INVALID_CAND = 2;
                private const int CANDS_REQ = 3;
                private const int CANDS_LIST = 4;
                private const int VOTE_REQ = 5;
                private const int SUCCESS = 6;

                Server server;
                Socket socket;
                NetworkStream stm;
                
                public Worker(Server server, Socket socket) {
                        this.server = server;
                        this.socket = socket;
                        // The stream wraps the socket without owning it, so run closes the socket
                        // itself.
                        stm = new NetworkStream(socket);                        
                }

                public void run() {
                        try {
                          // The order matters: the vote is read only after the candidates reply
                          // has been written on the same stream.
                          processCandidatesRequest();
                          processVoteRequest();
                          socket.Close();
                        }
                        catch (MalformedMessageException) {throw new Exception("Invalid Message Format");}
                        catch (IOException) {throw new Exception ("IO Error");}
                }

                private void processCandidatesRequest() {
                        Shared.Message reply = null;
                        string poll = null;
                        BinaryFormatter bf = new BinaryFormatter();
                        // Once Binder is set, every type name in the incoming stream passes
                        // through MessageBinder during Deserialize.
                        bf.Binder = new MessageBinder();

                        try {
                                Shared.Message request = (Shared.Message) bf.Deserialize(stm);
                                if( request.type != CANDS_REQ) 
                                        throw(new MalformedMessageException("Error: not a candidates query."));
                                // A message without items throws NullReferenceException here,
                                // which the general catch turns into a null reply.
                                poll = (string) request.items[0];
                                ArrayList candidates = server.getCandidates(poll);
                                reply = new Shared.Message(CANDS_LIST, candidates);
                        }
                        catch(ElectionNotOpenException) { reply = new Shared.Message(INVALID_ELC); }
                        catch(UndefinedElectionException) { reply = new Shared.Message(INVALID_ELC); }
                        catch (Exception) { }
                        // Any failure while sending is swallowed, including when sending a reply
                        // left null by an unmapped error.
                        try { 
                                bf.Serialize(stm,reply);
                        }
                        catch(Exception) { }
                }

                
                private void processVoteRequest() {
                        Shared.Message reply = null;
                        string poll = null;
                        string candidate = null;
                        BinaryFormatter bf = new BinaryFormatter();
                        bf.Binder = new MessageBinder();
                
                        try {
                                Shared.Message request = (Shared.Message) bf.Deserialize(stm);
                                if( request.type != VOTE_REQ)
                                        throw(new MalformedMessageException("Error: not a vote."));
                                // A non-null items array with fewer than two entries fails on the
                                // indexing below and also ends with a null reply.
                                if( request.items == null ) throw(new MalformedMessageException("Error: malformed message."));
                                poll = (string) request.items[0];
                                candidate = (string) request.items[1];
                                // Election.vote checks the open state before the candidate, so a
                                // vote for an unknown name in a closed election is answered with
                                // INVALID_ELC.
                                server.vote(poll,candidate);
                                reply = new Shared.Message(SUCCESS);
                        }
                        catch (ElectionNotOpenException) { reply = new Shared.Message(INVALID_ELC); }
                        catch (UndefinedElectionException) {	reply = new Shared.Message(INVALID_ELC); }
                        catch (UndefinedCandidateException) { reply = new Shared.Message(INVALID_CAND); }
                        catch(Exception) { }
                        try {
                                bf.Serialize(stm,reply);
                        }
                        catch(Exception) { }  
                }

                /* Only lets the message types and plain data through when reading client requests */
                private sealed class MessageBinder : SerializationBinder {
                        /// <summary>
                        /// Exact full type names accepted from outside the Shared assembly; any
                        /// other type, including other collections and generic types, is refused.
                        /// </summary>
                        private static readonly string[] ALLOWED_TYPES = {
                                "System.String",
                                "System.Int16",
                                "System.Int32",
                                "System.Boolean",
                                "System.Object[]",
                                "System.String[]",
                                "System.Collections.ArrayList"
                        };

                        public override Type BindToType(string assemblyName, string typeName) {
                                Type type = null;
                                Assembly shared = typeof(Shared.Message).Assembly;
                                // Only the simple assembly names are compared, so any version of
                                // the Shared assembly resolves to the loaded one; a type name that
                                // this assembly lacks yields null.
                                if( new AssemblyName(assemblyName).Name == shared.GetName().Name )
                                        type = shared.GetType(typeName);
                                else if( Array.IndexOf(ALLOWED_TYPES, typeName) >= 0 )
                                        type = Type.GetType(typeName);
                                // The SerializationException aborts Deserialize, and the request
                                // handlers catch it as a general Exception and send a null reply.
                                if( type == null )
                                        throw new SerializationException("Type not allowed: " + typeName);
                                return type;
                        }
                }
        }
}
