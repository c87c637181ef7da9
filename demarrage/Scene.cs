// The start's scene: what the launcher's scene file would hold, with the links an
// inspector would set, and the typed commands that stand in for the mouse and keyboard.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Builds the launcher's object tree once, linking components as an inspector would, and keeps the
/// roots so that Executer can find any object by name and act on it.
/// </summary>
public class Scene
{
    /// <summary>
    /// Every object made with no parent, in creation order; Trouver and show search from these.
    /// </summary>
    public readonly List<GameObject> Racines = new List<GameObject>();

    public Scene(string serveur)
    {
        // Cleared before any AddComponent, since each AddComponent registers its script with
        // Boucle; a second Scene would otherwise keep the first one's scripts running.
        Boucle.Vider();
        GameObject launcher = Objet("Launcher");
        Account account = launcher.AddComponent<Account>();
        UpdateDownloader updateDownloader = launcher.AddComponent<UpdateDownloader>();
        Installeur installeur = launcher.AddComponent<Installeur>();
        launcher.AddComponent<UniZip>();
        Download_Manager downloadManager = launcher.AddComponent<Download_Manager>();
        Shop shop = launcher.AddComponent<Shop>();
        MajChecker majChecker = launcher.AddComponent<MajChecker>();
        account.URL = downloadManager.Serveur = majChecker.Serveur = serveur;

        // The menu buttons pass 0, 2 and 1, which index Pages as filled at the end of the
        // constructor: Compte 0, Telechargements 1, Liste 2, Fiche 3; that happens before any
        // click can run.
        GameObject menu = account._Menu = Objet("Menu");
        Menu pages = menu.AddComponent<Menu>();
        Bouton("BoutonCompte", menu, () => pages.Chang(0));
        Bouton("BoutonListe", menu, () => pages.Chang(2));
        Bouton("BoutonTelechargements", menu, () => pages.Chang(1));

        GameObject contenu = downloadManager.Contenu = Objet("Contenu");
        GameObject compte = account.Panel = Objet("Compte", contenu);
        GameObject seConnecter = Objet("SeConnecter", compte);
        Saisie("Mail", seConnecter);
        Saisie("MotDePasse", seConnecter);
        Bouton("Connexion", seConnecter, account.StartConnection);
        Bouton("Inscription", seConnecter, () => account.StartInscription(1));
        Texte("MessageErreur", Objet("Erreur", seConnecter));
        Animation(Objet("Chargement", compte, false));
        GameObject sInscrire = Objet("SInscrire", compte);
        Saisie("Nom", sInscrire);
        Saisie("Pseudo", sInscrire);
        Saisie("Naissance", sInscrire);
        Bouton("Valider", sInscrire, () => account.StartInscription(2));
        Bouton("Retour", sInscrire, () => account.StartInscription(0));
        Texte("Connecte", compte, "Connecté");

        GameObject liste = Objet("Liste", contenu);
        Objet("Jeux", liste);
        Animation(Objet("Attente", liste));

        GameObject fiche = Objet("Fiche", contenu);
        GameObject panel = Objet("Panel", fiche);
        GameObject installation = Objet("Installation", fiche, false);
        Objet("Icone", panel).AddComponent<Image>();
        Texte("Titre", panel);
        Texte("Prix", panel);
        Bouton("Acheter", panel, downloadManager.Shop);
        Objet("Version", panel).AddComponent<Dropdown>();
        Bouton("Telecharger", panel, () => downloadManager.Reglage(installation));
        Texte("Texte", Objet("Description", panel));
        GameObject captures = Objet("Captures", panel);
        for (int i = 0; i < 2; i++)
        {
            int numero = i;
            // numero copies i on each pass, because the lambdas would otherwise share the one loop
            // variable and both see 2 once the loop ends, while Capture1 must pass 0 and Capture2
            // must pass 1.
            Bouton("Capture" + (i + 1), captures, () => downloadManager.OpenScreenShot(numero)).gameObject.AddComponent<Image>().sprite = Dessin(160, 90);
            // Capture1 and Capture2 are the only children of Captures, so child i is the button
            // just made, and the animation goes under it.
            Animation(captures.transform.GetChild(i).gameObject);
        }
        Bouton("Jouer", panel, downloadManager.StartPlay);
        InputField chemin = Saisie("Chemin", installation);
        // Parcourir and Installer receive this Text child named Texte, set as the field's
        // textComponent, not the InputField itself.
        Text texteChemin = chemin.textComponent = Texte("Texte", chemin.gameObject);
        Bouton("Parcourir", installation, () => downloadManager.Parcourir(texteChemin));
        Bouton("Installer", installation, () => downloadManager.StartDownload(texteChemin));

        GameObject telechargements = updateDownloader.Down = Objet("Telechargements");
        GameObject boite = Objet("Boite", telechargements);
        boite.AddComponent<DownManager>();
        Objet("Icone", boite).AddComponent<Image>();
        Texte("Titre", boite);
        Texte("Version", boite);
        Bouton("Annuler", boite, updateDownloader.StopDownload);
        GameObject barre = Objet("Barre", boite);
        barre.AddComponent<ProgressBarApplicator>();
        // Fond must come before Remplissage, because ProgressBarApplicator fills child 1 of the
        // bar.
        Objet("Fond", barre).AddComponent<Image>().sprite = Dessin(200, 20);
        Objet("Remplissage", barre).AddComponent<Image>().sprite = Dessin(200, 20);
        installeur.chargement = new[] { Texte("Chargement", barre) };
        Texte("Progression", barre);
        Texte("Vitesse", barre);
        Texte("AucunTelechargement", telechargements, "Aucun téléchargement");
        installeur.Blue = Dessin(200, 20);
        installeur.Red = Dessin(200, 20);

        GameObject miseAJour = majChecker.MajDispoPanel = Objet("MiseAJour");
        Bouton("MettreAJour", miseAJour, majChecker.StartUpdate);

        // Its children Capture and Legende are made in this order because ScreenShot puts the
        // picture in child 0 and the name in child 1.
        GameObject ecran = Objet("Ecran", null, false);
        downloadManager.SS = ecran.AddComponent<ScreenShot>();
        Objet("Capture", ecran).AddComponent<Image>();
        Texte("Legende", ecran);
        Bouton("Fermer", ecran, () => ecran.SetActive(false));

        // Icone comes before Prix because Shop sets the sprite of child 0 and the price text of
        // child 1.
        GameObject boutique = shop.Panel = Objet("Boutique", null, false);
        Objet("Icone", boutique).AddComponent<Image>();
        Texte("Prix", boutique);
        Bouton("Fermer", boutique, () => boutique.SetActive(false));

        GameObject son = Objet("Son");
        audio interrupteur = son.AddComponent<audio>();
        interrupteur.mixer = new AudioMixer();
        interrupteur.Yes = Texte("Oui", son, "Son activé").gameObject;
        interrupteur.No = Texte("Non", son, "Son coupé").gameObject;
        interrupteur.No.SetActive(false);
        Bouton("Basculer", son, () => interrupteur.AudioChang(false));

        GameObject contact = Objet("Contact");
        URL liens = contact.AddComponent<URL>();
        Bouton("Site", contact, () => liens.OpenURL(serveur));
        // The type command invokes onEndEdit with the typed text, which is how Mail1, Mail2 and
        // Mail3 receive it.
        Saisie("Destinataire", contact).onEndEdit.AddListener(liens.Mail1);
        Saisie("Objet", contact).onEndEdit.AddListener(liens.Mail2);
        Saisie("Message", contact).onEndEdit.AddListener(liens.Mail3);

        GameObject plateforme = Objet("Plateforme");
        IfPlateform evenements = plateforme.AddComponent<IfPlateform>();
        GameObject signe = Texte("PC", plateforme, "Plateforme PC").gameObject;
        signe.SetActive(false);
        Evenement(evenements, "OnStart").AddListener(evenements.Invoke);
        Evenement(evenements, "PC").AddListener(() => signe.SetActive(true));

        // The Jeu model sits under Prefabs, a root made inactive, so while Prefabs stays inactive
        // it is never shown and its ChangeGame and other scripts get no Start or Update.
        GameObject jeu = downloadManager.Prefab = Objet("Jeu", Objet("Prefabs", null, false));
        jeu.AddComponent<ChangeGame>();
        jeu.AddComponent<Button>();
        Texte("Nom", jeu);
        Objet("Icone", jeu).AddComponent<Image>();

        pages.Pages = new[] { compte, telechargements, liste, fiche };
        // Chang(0) opens on the Compte page with the three others hidden.
        pages.Chang(0);
    }

    /// <summary>
    /// An object becomes a root when parent is null; otherwise it is appended as the parent's last
    /// child, so the order of calls decides the child indexes that GetChild reads.
    /// </summary>
    GameObject Objet(string nom, GameObject parent = null, bool actif = true)
    {
        GameObject objet = new GameObject(nom);
        if (parent == null)
            Racines.Add(objet);
        else
            objet.transform.SetParent(parent.transform);
        objet.SetActive(actif);
        return objet;
    }

    Button Bouton(string nom, GameObject parent, UnityAction action)
    {
        Button bouton = Objet(nom, parent).AddComponent<Button>();
        bouton.onClick.AddListener(action);
        return bouton;
    }

    InputField Saisie(string nom, GameObject parent)
    {
        return Objet(nom, parent).AddComponent<InputField>();
    }

    Text Texte(string nom, GameObject parent, string texte = "")
    {
        Text composant = Objet(nom, parent).AddComponent<Text>();
        composant.text = texte;
        return composant;
    }

    // Art is blank placeholder pictures.
    static Sprite Dessin(int largeur, int hauteur)
    {
        return Sprite.Create(new Texture2D(largeur, hauteur), new Rect(0, 0, largeur, hauteur), new Vector2(0.5f, 0.5f));
    }

    void Animation(GameObject parent)
    {
        GameObject animation = Objet("Animation", parent);
        animation.AddComponent<Image>();
        GIFsPlayer gif = animation.AddComponent<GIFsPlayer>();
        gif.Frames = new[] { Dessin(32, 32), Dessin(48, 48) };
        gif.Speed = 0.2f;
    }

    // IfPlateform's events are serialized private fields, set in the inspector.
    static UnityEvent Evenement(IfPlateform evenements, string nom)
    {
        // Only non-public instance fields are searched; GetField gives null for a name that
        // IfPlateform does not declare.
        return (UnityEvent)typeof(IfPlateform).GetField(nom, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(evenements);
    }

    // type NOM TEXTE, click NOM, pick NOM N, show
    public void Executer(string commande)
    {
        // Split once into the verb and the rest, keeping its spaces: type Mail a b gives mots
        // [type, Mail a b], then parties [Mail, a b], so the field gets a b.
        string[] mots = commande.Trim().Split(new[] { ' ' }, 2);
        string reste = mots.Length > 1 ? mots[1] : "";
        if (mots[0] == "type")
        {
            string[] parties = reste.Split(new[] { ' ' }, 2);
            // When Trouver returns null, it has already printed introuvable.
            InputField champ = Trouver<InputField>(parties[0]);
            if (champ != null)
            {
                champ.text = parties.Length > 1 ? parties[1] : "";
                // Through Proteger, an exception thrown by a listener is logged and the frame loop
                // goes on.
                Boucle.Proteger(() => champ.onEndEdit.Invoke(champ.text));
            }
        }
        else if (mots[0] == "click")
        {
            Button bouton = Trouver<Button>(reste);
            // A hidden button is reported before a disabled one, and neither is clicked; a missing
            // one prints only Trouver's message.
            if (bouton != null && !bouton.gameObject.activeInHierarchy)
                Console.WriteLine(reste + " n'est pas affiché");
            else if (bouton != null && !bouton.interactable)
                Console.WriteLine(reste + " est désactivé");
            else if (bouton != null)
                Boucle.Proteger(bouton.onClick.Invoke);
        }
        else if (mots[0] == "pick" && reste.Contains(' '))
        {
            // The name may hold spaces, so the index is the last word: pick Version 1 sets
            // Version's value to 1.
            Dropdown liste = Trouver<Dropdown>(reste.Substring(0, reste.LastIndexOf(' ')));
            if (liste != null)
                liste.value = int.Parse(reste.Substring(reste.LastIndexOf(' ') + 1));
        }
        else if (mots[0] == "show")
        {
            foreach (GameObject racine in Racines)
                Afficher(racine.transform, 0);
        }
        else
            Console.WriteLine("Commandes : type NOM TEXTE, click NOM, pick NOM N, wait SECONDES, show, quit");
    }

    // The object of that name that has such a component, shown ones first.
    public T Trouver<T>(string nom) where T : Component
    {
        List<T> trouves = new List<T>();
        foreach (GameObject racine in Racines)
            Chercher(racine.transform, nom, trouves);
        T choix = trouves.FirstOrDefault(composant => composant.gameObject.activeInHierarchy) ?? trouves.FirstOrDefault();
        if (choix == null)
            Console.WriteLine(nom + " : introuvable");
        return choix;
    }

    static void Chercher<T>(Transform objet, string nom, List<T> trouves) where T : Component
    {
        // An object needs both the name and a component of type T, so click Prix finds no Button
        // and reports Prix as introuvable, although Texts of that name exist.
        if (objet.gameObject.name == nom && objet.GetComponent<T>() != null)
            trouves.Add(objet.GetComponent<T>());
        for (int i = 0; i < objet.childCount; i++)
            Chercher(objet.GetChild(i), nom, trouves);
    }

    static void Afficher(Transform objet, int profondeur)
    {
        // The test uses activeSelf, not activeInHierarchy, so a hidden object is skipped along
        // with all its children, since the recursion stops here.
        if (!objet.gameObject.activeSelf)
            return;
        // Disabled behaviours are left out, and components whose Decrire gives null, such as every
        // Transform, add nothing; a bar at 50 shows as Barre : 50 %.
        IEnumerable<string> etats = objet.gameObject.composants.Where(composant => !(composant is Behaviour) || ((Behaviour)composant).enabled).Select(composant => composant.Decrire()).Where(etat => etat != null);
        Console.WriteLine(new string(' ', 2 * profondeur) + objet.gameObject.name + (etats.Any() ? " : " + string.Join(", ", etats) : ""));
        for (int i = 0; i < objet.childCount; i++)
            Afficher(objet.GetChild(i), profondeur + 1);
    }
}
