using System.Globalization;
using UnityEngine;
using UnityEngine.UI;

public class Shop : MonoBehaviour
{
    public GameObject Panel;

    // Shows the game to buy: its icon and its price
    public void StartShoping(float Prix, Sprite Icone)
    {
        Panel.transform.GetChild(0).GetComponent<Image>().sprite = Icone;
        Panel.transform.GetChild(1).GetComponent<Text>().text = Prix.ToString("0.00", new CultureInfo("fr-FR")) + "€";
        Panel.SetActive(true);
    }
}
