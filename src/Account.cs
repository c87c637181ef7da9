/*
 * Runs login and registration against a web server and drives which account panels are shown.
 * Start finds the panels by child index, then looks for a saved credentials file; if there is one,
 * it starts the Connection coroutine with the stored mail and hashed password. Connection and
 * Inscription post URL-encoded form data, read the reply text and set Connect. Update reads
 * Connect every frame to show or hide panels and to enable the menu buttons, so the other methods
 * only set Connect and Error. StartInscription runs registration in two steps, and a successful
 * login or registration saves the credentials through CompteWrite.
 */
using System.Linq;
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.IO;
using System;
using System.Security.Cryptography;
using System.Text;

public class Account : MonoBehaviour {

    /// <summary>
    /// Update maps each state to a layout: NonConnect shows the login form, Valide shows the
    /// connected panel and enables the menu buttons, Erreur shows the login form with the error
    /// panel, and Inscription shows the registration form.
    /// </summary>
    public enum Conection
    {
        Valide,
        Erreur,
        NonConnect,
        Inscription
    }
    //Chagement panel
    public GameObject Panel;
    public GameObject _Menu;
    //Account
    public string URL;
    /// <summary>
    /// After a restored login MdP holds the hex hash read from the file; otherwise it holds the
    /// text typed into the password field.
    /// </summary>
    string Mail, MdP, Name,UserName, Birthday;
    /// <summary>
    /// Filled from the fourth line of a successful login reply.
    /// </summary>
    public string[] Games;
    public Conection Connect = Conection.NonConnect;
    //Se Connecter
    GameObject SeConnect;
    InputField MailInput, MdpInput;
    //S'inscrire
    GameObject SInscrire;
    InputField NameInput, UserNameInput, BirthdayInput;
    //Errors
    GameObject ErrorPanel;
    Text ErrorMessage;
    /// <summary>
    /// Holds either the server reply or a validation message; Update shows it only in the Erreur
    /// state.
    /// </summary>
    string Error;

    //Se connecter
    GameObject Connecter;
    //Button
    Button Liste, Down;
    //Chargement
    GameObject Chargement;
    GIFsPlayer GIF;
    // Use this for initialization
    void Start () {
        //Se connecter => Connection
        SeConnect = Panel.transform.GetChild(0).gameObject;
        // Start relies on a fixed child order under Panel: 0 login, 1 loading, 2 registration, 3
        // connected. Reordering the hierarchy breaks these lookups.
        MailInput = SeConnect.transform.GetChild(0).gameObject.GetComponent<InputField>();
        MdpInput = SeConnect.transform.GetChild(1).gameObject.GetComponent<InputField>();
        //Chargement
        Chargement = Panel.transform.GetChild(1).gameObject;
        GIF = Chargement.transform.GetChild(0).gameObject.GetComponent<GIFsPlayer>();
        //S'inscrire => Inscription
        SInscrire = Panel.transform.GetChild(2).gameObject;
        NameInput = SInscrire.transform.GetChild(0).gameObject.GetComponent<InputField>();
        UserNameInput = SInscrire.transform.GetChild(1).gameObject.GetComponent<InputField>();
        BirthdayInput = SInscrire.transform.GetChild(2).gameObject.GetComponent<InputField>();
        //Erreurs
        ErrorPanel = SeConnect.transform.GetChild(4).gameObject;
        // The error panel is child 4 of the login panel, so it is hidden whenever the login panel
        // is hidden.
        ErrorMessage = ErrorPanel.transform.GetChild(0).gameObject.GetComponent<Text>();
        //Se Connecter
        Connecter = Panel.transform.GetChild(3).gameObject;
        //buttons
        Liste = _Menu.transform.GetChild(1).GetComponent<Button>();
        // Update enables these two menu buttons only in the Valide state.
        Down = _Menu.transform.GetChild(2).GetComponent<Button>();
        //Connection
        if(CompteRead() == false)
        {
            // When the file exists, the Connection coroutine started by CompteRead sets the state
            // once the reply arrives.
            Connect = Conection.NonConnect;
        }
        
    }
    /// <summary>
    /// A null mail or mdp falls back to the login fields. The hashed flag is sent to the server as
    /// hash=true or hash=false and also tells CompteWrite not to hash the password a second time.
    /// </summary>
    public IEnumerator Connection(string mail= null,string mdp = null,bool hashed = false)
    {
        if (mail != null)
        {
            Mail = mail;
        }
        else
        {
            Mail = MailInput.text;
        }
        if (mdp != null)
        {
            MdP = mdp;
        }
        else
        {
            MdP = MdpInput.text;
        }
        Chargement.SetActive(true);
        // Leaves Frame at 0, so the loading animation restarts from its first sprite.
        GIF.Frame = 1;
        GIF.Frame = 0;
        // Each value goes through Uri.EscapeDataString, so an & or = in the password cannot split
        // the form fields. The bool's "True" or "False" is lowercased.
        WWW query = new WWW(URL + "connect.php", Encoding.UTF8.GetBytes("mdp="+Uri.EscapeDataString(MdP) +"&id="+Uri.EscapeDataString(Mail) + "&hash="+ hashed.ToString().ToLower()));
        // The coroutine resumes only when the request has finished.
        yield return query;
        string textquery = query.text;
        // Success is detected only by this substring in the reply text.
        if(textquery.Contains("Connection succesful !"))
        {
            // Credentials are saved before the reply is parsed.
            CompteWrite(hashed);
            string info = textquery.Replace("Connection succesful !<br><br>", "");
            info = info.Replace("<br>", System.Environment.NewLine).Replace("<dd>","\t");
            // Example: "Connection succesful !<br><br>First Last<br>nick<br>01/02/2000<br><b>Jeux
            // :</b><dd>A<dd>B" gives the lines "First Last", "nick", "01/02/2000" and "<b>Jeux
            // :</b>\tA\tB", so Games becomes ["A","B"]. The reply needs at least four lines after
            // the prefix, or the indexing throws.
            string[] lines = info.Split(new string[] { System.Environment.NewLine }, StringSplitOptions.None);
            Name = lines[0];
            UserName = lines[1];
            Birthday = lines[2];
            Games = lines[3].Replace("<b>Jeux :</b>\t", "").Split(new string[] { "\t" }, StringSplitOptions.None);
            Connect = Conection.Valide;
        }
        else
        {
            Connect = Conection.Erreur;
        }
        // Set on both paths, but shown only in the Erreur state.
        Error = textquery;
        Chargement.SetActive(false);
    }
    // Update is called once per frame
    void Update()
    {
        // The layout is applied again every frame, so a panel toggled elsewhere is reset on the
        // next frame.
        if(Connect == Conection.NonConnect)
        {
            SeConnect.SetActive(true);
            ErrorPanel.SetActive(false);
            SInscrire.SetActive(false);
            Connecter.SetActive(false);
            Liste.interactable = false;
            Down.interactable = false;
        }
        else if(Connect == Conection.Valide)
        {
            SeConnect.SetActive(false);
            ErrorPanel.SetActive(false);
            SInscrire.SetActive(false);
            Connecter.SetActive(true);
            Liste.interactable = true;
            Down.interactable = true;
        }
        else if(Connect == Conection.Erreur)
        {
            SeConnect.SetActive(true);
            ErrorPanel.SetActive(true);
            SInscrire.SetActive(false);
            Connecter.SetActive(false);
            // A null or empty reply falls back to a generic message.
            if(Error != "" && Error != null)
            {
                ErrorMessage.text = Error;
            }
            else
            {
                ErrorMessage.text = "Erreur Inconnu";
            }
            Liste.interactable = false;
            Down.interactable = false;
        }
        else if(Connect == Conection.Inscription)
        {
            SeConnect.SetActive(false);
            ErrorPanel.SetActive(false);
            SInscrire.SetActive(true);
            Connecter.SetActive(false);
            Liste.interactable = false;
            Down.interactable = false;
        }
    }
    /// <summary>
    /// Reads the typed fields, so the password is sent unhashed.
    /// </summary>
    public void StartConnection()
    {
        StartCoroutine(Connection(null, null,false));
    }
    /// <summary>
    /// Etape 0 returns to login, 1 checks the login fields and opens registration, 2 checks the
    /// registration form and posts it; any other value does nothing.
    /// </summary>
    public void StartInscription(int Etape)
    {
        if (Etape == 0)
        {
            Connect = Conection.NonConnect;
        }
        else if (Etape == 1)
        {
            Mail = MailInput.text;
            MdP = MdpInput.text;
            bool ismail = false;
            if (Mail.Contains("@"))
            {
                string[] infomail = Mail.Split(new[] { "@" }, StringSplitOptions.None);
                if (infomail[1].Contains("."))
                {
                    string[] infoip = infomail[1].Split(new[] { "." }, StringSplitOptions.None);
                    if (infomail[0].Length >= 1 && infoip[0].Length >= 1 && infoip[1].Length >= 1)
                    {
                        ismail = true;
                    }
                }
            }

            // Password needs at least 4 characters; the four branches combine the mail and
            // password results into the matching message.
            if (MdP.Length >= 4 && ismail == true)
            {
                Connect = Conection.Inscription;
            }
            else if (ismail == true)
            {
                Connect = Conection.Erreur;
                Error = "Le mot de passe doit comporter plus de 4 caractères";
            }
            else if (MdP.Length >= 4)
            {
                Connect = Conection.Erreur;
                Error = "L'adresse mail doit être valide";
            }
            else
            {
                Connect = Conection.Erreur;
                Error = "L'adresse mail doit être valide" + System.Environment.NewLine + "Le mot de passe doit comporter plus de 4 caractères";
            }
        }
        else if (Etape == 2)
        {
            Name = NameInput.text;
            Birthday = BirthdayInput.text;
            UserName = UserNameInput.text;
            string[] infodate = Birthday.Split(new[] { "/" }, StringSplitOptions.None);
            bool validbirthday = false;
            int result;
            // The birthday must look like dd/mm/yyyy with all three parts numeric: "01/02/2000"
            // passes, "1/2/2000" fails on length.
            if (infodate.Length == 3 && infodate[0].Length == 2 && infodate[1].Length == 2 && infodate[2].Length == 4)
            {
                if (int.TryParse(infodate[0], out result) && int.TryParse(infodate[1], out result) && int.TryParse(infodate[2], out result))
                {
                    validbirthday = true;
                }
            }
            string[] infoname = Name.Split(new[] { " " }, StringSplitOptions.None);
            bool validname = false;
            // The name needs at least two space-separated words whose first two each have 2 or
            // more characters: "Ab Cd" passes, "Ab" and "A Bcd" fail.
            if (Name.Length >= 2 && infoname.Length >= 2)
            {
                if (infoname[0].Length >= 2 && infoname[1].Length >= 2)
                {
                    validname = true;
                }
            }
            bool validusername = false;
            if (UserName.Length >= 2)
            {
                validusername = true;
            }
            // The form is posted only when all three checks pass; each other combination of
            // results gets its own message.
            if (validname == true && validbirthday == true && validusername == true)
            {
                // Mail and MdP come from step 1, which read them from the login fields.
                string Donnees = "mail=" + Uri.EscapeDataString(Mail) + "&username=" + Uri.EscapeDataString(UserName) + "&mdp=" + Uri.EscapeDataString(MdP) + "&name=" + Uri.EscapeDataString(Name) + "&birth=" + Uri.EscapeDataString(Birthday);
                Donnees = Donnees.Replace(" ", "%20");
                StartCoroutine(Inscription(URL + "create.php", Donnees));
            }
            else if (validname == true && validusername == true)
            {
                Connect = Conection.Erreur;
                Error = "La date d'anniversaire doit être valide";
            }
            else if (validbirthday == true && validusername == true)
            {
                Connect = Conection.Erreur;
                Error = "Le nom et le prénom doivent être valide";
            }
            else if (validname == true && validbirthday == true)
            {
                Connect = Conection.Erreur;
                Error = "Le nom d'utilisateur doit comporter plus de 2 charactères";
            }
            else if (validname == true)
            {
                Connect = Conection.Erreur;
                Error = "La date d'anniversaire et le nom d'utilisateur doivent être valide";
            }
            else if (validbirthday == true)
            {
                Connect = Conection.Erreur;
                Error = "Le nom , le prénom et le nom d'utilisateur doivent être valide";
            }
            else if (validusername == true)
            {
                Connect = Conection.Erreur;
                Error = "Le nom , le prénom et la date d'anniversaire doivent être valide";
            }
            else
            {
                Connect = Conection.Erreur;
                Error = "Le nom, le prénom, le nom d'utilistateur et la date d'anniversaire doivent être valide";
            }
        }
    }
    /// <summary>
    /// Posts the registration form; on success it logs in straight away without a second request.
    /// </summary>
    public IEnumerator Inscription(string Url, string Donnees)
    {
        Chargement.SetActive(true);
        GIF.Frame = 1;
        GIF.Frame = 0;
        WWW query = new WWW(Url, Encoding.UTF8.GetBytes(Donnees));
        yield return query;
        Chargement.SetActive(false);
        string textquery = query.text;
        if (textquery.Contains("Registration succesful !"))
        {
            Connect = Conection.Valide;
            // With false, CompteWrite hashes the plain password before storing it.
            CompteWrite(false);
        }
        else
        {
            Connect = Conection.Erreur;
            Error = textquery;
        }
    }
    /// <summary>
    /// SHA-384 gives 48 bytes, written as 96 lowercase hex characters; the input is encoded with
    /// Encoding.Default.
    /// </summary>
    public static string Hash(string value)
    {
        SHA384 hash = SHA384.Create();
        byte[] ba = hash.ComputeHash(Encoding.Default.GetBytes(value));
        
        StringBuilder hashString = new StringBuilder();
        for (int i = 0; i < ba.Length; i++)
        {
            hashString.Append(ba[i].ToString("x2"));
        }
        return hashString.ToString();
    }
    /// <summary>
    /// Returns only whether the file exists; the login result arrives later through Connect.
    /// </summary>
    public bool CompteRead()
    {
        string path = Application.persistentDataPath + "/account.account";
        if (File.Exists(path))
        {
            string line;
            StreamReader Lecteur = new StreamReader(path);
            while((line = Lecteur.ReadLine()) != null)
            {
                // Lines are recognised by the "1 = " and "2 = " markers that CompteWrite writes.
                if (line.Contains("1 = "))
                {
                    Mail = line.Replace("1 = ","");
                }
                else if(line.Contains("2 = "))
                {
                    MdP = line.Replace("2 = ", "");
                }
            }
            Lecteur.Close();
            // If a marker line is missing, that value stays null and Connection falls back to the
            // input field.
            StartCoroutine(Connection(Mail, MdP,true));
        }
        return File.Exists(path);
    }
    public void CompteWrite(bool hashed = false)
    {
        string path = Application.persistentDataPath + "/account.account";
        // The stored password is always a hash: a plain MdP is hashed here, and an already hashed
        // one is kept as it is.
        string mdp = Hash(MdP);
        if (hashed)
        {
            mdp = MdP;
        }
        string WorkValue = "1 = " + Mail + "/?@\\" + "2 = " + mdp;
        // Joining with the separator and splitting again yields exactly two lines, "1 = mail" and
        // "2 = hash". WriteAllLines replaces any earlier file.
        string[] Out = WorkValue.Split(new[] { "/?@\\" }, StringSplitOptions.None);
        File.WriteAllLines(path, Out);
    }
}
