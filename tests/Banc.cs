// Test bench: the server stand-in for the whole run, and for each test a new player folder
// and the start's scene, driven frame by frame with the start's commands.
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using UnityEngine;
using Xunit;

public class ServeurDeTest : IDisposable
{
    public readonly Serveur Serveur = new Serveur(Path.Combine(Path.GetTempPath(), "comptes-" + Guid.NewGuid() + ".txt"));

    public void Dispose()
    {
        Serveur.Dispose();
    }
}

[CollectionDefinition("Lanceur")]
public class Lanceur : ICollectionFixture<ServeurDeTest>
{
}

[Collection("Lanceur")]
public abstract class Banc : IDisposable
{
    protected readonly Scene scene;
    protected readonly StringWriter console = new StringWriter();
    readonly TextWriter sortie = Console.Out;
    readonly ServeurDeTest serveur;

    protected Banc(ServeurDeTest serveur)
    {
        this.serveur = serveur;
        Demarrage.Preparer(Path.Combine(Path.GetTempPath(), "lanceur-" + Guid.NewGuid()));
        Console.SetOut(console);
        scene = new Scene(serveur.Serveur.Adresse);
        Boucle.Image();
    }

    public void Dispose()
    {
        Console.SetOut(sortie);
        Boucle.Vider();
    }

    // The launcher started again in the same player folder.
    protected Scene Redemarrer()
    {
        return new Scene(serveur.Serveur.Adresse);
    }

    // One command a frame, as the start runs them.
    protected void Faire(params string[] commandes)
    {
        foreach (string commande in commandes)
        {
            scene.Executer(commande);
            Boucle.Image();
        }
    }

    protected void Attendre(Func<bool> condition)
    {
        Stopwatch chrono = Stopwatch.StartNew();
        while (!condition() && chrono.Elapsed.TotalSeconds < 20)
        {
            Boucle.Image();
            Thread.Sleep(10);
        }
        Assert.True(condition(), "toujours pas au bout de 20 s ; console :\n" + console);
    }

    protected T Trouver<T>(string nom) where T : Component
    {
        return scene.Trouver<T>(nom);
    }

    protected bool Affiche(string nom)
    {
        return scene.Trouver<Transform>(nom).gameObject.activeInHierarchy;
    }

    protected string Texte(string nom)
    {
        return scene.Trouver<UnityEngine.UI.Text>(nom).text;
    }

    protected void Connecter()
    {
        Faire("type Mail joueur@exemple.fr", "type MotDePasse motdepasse", "click Connexion");
        Attendre(() => Affiche("Connecte"));
    }

    // Logged in and the game list loaded, the last icon included.
    protected void OuvrirLaListe()
    {
        Connecter();
        Faire("click BoutonListe");
        Attendre(() => Affiche("Jeu 1") && Trouver<Transform>("Jeu 1").GetChild(1).GetComponent<UnityEngine.UI.Image>().sprite != null);
    }

    // The sheet of game N open.
    protected void OuvrirLaFiche(int numero)
    {
        OuvrirLaListe();
        Faire("click Jeu " + numero);
        Attendre(() => Trouver<UnityEngine.UI.Dropdown>("Version").options.Count == 2 && Trouver<UnityEngine.UI.Image>("Capture2").sprite.rect.width == 320);
    }
}
