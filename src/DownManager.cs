/*
 * Gives access to the parts of one download entry by fixed child position: 0 icon, 1 title, 2
 * version text, 4 progress bar. Moving children breaks these lookups.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Download manager
/// </summary>
public class DownManager : MonoBehaviour
{
    public Text Titre()
    {
        return transform.GetChild(1).gameObject.GetComponent<Text>();
    }
    public Image Icon()
    {
        return transform.GetChild(0).gameObject.GetComponent<Image>();
    }
    public Text MAJVersion()
    {
        return transform.GetChild(2).gameObject.GetComponent<Text>();
    }
    public ProgressBarApplicator Bar()
    {
        return transform.GetChild(4).GetComponent<ProgressBarApplicator>();
    }
    public Text Progress()
    {
        // The progress and speed texts sit inside the bar object, as its children 3 and 4.
        return transform.GetChild(4).transform.GetChild(3).GetComponent<Text>();
    }
    public Text Speed()
    {
        return transform.GetChild(4).transform.GetChild(4).gameObject.GetComponent<Text>();
    }
}
