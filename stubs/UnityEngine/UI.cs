// Part of the Unity engine stand-in: the UI module's components as plain holders, and UnityEvent with persistent calls.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        public Color color = Color.white;
    }

    public class Text : Graphic
    {
        public string text = "";
    }

    public class Image : Graphic
    {
        public Sprite sprite;
        public float fillAmount = 1;
    }

    public class Shadow : MonoBehaviour { }

    public class Button : MonoBehaviour
    {
        public bool interactable = true;
        [SerializeField] UnityEvent clickEvent = new UnityEvent();

        public UnityEvent onClick { get { return clickEvent; } }
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    [Serializable]
    public class PersistentCall
    {
        public Object target;
        public string methodName;
    }

    [Serializable]
    public abstract class UnityEventBase
    {
        // Serialized, so a copied hierarchy calls its own copies.
        [SerializeField] internal List<PersistentCall> persistentCalls = new List<PersistentCall>();
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) { listeners.Add(call); }

        public void Invoke()
        {
            // Only a parameterless instance method is looked up by name, while Unity's persistent
            // calls can also pass one fixed argument.
            foreach (PersistentCall call in persistentCalls.ToArray())
                if (call.target)
                    call.target.GetType().GetMethod(call.methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null)
                        .Invoke(call.target, null);
            foreach (UnityAction listener in listeners.ToArray())
                listener();
        }
    }
}

namespace UnityEditor.Events
{
    /// <summary>What the editor does when a scene author wires a button to a method.</summary>
    public static class UnityEventTools
    {
        public static void AddPersistentListener(UnityEngine.Events.UnityEvent unityEvent, UnityEngine.Events.UnityAction call)
        {
            unityEvent.persistentCalls.Add(new UnityEngine.Events.PersistentCall { target = (UnityEngine.Object)call.Target, methodName = call.Method.Name });
        }
    }
}
