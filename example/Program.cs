// The host's part, and no more: one command for each hosted piece.
//   Example.exe activate               shows the activation dialog
//   Example.exe monomers FILE          shows the monomer manager on a monomer-library file
//   Example.exe yell SERIAL [SECONDS]  yells SERIAL and prints the hits heard
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using ChemDrawManaged;
using FNEActivationDlg;

/// <summary>
/// Commands run on a single-threaded apartment thread, which the Windows Forms dialogs they open
/// need.
/// </summary>
internal static class Program
{
    [STAThread]
    private static int Main(string[] args)
    {
        // With no arguments the command is empty, so control falls to the usage message.
        string command = args.Length > 0 ? args[0] : "";
        if (command == "activate")
        {
            Activate();
        }
        else if (command == "monomers" && args.Length > 1)
        {
            ShowMonomers(args[1]);
        }
        else if (command == "yell" && args.Length > 1)
        {
            // The serial must parse as an unsigned number, or uint.Parse throws. The listening
            // time defaults to 15 seconds, so "yell 42" listens for about 15 seconds. Yell's
            // result becomes the exit code.
            return Yell(uint.Parse(args[1]), args.Length > 2 ? int.Parse(args[2]) : 15);
        }
        else
        {
            Console.WriteLine("usage: Example.exe activate | monomers FILE | yell SERIAL [SECONDS]");
            // Exit codes: 2 for a usage error, 1 when Yell cannot open its socket, 0 otherwise.
            return 2;
        }
        return 0;
    }

    private static void PrintToolBars(string when)
    {
        Console.WriteLine("{0}: main toolbar {1}, plug-in tools {2}, modal dialogs {3}", when,
            HostApplication.MainToolBarVisible ? "shown" : "hidden",
            HostApplication.PluginToolsOn ? "on" : "off", Module1.gModalDialogActive);
    }

    /// <summary>
    /// Prints the toolbar and modal-dialog state before, during and after the dialog, so the effect
    /// of the CDAXToolbarHider scope can be seen. The hider is disposed only after ShowDialog
    /// returns, so the "after" line shows the state once the hider's scope has ended.
    /// </summary>
    private static void ShowModal(Form dialog)
    {
        PrintToolBars("before");
        using (new CDAXToolbarHider())
        {
            // The handler is attached before ShowDialog because ShowDialog blocks until the dialog
            // closes. Any code placed after it would run too late to report the state while the
            // dialog is shown.
            dialog.Shown += (sender, e) => PrintToolBars("during");
            dialog.ShowDialog();
        }
        PrintToolBars("after");
    }

    /// <summary>
    /// The dialog gets pointers to the stack locals user and program. Those pointers are valid only
    /// while this method runs, so the dialog must not be used after it returns.
    /// </summary>
    private static unsafe void Activate()
    {
        UserInfo user = default(UserInfo);
        ProgInfo program = default(ProgInfo);
        UserInfo.Write(program.Product, "GalleVan");
        UserInfo.Write(program.Feature, "GalleVan Professional");
        UserInfo.Write(program.Serial, "1234-5678-9012");
        using (Dialog dialog = new Dialog())
        {
            dialog.m_uinfo = &user;
            dialog.m_pinfo = &program;
            ShowModal(dialog);
            // m_return is read only after ShowDialog has returned, when the dialog has set its
            // outcome.
            Console.WriteLine("m_return: " + dialog.m_return);
        }
        Console.WriteLine("web pages shown: " + string.Join(", ", HostApplication.WebPagesShown));
    }

    /// <summary>
    /// Reads a monomer-library file: "library,NAME[,readonly]" lines, then one line a monomer,
    /// "LIBRARY,POLYMER TYPE,SYMBOL,NAME,ANALOG,TYPE,VERSION,DEPRECATED (yes or no)".
    /// </summary>
    private static unsafe void ShowMonomers(string path)
    {
        List<MonomerLibraryViewerDialogPresenter.Library> libraries = new List<MonomerLibraryViewerDialogPresenter.Library>();
        List<IntPtr> monomers = new List<IntPtr>();
        foreach (string line in File.ReadAllLines(path))
        {
            string[] f = line.Split(',');
            // Lines starting with "#" are skipped, and so are lines with fewer than two fields; a
            // blank line splits into a single empty field. Monomer lines must have at least eight
            // fields, and the seventh must parse as an int.
            if (line.StartsWith("#") || f.Length < 2)
            {
                continue;
            }
            if (f[0] == "library")
            {
                // The library is read-only only when a third field is present and is exactly
                // "readonly".
                libraries.Add(new MonomerLibraryViewerDialogPresenter.Library { Name = f[1], ReadOnly = f.Length > 2 && f[2] == "readonly" });
                continue;
            }
            // Each template comes from cceMonomerTemplate.Create and is released with
            // cceMonomerTemplate.Destroy in the loop at the end of this method.
            cceMonomerTemplate* monomer = cceMonomerTemplate.Create();
            monomer->Library = f[0];
            monomer->PolymerType = f[1];
            monomer->Symbol = f[2];
            monomer->Name = f[3];
            monomer->Analog = f[4];
            monomer->Type = f[5];
            monomer->Version = int.Parse(f[6]);
            // Any deprecation value other than exactly "yes" gives false.
            monomer->Deprecated = f[7] == "yes";
            monomers.Add((IntPtr)monomer);
        }
        // The presenter keeps this same list, so monomers it creates or copies are added to it.
        // Those are then printed and destroyed below along with the ones read from the file.
        MonomerLibraryViewerDialogPresenter* presenter = MonomerLibraryViewerDialogPresenter.create(libraries, monomers);
        using (MonomerLibraryViewerDialog dialog = new MonomerLibraryViewerDialog())
        {
            dialog.SetPresenter(presenter);
            ShowModal(dialog);
        }
        // The presenter is destroyed after the dialog is disposed and before any monomer it points
        // to is freed.
        MonomerLibraryViewerDialogPresenter.destroy(presenter);
        foreach (IntPtr pointer in monomers)
        {
            cceMonomerTemplate* monomer = (cceMonomerTemplate*)pointer;
            // Each monomer is written back in the file's own line format, so the output shows
            // every edit made in the dialog.
            Console.WriteLine("{0},{1},{2},{3},{4},{5},{6},{7}", monomer->Library, monomer->PolymerType, monomer->Symbol,
                monomer->Name, monomer->Analog, monomer->Type, monomer->Version, monomer->Deprecated ? "yes" : "no");
            cceMonomerTemplate.Destroy(monomer);
        }
    }

    private static int Yell(uint serial, int seconds)
    {
        // The address comes from the application setting "NetworkYelling.Address". It is stored in
        // the static field before the NetworkYelling object is constructed.
        NetworkYelling.NetworkYelling.m_ipAddressString = ConfigurationManager.AppSettings["NetworkYelling.Address"];
        NetworkYelling.NetworkYelling yelling = new NetworkYelling.NetworkYelling(serial);
        if (yelling.Failed)
        {
            Console.WriteLine("network yelling failed: the socket could not be opened");
            return 1;
        }
        Console.WriteLine("yelling serial {0} on {1}:{2} for {3} s", serial, NetworkYelling.NetworkYelling.m_ipAddressString, yelling.m_port, seconds);
        // heard carries over between seconds, so each hit is printed exactly once. The loop sleeps
        // one second per pass, so 15 seconds means 15 passes.
        for (int heard = 0, second = 0; second < seconds; second++)
        {
            Thread.Sleep(1000);
            // The hit list is read while holding a lock on the list itself. Code that adds hits
            // must take the same lock for this to exclude it.
            lock (NetworkYelling.Receive.m_hits)
            {
                for (; heard < NetworkYelling.Receive.m_hits.Count; heard++)
                {
                    NetworkYelling.Hit hit = NetworkYelling.Receive.m_hits[heard];
                    Console.WriteLine("hit: machine {0}, ID {1}, at {2}", hit.MachineName, hit.MachineIDString, hit.When);
                }
            }
        }
        return 0;
    }
}
