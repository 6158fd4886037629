// A stand-in of Unity's engine (UnityEngine), not the engine: the host's frame loop, which a
// program that stands in for Unity calls once a frame.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
    public static class EngineLoop
    {
        /// <summary>
        /// Seconds on the loop's clock; each frame moves it by 0.02.
        /// </summary>
        internal static float time { get; private set; }

        internal static int frameCount { get; private set; }

        /// <summary>
        /// One frame: FixedUpdate, then Update, on every MonoBehaviour alive when the frame starts
        /// and still alive when its turn comes.
        /// </summary>
        public static void Step()
        {
            List<Component> frame = new List<Component>(Component.s_live);
            foreach (string message in new[] { "FixedUpdate", "Update" })
            {
                foreach (Component component in frame)
                {
                    if (component is MonoBehaviour && component != null)
                    {
                        Send(component, message);
                    }
                }
            }
            time += 0.02f;
            frameCount++;
        }

        /// <summary>
        /// Calls the parameterless method of that name, public or not, declared nearest to the
        /// target's own type; only that one runs, as in Unity.
        /// </summary>
        internal static void Send(Component target, string message)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type type = target.GetType(); type != null; type = type.BaseType)
            {
                MethodInfo method = type.GetMethod(message, flags, null, Type.EmptyTypes, null);
                if (method != null)
                {
                    try
                    {
                        method.Invoke(target, null);
                    }
                    catch (TargetInvocationException e)
                    {
                        ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                    }
                    return;
                }
            }
        }
    }
}
