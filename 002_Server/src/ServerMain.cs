/*
 * Starts the server: loads elections from elections.xml, builds the manager window, listens for
 * TCP clients on server.Port, and runs Network.run on a second thread while the window's message
 * loop runs on this one.
 */
namespace Server
{
    using System;
    using System.Threading;
    using System.Net.Sockets;
    using System.Windows.Forms;

    public class ServerMain
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        
        [STAThread]
        static void Main() 
        {
                Server server = null;
                ServerDisplay display = null;
                TcpListener listener = null;

                server = new Server(); 
                server.setup("elections.xml"); 
                display = new ServerDisplay(server);
                display.start();
                
                /* Start to listen for connections */
                listener = new TcpListener(server.Port);
                listener.Start();
                
                /* Start waiting for clients  */
                Network network = new Network(server, listener);
                Thread net = new Thread(new ThreadStart(network.run));
                net.Start();

                // Returns when the window closes or Application.Exit is called, and only then is
                // the network thread aborted.
                Application.Run(display);

                /* application exit */
                net.Abort();
                          
        }
    }
}
