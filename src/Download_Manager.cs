using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using UnityEngine;
using UnityEngine.UI;

public class Download_Manager : MonoBehaviour
{
    // Prefab which holds the downloaded data
    public GameObject Prefab, Contenu;
    GameObject Panel, Liste;

    /// <summary>
    /// The screenshot viewer.
    /// </summary>
    public ScreenShot SS;
    Menu _Menu;

    // Save the game informations in string format
    string[] Version;
    public string[] URL;
    public string[] JeuxDispo;

    // Address of the download server
    public string Serveur = "https://raw.githubusercontent.com/elveZa/elveZaLauncher/master/";

    // Save the icons on the download server
    Sprite[] Img;

    Sprite[] _ScreenShot;
    string[] _ScreenShotName;

    /// <summary>
    /// Run the OpenFileDialog.
    /// </summary>
    [DllImport("user32.dll")]
    static extern void OpenFileDialog();

    // This value will always have the number of the selected game
    public int GameNumber = -1;

    // Game information prefab
    GameObject dropdown;
    Image icon;
    Text titre, prix;
    Dropdown version;
    Text desciption;
    GameObject play, acheter, download;

    // The ScreenShots which are displayed
    Image[] ScreenS = new Image[2];
    Sprite DefaultShot;

    UpdateDownloader Checker;

    // Boolean to know if the downloadlist is terminated
    bool isGettingGamesListFinished = false;

    // Download the list of games
    void Start()
    {
        Liste = Contenu.transform.GetChild(1).gameObject;

        Panel = Contenu.transform.GetChild(2).transform.GetChild(0).gameObject;
        icon = Panel.transform.GetChild(0).gameObject.GetComponent<Image>();
        titre = Panel.transform.GetChild(1).gameObject.GetComponent<Text>();
        prix = Panel.transform.GetChild(2).gameObject.GetComponent<Text>();
        acheter = Panel.transform.GetChild(3).gameObject;
        version = Panel.transform.GetChild(4).gameObject.GetComponent<Dropdown>();
        dropdown = Panel.transform.GetChild(4).gameObject;
        download = Panel.transform.GetChild(5).gameObject;
        desciption = Panel.transform.GetChild(6).transform.GetChild(0).GetComponent<Text>();
        play = Panel.transform.GetChild(8).gameObject;

        Checker = GetComponent<UpdateDownloader>();

        // Charge the screenshot images
        ScreenS[0] = Panel.transform.GetChild(7).transform.GetChild(0).gameObject.GetComponent<Image>();
        ScreenS[1] = Panel.transform.GetChild(7).transform.GetChild(1).gameObject.GetComponent<Image>();
        _Menu = GetComponent<Account>()._Menu.GetComponent<Menu>();

        DefaultShot = ScreenS[0].sprite;

        // Hiden The default Text
        Liste.transform.GetChild(1).gameObject.SetActive(false);
        StartCoroutine(GetGamesList());
    }
    private void Update()
    {
        GameObject LoadingPanel = Liste.transform.GetChild(1).gameObject;

        LoadingPanel.SetActive(!isGettingGamesListFinished);
        Liste.transform.GetChild(0).gameObject.SetActive(isGettingGamesListFinished);

        // Used GIF animations that only appear sometimes
        if (_Menu.NMenu != 2)
        {
            GIFsPlayer Default = LoadingPanel.transform.GetChild(0).gameObject.GetComponent<GIFsPlayer>();
            Default.Frame = 1;
            Default.Frame = 0;
        }
        if (_Menu.NMenu == 5)
        {
            GIFsPlayer[] Default = new GIFsPlayer[2];
            Default[0] = ScreenS[0].transform.GetChild(0).gameObject.GetComponent<GIFsPlayer>();
            Default[1] = ScreenS[1].transform.GetChild(0).gameObject.GetComponent<GIFsPlayer>();
            Default[0].Frame = 1;
            Default[0].Frame = 0;
            Default[1].Frame = 1;
            Default[1].Frame = 0;
        }
    }

    /// <summary>
    /// Download the list of games and their icons
    /// </summary>
    public System.Collections.IEnumerator GetGamesList()
    {
        // Gets the list of games
        string url = Serveur + "Jeux/Index/" + GetOSType().Replace(" ", "%20");
        WWW listRequest = new WWW(url);

        yield return listRequest;
        string[] lines = listRequest.text.Split(new string[] { "\n" }, System.StringSplitOptions.None);

        if (lines[lines.Length - 1] == "")
        {
            JeuxDispo = new string[lines.Length - 1];
            for (int i = 0; i < lines.Length - 1; i++)
                JeuxDispo[i] = lines[i];
        }
        else
        {
            JeuxDispo = lines;
        }



        // Prepare the downloaded content
        Img = new Sprite[JeuxDispo.Length];
        string iconFolder = Application.dataPath + "/../Asset/Image/Icon/";

        if (!Directory.Exists(iconFolder))
            Directory.CreateDirectory(iconFolder);
        Quaternion rotation = new Quaternion(0, 0, 0, 0);
        float positionX = Screen.width / 3.733f, positionY = Screen.height / 1.605f;
        for (int index = 0; index < JeuxDispo.Length; index++)
        {
            Vector3 position = new Vector3(positionX, positionY, 0);
            GameObject gameItem = Instantiate(Prefab, position, rotation, Liste.transform.GetChild(0));
            gameItem.name = "Jeu " + index;
            ChangeGame changeGame = gameItem.GetComponent<ChangeGame>();
            changeGame.ID = index;
            changeGame.DM = gameObject.GetComponent<Download_Manager>();
            changeGame.transform.GetChild(0).GetComponent<Text>().text = JeuxDispo[index];

            string iconUrl = Serveur + "Asset/Image/Icon/" + NameWithout(JeuxDispo[index]).Replace(" ", "%20") + ".png";
            string iconPath = iconFolder + NameWithout(JeuxDispo[index]) + ".png";
            Texture2D iconTexture = new Texture2D(4, 4, TextureFormat.ARGB32, false);

            // Download the icon, if it fails it uses the default
            WWW iconRequest = new WWW(iconUrl);
            yield return iconRequest;
            iconRequest.LoadImageIntoTexture(iconTexture);
            Img[index] = Sprite.Create(iconTexture, new Rect(0, 0, iconTexture.width, iconTexture.height), new Vector2(0.5f, 0.5f));
            File.WriteAllBytes(iconPath, iconTexture.EncodeToPNG());
            if (Img[index] == null)
                UnityEngine.Debug.LogWarning("Le logo est introuvable");


            changeGame.transform.GetChild(1).GetComponent<Image>().sprite = Img[index];

            if (index % 2 == 0)
            {
                // Game on the right
                positionX = Screen.width / 1.333f;
            }
            else
            {
                // Game on the left
                positionX = Screen.width / 3.733f;
            }
            if (index == 0)
            {
                // The first line
                positionY = Screen.height / 1.605f;
            }
            else if (index == 1 | index == 2)
            {
                // The second line
                positionY = Screen.height / 2.65f;
            }
            else if (index == 3 | index == 4)
            {
                // The third line
                positionY = Screen.height / 7.6f;
            }
        }
        isGettingGamesListFinished = true;
    }
    public static string NameWithout(string N)
    {
        // Smooth the name for the software to read it
        string result = N.Replace("é", "e");
        result = result.Replace("è", "e");
        result = result.Replace("à", "a");
        result = result.Replace("ç", "c");
        result = result.Replace("ù", "u");
        return result;
    }
    public static string GetOSType()
    {
        // OS type
        string OS = "";
        DeviceType device = SystemInfo.deviceType;
        bool isWindows = false;
#if UNITY_STANDALONE_WIN || UNITY_EDITOR_WIN
        isWindows = true;
#endif
        if (isWindows | device == DeviceType.Unknown)
        {
            if (IntPtr.Size == 8)// 64 bit machine
                OS = " 64-bit";
            else if (IntPtr.Size == 4)// 32 bit machine
                OS = " 32-bit";
            else
                UnityEngine.Debug.LogError("Plateforme inconnu ou bit du CPU inconnu \n" + device.ToString() + "  " + IntPtr.Size.ToString());
        }
        string Pf = Application.platform.ToString();
        return (PlatForm(Pf) + OS);
    }
    public static string PlatForm(string sys)
    {
        sys = sys.Replace("Player", "");
        sys = sys.Replace("Editor", "");
        sys = sys.Replace("Standalone", "");
        sys = sys.Replace("32", "");
        sys = sys.Replace("64", "");
        return sys;
    }

    /// <summary>
    /// Download informations of selected game
    /// </summary>
    public System.Collections.IEnumerator FicheRecup()
    {
        // Reset the screenshots to their loading state
        ScreenS[0].sprite = DefaultShot;
        ScreenS[1].sprite = DefaultShot;
        ScreenS[0].color = new Color32(255, 255, 255, 30);
        ScreenS[1].color = new Color32(255, 255, 255, 30);
        GIFsPlayer[] screenPlayers = new GIFsPlayer[2];
        screenPlayers[0] = ScreenS[0].transform.GetChild(0).gameObject.GetComponent<GIFsPlayer>();
        screenPlayers[1] = ScreenS[1].transform.GetChild(0).gameObject.GetComponent<GIFsPlayer>();
        screenPlayers[0].gameObject.SetActive(true);
        screenPlayers[0].Frame = 1;
        screenPlayers[0].Frame = 0;
        screenPlayers[1].gameObject.SetActive(true);
        screenPlayers[1].Frame = 1;
        screenPlayers[1].Frame = 0;

        desciption.text = "";
        string sheetUrl = Serveur + "Jeux/" + NameWithout(LangueAPI.LangGet()) + "/" + NameWithout(JeuxDispo[GameNumber]).Replace(" ", "%20");
        WWW sheetRequest = new WWW(sheetUrl);
        yield return sheetRequest;

        string sheetText = sheetRequest.text;


        if (sheetText != "")
        {
            string[] sheetLines = sheetText.Split(new string[] { "\n" }, System.StringSplitOptions.None);
            prix.text = sheetLines[0];
            desciption.text = LangueAPI.FormatString(sheetLines[1]);
            string screenShotFolder = Application.dataPath + "/../Asset/Image/ScreenShot/";
            int screenShotCount = sheetLines.Length - 2;
            if (sheetLines[sheetLines.Length - 1] == "")
                screenShotCount--;
            _ScreenShot = new Sprite[screenShotCount];
            _ScreenShotName = new string[screenShotCount];
            for (int screenShotIndex = 0; screenShotIndex < screenShotCount; screenShotIndex++)
            {
                string[] screenShotParts = sheetLines[screenShotIndex + 2].Split(new string[] { " [" }, System.StringSplitOptions.None);
                string screenShotUrl = screenShotParts[1].Replace("]", "");
                _ScreenShotName[screenShotIndex] = screenShotParts[0];

                WWW screenShotRequest = new WWW(screenShotUrl);
                yield return screenShotRequest;

                // Hides the Default Animation and unveil the loaded Image
                screenPlayers[screenShotIndex].gameObject.SetActive(false);
                ScreenS[screenShotIndex].color = new Color32(255, 255, 255, 255);

                Texture2D screenShotTexture = new Texture2D(4, 4);
                screenShotRequest.LoadImageIntoTexture(screenShotTexture);
                _ScreenShot[screenShotIndex] = Sprite.Create(screenShotTexture, new Rect(0, 0, screenShotTexture.width, screenShotTexture.height), new Vector2(0.5f, 0.5f));
                string gameFolder = screenShotFolder + NameWithout(JeuxDispo[GameNumber]) + "/";
                string screenShotPath = gameFolder + screenShotIndex + ".png";
                if (!Directory.Exists(gameFolder))
                    Directory.CreateDirectory(gameFolder);
                File.WriteAllBytes(screenShotPath, screenShotTexture.EncodeToPNG());



                if (_ScreenShot[screenShotIndex] != null)
                    ScreenS[screenShotIndex].sprite = _ScreenShot[screenShotIndex];
                else
                    ScreenS[screenShotIndex].sprite = DefaultShot;


            }
        }
        else
        {
            UnityEngine.Debug.LogWarning("Pas de Connection Réseau");
        }
    }

    /// <summary>
    /// Download the versions and links of the selected game
    /// </summary>
    public System.Collections.IEnumerator LinkRecup()
    {
        version.options = new System.Collections.Generic.List<Dropdown.OptionData>();
        string linkUrl = Serveur + "Download/" + GetOSType().Replace(" ", "%20") + "/" + NameWithout(JeuxDispo[GameNumber]).Replace(" ", "%20");
        WWW linkRequest = new WWW(linkUrl);
        yield return linkRequest;

        string linkText = linkRequest.text;
        string[] linkLines = linkText.Split(new string[] { "\n" }, System.StringSplitOptions.None);
        int versionCount = linkLines.Length;
        if (linkLines[linkLines.Length - 1] == "")
            versionCount = linkLines.Length - 1;
        this.URL = new string[versionCount];
        Version = new string[versionCount];
        for (int i = 0; i < versionCount; i++)
        {
            string[] VLink = linkLines[i].Split(new string[] { "[" }, System.StringSplitOptions.None);
            VLink[0] = VLink[0].Replace(" ", "");
            Version[i] = VLink[0];
            this.URL[i] = VLink[1].Replace("]", "");
            if (!version.options.ToString().Contains(VLink[0]))
                version.options.Add(new Dropdown.OptionData(VLink[0]));
        }
        if (Version.Length > 0)
        {
            dropdown.SetActive(true);
            version.value = 1;
            version.value = versionCount - 1;
        }
        else
        {
            dropdown.SetActive(false);
        }
    }
    /// <summary>
    /// Start the download
    /// </summary>
    public void StartDownload(Text input)
    {
        string output = input.text;
        string path = Application.dataPath + "/../Download/" + NameWithout(JeuxDispo[GameNumber]) + "/";
        if (!Directory.Exists(path))
            Directory.CreateDirectory(path);
        string file = path + NameWithout(JeuxDispo[GameNumber]) + " v" + Version[version.value] + ".zip";
        bool NotAllready = Checker.StartDownloadFile(URL[version.value], file, Version[version.value], NameWithout(JeuxDispo[GameNumber]), output, Img[GameNumber]);
        print(NotAllready);
        if (!NotAllready)
        {
            print("Deja en cours");
        }

    }
    public void StartPlay()
    {
        string exePath = "C:\\Games\\elveZa\\" + JeuxDispo[GameNumber] + "\\" + Version[version.value] + "\\" + JeuxDispo[GameNumber] + ".exe";
        Process.Start(exePath);
    }
    public void ChangGame(int NewGameNumber)
    {
        if (isGettingGamesListFinished)
        {
            if (NewGameNumber != GameNumber)
            {
                GameNumber = NewGameNumber;
                icon.sprite = Img[GameNumber];
                titre.text = JeuxDispo[GameNumber];
                StopAllCoroutines();
                StartCoroutine(FicheRecup());
                StartCoroutine(LinkRecup());
            }
            Account Acc = gameObject.GetComponent<Account>();
            bool Buy = false;
            for (int i = 0; i < Acc.Games.Length; i++)
            {
                if (Acc.Games[i] == JeuxDispo[GameNumber] | Acc.Games[i] == NameWithout(JeuxDispo[GameNumber]))
                    Buy = true;
            }
            if (Buy)
            {
                play.SetActive(true);
                download.SetActive(true);
                acheter.SetActive(false);
            }
            else
            {
                play.SetActive(false);
                download.SetActive(false);
                acheter.SetActive(true);
            }

            _Menu.Chang(3);
        }
    }
    public void Parcourir(Text output)
    {
        string[] Paths = SFB.StandaloneFileBrowser.OpenFolderPanel("Open Folder", "", false);
        if (Paths.Length != 0)
        {
            output.text = Paths[0] + "\\" + Version[version.value];
        }

    }
    public void Reglage(GameObject obj)
    {
        Text Input = obj.transform.GetChild(0).transform.GetChild(0).gameObject.GetComponent<Text>();
        Input.text = "C:\\Games\\elveZa\\" + JeuxDispo[GameNumber] + "\\" + Version[version.value] + "\\";
        obj.SetActive(true);
    }
    public void Shop()
    {
        string prix2 = prix.text.Replace("€", "").Replace(",", ".");
        float price = float.Parse(prix2, System.Globalization.CultureInfo.InvariantCulture);
        gameObject.GetComponent<Shop>().StartShoping(price, Img[GameNumber]);
    }
    public void OpenScreenShot(int number)
    {
        if (_ScreenShot != null && number < _ScreenShot.Length)
        {
            if (_ScreenShot[number] != null & _ScreenShotName[number] != "")
                SS.PleinEcran(_ScreenShot[number], _ScreenShotName[number]);
        }
    }
}
