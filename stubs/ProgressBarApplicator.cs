// Stand-in for the progress bar plug-in's ProgressBarApplicator: Value goes from 0 to 100, and
// the bar's fill (child 1, Remplissage) moves toward it at Speed per second.
using UnityEngine;
using UnityEngine.UI;

public class ProgressBarApplicator : MonoBehaviour
{
    public float Value;
    public float Speed = 100;

    void Update()
    {
        Image remplissage = transform.GetChild(1).GetComponent<Image>();
        float pas = Speed / 100 * Time.deltaTime, cible = Value / 100;
        if (remplissage.fillAmount < cible)
            remplissage.fillAmount = System.Math.Min(remplissage.fillAmount + pas, cible);
        else
            remplissage.fillAmount = System.Math.Max(remplissage.fillAmount - pas, cible);
    }

    internal override string Decrire()
    {
        return Value + " %";
    }
}
