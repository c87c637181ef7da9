/*
 * Checks a game's download and install, cancelling it, the launcher's own update, the folder
 * dialog, starting a game, and the archive-name and address checks. Installer opens game 0's
 * sheet, starts the download into the default folder and waits only until the progress bar moves,
 * so each test then decides whether to wait for the end or cancel. RepondreAuDialogue must be
 * armed before the click that opens the folder dialog, because that click does not return until
 * the dialog is closed.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Forms = System.Windows.Forms;

public class TelechargementTests : Banc
{
    /// <summary>
    /// The default install folder for game 0 at its selected version 1.1, ending with a backslash.
    /// </summary>
    const string Dossier = "C:\\Games\\elveZa\\Labyrinthe\\1.1\\";

    public TelechargementTests(ServeurDeTest serveur) : base(serveur)
    {
    }

    DownManager Boite
    {
        get { return Trouver<DownManager>("Boite"); }
    }

    string Chemin
    {
        // Reads the text component, so what is checked is the path on screen, which InputField's
        // text setter copies there.
        get { return Trouver<InputField>("Chemin").textComponent.text; }
    }

    void Installer()
    {
        OuvrirLaFiche(0);
        Faire("click Telecharger");
        Assert.Equal(Dossier, Chemin);
        Faire("click Installer", "click BoutonTelechargements");
        // The bar above 0 means the download has begun, and the method returns long before it
        // ends.
        Attendre(() => Boite.Bar().Value > 0);
    }

    [Fact]
    public void TelechargerEtInstallerLeJeu()
    {
        Installer();
        Assert.Equal("Labyrinthe", Boite.Titre().text);
        Assert.Equal("1.1", Boite.MAJVersion().text);
        Assert.Equal(64, Boite.Icon().sprite.rect.width);
        // The total, 0.19 MB, is the size of the archive; the speed text ends in "b/s".
        Assert.EndsWith("MB sur 0.19 MB", Boite.Progress().text);
        Assert.EndsWith("b/s", Boite.Speed().text);
        // When the download finishes, the box goes away, "AucunTelechargement" shows, and the
        // archive is unpacked into Dossier.
        Attendre(() => Affiche("AucunTelechargement"));
        Assert.False(Affiche("Boite"));
        Assert.Equal("Labyrinthe 1.1 : jeu de remplacement du serveur de test\n", File.ReadAllText(Path.Combine(Dossier, "Labyrinthe.exe")));
        Assert.True(File.Exists(Path.Combine(Dossier, "Niveaux/niveaux.dat")));
    }

    [Fact]
    public void AnnulerArreteLeTelechargement()
    {
        Installer();
        // The download is cancelled while it is running; the console logs the message and the
        // install folder is removed.
        Faire("click Annuler");
        Attendre(() => Affiche("AucunTelechargement"));
        Assert.Contains("Téléchargement Annulé", console.ToString());
        Assert.False(Directory.Exists(Dossier));
    }

    [Fact]
    public void LaMiseAJourDuLanceur()
    {
        // The update offer appears after login, and MettreAJour writes "1.1" into version.txt in
        // Application.dossier.
        Connecter();
        Attendre(() => Affiche("MiseAJour"));
        Faire("click BoutonTelechargements", "click MettreAJour");
        Attendre(() => File.Exists(Path.Combine(Application.dossier, "version.txt")));
        Assert.Equal("1.1\n", File.ReadAllText(Path.Combine(Application.dossier, "version.txt")));
    }

    [Fact]
    public void LeLanceurAJourNeProposeRien()
    {
        // With the launcher already at 1.1, the restarted checker loads its image but keeps the
        // update panel hidden.
        Application.version = "1.1";
        Scene suivante = Redemarrer();
        // The first root of the scene carries MajChecker, Installeur and UpdateDownloader.
        MajChecker majChecker = suivante.Racines[0].GetComponent<MajChecker>();
        Attendre(() => majChecker.img != null);
        Assert.False(majChecker.MajDispoPanel.activeSelf);
    }

    // The folder dialog, closed from a Windows Forms timer that runs inside its modal loop.
    static void RepondreAuDialogue(bool ok)
    {
        // Checks every 200 ms until a form is open, then stops so that it acts only once.
        Forms.Timer minuteur = new Forms.Timer { Interval = 200 };
        minuteur.Tick += (source, e) =>
        {
            Forms.Form dialogue = Forms.Application.OpenForms.Cast<Forms.Form>().FirstOrDefault();
            if (dialogue == null)
                return;
            minuteur.Stop();
            Forms.TreeView arbre = dialogue.Controls.OfType<Forms.TreeView>().First();
            // The first child of the first root node is selected before OK or Cancel is pressed.
            arbre.SelectedNode = arbre.Nodes[0].Nodes[0];
            dialogue.Controls.OfType<Forms.Button>().First(bouton => bouton.Text == (ok ? "OK" : "Cancel")).PerformClick();
        };
        minuteur.Start();
    }

    [Fact]
    public void ParcourirChoisitLeDossier()
    {
        OuvrirLaFiche(0);
        Faire("click Telecharger");
        // Cancel leaves the default path untouched.
        RepondreAuDialogue(false);
        Faire("click Parcourir");
        Assert.Equal(Dossier, Chemin);
        RepondreAuDialogue(true);
        Faire("click Parcourir");
        // The chosen node is expected to be the Personal folder, and the version is added without
        // a trailing backslash, unlike Dossier.
        Assert.Equal(Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "\\1.1", Chemin);
    }

    [Fact]
    public void JouerDemandeAuSystemeDeLancerLeJeu()
    {
        OuvrirLaFiche(0);
        // The game is not installed, so starting it fails, and the Win32Exception with its stack
        // is written to the console.
        Faire("click Jouer");
        string journal = console.ToString();
        Assert.Contains("Win32Exception", journal);
        // The stack must show Process.Start(string) called from Download_Manager.StartPlay.
        Assert.Matches(@"at System\.Diagnostics\.Process\.Start \(System\.String fileName\).*\s+at Download_Manager\.StartPlay \(\)", journal);
    }

    [Fact]
    public void LesArchivesEtLesAdresses()
    {
        Installeur installeur = scene.Racines[0].GetComponent<Installeur>();
        // With null extras, ".zip" and ".jar" count as archives and a dot earlier in the name does
        // no harm; ".rar" counts only when listed.
        Assert.True(installeur.IsArchive("Jeu v1.0.zip", null));
        Assert.True(installeur.IsArchive("Jeu.jar", null));
        Assert.False(installeur.IsArchive("Jeu.rar", null));
        Assert.True(installeur.IsArchive("Jeu.rar", new[] { ".rar" }));
        UpdateDownloader telechargeur = scene.Racines[0].GetComponent<UpdateDownloader>();
        // Http, https and file addresses give a Uri with spaces escaped; any other scheme, such as
        // ftp, gives null.
        Assert.Equal("http://h/a%20b.zip", telechargeur.UrlTransformator("http://h/a b.zip").AbsoluteUri);
        Assert.Equal("https://h/a.zip", telechargeur.UrlTransformator("https://h/a.zip").AbsoluteUri);
        Assert.Equal("file:///tmp/a.zip", telechargeur.UrlTransformator("file:///tmp/a.zip").AbsoluteUri);
        Assert.Null(telechargeur.UrlTransformator("ftp://h/a.zip"));
    }
}
