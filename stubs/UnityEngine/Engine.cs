// Stand-in for the Unity engine (not Unity): the engine's own part, frames at a fixed time step,
// Awake/Start/Update called by name and coroutines, so that the scripts run as they would in Unity.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>
    /// The one entry that drives the world: Frame runs one frame, Run runs frames for a number of
    /// seconds of game time, Reset clears the world between tests.
    /// </summary>
    public static class Engine
    {
        public const float FrameTime = 0.02f;

        internal static List<GameObject> s_objects = new List<GameObject>();
        static List<Routine> s_routines = new List<Routine>();
        internal static double s_time;

        internal class Routine
        {
            internal MonoBehaviour m_owner;
            internal IEnumerator m_body;
            internal Coroutine m_handle = new Coroutine();
            internal object m_wait;
            internal double m_resumeAt;

            internal bool Ready()
            {
                if (m_wait is WaitForSeconds)
                {
                    return s_time >= m_resumeAt - 1e-6;
                }
                return !(m_wait is Coroutine child) || child.m_done;
            }

            internal void Step()
            {
                if (!m_body.MoveNext())
                {
                    m_handle.m_done = true;
                    s_routines.Remove(this);
                    return;
                }
                m_wait = m_body.Current;
                if (m_wait is WaitForSeconds wait)
                {
                    m_resumeAt = s_time + wait.m_seconds;
                }
            }
        }

        public static void Frame()
        {
            s_time += FrameTime;
            Time.time = (float)s_time;
            // Each frame advances time by exactly 0.02 seconds, so Time.deltaTime is constant in
            // this stub, unlike Unity, where it follows the real frame duration.
            Time.deltaTime = FrameTime;

            foreach (MonoBehaviour behaviour in LiveBehaviours().Where(b => !b.m_started).ToList())
            {
                if (Live(behaviour) && !behaviour.m_started)
                {
                    behaviour.m_started = true;
                    Call(behaviour, "Start");
                }
            }
            foreach (MonoBehaviour behaviour in LiveBehaviours().Where(b => b.m_started).ToList())
            {
                if (Live(behaviour))
                {
                    Call(behaviour, "Update");
                }
            }
            foreach (Routine routine in s_routines.ToList())
            {
                if (s_routines.Contains(routine) && routine.Ready())
                {
                    routine.Step();
                }
            }
        }

        public static void Run(float seconds)
        {
            int frames = (int)Math.Round(seconds / FrameTime);
            for (int i = 0; i < frames; i++)
            {
                Frame();
            }
        }

        /// <summary>
        /// Every object destroyed, time back to 0, no active scene.
        /// </summary>
        public static void Reset()
        {
            LoadScene(null);
            s_routines.Clear();
            s_time = 0;
            Time.time = 0;
            Time.deltaTime = 0;
        }

        internal static void LoadScene(string sceneName)
        {
            // The objects are destroyed and the scene name is set at once, within this call;
            // Unity's SceneManager.LoadScene completes the switch only in a later frame.
            foreach (GameObject gameObject in s_objects.ToList())
            {
                Object.Destroy(gameObject);
            }
            SceneManager.s_activeScene = sceneName;
        }

        static bool Live(MonoBehaviour behaviour)
        {
            return !behaviour.m_destroyed && behaviour.gameObject.activeInHierarchy;
        }

        static IEnumerable<MonoBehaviour> LiveBehaviours()
        {
            return s_objects.SelectMany(o => o.m_components).OfType<MonoBehaviour>().Where(b => b.m_awoken && Live(b));
        }

        // The most derived method of that name with no parameters, private or public.
        static void Call(MonoBehaviour behaviour, string method)
        {
            for (Type type = behaviour.GetType(); type != typeof(MonoBehaviour); type = type.BaseType)
            {
                MethodInfo info = type.GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                if (info != null)
                {
                    try
                    {
                        // A Start declared to return IEnumerator is invoked here, but its
                        // enumerator is dropped, so its body never runs; Unity runs such a Start
                        // as a coroutine.
                        info.Invoke(behaviour, null);
                    }
                    catch (TargetInvocationException e)
                    {
                        System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                    }
                    return;
                }
            }
        }

        internal static void AwakeTree(GameObject gameObject)
        {
            if (!gameObject.activeInHierarchy)
            {
                return;
            }
            foreach (MonoBehaviour behaviour in gameObject.m_components.OfType<MonoBehaviour>().Where(b => !b.m_awoken).ToList())
            {
                behaviour.m_awoken = true;
                Call(behaviour, "Awake");
            }
            foreach (Transform child in gameObject.transform.m_children.ToList())
            {
                AwakeTree(child.gameObject);
            }
        }

        internal static void DestroyObject(GameObject gameObject)
        {
            foreach (Transform child in gameObject.transform.m_children.ToList())
            {
                DestroyObject(child.gameObject);
            }
            gameObject.transform.parent = null;
            gameObject.m_destroyed = true;
            foreach (Component component in gameObject.m_components)
            {
                component.m_destroyed = true;
            }
            s_objects.Remove(gameObject);
            StopInactive();
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator body)
        {
            if (!Live(owner))
            {
                Debug.Log("Coroutine couldn't be started because the game object '" + owner.gameObject.name + "' is inactive!");
                return null;
            }
            Routine routine = new Routine { m_owner = owner, m_body = body };
            s_routines.Add(routine);
            routine.Step();
            return routine.m_handle;
        }

        internal static void StopCoroutines(Predicate<Routine> match)
        {
            s_routines.RemoveAll(match);
        }

        // A coroutine stops when its object is deactivated or destroyed.
        internal static void StopInactive()
        {
            StopCoroutines(r => !Live(r.m_owner));
        }
    }
}
