// Stand-in for the game engine's object model: objects, components, transforms and behaviours,
// with the engine's lifecycle messages (Awake, OnEnable, OnDisable) sent as the engine sends them.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name { get; set; }
    }

    public class GameObject : Object
    {
        private readonly List<Component> components = new List<Component>();
        private bool activeSelfValue = true;

        public GameObject(string name)
        {
            this.name = name;
            tag = "Untagged";
            Transform t = new Transform();
            t.gameObject = this;
            components.Add(t);
        }

        public string tag { get; set; }
        public int layer { get; set; }

        public Transform transform
        {
            get { return (Transform)components[0]; }
        }

        public bool activeSelf
        {
            get { return activeSelfValue; }
        }

        public bool activeInHierarchy
        {
            get
            {
                Transform parent = transform.parent;
                return activeSelfValue && (parent == null || parent.gameObject.activeInHierarchy);
            }
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T();
            component.gameObject = this;
            components.Add(component);
            Behaviour behaviour = component as Behaviour;
            if (behaviour != null)
            {
                Engine.Register(behaviour);
                behaviour.Refresh();
            }
            return component;
        }

        public T GetComponent<T>() where T : class
        {
            foreach (Component c in components)
            {
                T found = c as T;
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }

        public void SetActive(bool value)
        {
            if (activeSelfValue == value)
            {
                return;
            }
            activeSelfValue = value;
            RefreshTree();
        }

        internal void RefreshTree()
        {
            foreach (Component c in components.ToArray())
            {
                Behaviour behaviour = c as Behaviour;
                if (behaviour != null)
                {
                    behaviour.Refresh();
                }
            }
            Transform t = transform;
            for (int i = 0; i < t.childCount; i++)
            {
                t.GetChild(i).gameObject.RefreshTree();
            }
        }
    }

    public class Component : Object
    {
        private GameObject owner;

        public GameObject gameObject
        {
            get { return owner; }
            internal set
            {
                owner = value;
                // The name is copied only once, here, so a later rename of the object does not
                // reach its components, unlike Unity, where a component's name is always its
                // GameObject's name.
                name = value.name;
            }
        }

        public Transform transform
        {
            get { return owner.transform; }
        }

        public T GetComponent<T>() where T : class
        {
            return owner.GetComponent<T>();
        }

        public bool CompareTag(string tag)
        {
            return owner.tag == tag;
        }
    }

    public class Transform : Component
    {
        private readonly List<Transform> children = new List<Transform>();
        private Transform parentValue;

        public Vector3 localPosition = Vector3.zero;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        public Transform parent
        {
            get { return parentValue; }
            set { SetParent(value); }
        }

        /// <summary>Keeps the world position and rotation, as the engine does by default.</summary>
        public void SetParent(Transform newParent)
        {
            // World scale is not kept: localScale stays as it was, whereas Unity's SetParent also
            // changes localScale so that the world scale stays the same where it can.
            Vector3 worldPosition = position;
            Quaternion worldRotation = rotation;
            if (parentValue != null)
            {
                parentValue.children.Remove(this);
            }
            parentValue = newParent;
            if (newParent != null)
            {
                newParent.children.Add(this);
            }
            position = worldPosition;
            rotation = worldRotation;
            gameObject.RefreshTree();
        }

        public Vector3 position
        {
            get { return parentValue == null ? localPosition : parentValue.TransformPoint(localPosition); }
            set { localPosition = parentValue == null ? value : parentValue.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return parentValue == null ? localRotation : parentValue.rotation * localRotation; }
            set { localRotation = parentValue == null ? value : Quaternion.Inverse(parentValue.rotation) * value; }
        }

        public Vector3 forward
        {
            get { return rotation * Vector3.forward; }
            set { rotation = Quaternion.LookRotation(value); }
        }

        public Vector3 right
        {
            get { return rotation * Vector3.right; }
        }

        public Vector3 lossyScale
        {
            get { return parentValue == null ? localScale : Vector3.Scale(parentValue.lossyScale, localScale); }
        }

        public int childCount
        {
            get { return children.Count; }
        }

        public Transform GetChild(int index)
        {
            return children[index];
        }

        /// <summary>Finds a descendant by a path of child names such as "a/b/c".</summary>
        public Transform Find(string path)
        {
            Transform current = this;
            foreach (string part in path.Split('/'))
            {
                Transform next = null;
                foreach (Transform child in current.children)
                {
                    if (child.gameObject.name == part)
                    {
                        next = child;
                        break;
                    }
                }
                if (next == null)
                {
                    return null;
                }
                current = next;
            }
            return current;
        }

        public Vector3 TransformPoint(Vector3 point)
        {
            // Scales by the combined lossyScale and then rotates by the world rotation, which
            // matches Unity's matrix chain only while no rotated child sits under a parent whose
            // scale differs between axes.
            return position + rotation * Vector3.Scale(lossyScale, point);
        }

        public Vector3 InverseTransformPoint(Vector3 point)
        {
            Vector3 local = Quaternion.Inverse(rotation) * (point - position);
            Vector3 scale = lossyScale;
            return new Vector3(local.x / scale.x, local.y / scale.y, local.z / scale.z);
        }
    }

    public class Behaviour : Component
    {
        private bool enabledValue = true;
        internal bool awoken;
        internal bool live;
        internal bool started;

        public bool enabled
        {
            get { return enabledValue; }
            set
            {
                if (enabledValue == value)
                {
                    return;
                }
                enabledValue = value;
                Refresh();
            }
        }

        /// <summary>Sends Awake when the object is first active, then OnEnable or OnDisable as
        /// active-and-enabled changes.</summary>
        internal void Refresh()
        {
            bool active = gameObject.activeInHierarchy;
            if (active && !awoken)
            {
                awoken = true;
                Send("Awake");
            }
            bool shouldLive = awoken && active && enabledValue;
            if (shouldLive && !live)
            {
                live = true;
                Send("OnEnable");
            }
            else if (!shouldLive && live)
            {
                live = false;
                Send("OnDisable");
            }
            MonoBehaviour mono = this as MonoBehaviour;
            if (!active && mono != null)
            {
                mono.StopAllCoroutines();
            }
        }

        internal void Send(string message)
        {
            for (Type type = GetType(); type != null && type != typeof(Behaviour); type = type.BaseType)
            {
                MethodInfo method = type.GetMethod(message, BindingFlags.Instance | BindingFlags.Public
                    | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                if (method != null)
                {
                    // An exception from the message is rethrown unwrapped to whatever sent it
                    // (RunFrame, AddComponent, SetActive or enabled), whereas Unity logs the
                    // exception and carries on with the other scripts.
                    method.Invoke(this, BindingFlags.DoNotWrapExceptions, null, null, null);
                    return;
                }
            }
        }
    }
}
