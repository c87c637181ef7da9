using UnityEngine;

public class Menu : MonoBehaviour
{
    // 0 Compte, 1 Telechargements, 2 Liste, 3 Fiche
    public GameObject[] Pages;
    public int NMenu;

    // Shows page N alone
    public void Chang(int N)
    {
        for (int i = 0; i < Pages.Length; i++)
        {
            Pages[i].SetActive(i == N);
        }
        NMenu = N;
    }
}
