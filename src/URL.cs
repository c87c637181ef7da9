/*
 * Opens URLs and mailto links; Mail1 then Mail2 store address and subject, and Mail3 stores the
 * body and sends all three.
 */
using UnityEngine;

public class URL : MonoBehaviour
{

    string toMail;
    string Objet;
    string Body;
    public void OpenURL(string Url)
    {
        Application.OpenURL(Url);
    }
    public void Mail1(string Mail)
    {
        toMail = Mail;
    }
    public void Mail2(string Object)
    {
        Objet = Object;
    }
    public void Mail3(string Body1)
    {
        Body = Body1;
        Mail(toMail, Objet, Body);
    }
    public void Mail(string Mail, string Object, string Contenu)
    {
        // Subject and body are percent-escaped with EscapeDataString; the address is inserted
        // unescaped.
        Application.OpenURL("mailto:" + Mail + "?subject=" + System.Uri.EscapeDataString(Object) + "&body=" + System.Uri.EscapeDataString(Contenu));
    }
}
