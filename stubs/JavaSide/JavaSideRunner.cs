// Stand-in for the Java threads' hand-off to Unity's main thread: delivers UnitySendMessage calls
// and runs the Java sides' delays, on a hidden object kept across scene loads.
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace JavaSide
{
    internal sealed class JavaSideRunner : MonoBehaviour
    {
        static JavaSideRunner instance;
        static readonly Queue<(string target, string method, string message)> messages = new Queue<(string, string, string)>();

        /// <summary>The runner of the current world; made again after the engine is reset.</summary>
        internal static JavaSideRunner Instance
        {
            get
            {
                if (instance == null || !Engine.GameObjects.Contains(instance.gameObject))
                {
                    var go = new GameObject("[Java side]");
                    DontDestroyOnLoad(go);
                    instance = go.AddComponent<JavaSideRunner>();
                    messages.Clear();
                }
                return instance;
            }
        }

        internal static void Post(string target, string method, string message)
        {
            _ = Instance;
            messages.Enqueue((target, method, message));
        }

        internal static void Run(IEnumerator routine) => Instance.StartCoroutine(routine);

        void Update()
        {
            for (int n = messages.Count; n > 0 && messages.Count > 0; n--)
            {
                var (target, method, message) = messages.Dequeue();
                var go = GameObject.Find(target);
                if (go == null) Debug.LogWarning($"UnitySendMessage: object {target} not found");
                else go.SendMessage(method, message);
            }
        }
    }
}
