// Compiled into both test projects: SERVER002 or SERVER003 names the server under test.
using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Runtime.Serialization.Formatters.Binary;
using System.Threading;
using System.Windows.Forms;
using Server;
using Message = Shared.Message;
using Xunit;

public class ServerTests : IDisposable
{
#if SERVER003
    const string DataFile = "config.xml";
#else
    const string DataFile = "elections.xml";
#endif
    static readonly string Dir = Path.GetDirectoryName(new Uri(typeof(ServerTests).Assembly.CodeBase).LocalPath);

    readonly Server.Server server = new Server.Server();
    readonly ServerDisplay display;
    readonly int port;

    // Joined as ServerMain joins them, but listening on a free loopback port of the test's own.
    public ServerTests()
    {
        server.setup(Path.Combine(Dir, DataFile));
        display = new ServerDisplay(server);
        display.start();
        TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        port = ((IPEndPoint)listener.LocalEndpoint).Port;
        new Thread(new Network(server, listener).run) { IsBackground = true }.Start();
    }

    public void Dispose()
    {
        foreach (Form form in Application.OpenForms.Cast<Form>().ToList()) form.Dispose();
    }

    void Open(string election)
    {
#if SERVER003
        server.openElection(election);
#else
        server.openElection(election, display);
#endif
    }

    ListBox Entries { get { return (ListBox)display.Controls["listBox1"]; } }

    // Selects the election's entry (null: none), presses the button, closes the message box that
    // it raises and returns that box's caption, or null when there was none.
    string Press(string button, string election)
    {
        display.Show();
        Entries.SelectedIndex = Array.FindIndex(Entries.Items.Cast<string>().ToArray(), e => e.TrimStart('*') == election);
        string caption = null;
        using (System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 100 })
        {
            timer.Tick += (s, e) =>
            {
                foreach (Form box in Application.OpenForms.Cast<Form>().Where(f => f.GetType().Name == "MessageBoxForm").ToList())
                {
                    caption = box.Text;
                    box.Close();
                }
            };
            timer.Start();
            ((Button)display.Controls[button]).PerformClick();
        }
        return caption;
    }

    static DisplayResults Results()
    {
        return Application.OpenForms.OfType<DisplayResults>().Last();
    }

    static string[] Rows(DisplayResults results)
    {
        DataGrid grid = (DataGrid)results.Controls["dataGrid1"];
        return Enumerable.Range(0, ((IList)grid.DataSource).Count)
            .Select(i => grid[i, 0] + "=" + grid[i, 1]).OrderBy(r => r).ToArray();
    }

    // A voting client: one connection, the messages in turn, each reply read back.
    Message[] Session(params Message[] requests)
    {
        using (TcpClient client = new TcpClient("127.0.0.1", port))
        {
            NetworkStream stream = client.GetStream();
            BinaryFormatter bf = new BinaryFormatter();
            return requests.Select(request =>
            {
                bf.Serialize(stream, request);
                return (Message)bf.Deserialize(stream);
            }).ToArray();
        }
    }

#if SERVER003
    // A worker as Network starts it, on a connection where the client has already sent the requests.
    void Run(params Message[] requests)
    {
        TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        using (TcpClient client = new TcpClient("127.0.0.1", ((IPEndPoint)listener.LocalEndpoint).Port))
        {
            foreach (Message request in requests) new BinaryFormatter().Serialize(client.GetStream(), request);
            Worker worker = new Worker(server, listener.AcceptSocket());
            listener.Stop();
            worker.run();
        }
    }

#endif
    static Message Query(string election)
    {
        return new Message(Message.QUERY_CANDIDATES, new ArrayList { election });
    }

    static Message Vote(string election, string candidate)
    {
        return new Message(Message.SEND_VOTE, new ArrayList { election, candidate });
    }

    [Fact]
    public void Start_lists_every_election()
    {
        Assert.Equal(new[] { "President", "Treasurer" }, Entries.Items.Cast<string>().OrderBy(e => e));
    }

    [Fact]
    public void Open_reports_and_marks_the_election()
    {
        Assert.Equal("Info", Press("button_Open", "Treasurer"));
        Assert.Contains("*Treasurer", Entries.Items.Cast<string>());
        Assert.Equal(new[] { "Treasurer" }, server.getElections().Cast<string>());
    }

    [Fact]
    public void Close_shows_the_results_and_unmarks_the_election()
    {
        Press("button_Open", "President");
        Session(Query("President"), Vote("President", "Bob"));
        Session(Query("President"), Vote("President", "Bob"));
        Session(Query("President"), Vote("President", "Alice"));

        Assert.Null(Press("button_Close", "President"));
        DisplayResults results = Results();
        Assert.Equal("Election results for: Results of President", results.Text);
        Assert.Equal("The winner is Bob with  2 votes", results.Controls["label1"].Text);
        Assert.Equal(new[] { "Alice=1", "Bob=2", "Carol=0" }, Rows(results));
        Assert.Contains("President", Entries.Items.Cast<string>());
        Assert.Empty(server.getElections());
    }

    [Fact]
    public void View_shows_the_votes_of_a_closed_election()
    {
        Open("Treasurer");
        server.vote("Treasurer", "Erin");
        Press("button_Close", "Treasurer");

        Assert.Null(Press("button_View", "Treasurer"));
        DisplayResults results = Results();
        Assert.Equal("Election results for: Votes in Treasurer", results.Text);
        Assert.Equal(new[] { "Dave=0", "Erin=1" }, Rows(results));
    }

    [Fact]
    public void Exit_closes_the_window_and_ends_its_run()
    {
        // ServerMain runs the display in Application.Run, and goes on to stop listening once that returns.
        ServerDisplay window = new ServerDisplay(server);
        Thread ui = new Thread(() => { window.start(); Application.Run(window); });
        ui.IsBackground = true;
        ui.Start();
        for (int i = 0; i < 100 && !window.IsHandleCreated; i++) Thread.Sleep(100);

        window.Invoke((Action)(() => ((Button)window.Controls["button_Exit"]).PerformClick()));
        Assert.True(ui.Join(10000));
        Assert.True(window.IsDisposed);
    }

    [Fact]
    public void Candidates_query_lists_the_candidates()
    {
        Open("President");
        Message reply = Session(Query("President"))[0];
        Assert.Equal(Message.LIST_CANDIDATES, reply.type);
        Assert.Equal(new[] { "Alice", "Bob", "Carol" }, reply.items.Cast<string>());
    }

    [Fact]
    public void Vote_after_the_query_is_acknowledged()
    {
        Open("Treasurer");
        Message[] replies = Session(Query("Treasurer"), Vote("Treasurer", "Dave"));
        Assert.Equal(Message.LIST_CANDIDATES, replies[0].type);
        Assert.Equal(Message.ACK_VOTE, replies[1].type);
    }

    [Fact]
    public void Close_names_the_winner_a_tie_or_nobody_and_open_resets_the_votes()
    {
        Open("Treasurer");
        server.vote("Treasurer", "Dave");
        server.vote("Treasurer", "Erin");
        Press("button_Close", "Treasurer");
        Assert.Contains(Results().Controls["label1"].Text,
            new[] { "The winner is Dave and Erin with  1 votes", "The winner is Erin and Dave with  1 votes" });

        Open("Treasurer");
        server.vote("Treasurer", "Erin");
        Press("button_Close", "Treasurer");
        Assert.Equal(new[] { "Dave=0", "Erin=1" }, Rows(Results()));

        Open("Treasurer");
        Press("button_Close", "Treasurer");
        Assert.Equal("There is no winner for this election", Results().Controls["label1"].Text);
    }

    [Fact]
    public void Errors_are_reported_and_change_nothing()
    {
        Assert.Equal("Error", Press("button_Open", null));
        Assert.Equal("Error", Press("button_Close", "President"));
        Assert.Equal("Error: election is alreay closed.",
            Assert.Throws<DisplayException>(() => server.closeElection("President", display)).Message);

        Open("President");
        Assert.Equal("Error", Press("button_Open", "President"));
        Assert.Equal("Error: election is already open.", Assert.Throws<DisplayException>(() => Open("President")).Message);
        Assert.Equal("Error", Press("button_View", "President"));
        Assert.Equal("Error: can only view a closed election.",
            Assert.Throws<DisplayException>(() => server.viewElection("President", display)).Message);
        Assert.Empty(Application.OpenForms.OfType<DisplayResults>());

        Assert.Throws<UndefinedElectionException>(() => Open("Mayor"));
        Assert.Throws<UndefinedElectionException>(() => server.closeElection("Mayor", display));
        Assert.Throws<UndefinedElectionException>(() => server.viewElection("Mayor", display));
        Assert.Throws<UndefinedElectionException>(() => server.getCandidates("Mayor"));
        Assert.Throws<UndefinedElectionException>(() => server.vote("Mayor", "Alice"));
        Assert.Throws<UndefinedCandidateException>(() => server.vote("President", "Mallory"));
        Assert.Throws<ElectionNotOpenException>(() => server.vote("Treasurer", "Dave"));
        Assert.Throws<ElectionNotOpenException>(() => server.getCandidates("Treasurer"));
    }

    [Fact]
    public void Wire_replies_report_a_bad_election_or_candidate()
    {
        Open("President");
        Assert.Equal(new[] { Message.BAD_ELECTION, Message.BAD_ELECTION },
            Session(Query("Mayor"), Vote("Mayor", "Alice")).Select(m => m.type));
        Assert.Equal(new[] { Message.BAD_ELECTION, Message.BAD_ELECTION },
            Session(Query("Treasurer"), Vote("Treasurer", "Dave")).Select(m => m.type));
        Assert.Equal(new[] { Message.LIST_CANDIDATES, Message.BAD_CANDIDATE },
            Session(Query("President"), Vote("President", "Mallory")).Select(m => m.type));
#if SERVER003
        // A request without its items ends the worker as a malformed message (run here on the test's thread).
        Assert.StartsWith("Invalid Message Format", Assert.Throws<VotingAppException>(() =>
            Run(new Message(Message.QUERY_CANDIDATES))).Message);
        Assert.StartsWith("Invalid Message Format", Assert.Throws<VotingAppException>(() =>
            Run(Query("President"), new Message(Message.SEND_VOTE, new ArrayList { "President" }))).Message);
#endif
    }

#if SERVER003
    [Fact]
    public void Config_sets_the_port_and_a_missing_file_fails()
    {
        Assert.Equal(6789, server.Port);
        Assert.Equal(IPAddress.Loopback, server.LocalAddr);

        string file = Path.GetTempFileName();
        File.WriteAllText(file, File.ReadAllText(Path.Combine(Dir, DataFile)).Replace("6789", "40000"));
        Server.Server other = new Server.Server();
        other.setup(file);
        File.Delete(file);
        Assert.Equal(40000, other.Port);

        Assert.ThrowsAny<IOException>(() => new Server.Server().setup(Path.Combine(Dir, "missing.xml")));
    }
#endif
}
