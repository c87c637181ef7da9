using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MajChecker : MonoBehaviour
{
    string ver;
    public GameObject MajDispoPanel;
    public Sprite img;
    public string DownURL;
    public Download_Manager DownloadManager;
    public string Serveur = "https://updates.example/launcher/master/";
    public IEnumerator Start()
    {
        MajDispoPanel.SetActive(false);
        string DownloadListUrl = Serveur + "Download/" + Download_Manager.GetOSType().Replace(" ", "%20") + "/elveZa%20Launcher"; // The URL is the URL to the website that contains the text we want to get.
        WWW ListRequest = new WWW(DownloadListUrl);             // We start a connection to the URL to get the required website.
        print(DownloadListUrl);
        yield return ListRequest;                 // Wait until the connection to the page is established and the data is recieved.
        string ListText = ListRequest.text;             // We get the actual Text from the website.
        print(ListText);
        if (ListText != "")
        {
            if (!ListText.Contains("404: Not Found"))
            {
                string[] ListLines = ListText.Split(new[] { "\n" }, System.StringSplitOptions.None);
                string[] ListParts = ListLines[0].Split(new[] { "[" }, System.StringSplitOptions.None);
                ver = ListParts[0].Replace(" ", ""); DownURL = ListParts[1].Replace("]", "");
                string IconUrl = Serveur + "Asset/Image/Icon/elveZa%20Launcher.png";



                Texture2D IconTexture = new Texture2D(4, 4, TextureFormat.ARGB32, false);
                WWW IconRequest = new WWW(IconUrl);      // We start a connection to the URL to get the image.
                yield return IconRequest;

                IconRequest.LoadImageIntoTexture(IconTexture);
                img = Sprite.Create(IconTexture, new Rect(0.0f, 0.0f, IconTexture.width, IconTexture.height), new Vector2(0.5f, 0.5f));
                if (ver != Application.version)
                    MajDispoPanel.SetActive(true);
            }
            else
            {
                Debug.LogError("The URL had some error"); //This happens when the URL can not be found.
            }
        }
        else
        {
            Debug.LogError("Pas de Connection Réseau");
        }

    }

    public void StartUpdate()
    {
        string DownloadLocation = "C:\\Games\\elveZa\\elveZa Launcher\\Download\\elveZa Launcher";
        System.IO.Directory.CreateDirectory(DownloadLocation);
        string location = DownloadLocation + "\\elveZa Launcher v" + ver + ".zip";
        string Destination = Application.dataPath.Replace("elveZa Launcher_Data", "");
        GetComponent<UpdateDownloader>().StartDownloadFile(DownURL, location, ver, "elveZa Launcher", Destination, img);
    }
}
