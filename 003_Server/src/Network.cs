/*
 * Accepts client connections in a loop, polling Pending once a second, and hands each socket to a
 * Worker on a new thread. The loop runs on its own thread. Main aborts that thread when the window
 * closes, and the resulting ThreadAbortException ends the application.
 */
using System.Net.Sockets;
using System.Windows.Forms;
using System.Threading;
using System.Runtime.Serialization.Formatters.Binary;


namespace Server
{
    public class Network
    {
        private Server server;
        private TcpListener listener;

        public Network(Server server, TcpListener listener)
        {
            this.server = server;
            this.listener = listener;
        }

        public void run()
        {
            try
            {
                while (true)
                    if (listener.Pending())
                    {
                        Socket socket = listener.AcceptSocket();
                        Worker worker = new Worker(server, socket);
                        Thread wThread = new Thread(new ThreadStart(worker.run));
                        wThread.Start();
                    }
                    else
                        Thread.Sleep(1000);
            }
            catch (ThreadAbortException)
            {
                Application.Exit();
            }
            catch (VotingAppException e)
            {
                // A VotingAppException here counts as fatal: it is shown with its stack trace and
                // the application exits.
                MessageBox.Show(e.Message + ": " + e.StackTrace, "Fatal Voting Error");
                Application.Exit();
            }


        }

    }
}
