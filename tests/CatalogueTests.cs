/*
 * Checks the catalogue pages against what the shared test server sends: the game list with titles
 * and icons, each game's sheet, the full-screen screenshot, the shop and the menu buttons. Each
 * test starts from Banc's helpers, which log in, open the list or a sheet and wait with Attendre
 * until the downloaded icons and screenshots are in place. After that, the test clicks with Faire,
 * one command a frame, and reads back texts, sprite widths, visibility and files written under
 * Application.dataPath.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class CatalogueTests : Banc
{
    public CatalogueTests(ServeurDeTest serveur) : base(serveur)
    {
    }

    [Fact]
    public void LaListeMontreLesJeuxDuCatalogue()
    {
        OuvrirLaListe();
        // "Jeux" holds one child per catalogue entry, and the entries are named "Jeu 0", "Jeu 1"
        // from zero.
        Assert.Equal(2, Trouver<Transform>("Jeux").childCount);
        // In each entry, child 0 holds the title text and child 1 holds the icon image.
        Assert.Equal(new[] { "Labyrinthe", "Fusée" }, new[] { 0, 1 }.Select(i => Trouver<Transform>("Jeu " + i).GetChild(0).GetComponent<Text>().text));
        Assert.Equal(64, Trouver<Transform>("Jeu 1").GetChild(1).GetComponent<Image>().sprite.rect.width);
        // The icon is also saved beside dataPath, and the file name drops the accent of "Fusée".
        Assert.True(File.Exists(Application.dataPath + "/../Asset/Image/Icon/Fusee.png"));
    }

    [Fact]
    public void LaFicheMontreLeJeu()
    {
        OuvrirLaFiche(0);
        // The second root of the scene carries the Menu, which is expected at 3 while the sheet is
        // shown.
        Assert.Equal(3, scene.Racines[1].GetComponent<Menu>().NMenu);
        Assert.True(Affiche("Fiche") && !Affiche("Liste"));
        Assert.Equal("Labyrinthe", Texte("Titre"));
        Assert.Equal("9,99€", Texte("Prix"));
        Assert.Equal("Trouvez la sortie avant la fin du temps." + Environment.NewLine + "Chaque niveau est plus grand que le précédent.", Texte("Texte"));
        Assert.Equal(64, Trouver<Image>("Icone").sprite.rect.width);
        Assert.True(File.Exists(Application.dataPath + "/../Asset/Image/ScreenShot/Labyrinthe/1.png"));
        Dropdown version = Trouver<Dropdown>("Version");
        Assert.Equal(new[] { "1.0", "1.1" }, version.options.Select(option => option.text));
        // Of the two versions, index 1, the last one, is selected.
        Assert.Equal(1, version.value);
        // For game 0 (owned) Play and Download are shown and Buy is hidden; game 1 shows the
        // opposite at the end of this test.
        Assert.True(Affiche("Jouer") && Affiche("Telecharger") && !Affiche("Acheter"));

        // No Attendre here, so the screenshots of a sheet seen before must show on the very next
        // frame.
        Faire("click BoutonListe", "click Jeu 0");
        Assert.Equal(320, Trouver<Image>("Capture1").sprite.rect.width);

        // Game 1's screenshots have not been seen yet, so the test waits for them again.
        Faire("click BoutonListe", "click Jeu 1");
        Attendre(() => Trouver<Image>("Capture2").sprite.rect.width == 320);
        Assert.Equal("Fusée", Texte("Titre"));
        Assert.True(Affiche("Acheter") && !Affiche("Jouer") && !Affiche("Telecharger"));
    }

    [Fact]
    public void LaCaptureSAfficheEnPleinEcran()
    {
        OuvrirLaFiche(0);
        Faire("click Capture2");
        Assert.True(Affiche("Ecran"));
        Assert.Equal("Sortie", Texte("Legende"));
        Assert.Equal(320, Trouver<Image>("Capture").sprite.rect.width);
        Faire("click Fermer");
        Assert.False(Affiche("Ecran"));
    }

    [Fact]
    public void AcheterOuvreLaBoutique()
    {
        OuvrirLaFiche(1);
        Faire("click Acheter");
        Assert.True(Affiche("Boutique"));
        // In the shop, child 1 holds the price and child 0 holds the icon.
        Assert.Equal("4,99€", Trouver<Transform>("Boutique").GetChild(1).GetComponent<Text>().text);
        Assert.Equal(64, Trouver<Transform>("Boutique").GetChild(0).GetComponent<Image>().sprite.rect.width);
        Faire("click Fermer");
        Assert.False(Affiche("Boutique"));
    }

    [Fact]
    public void LesBoutonsDuMenuChangentDePage()
    {
        Connecter();
        // "Fiche" is listed so that it too must stay hidden after each menu click.
        string[] pages = { "Compte", "Telechargements", "Liste", "Fiche" };
        foreach (string[] clic in new[] { new[] { "BoutonListe", "Liste" }, new[] { "BoutonTelechargements", "Telechargements" }, new[] { "BoutonCompte", "Compte" } })
        {
            Faire("click " + clic[0]);
            // Where(Affiche) keeps the visible pages only, so exactly one page, the clicked one,
            // may be visible.
            Assert.Equal(new[] { clic[1] }, pages.Where(Affiche));
        }
    }
}
