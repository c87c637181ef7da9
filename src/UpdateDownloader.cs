/*
 * Downloads an update archive with WebClient, shows its progress in a panel and hands the finished
 * file to the Installeur. StartDownloadFile fills the panel and calls DownloadFile, which starts
 * an async transfer; ProgressChanged and Completed then only write shared fields (label strings,
 * bar value, DownloadEnded), and Update copies those into the UI each frame and restores the idle
 * view once the flag is set. Outside Start and PBar only slot 0 of the arrays is used, so one
 * download runs at a time.
 */
using ProgressBar;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Net;
using UnityEngine;
using UnityEngine.UI;
using Debug = UnityEngine.Debug;

public class UpdateDownloader : MonoBehaviour
{
    public GameObject Down;
    GameObject[] DownBox = new GameObject[3];
    Text[] Titre = new Text[3];
    Image[] Icon = new Image[3];
    Text[] MAJVersion = new Text[3];
    ProgressBarApplicator[] Bar = new ProgressBarApplicator[3];
    Text[] Progress = new Text[3], Speed = new Text[3];
    GameObject NoDown;
    Installeur Install;
    /// <summary>
    /// Set by Completed or by a failed start; Update restores the idle view and clears it.
    /// </summary>
    bool DownloadEnded;

    readonly WebClient[] webClient = new WebClient[3];
    readonly Stopwatch[] sw = new[] { new Stopwatch(), new Stopwatch(), new Stopwatch() };
    readonly bool[] StopDownloading = new bool[3];
    readonly string[] labelSpeed = new[] { "0 kb/s", "0 kb/s", "0 kb/s" };
    readonly string[] labelDownloaded = new[] { "0 MB sur 0 MB", "0 MB sur 0 MB", "0 MB sur 0 MB" };
    readonly string[] Location = new string[3];
    readonly string[] Repertory = new string[3];

    /// <summary>
    /// Reads a fixed hierarchy: Down's child 0 is the download box and child 1 the idle
    /// placeholder; the box has icon, title and version at children 0 to 2 and the bar at 4, whose
    /// children 3 and 4 are the progress and speed texts.
    /// </summary>
    private void Start()
    {
        NoDown = Down.transform.GetChild(1).gameObject;
        NoDown.SetActive(true);
        for (int i = 0; i < 3; i++)
        {
            DownBox[i] = Down.transform.GetChild(0).gameObject;
            DownBox[i].SetActive(false);
            Icon[i] = DownBox[i].transform.GetChild(0).gameObject.GetComponent<Image>();
            Titre[i] = DownBox[i].transform.GetChild(1).gameObject.GetComponent<Text>();
            MAJVersion[i] = DownBox[i].transform.GetChild(2).gameObject.GetComponent<Text>();

            GameObject PBar = DownBox[i].transform.GetChild(4).gameObject;
            Bar[i] = PBar.GetComponent<ProgressBarApplicator>();
            Progress[i] = PBar.transform.GetChild(3).gameObject.GetComponent<Text>();
            Speed[i] = PBar.transform.GetChild(4).gameObject.GetComponent<Text>();
        }
        Install = GetComponent<Installeur>();
    }

    private void Update()
    {
        // Copied each frame because the callbacks only update strings, never the Text components.
        Progress[0].text = labelDownloaded[0];
        Speed[0].text = labelSpeed[0];
        if (DownloadEnded)
        {
            NoDown.SetActive(true);
            DownBox[0].SetActive(false);
            DownloadEnded = false;
        }
    }

    public bool StartDownloadFile(string urlAddress, string location, string version, string name, string repertory, Sprite image = null)
    {
        print(NoDown.activeSelf);
        // A visible placeholder means no download is shown; otherwise the request is refused with
        // false.
        if (NoDown.activeSelf)
        {
            Titre[0].text = name;
            MAJVersion[0].text = version;
            if (image == null) Icon[0].enabled = false;
            else { Icon[0].sprite = image; Icon[0].enabled = true; }
            NoDown.SetActive(false);
            DownBox[0].SetActive(true);
            Location[0] = location;
            Repertory[0] = repertory;
            GameObject BarObject = PBar()[0];
            // Resets the bar for a fresh run: the fill child gets the Installeur's Blue sprite,
            // both texts are shown and the first chargement image is hidden.
            BarObject.transform.GetChild(1).gameObject.GetComponent<Image>().sprite = GetComponent<Installeur>().Blue;
            BarObject.transform.GetChild(3).gameObject.SetActive(true);
            BarObject.transform.GetChild(4).gameObject.SetActive(true);
            GetComponent<Installeur>().chargement[0].enabled = false;
            DownloadFile(urlAddress, location);
            return true;
        }
        else return false;
    }

    public System.Uri UrlTransformator(string URL)
    {
        string type = "";
        if (URL.Contains("http://"))
            type = "http://";
        else if (URL.Contains("https://"))
            type = "https://";
        else if (URL.Contains("file://"))
            type = "file://";
        else
            Debug.LogWarning("L'URL n'est pas valide, ou le format est non supporté \nURL: " + URL);
        System.Uri Url = null;
        if (type != "")
        {
            if (URL.StartsWith(type, System.StringComparison.OrdinalIgnoreCase))
                Url = new System.Uri(URL);
            else
                Url = new System.Uri(type + URL);
        }
        return Url;
    }

    public void DownloadFile(string urlAddress, string location)
    {
        using (webClient[0] = new WebClient())
        {
            webClient[0].DownloadFileCompleted += new AsyncCompletedEventHandler(Completed);
            webClient[0].DownloadProgressChanged += new DownloadProgressChangedEventHandler(ProgressChanged);

            System.Uri Url = UrlTransformator(urlAddress);
            // An old archive at the target path is removed before the new transfer writes there.
            if (File.Exists(location))
                File.Delete(location);
            // Started before the request so ProgressChanged can divide bytes by elapsed time.
            sw[0].Start();
            // If starting fails, DownloadEnded lets Update restore the idle view.
            try { webClient[0].DownloadFileAsync(Url, location); }
            catch (System.Exception exc) { print(exc.Message); sw[0].Reset(); DownloadEnded = true; }
        }
    }
    void ProgressChanged(object sender, DownloadProgressChangedEventArgs e)
    {
        double bytesIn = e.BytesReceived;
        double totalBytes = e.TotalBytesToReceive;
        // Kilobytes per second, one decimal; under four integer digits it stays kb/s, else it is
        // divided by 1000, e.g. 2345.6 gives 2.3 mb/s.
        double speed = System.Math.Round(e.BytesReceived / 1024d / sw[0].Elapsed.TotalSeconds, 1);
        if (NbChiffreEntier(speed) >= 0 & NbChiffreEntier(speed) < 4)
        {
            labelSpeed[0] = speed + " kb/s";
        }
        else if (NbChiffreEntier(speed) >= 4) labelSpeed[0] = System.Math.Round(speed / 1000, 1) + " mb/s";
        Bar[0].Value = e.ProgressPercentage;
        labelDownloaded[0] = string.Format("{0} MB sur {1} MB", (bytesIn / 1024 / 1024).ToString("0.00"), (totalBytes / 1024 / 1024).ToString("0.00"));
    }
    /// <summary>
    /// Counts characters before the first '.' of the number's string form, e.g. 512.3 gives 3.
    /// </summary>
    int NbChiffreEntier(double d)
    {
        string S = d + "";
        string[] Parts = null;
        if (S.Contains(".")) Parts = S.Split(new[] { "." }, System.StringSplitOptions.None);
        else Parts = new[] { S };
        return Parts[0].Length;
    }
    void Completed(object sender, AsyncCompletedEventArgs e)
    {
        sw[0].Reset();

        // StopDownloading separates a user cancel from a failure and is cleared for the next run.
        if (e.Cancelled || e.Error != null)
        {
            if (StopDownloading[0])
                Debug.LogWarning("Téléchargement Annulé");
            else
                Debug.LogError("Téléchargement Echoué");
            StopDownloading[0] = false;
        }
        else
        {
            print("Téléchargement Terminé");
            // Only a clean finish passes the archive path and target folder to the installer.
            Install.Install(Location[0], Repertory[0]);
        }
        labelSpeed[0] = "0 kb/s";
        labelDownloaded[0] = "0 MB sur 0 MB";
        Bar[0].Value = 0;
        DownloadEnded = true;
    }
    /// <summary>
    /// The flag makes Completed log this as a cancel rather than a failure.
    /// </summary>
    public void StopDownload()
    {
        sw[0].Stop();
        webClient[0].CancelAsync();
        StopDownloading[0] = true;
    }
    /// <summary>
    /// Returns each box's child 4, the progress-bar object that StartDownloadFile restyles.
    /// </summary>
    public GameObject[] PBar()
    {
        GameObject[] d = new GameObject[DownBox.Length];
        for (int i = 0; i < DownBox.Length; i++)
        {
            d[i] = DownBox[i].transform.GetChild(4).gameObject;
        }
        return d;
    }
}
