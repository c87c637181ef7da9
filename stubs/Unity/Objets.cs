// Stand-in for the Unity engine (UnityEngine): the GameObject tree and its components.
// No renderer; only the members that the scripts, the stand-ins and the start call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute
    {
    }

    public class Object
    {
        /// <summary>
        /// Position and rotation are ignored here, while Unity places the clone with them.
        /// </summary>
        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation, Transform parent)
        {
            GameObject copie = original.Cloner(parent);
            copie.name += "(Clone)";
            return copie;
        }
    }

    public class GameObject : Object
    {
        public string name;
        public readonly Transform transform;
        internal readonly List<Component> composants = new List<Component>();
        bool actif = true;

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            composants.Add(transform);
        }

        public bool activeSelf
        {
            get { return actif; }
        }

        // Itself and every parent active.
        public bool activeInHierarchy
        {
            get { return actif && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            actif = value;
        }

        public T GetComponent<T>()
        {
            return composants.OfType<T>().FirstOrDefault();
        }

        /// <summary>
        /// Neither Awake nor OnEnable is called here, unlike Unity, which calls them when the
        /// component is added to an active object.
        /// </summary>
        public T AddComponent<T>() where T : MonoBehaviour, new()
        {
            T composant = new T();
            Attacher(composant, false);
            return composant;
        }

        // Fills the serialized fields (public or [SerializeField]) left null, as a scene load does:
        // arrays empty, strings "", UnityEvents new. A clone's UnityEvents are always new:
        // listeners added at run time are not copied.
        void Attacher(Component composant, bool clone)
        {
            composant.gameObject = this;
            for (Type type = composant.GetType(); type != typeof(MonoBehaviour); type = type.BaseType)
            {
                foreach (FieldInfo champ in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!champ.IsPublic && !champ.IsDefined(typeof(SerializeField), false))
                        continue;
                    object valeur = champ.GetValue(composant);
                    if (typeof(UnityEventBase).IsAssignableFrom(champ.FieldType) && (valeur == null || clone))
                        champ.SetValue(composant, Activator.CreateInstance(champ.FieldType));
                    else if (valeur == null && champ.FieldType == typeof(string))
                        champ.SetValue(composant, "");
                    else if (valeur == null && champ.FieldType.IsArray)
                        champ.SetValue(composant, Array.CreateInstance(champ.FieldType.GetElementType(), 0));
                }
            }
            composants.Add(composant);
            Boucle.Inscrire((MonoBehaviour)composant);
        }

        // Clones the tree and its components (Object.Instantiate).
        internal GameObject Cloner(Transform parent)
        {
            GameObject copie = new GameObject(name) { actif = actif };
            copie.transform.SetParent(parent);
            foreach (Component composant in composants.Skip(1))
                copie.Attacher(composant.Copier(), true);
            foreach (Transform enfant in transform.enfants)
                enfant.gameObject.Cloner(copie.transform);
            return copie;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform
        {
            get { return gameObject.transform; }
        }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        internal Component Copier()
        {
            return (Component)MemberwiseClone();
        }

        // What the start's `show` prints of this component; null: nothing.
        internal virtual string Decrire()
        {
            return null;
        }
    }

    public class Transform : Component
    {
        internal Transform parent;
        internal readonly List<Transform> enfants = new List<Transform>();

        public int childCount
        {
            get { return enfants.Count; }
        }

        public Transform GetChild(int index)
        {
            return enfants[index];
        }

        public void SetParent(Transform p)
        {
            // The object stays in its old parent's children here, and a null parent throws, unlike
            // Unity, which moves the object out of the old parent and takes null as the scene
            // root.
            parent = p;
            p.enfants.Add(this);
        }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        /// <summary>
        /// Returns nothing here, while Unity's StartCoroutine returns a Coroutine.
        /// </summary>
        public void StartCoroutine(IEnumerator routine)
        {
            Boucle.Lancer(routine, this);
        }

        public void StopAllCoroutines()
        {
            Boucle.Arreter(this);
        }

        public static void print(object message)
        {
            Debug.Log(message);
        }
    }
}
