// A stand-in for the Unity engine: the host's part, which the engine and the editor would otherwise do.
// It runs frames, starts an empty world, holds the scene builders and the quit flag, and sets a
// [SerializeField] field as the inspector does. Not Unity's API.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.AI;

namespace UnityEngine
{
    public static class Host
    {
        // What SceneManager.LoadScene(index) builds; scenes are built in code.
        public static readonly Dictionary<int, Action> Scenes = new Dictionary<int, Action>();

        public static bool QuitCalled { get; internal set; }

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly HashSet<Object> doomed = new HashSet<Object>();
        internal static int? sceneToLoad;
        static readonly List<Routine> routines = new List<Routine>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();
        static int frame;
        static double now;

        public static void NewWorld()
        {
            objects.Clear();
            doomed.Clear();
            routines.Clear();
            touching.Clear();
            Scenes.Clear();
            sceneToLoad = null;
            QuitCalled = false;
            frame = 0;
            now = 0;
            Time.time = Time.deltaTime = 0;
        }

        public static void SetField(object target, string field, object value) =>
            target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);

        public static void Step(float deltaTime)
        {
            frame++;
            now += deltaTime;
            Time.time = (float)now;
            Time.deltaTime = deltaTime;

            List<MonoBehaviour> behaviours = Live<MonoBehaviour>();
            // Awake runs here, at the start of the next Step, for each newly live behaviour. This
            // is unlike Unity, which calls Awake as soon as an active object is created or
            // instantiated.
            foreach (MonoBehaviour behaviour in behaviours.Where(b => !b.awoken))
            {
                behaviour.awoken = true;
                Call(behaviour, "Awake");
            }
            foreach (MonoBehaviour behaviour in behaviours.Where(b => !b.started && b.enabled))
            {
                behaviour.started = true;
                Call(behaviour, "Start");
            }
            Contacts();
            foreach (MonoBehaviour behaviour in Live<MonoBehaviour>().Where(b => b.started && b.enabled))
            {
                Call(behaviour, "Update");
            }
            foreach (Routine routine in routines.ToArray())
            {
                // A routine stops only when its owner is destroyed, unlike Unity, which also stops
                // it when the owner's GameObject is deactivated.
                if (routine.owner.destroyed || routine.frame < frame && routine.due <= now + 1e-6 && !routine.Next())
                {
                    routines.Remove(routine);
                }
            }
            foreach (NavMeshAgent agent in Live<NavMeshAgent>().Where(a => a.enabled))
            {
                agent.Move(deltaTime);
            }

            foreach (Object obj in doomed)
            {
                Remove(obj);
            }
            doomed.Clear();
            if (sceneToLoad is int index)
            {
                sceneToLoad = null;
                objects.ToList().ForEach(Remove);
                Scenes[index]();
            }
        }

        // Components of active objects, as they stand now.
        internal static List<T> Live<T>() => objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components).OfType<T>().ToList();

        static void Remove(Object obj)
        {
            obj.destroyed = true;
            if (obj is GameObject gameObject)
            {
                gameObject.transform.children.ToList().ForEach(child => Remove(child.gameObject));
                gameObject.transform.SetParent(null);
                gameObject.components.ForEach(c => c.destroyed = true);
                objects.Remove(gameObject);
            }
            else if (obj is Component component)
            {
                component.gameObject.components.Remove(component);
            }
        }

        // Overlapping spheres: trigger enter and exit where either is a trigger, collision stay where neither is.
        static void Contacts()
        {
            List<SphereCollider> spheres = Live<SphereCollider>().Where(c => c.enabled).ToList();
            var overlapping = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < spheres.Count; i++)
            {
                for (int j = i + 1; j < spheres.Count; j++)
                {
                    SphereCollider a = spheres[i], b = spheres[j];
                    if (a.gameObject == b.gameObject || Vector3.Distance(a.transform.position, b.transform.position) > a.radius + b.radius)
                    {
                        continue;
                    }
                    // Only OnCollisionStay is sent, and no Rigidbody is needed. This is unlike
                    // Unity, which also sends OnCollisionEnter and OnCollisionExit and needs a
                    // Rigidbody in the pair.
                    if (!a.isTrigger && !b.isTrigger)
                    {
                        Tell(a, "OnCollisionStay", new Collision(b));
                        Tell(b, "OnCollisionStay", new Collision(a));
                    }
                    else if (overlapping.Add((a, b)) && !touching.Contains((a, b)))
                    {
                        Tell(a, "OnTriggerEnter", b);
                        Tell(b, "OnTriggerEnter", a);
                    }
                }
            }
            // A sphere that was disabled or destroyed drops out with no message.
            foreach ((Collider a, Collider b) in touching.Where(p => !overlapping.Contains(p) && spheres.Contains(p.Item1) && spheres.Contains(p.Item2)))
            {
                Tell(a, "OnTriggerExit", b);
                Tell(b, "OnTriggerExit", a);
            }
            touching = overlapping;
        }

        static void Tell(Collider collider, string message, object argument) =>
            collider.gameObject.components.OfType<MonoBehaviour>().ToList().ForEach(b => Call(b, message, argument));

        // Messages and coroutines are found by name, private ones too.
        internal static object Call(MonoBehaviour behaviour, string name, object argument = null)
        {
            (Type, string) key = (behaviour.GetType(), name);
            if (!methods.TryGetValue(key, out MethodInfo method))
            {
                methods[key] = method = key.Item1.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                    .FirstOrDefault(m => m.Name == name && m.GetParameters().Length == (argument is null ? 0 : 1));
            }
            return method?.Invoke(behaviour, BindingFlags.DoNotWrapExceptions, null, argument is null ? null : new[] { argument }, null);
        }

        internal static void Run(MonoBehaviour owner, IEnumerator routine)
        {
            var started = new Routine { owner = owner, routine = routine };
            if (started.Next())
            {
                routines.Add(started);
            }
        }

        // A routine resumes in a later frame, once the time it waits for has passed.
        class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator routine;
            public int frame;
            public double due;

            public bool Next()
            {
                if (!routine.MoveNext())
                {
                    return false;
                }
                frame = Host.frame;
                due = now + (routine.Current is WaitForSeconds wait ? wait.seconds : 0);
                return true;
            }
        }
    }
}
