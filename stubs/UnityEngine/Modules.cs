// Stand-ins for the engine's smaller modules: navigation (UnityEngine.AI), the audio mixer
// (UnityEngine.Audio), UI events (UnityEngine.Events, UnityEngine.EventSystems), the UI base
// (UnityEngine.UI) and the serialization that Instantiate copies with (UnityEngine.Serialization).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine.AI
{
    public struct NavMeshHit
    {
        public Vector3 position;
    }

    public static class NavMesh
    {
        /// <summary>The walkable floor is the plane y = 0: the nearest point is straight below or above.</summary>
        public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int areaMask)
        {
            // maxDistance and areaMask are ignored and true is always returned, unlike Unity,
            // which returns false when no NavMesh point lies within maxDistance.
            hit = new NavMeshHit { position = new Vector3(sourcePosition.x, 0, sourcePosition.z) };
            return true;
        }
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixerSnapshot : Object
    {
        public AudioMixerSnapshot(string name)
        {
            this.name = name;
        }
    }

    public class AudioMixer : Object
    {
        readonly Dictionary<string, float> parameters = new Dictionary<string, float>();
        AudioMixerSnapshot current;

        public bool SetFloat(string name, float value)
        {
            // Any name is accepted; Unity returns false for a parameter the mixer does not expose.
            parameters[name] = value;
            return true;
        }

        /// <summary>The snapshot of the greatest weight is the one heard.</summary>
        public void TransitionToSnapshots(AudioMixerSnapshot[] snapshots, float[] weights, float timeToReach)
        {
            // timeToReach is ignored and the switch is immediate, whereas Unity blends the
            // snapshots over that time.
            AudioMixerSnapshot heard = snapshots[Array.IndexOf(weights, weights.Max())];
            if (heard != current)
            {
                current = heard;
                Engine.Print("audio snapshot " + heard.name);
            }
        }
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();
}

namespace UnityEngine.EventSystems
{
    public interface ICancelHandler
    {
    }
}

namespace UnityEngine.UI
{
    /// <summary>The base of what the UI draws.</summary>
    public class Graphic : MonoBehaviour
    {
    }
}

namespace UnityEngine.Serialization
{
    /// <summary>Copies a hierarchy as Instantiate does: every field not marked NonSerialized, with
    /// each reference into the original (also inside lists and arrays) pointed at the copy's counterpart.</summary>
    internal static class Cloner
    {
        internal static GameObject Clone(GameObject original)
        {
            Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            GameObject copy = Copy(original, map);
            foreach (KeyValuePair<Object, Object> pair in map.Where(p => p.Key is Component))
            {
                for (Type t = pair.Key.GetType(); t != typeof(Object); t = t.BaseType)
                {
                    foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        // Private fields without SerializeField are copied too, unlike Unity's
                        // Instantiate, which leaves them at their initial values.
                        if (!field.IsDefined(typeof(NonSerializedAttribute)))
                        {
                            field.SetValue(pair.Value, Map(field.GetValue(pair.Key), map));
                        }
                    }
                }
            }
            return copy;
        }

        static GameObject Copy(GameObject original, Dictionary<Object, Object> map)
        {
            GameObject copy = new GameObject(original.name) { layer = original.layer, tagName = original.tagName, activeSelf = original.activeSelf };
            map[original] = copy;
            map[original.transform] = copy.transform;
            foreach (Component c in original.components.Where(c => !(c is Transform)))
            {
                Component component = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.Attach(component);
                map[c] = component;
            }
            foreach (Transform child in original.transform.children)
            {
                Copy(child.gameObject, map).transform.SetParentKeepingLocal(copy.transform);
            }
            return copy;
        }

        static object Map(object value, Dictionary<Object, Object> map)
        {
            switch (value)
            {
                case Object o:
                    return map.TryGetValue(o, out Object copy) ? copy : o;
                case Array array:
                    Array arrayCopy = (Array)array.Clone();
                    for (int i = 0; i < array.Length; i++)
                    {
                        arrayCopy.SetValue(Map(array.GetValue(i), map), i);
                    }
                    return arrayCopy;
                case IList list when value.GetType().IsGenericType:
                    IList listCopy = (IList)Activator.CreateInstance(value.GetType());
                    foreach (object item in list)
                    {
                        listCopy.Add(Map(item, map));
                    }
                    return listCopy;
                default:
                    return value;
            }
        }
    }
}
