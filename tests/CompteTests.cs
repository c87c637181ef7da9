/*
 * Checks the account pages: the login screen at start, login, a refusal by the server,
 * registration with its two steps of field checks, and the account file that lets a restarted
 * launcher log in by itself. Banc gives each test a new player folder, so the account file under
 * persistentDataPath exists only once that test has logged in or registered. Because the server is
 * shared by all tests, a registration uses a fresh mail address.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class CompteTests : Banc
{
    public CompteTests(ServeurDeTest serveur) : base(serveur)
    {
    }

    string FichierDuCompte
    {
        // Holds two lines: "1 = " and the mail, then "2 = " and the Account.Hash of the password.
        get { return Path.Combine(Application.persistentDataPath, "account.account"); }
    }

    [Fact]
    public void LaSceneSOuvreSurLaPageDeConnexion()
    {
        foreach (string nom in new[] { "Compte", "Mail", "MotDePasse", "Connexion", "Inscription" })
            Assert.True(Affiche(nom), nom);
        // The list and downloads buttons stay locked until a login succeeds.
        Assert.False(Trouver<Button>("BoutonListe").interactable);
        Assert.False(Trouver<Button>("BoutonTelechargements").interactable);
    }

    [Fact]
    public void LaConnexionOuvreLeCompte()
    {
        Connecter();
        Assert.True(Trouver<Button>("BoutonListe").interactable);
        Assert.True(Trouver<Button>("BoutonTelechargements").interactable);
        Assert.False(Affiche("SeConnecter"));
        // Only the hash of the password is written, never the typed text.
        Assert.Equal(new[] { "1 = joueur@exemple.fr", "2 = " + Account.Hash("motdepasse") }, File.ReadAllLines(FichierDuCompte));
    }

    [Fact]
    public void LeServeurRefuse()
    {
        Faire("type Mail joueur@exemple.fr", "type MotDePasse faux", "click Connexion");
        Attendre(() => Affiche("Erreur"));
        Assert.Equal("Adresse mail ou mot de passe incorrect", Texte("MessageErreur"));
        // A refused login writes no account file.
        Assert.False(File.Exists(FichierDuCompte));

        // The mail is the one Connecter uses, so the server refuses to register it again.
        Faire("type MotDePasse motdepasse", "click Inscription", "type Nom Jean Joueur", "type Pseudo jjoueur", "type Naissance 01/01/2000", "click Valider");
        Attendre(() => Affiche("Erreur"));
        Assert.Equal("Cette adresse mail est déjà utilisée", Texte("MessageErreur"));
    }

    [Fact]
    public void LInscriptionCreeLeCompte()
    {
        // A new address each run, since a fixed one would be refused as already used on the shared
        // server.
        string mail = Guid.NewGuid().ToString("N") + "@exemple.fr";
        Faire("type Mail " + mail, "type MotDePasse abcd", "click Inscription");
        // A valid mail and password only lead to the second registration page; Retour goes back to
        // the login page.
        Assert.True(Affiche("SInscrire"));
        Faire("click Retour");
        Assert.True(Affiche("SeConnecter"));
        // The mail and password typed before Retour are kept and reused here.
        Faire("click Inscription", "type Nom Jean Dupont", "type Pseudo jdupont", "type Naissance 01/02/2000", "click Valider");
        Attendre(() => Affiche("Connecte"));
        Assert.True(Trouver<Button>("BoutonListe").interactable);
        Assert.Equal(new[] { "1 = " + mail, "2 = " + Account.Hash("abcd") }, File.ReadAllLines(FichierDuCompte));
    }

    [Fact]
    public void LeCompteEnregistreSeConnecteAuDemarrage()
    {
        Connecter();
        // A second scene in the same player folder logs in from the saved file, and the password
        // field stays empty.
        Scene suivante = Redemarrer();
        Attendre(() => suivante.Trouver<Transform>("Connecte").gameObject.activeInHierarchy);
        Assert.Equal("", suivante.Trouver<InputField>("MotDePasse").text);
    }

    [Fact]
    public void LesVerificationsDeLInscription()
    {
        // Each case is a mail, a password and the expected message; when both fields fail, both
        // messages are joined with a new line, as with "x" and "abc".
        string[][] etape1 =
        {
            new[] { "x", "abc", "L'adresse mail doit être valide" + Environment.NewLine + "Le mot de passe doit comporter plus de 4 caractères" },
            new[] { "a@b.fr", "abc", "Le mot de passe doit comporter plus de 4 caractères" },
            new[] { "a@b", "abcd", "L'adresse mail doit être valide" }
        };
        foreach (string[] cas in etape1)
        {
            Faire("type Mail " + cas[0], "type MotDePasse " + cas[1], "click Inscription");
            Assert.Equal(cas[2], Texte("MessageErreur"));
        }
        // Each case is a name, a user name, a birth date and the message; "1/2/2000" fails where
        // "01/02/2000" passes, and when every field fails a single combined sentence is shown.
        string[][] etape2 =
        {
            new[] { "Jean Dupont", "jdupont", "1/2/2000", "La date d'anniversaire doit être valide" },
            new[] { "Jean", "jdupont", "01/02/2000", "Le nom et le prénom doivent être valide" },
            new[] { "Jean Dupont", "j", "01/02/2000", "Le nom d'utilisateur doit comporter plus de 2 charactères" },
            new[] { "J", "j", "2000", "Le nom, le prénom, le nom d'utilistateur et la date d'anniversaire doivent être valide" }
        };
        foreach (string[] cas in etape2)
        {
            // Each case goes through the first step again before the second page is filled in.
            Faire("type Mail a@b.fr", "type MotDePasse abcd", "click Inscription", "type Nom " + cas[0], "type Pseudo " + cas[1], "type Naissance " + cas[2], "click Valider");
            Assert.True(Affiche("Erreur"));
            Assert.Equal(cas[3], Texte("MessageErreur"));
        }
    }
}
