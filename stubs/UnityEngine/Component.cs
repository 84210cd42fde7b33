// Stand-in for Unity's Component, Behaviour and MonoBehaviour (coroutines; messages are run by the player loop in Engine.cs).
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// A component takes its GameObject from Engine.constructingFor when it is constructed, so it
    /// must be built by the engine; the GetComponent calls forward to that GameObject.
    /// </summary>
    public class Component : Object
    {
        internal GameObject go;

        public Component() { go = Engine.constructingFor; }

        public GameObject gameObject => go;
        public Transform transform => go?.transform;
        public override string name { get => go != null ? go.name : base.name; set { if (go != null) go.name = value; else base.name = value; } }

        public T GetComponent<T>() => go.GetComponent<T>();
        public T[] GetComponents<T>() => go.GetComponents<T>();
        public T GetComponentInChildren<T>(bool includeInactive = false) => go.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => go.GetComponentsInChildren<T>(includeInactive);
    }

    public class Behaviour : Component
    {
        internal bool enabledFlag = true;

        public bool enabled
        {
            get => enabledFlag;
            set { if (enabledFlag == value) return; enabledFlag = value; Engine.EnabledChanged(this); }
        }

        public bool isActiveAndEnabled => enabledFlag && go != null && go.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, isLive, started;

        public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine, null);

        public void StopCoroutine(IEnumerator routine)
        {
            foreach (var c in Engine.coroutines.Where(c => ReferenceEquals(c.owner, this) && c.root == routine).ToList()) Engine.StopCoroutine(c);
        }

        public void StopCoroutine(Coroutine routine) { if (routine != null && ReferenceEquals(routine.owner, this)) Engine.StopCoroutine(routine); }

        public void StopAllCoroutines() => Engine.StopAllCoroutines(this);
    }
}
