// Stand-in for the Unity engine's UI (UnityEngine.UI), events (UnityEngine.Events) and audio
// mixer (UnityEngine.Audio). Nothing is drawn: the start's `show` prints what each one holds.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    public abstract class UnityEventBase
    {
    }

    public class UnityEvent : UnityEventBase
    {
        UnityAction ecouteurs;

        public void AddListener(UnityAction call)
        {
            ecouteurs += call;
        }

        public void Invoke()
        {
            if (ecouteurs != null)
                ecouteurs();
        }
    }

    public abstract class UnityEvent<T0> : UnityEventBase
    {
        UnityAction<T0> ecouteurs;

        public void AddListener(UnityAction<T0> call)
        {
            ecouteurs += call;
        }

        public void Invoke(T0 arg0)
        {
            if (ecouteurs != null)
                ecouteurs(arg0);
        }
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixer
    {
        readonly Dictionary<string, float> valeurs = new Dictionary<string, float>();

        public bool SetFloat(string name, float value)
        {
            // Any name is stored and true is returned; Unity returns false for a name that is not
            // an exposed parameter of the mixer.
            valeurs[name] = value;
            Console.WriteLine("AudioMixer : " + name + " = " + value);
            return true;
        }

        public bool GetFloat(string name, out float value)
        {
            // Only names set before are found here; Unity reads the mixer's current value of any
            // exposed parameter, set or not.
            return valeurs.TryGetValue(name, out value);
        }
    }
}

namespace UnityEngine.UI
{
    public class Image : MonoBehaviour
    {
        public Sprite sprite;
        public Color color;
        public float fillAmount = 1;

        internal override string Decrire()
        {
            string image = sprite == null ? "sans image" : "image " + sprite.rect.width + "x" + sprite.rect.height;
            return fillAmount < 1 ? image + " remplie à " + Math.Round(fillAmount * 100) + " %" : image;
        }
    }

    public class Text : MonoBehaviour
    {
        public string text;

        internal override string Decrire()
        {
            return "« " + text + " »";
        }
    }

    public class Button : MonoBehaviour
    {
        public bool interactable = true;
        /// <summary>
        /// Null here until something assigns it, whereas a Unity Button always has an onClick event
        /// ready for listeners.
        /// </summary>
        public UnityEvent onClick;

        internal override string Decrire()
        {
            return interactable ? "bouton actif" : "bouton inactif";
        }
    }

    public class InputField : MonoBehaviour
    {
        public class SubmitEvent : UnityEvent<string>
        {
        }

        public Text textComponent;
        public SubmitEvent onEndEdit;
        string saisie = "";

        // The text that is typed is shown by its text component.
        public string text
        {
            get { return saisie; }
            set
            {
                saisie = value;
                if (textComponent != null)
                    textComponent.text = value;
            }
        }

        internal override string Decrire()
        {
            return "saisie « " + saisie + " »";
        }
    }

    public class Dropdown : MonoBehaviour
    {
        public class OptionData
        {
            public string text;

            public OptionData(string text)
            {
                this.text = text;
            }
        }

        public List<OptionData> options = new List<OptionData>();
        int choix;

        public int value
        {
            get { return choix; }
            set { choix = Math.Max(0, Math.Min(value, options.Count - 1)); }
        }

        internal override string Decrire()
        {
            return "choix " + string.Join(", ", options.Select((option, i) => i == choix ? "[" + option.text + "]" : option.text));
        }
    }
}
