/*
 * Connects one user to an XMPP server on localhost, composes the VNC module through MEF and then
 * only prints traffic: incoming requests through the connection's OnIq, Jingle replies through the
 * service's JingleIqCallback. With a third argument it also sends a view request to that Jid and
 * prints the returned request id. Shell opens the shared connection before it initializes each
 * exported module, and only then takes the VNC service from the same container.
 */
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using agsXMPP;
using BraraVan.Infrastructure.Common;
using BraraVan.Infrastructure.Interfaces;
using BraraVan.Infrastructure.Models;
using BraraVan.Modules.Vnc;
using Microsoft.Practices.Prism.Logging;
using Microsoft.Practices.Prism.Modularity;

var shell = new Shell(args[0], args[1]);
shell.Connection.OnIq += (sender, iq, data) => Console.WriteLine("received: " + iq);
shell.Vnc.JingleIqCallback += (sender, iq, data) => Console.WriteLine("reply: " + iq);
if (args.Length > 2)
{
    Console.WriteLine("request id: " + shell.Vnc.RequestVncView(new RosterInfo { Jid = new Jid(args[2]) }, out _));
}
// Keeps the process alive so that later replies can still arrive and be printed.
Thread.Sleep(Timeout.Infinite);

public class Shell
{
    public Shell(string user, string password)
    {
        var container = new CompositionContainer(new AssemblyCatalog(typeof(VncModule).Assembly));
        container.ComposeExportedValue<ILoggerFacade>(new TextLogger());
        Connection = container.GetExportedValue<XMPPManager>().XmppCon;
        Connection.Server = "localhost";
        Connection.Username = user;
        Connection.Password = password;
        Connection.Resource = "vnc";
        Connection.Open();
        Modules = container.GetExportedValues<IModule>();
        foreach (var module in Modules)
        {
            module.Initialize();
        }
        Vnc = container.GetExportedValue<IVncService>();
    }

    public XmppClientConnection Connection { get; }
    public IEnumerable<IModule> Modules { get; }
    public IVncService Vnc { get; }
}
