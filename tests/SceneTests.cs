/*
 * Checks the scene's smaller parts: the sound toggle and its mixer value, the mail and site links
 * printed as OpenURL lines on the captured console, the PC platform event, the loading animation
 * that swaps its images, and static helpers of Account and Download_Manager.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class SceneTests : Banc
{
    public SceneTests(ServeurDeTest serveur) : base(serveur)
    {
    }

    [Fact]
    public void LeSonSeCoupeEtRevient()
    {
        audio son = Trouver<audio>("Son");
        float volume;
        Faire("click Basculer");
        // The first click sets Master to -80 and shows "Non"; the second click sets it back to 0
        // and shows "Oui".
        Assert.True(son.mixer.GetFloat("Master", out volume) && volume == -80);
        Assert.True(Affiche("Non") && !Affiche("Oui"));
        Faire("click Basculer");
        Assert.True(son.mixer.GetFloat("Master", out volume) && volume == 0);
        Assert.True(Affiche("Oui") && !Affiche("Non"));
    }

    [Fact]
    public void LesLiensEtLeMail()
    {
        Faire("type Destinataire contact@exemple.fr", "type Objet Bonjour", "type Message Une question", "click Site");
        // Recipient, subject and body become a mailto address, and the space in the body is
        // escaped as %20.
        Assert.Contains("OpenURL : mailto:contact@exemple.fr?subject=Bonjour&body=Une%20question", console.ToString());
        Assert.Contains("OpenURL : http://127.0.0.1:", console.ToString());
    }

    [Fact]
    public void LaPlateformeLanceLEvenementPC()
    {
        Assert.True(Affiche("PC"));
    }

    [Fact]
    public void LAnimationTourneSesImages()
    {
        // The loading panel is switched on by hand, and the test waits until sprites of two
        // different widths, 32 and 48, have been seen.
        Trouver<Transform>("Chargement").gameObject.SetActive(true);
        Image image = Trouver<Image>("Animation");
        HashSet<float> vues = new HashSet<float>();
        Attendre(() =>
        {
            if (image.sprite != null)
                vues.Add(image.sprite.rect.width);
            return vues.Count == 2;
        });
        Assert.Equal(new HashSet<float> { 32, 48 }, vues);
    }

    [Fact]
    public void LesOutilsPublics()
    {
        Assert.Equal("3be7317f8ed06e426d25e9f8b2eccfa3cfb72b68ecb0d81f3f7d074f18316cde242e4eaf45eaa30c90c6298d461f36c6", Account.Hash("motdepasse"));
        // NameWithout drops accents, PlatForm reduces runtime names to Windows, OSX or Linux, and
        // GetOSType is expected to give Linux on the test machine.
        Assert.Equal("Fusee a la creme brulee", Download_Manager.NameWithout("Fusée à la crème brulée"));
        Assert.Equal("Windows", Download_Manager.PlatForm("WindowsPlayer"));
        Assert.Equal("OSX", Download_Manager.PlatForm("OSXEditor"));
        Assert.Equal("Linux", Download_Manager.PlatForm("LinuxStandalone64"));
        Assert.Equal("Linux", Download_Manager.GetOSType());
    }
}
