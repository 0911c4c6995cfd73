// Stand-in for the Unity engine's player loop: frames, time, coroutines, and the few host-only
// entry points (load and unload a scene, run a frame, set a frame's input, register resources
// and prefabs) that the example and the tests use in place of the engine's player. Not Unity API.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        private readonly IEnumerator routine;
        private Coroutine caller;
        private bool waitingOnChild;
        private object wait;
        private float until;
        private int frame;
        private bool done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            this.routine = routine;
        }

        internal bool Ready(bool endOfFrame)
        {
            if (done || waitingOnChild || frame > Host.frameCount || (wait is WaitForEndOfFrame) != endOfFrame)
            {
                return false;
            }
            return !(wait is WaitForSeconds) || Time.time >= until;
        }

        /// <summary>
        /// Runs up to the next yield; a finished coroutine resumes the one that yielded it.
        /// </summary>
        internal void Step()
        {
            while (!done)
            {
                bool more;
                try
                {
                    more = routine.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    more = false;
                }
                if (done)
                {
                    return;
                }
                if (!more)
                {
                    Stop();
                    if (caller != null)
                    {
                        caller.waitingOnChild = false;
                        caller.Step();
                    }
                    return;
                }
                wait = routine.Current;
                if (wait is Coroutine child)
                {
                    if (child.done)
                    {
                        continue;
                    }
                    child.caller = this;
                    waitingOnChild = true;
                    return;
                }
                if (wait is WaitForSeconds seconds)
                {
                    until = Time.time + seconds.seconds;
                }
                frame = Host.frameCount + 1;
                return;
            }
        }

        internal void Stop()
        {
            done = true;
            Scene.coroutines.Remove(this);
        }
    }

    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static float timeScale { get; set; } = 1f;
    }

    /// <summary>
    /// Host-only: what the engine's player does around the scripts. Not Unity API.
    /// </summary>
    public static class Host
    {
        internal static int frameCount;
        internal static readonly Dictionary<string, Object> resources = new Dictionary<string, Object>();

        /// <summary>
        /// Exceptions that the scripts threw; the engine logs them and goes on, as Unity does.
        /// </summary>
        public static readonly List<Exception> Errors = new List<Exception>();

        /// <summary>
        /// The scene's objects, active or not, prefabs left out.
        /// </summary>
        public static IEnumerable<GameObject> Objects
        {
            get { return Scene.objects.FindAll(go => !go.inAsset); }
        }

        /// <summary>
        /// Loads a scene like Unity: build sets every field, then Awake runs on all that is active;
        /// Start comes with the first frame. The folder holds the saved PlayerPrefs and is
        /// Application.dataPath.
        /// </summary>
        public static void Load(string folder, Action build)
        {
            Application.dataPath = folder;
            PlayerPrefs.Open(Path.Combine(folder, "PlayerPrefs.json"));
            Scene.loading = true;
            try
            {
                build();
            }
            finally
            {
                Scene.loading = false;
            }
            foreach (GameObject go in Scene.objects.ToArray())
            {
                if (go.transform.parent == null && go.activeInHierarchy)
                {
                    Scene.AwakeTree(go);
                }
            }
        }

        public static void Unload()
        {
            foreach (Coroutine coroutine in Scene.coroutines.ToArray())
            {
                coroutine.Stop();
            }
            foreach (GameObject go in Scene.objects)
            {
                go.destroyed = true;
                go.components.ForEach(component => component.destroyed = true);
            }
            Scene.objects.Clear();
            Scene.pendingDestroy.Clear();
            resources.Clear();
            Errors.Clear();
            Input.Set(new Touch[0], new KeyCode[0], false);
            Time.time = 0f;
            Time.timeScale = 1f;
            frameCount = 0;
        }

        /// <summary>
        /// An asset: it is copied by Instantiate but never gets calls itself.
        /// </summary>
        public static void MarkPrefab(GameObject prefab)
        {
            prefab.asset = true;
        }

        public static void AddResource(string path, Object asset)
        {
            resources[path] = asset;
            if (asset is GameObject prefab)
            {
                MarkPrefab(prefab);
            }
        }

        /// <summary>
        /// The touches, the keys pressed and whether the finger is over the UI, for the next frame.
        /// </summary>
        public static void SetInput(Touch[] touches, KeyCode[] keysDown, bool pointerOverUI)
        {
            Input.Set(touches, keysDown, pointerOverUI);
        }

        /// <summary>
        /// One frame that lasts the given real seconds: Start, Update, coroutines, animation, end
        /// of frame, then the frame's Destroy calls.
        /// </summary>
        public static void Frame(float seconds)
        {
            frameCount++;
            Time.deltaTime = seconds * Time.timeScale;
            Time.time += Time.deltaTime;
            for (bool any = true; any;)
            {
                any = false;
                foreach (MonoBehaviour behaviour in Scene.Behaviours())
                {
                    if (behaviour.awoken && !behaviour.started && behaviour.isActiveAndEnabled)
                    {
                        behaviour.started = true;
                        Scene.Call(behaviour, "Start");
                        any = true;
                    }
                }
            }
            foreach (MonoBehaviour behaviour in Scene.Behaviours())
            {
                if (behaviour.started && behaviour.isActiveAndEnabled)
                {
                    Scene.Call(behaviour, "Update");
                }
            }
            Resume(false);
            foreach (GameObject go in Scene.objects.ToArray())
            {
                Animator animator = go.GetComponent<Animator>();
                if (animator != null && animator.isActiveAndEnabled)
                {
                    animator.Advance(Time.deltaTime);
                }
            }
            Resume(true);
            foreach (Object obj in Scene.pendingDestroy.ToArray())
            {
                Scene.DestroyNow(obj);
            }
            Scene.pendingDestroy.Clear();
            Input.Set(new Touch[0], new KeyCode[0], false);
        }

        private static void Resume(bool endOfFrame)
        {
            foreach (Coroutine coroutine in Scene.coroutines.ToArray())
            {
                if (coroutine.Ready(endOfFrame))
                {
                    coroutine.Step();
                }
            }
        }
    }
}
