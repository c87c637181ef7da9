// The start: sets what the launcher's build would set, starts the server stand-in, builds the
// scene and runs the frames while it reads commands, one a line, from standard input (README).
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using UnityEngine;

public static class Demarrage
{
    static void Main(string[] args)
    {
        // The folder is made absolute here because Preparer then changes the working folder; with
        // no argument, "Lanceur" is taken relative to the folder the program was started in.
        string dossier = Path.GetFullPath(args.Length > 0 ? args[0] : "Lanceur");
        Preparer(dossier);
        // Leaving this block when quit is read disposes the server, which ends the php process.
        using (Serveur serveur = new Serveur(Path.Combine(dossier, "comptes.txt")))
        {
            Scene scene = new Scene(serveur.Adresse);
            ConcurrentQueue<string> commandes = new ConcurrentQueue<string>();
            // Standard input is read on its own thread so that a ReadLine waiting for input never
            // stops the frames; as a background thread it does not keep the process alive after
            // Main returns.
            new Thread(() =>
            {
                string ligne;
                while ((ligne = Console.ReadLine()) != null)
                    commandes.Enqueue(ligne.Trim());
                // End of input queues quit, so a piped script of commands ends the run after its
                // last line.
                commandes.Enqueue("quit");
            }) { IsBackground = true }.Start();
            // No command is dequeued before this time: wait 2.5 sets it 2.5 seconds ahead while
            // the frames keep running.
            DateTime reprise = DateTime.Now;
            string commande = "";
            while (commande != "quit")
            {
                Boucle.Image();
                // One command a frame, as a player's clicks and keys come between frames
                if (DateTime.Now >= reprise && commandes.TryDequeue(out commande))
                {
                    Console.WriteLine("> " + commande);
                    // Seconds are parsed in the invariant culture, so 0.5 means half a second
                    // whatever the system's decimal separator.
                    if (commande.StartsWith("wait "))
                        reprise = DateTime.Now.AddSeconds(double.Parse(commande.Substring(5), CultureInfo.InvariantCulture));
                    else if (commande != "quit")
                        scene.Executer(commande);
                }
                Thread.Sleep(15);
            }
        }
    }

    // The player's folder holds its data folder, and is its working folder.
    public static void Preparer(string dossier)
    {
        // productName fixes dataPath, here <dossier>/elveZa Launcher_Data, so it must be set
        // before that folder is created below.
        Application.productName = "elveZa Launcher";
        Application.version = "1.0";
        Application.dossier = dossier;
        Application.persistentDataPath = Path.Combine(dossier, "Donnees");
        Directory.CreateDirectory(Application.dataPath);
        Directory.CreateDirectory(Application.persistentDataPath);
        Directory.SetCurrentDirectory(dossier);
    }
}

// The server stand-in (stubs/server), run by `php -S` on a free port of 127.0.0.1.
public class Serveur : IDisposable
{
    readonly Process php;
    public readonly string Adresse;

    public Serveur(string comptes)
    {
        // Port 0 lets the system pick a free port; the listener is stopped at once so that php can
        // bind that port.
        TcpListener libre = new TcpListener(IPAddress.Loopback, 0);
        libre.Start();
        int port = ((IPEndPoint)libre.LocalEndpoint).Port;
        libre.Stop();
        string racine = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "stubs", "server");
        ProcessStartInfo lancement = new ProcessStartInfo("php", "-S 127.0.0.1:" + port + " -t \"" + racine + "\" \"" + Path.Combine(racine, "routeur.php") + "\"")
        {
            UseShellExecute = false,
            RedirectStandardError = true
        };
        // The accounts file's path is handed to the php process in the COMPTES environment
        // variable.
        lancement.EnvironmentVariables["COMPTES"] = comptes;
        php = Process.Start(lancement);
        // Standard error is redirected and drained by an empty handler, so php's output cannot
        // fill the pipe and stall the server, and none of it reaches the console.
        php.ErrorDataReceived += (source, ligne) => { };
        php.BeginErrorReadLine();
        Adresse = "http://127.0.0.1:" + port + "/";
        // Up to 100 connection attempts 50 ms apart, about 5 seconds; the first that succeeds
        // returns from the constructor with the server answering.
        for (int essai = 0; essai < 100; essai++)
        {
            try
            {
                using (new TcpClient("127.0.0.1", port))
                    return;
            }
            catch (SocketException)
            {
                Thread.Sleep(50);
            }
        }
        throw new InvalidOperationException("Le serveur de remplacement (php -S) ne répond pas");
    }

    public void Dispose()
    {
        // Kill throws on a process that has already exited, hence the check.
        if (!php.HasExited)
            php.Kill();
    }
}
