using UnityEngine;
using UnityEngine.UI;

public class ScreenShot : MonoBehaviour
{
    // Shows the screenshot full screen with its name
    public void PleinEcran(Sprite Capture, string Nom)
    {
        transform.GetChild(0).GetComponent<Image>().sprite = Capture;
        transform.GetChild(1).GetComponent<Text>().text = Nom;
        gameObject.SetActive(true);
    }
}
