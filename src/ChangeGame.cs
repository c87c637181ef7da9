using UnityEngine;
using UnityEngine.UI;

public class ChangeGame : MonoBehaviour
{
    // Number of the game in the list
    public int ID;
    public Download_Manager DM;

    void Start()
    {
        GetComponent<Button>().onClick.AddListener(Change);
    }

    void Change()
    {
        DM.ChangGame(ID);
    }
}
