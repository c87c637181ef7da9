// Stand-in for the Unity player's frame loop (UnityEngine): Start once before the first Update,
// Update every frame, coroutines, and the callbacks that other threads post (WebClient's events),
// run on the loop's thread between frames. An exception is logged and the loop goes on.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using System.Threading;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime { get; internal set; }
    }

    public class WaitForSeconds
    {
        internal readonly float secondes;

        public WaitForSeconds(float seconds)
        {
            secondes = seconds;
        }
    }

    public static class Boucle
    {
        class Routine
        {
            public IEnumerator corps;
            public Func<bool> prete;
            public int image;
            public MonoBehaviour script;
        }

        class Contexte : SynchronizationContext
        {
            public readonly ConcurrentQueue<Action> rappels = new ConcurrentQueue<Action>();

            public override void Post(SendOrPostCallback d, object state)
            {
                rappels.Enqueue(() => d(state));
            }

            public override void Send(SendOrPostCallback d, object state)
            {
                // Returns at once after queueing, unlike SynchronizationContext.Send, which runs
                // the callback before returning.
                Post(d, state);
            }

            public override SynchronizationContext CreateCopy()
            {
                return this;
            }
        }

        static readonly Stopwatch horloge = Stopwatch.StartNew();
        static List<MonoBehaviour> scripts = new List<MonoBehaviour>();
        static HashSet<MonoBehaviour> demarres = new HashSet<MonoBehaviour>();
        static List<Routine> routines = new List<Routine>();
        static Contexte contexte = new Contexte();
        static int image;
        static double derniere;

        internal static void Inscrire(MonoBehaviour script)
        {
            scripts.Add(script);
        }

        // Forgets the scene: its scripts, coroutines and pending callbacks.
        public static void Vider()
        {
            scripts = new List<MonoBehaviour>();
            demarres = new HashSet<MonoBehaviour>();
            routines = new List<Routine>();
            contexte = new Contexte();
        }

        // Runs one frame.
        public static void Image()
        {
            SynchronizationContext.SetSynchronizationContext(contexte);
            image++;
            double maintenant = horloge.Elapsed.TotalSeconds;
            // Not capped here, unlike Unity, where Time.maximumDeltaTime bounds deltaTime.
            Time.deltaTime = (float)(maintenant - derniere);
            derniere = maintenant;
            Action rappel;
            while (contexte.rappels.TryDequeue(out rappel))
                Proteger(rappel);
            Demarrer();
            foreach (MonoBehaviour script in scripts.ToArray())
                if (Actif(script) && demarres.Contains(script))
                    Appeler(script, "Update");
            foreach (Routine routine in routines.ToArray())
                if (routine.image < image && (routine.prete == null || routine.prete()) && !Avancer(routine))
                    routines.Remove(routine);
            // What this frame showed is started before the input that comes between frames
            Demarrer();
        }

        static void Demarrer()
        {
            foreach (MonoBehaviour script in scripts.ToArray())
                if (Actif(script) && demarres.Add(script))
                    Appeler(script, "Start");
        }

        internal static void Lancer(IEnumerator corps, MonoBehaviour script)
        {
            Routine routine = new Routine { corps = corps, script = script };
            if (Avancer(routine))
                routines.Add(routine);
        }

        internal static void Arreter(MonoBehaviour script)
        {
            routines.RemoveAll(routine => routine.script == script);
        }

        public static void Proteger(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                Debug.LogException(e is TargetInvocationException ? e.InnerException : e);
            }
        }

        static bool Actif(MonoBehaviour script)
        {
            return script.enabled && script.gameObject.activeInHierarchy;
        }

        // Start may be a coroutine (IEnumerator Start).
        static void Appeler(MonoBehaviour script, string nom)
        {
            MethodInfo methode = script.GetType().GetMethod(nom, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            if (methode != null)
                Proteger(() =>
                {
                    IEnumerator corps = methode.Invoke(script, null) as IEnumerator;
                    if (corps != null)
                        Lancer(corps, script);
                });
        }

        // Runs a coroutine to its next yield: null waits a frame, WaitForSeconds that long,
        // a WWW until it is done. False when the coroutine has ended.
        static bool Avancer(Routine routine)
        {
            bool suite = false;
            Proteger(() => suite = routine.corps.MoveNext());
            if (!suite)
                return false;
            routine.image = image;
            object attente = routine.corps.Current;
            WaitForSeconds delai = attente as WaitForSeconds;
            WWW requete = attente as WWW;
            if (delai != null)
            {
                double fin = horloge.Elapsed.TotalSeconds + delai.secondes;
                routine.prete = () => horloge.Elapsed.TotalSeconds >= fin;
            }
            else if (requete != null)
                routine.prete = () => requete.isDone;
            else
                routine.prete = null;
            return true;
        }
    }
}
