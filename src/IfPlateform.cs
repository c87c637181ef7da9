using System;
using UnityEngine;
using UnityEngine.Events;

public class IfPlateform : MonoBehaviour
{
    [SerializeField]
    OnCompleteEvent OnStart;
    [SerializeField]
    PcEvent PC;
    [SerializeField]
    android Android;
    [SerializeField]
    IosEvent iOS;

    [Serializable]
    public class OnCompleteEvent : UnityEvent
    {

    }
    [Serializable]
    public class PcEvent : UnityEvent
    {

    }
    [Serializable]
    public class android : UnityEvent
    {

    }
    [Serializable]
    public class IosEvent : UnityEvent
    {

    }

    void Start()
    {
        OnStart.Invoke();
    }

    public void Invoke()
    {
        
#if UNITY_EDITOR
        PC.Invoke();
#elif UNITY_ANDROID
    Android.Invoke();
#elif UNITY_IPHONE
    iOS.Invoke();
#elif UNITY_STANDALONE_WIN
    PC.Invoke();
#else 
    PC.Invoke();
#endif
    }
}
