/*
 * Installs downloaded games. Install unpacks an archive through the UniZip component, and Update
 * draws extraction progress on the first download bar while UnZip[0] is set. Start must run first,
 * because it fetches that bar from UpdateDownloader, along with the fill and texts that Update and
 * Install use. Two private methods open the Android package installer through Unity's Java bridge:
 * one with a plain file URI, one through a FileProvider. IsArchive decides by extension whether a
 * file can be unpacked.
 */
using Ookii.Dialogs;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

public class Installeur : MonoBehaviour
{

    UpdateDownloader MAJ;
    UniZip Zip;
    /// <summary>
    /// Only slot 0 of these three-slot arrays is read or written here.
    /// </summary>
    public bool[] UnZip = new bool[3];
    ProgressBarApplicator[] Progress = new ProgressBarApplicator[3];
    Image Fill;
    GameObject ProgressText, SpeedText;
    public Sprite Red, Blue;
    public Text[] chargement;


    // Use this for initialization
    void Start()
    {
        UnZip[0] = false;
        MAJ = GetComponent<UpdateDownloader>();
        Zip = GetComponent<UniZip>();
        GameObject PBar = MAJ.PBar()[0];
        Progress[0] = PBar.GetComponent<ProgressBarApplicator>();
        // The bar's children 1, 3 and 4 must stay its fill image, progress text and speed text, in
        // that order.
        Fill = PBar.transform.GetChild(1).gameObject.GetComponent<Image>();
        ProgressText = PBar.transform.GetChild(3).gameObject;
        SpeedText = PBar.transform.GetChild(4).gameObject;
    }

    // Update is called once per frame
    void Update()
    {

        if (UnZip[0] == true)
        {
            // Puts the bar into extraction mode: red fill, download texts hidden, file counter
            // shown.
            Fill.sprite = Red;
            ProgressText.SetActive(false);
            SpeedText.SetActive(false);
            chargement[0].enabled = true;
            {
                // This is the percentage of entries extracted: with 40 entries and 10 done it
                // gives 100 / 40 * 10 = 25.
                Progress[0].Value = 100f / Zip.EntriesTotal * Zip.EntriesExtracted;
                chargement[0].text = Zip.EntriesExtracted + "/" + Zip.EntriesTotal + " fichiers";
            }
        }

    }

    // Install the downloaded file by path and repertory
    public void Install(string FilePath, string repertory)
    {
        Progress[0].Value = 0;
        // The flag is set just before the Unzip call and cleared right after it returns.
        UnZip[0] = true;
        Progress[0].Speed = 1000000000;
        print("Installation en Cours");
        Progress[0].Speed = 1000;
        Zip.Unzip(FilePath, repertory);
        print("Installation Terminé");
        UnZip[0] = false;
    }

    /// <summary>
    /// Install the APK PKG, API 23 and less
    /// </summary>
    bool InstallApk(string apkPath)
    {
        try
        {
            // Builds a VIEW intent for the file with the package-archive MIME type and the
            // new-task flag. It aims the intent at the system package installer activity and
            // starts it from Unity's current activity. Any Java exception is logged and returned
            // as false.
            AndroidJavaClass intentClass = new AndroidJavaClass("android.content.Intent");
            string actionView = intentClass.GetStatic<string>("ACTION_VIEW");
            int flag = intentClass.GetStatic<int>("FLAG_ACTIVITY_NEW_TASK");
            AndroidJavaObject intentObject = new AndroidJavaObject("android.content.Intent", actionView);
            AndroidJavaObject fileObject = new AndroidJavaObject("java.io.File", apkPath);
            AndroidJavaClass uriClass = new AndroidJavaClass("android.net.Uri");
            AndroidJavaObject uriObject = uriClass.CallStatic<AndroidJavaObject>("fromFile", fileObject);
            intentObject.Call<AndroidJavaObject>("setDataAndType", uriObject, "application/vnd.android.package-archive");
            intentObject.Call<AndroidJavaObject>("addFlags", flag);
            intentObject.Call<AndroidJavaObject>("setClassName", "com.android.packageinstaller", "com.android.packageinstaller.PackageInstallerActivity");
            AndroidJavaClass player = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject currentActivity = player.GetStatic<AndroidJavaObject>("currentActivity");
            currentActivity.Call("startActivity", intentObject);
            print("Success");
            return true;
        }
        catch (System.Exception e)
        {
            Debug.LogError("Error: " + e.Message);
            return false;
        }
    }

    /// <summary>
    /// Install the APK PKG, API 24 and more
    /// </summary>
    bool InstallAPK_API24AndMore(string apkPath)
    {
        bool result = true;
        print("Installing App");
        try
        {
            AndroidJavaClass player = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject currentActivity = player.GetStatic<AndroidJavaObject>("currentActivity");
            AndroidJavaObject appContext = currentActivity.Call<AndroidJavaObject>("getApplicationContext");
            //Set attributs to work with AndroidOs 7 and more
            string appPackage = appContext.Call<string>("getPackageName");
            // The authority must match a FileProvider declared in the app manifest, or
            // getUriForFile throws and the method returns false.
            string providerAuthorities = appPackage + ".fileprovider";
            AndroidJavaClass intentClass = new AndroidJavaClass("android.content.Intent");
            string actionView = intentClass.GetStatic<string>("ACTION_VIEW");
            AndroidJavaObject intent = new AndroidJavaObject("android.content.Intent", actionView);
            int flag = intentClass.GetStatic<int>("FLAG_ACTIVITY_NEW_TASK");
            // The read grant lets the installer open the content URI, which replaces the raw file
            // path used on older APIs.
            int flagGrant = intentClass.GetStatic<int>("FLAG_GRANT_READ_URI_PERMISSION");
            AndroidJavaObject fileObject = new AndroidJavaObject("java.io.File", apkPath);
            AndroidJavaClass fileProviderClass = new AndroidJavaClass("android.support.v4.content.FileProvider");
            AndroidJavaObject uri = fileProviderClass.CallStatic<AndroidJavaObject>("getUriForFile", appContext, providerAuthorities, fileObject); //the uri for the file
            intent.Call<AndroidJavaObject>("setDataAndType", uri, "application/vnd.android.package-archive");
            intent.Call<AndroidJavaObject>("addFlags", flag);
            intent.Call<AndroidJavaObject>("addFlags", flagGrant);
            currentActivity.Call("startActivity", intent);
            print("Success");
        }
        catch (System.Exception e)
        {
            Debug.LogError("Error: " + e.Message);
            result = false;
        }
        return result;
    }

    public bool IsArchive(string file,string[] compatible)
    {
        string[] Parts = file.Split(new string[] { "." }, System.StringSplitOptions.None);
        // The extension is the text after the last dot, with a dot added in front: "Game v1.2.zip"
        // gives ".zip". A name with no dot gives the whole name with a dot in front.
        string Extension = "." + Parts[Parts.Length - 1];
        // A null list falls back to zip and jar. Matching is exact, so ".ZIP" is not recognised.
        if (compatible == null)
            compatible = new string[2] { ".zip", ".jar" };
        bool isArchive = false;
        for (int i = 0; i < compatible.Length; i++)
        {
            if (Extension == compatible[i])
                isArchive = true;
        }
        Debug.Log(isArchive);
        return isArchive;
    }
}
