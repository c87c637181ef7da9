/*
 * Plays an Image as a sprite loop: each Anim shows Frames[Frame], waits Speed seconds, then
 * advances Frame and wraps to 0 at the end. Update sees Frame differ from LastFrame and starts the
 * next Anim, so any change to Frame drives the loop.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GIFsPlayer : MonoBehaviour {

    public float Speed;
    public Sprite[] Frames;
    private int LastFrame;
    public int Frame = 0;
    public Image img;

    IEnumerator Anim()
    {
        img.sprite = Frames[Frame];
        yield return new WaitForSeconds(Speed);

        // With 3 frames, Frame goes 0, 1, 2, then back to 0.
        if(Frames.Length-1 > Frame)
        {
            Frame++;
        }
        else
        {
            Frame = 0;
        }
    }

    // Use this for initialization
    void Start () {
        img = GetComponent<Image>();
        StartCoroutine(Anim());
	}
	
	// Update is called once per frame
	void Update () {
        if (Frame != LastFrame)
        {
            StartCoroutine(Anim());
        }
        LastFrame = Frame;
	}
}
