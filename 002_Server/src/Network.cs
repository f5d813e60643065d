namespace Server {
    using System;
    using System.Threading;
    using System.Net.Sockets;
    using System.Windows.Forms;

    ///<summary> Network provides the interface to the work that processes the requests
    ///          of each inidividual client 
    ///</summary>
   public class Network {
        private Server server;
        private TcpListener listener;  
        public Network(Server server, TcpListener listener) {
            this.server = server;
            this.listener = listener;
        }
        
        /// <summary>
        /// Polls once a second instead of blocking in AcceptSocket. Each accepted socket gets its
        /// own Worker on a new thread.
        /// </summary>
        public void run() {
            Worker worker;

            try {
                for(;;) {
                    if( listener.Pending()) {
                            Socket socket = listener.AcceptSocket();
                            worker = new Worker(server, socket);
                            
                            /* Create a thread per client and start it  */
                            Thread thread = new Thread(new ThreadStart(worker.run));
                            thread.Start();
                    }
                    else Thread.Sleep(1000);
                }
            }
            catch (Exception) {
                    // Any failure in the accept loop, including the abort at shutdown, exits the
                    // whole application.
                    System.Windows.Forms.Application.Exit();    
            }
        }       
   }
}
