// Stand-in for Unity's Animator and StateMachineBehaviour (engine not rebuilt): view-declared states end after their length and call OnStateExit.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    // One state of an animator, as a view declares it:
    // { "name": "Show", "length": 0.5, "next": "Idle", "behaviours": [ "SuccessAnmFinish" ] }
    [Serializable]
    public class AnimatorStateEntry
    {
        public string name = "";
        // Seconds of game time (scaled, or unscaled with AnimatorUpdateMode.UnscaledTime) at speed 1.
        public float length = 1f;
        // A looping state never ends by itself; only a transition or Play leaves it.
        public bool loop;
        // State entered when this one ends; empty leaves the animator idle.
        public string next = "";
        // Type names of StateMachineBehaviour subclasses attached to the state.
        public List<string> behaviours = new List<string>();
    }

    // A transition taken when a parameter has a value:
    // { "from": "Stand", "to": "Hide", "parameter": "Stand", "value": false }
    // An empty "from" means any state.
    [Serializable]
    public class AnimatorTransitionEntry
    {
        public string from = "";
        public string to = "";
        public string parameter = "";
        public bool value = true;
    }

    public struct AnimatorStateInfo
    {
        readonly string m_name;
        readonly float m_length;
        readonly float m_normalizedTime;
        readonly bool m_loop;

        internal AnimatorStateInfo(string name, float length, float normalizedTime, bool loop)
        {
            m_name = name ?? "";
            m_length = length;
            m_normalizedTime = normalizedTime;
            m_loop = loop;
        }

        public float length { get { return m_length; } }
        public float normalizedTime { get { return m_normalizedTime; } }
        public bool loop { get { return m_loop; } }

        // Matches the state's name, or "Layer.State" written with the layer in front.
        public bool IsName(string name)
        {
            if (string.IsNullOrEmpty(name) || string.IsNullOrEmpty(m_name))
            {
                return false;
            }
            // Any prefix is accepted, so "Other.Show" matches a state named "Show"; Unity matches
            // only the bare name or the full path with the state's real layer name.
            return name == m_name || name.EndsWith("." + m_name, StringComparison.Ordinal);
        }
    }

    /// <summary>
    /// A plain class here, not a ScriptableObject as in Unity, so behaviours are made with
    /// Activator.CreateInstance from a type name and keep no serialized field values.
    /// </summary>
    public abstract class StateMachineBehaviour
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
        }

        public virtual void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
        }

        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
        }
    }

    public class Animator : Behaviour
    {
        // State entered whenever the animator is enabled and by Rebind; empty for none.
        public string defaultState = "";
        public List<AnimatorStateEntry> states = new List<AnimatorStateEntry>();
        public List<AnimatorTransitionEntry> transitions = new List<AnimatorTransitionEntry>();

        static readonly Dictionary<string, Type> s_behaviourTypes = new Dictionary<string, Type>();

        readonly Dictionary<string, bool> m_bools = new Dictionary<string, bool>();
        readonly Dictionary<string, List<StateMachineBehaviour>> m_behaviours = new Dictionary<string, List<StateMachineBehaviour>>();
        readonly Dictionary<string, AnimatorStateEntry> m_undeclared = new Dictionary<string, AnimatorStateEntry>();

        AnimatorStateEntry m_current;
        float m_stateTime;
        bool m_stopped;
        bool m_stateRequested;
        float m_speed = 1f;

        public float speed
        {
            get { return m_speed; }
            set { m_speed = value; }
        }

        public AnimatorUpdateMode updateMode { get; set; }

        // Starts the state from its beginning. The state that was playing is left without
        // OnStateExit, as an interrupted state.
        public void Play(string stateName)
        {
            m_stopped = false;
            m_stateRequested = true;
            Enter(FindState(stateName), 0f);
        }

        // Back to the default state with the parameters cleared; no state callbacks.
        public void Rebind()
        {
            m_bools.Clear();
            m_stopped = false;
            m_current = null;
            m_stateTime = 0f;
            if (!string.IsNullOrEmpty(defaultState))
            {
                Enter(FindState(defaultState), 0f);
            }
        }

        // Freezes the current state until the next Play or Rebind.
        public void Stop()
        {
            m_stopped = true;
        }

        public void SetBool(string name, bool value)
        {
            // An unknown name is added silently here, and GetBool gives false for one never set;
            // Unity warns that the parameter does not exist.
            m_bools[name] = value;
        }

        public bool GetBool(string name)
        {
            bool v;
            return m_bools.TryGetValue(name, out v) && v;
        }

        void OnEnable()
        {
            // A state asked for while the animator was off starts now; otherwise the default one.
            if (m_stateRequested)
            {
                return;
            }
            m_current = null;
            m_stateTime = 0f;
            if (!string.IsNullOrEmpty(defaultState))
            {
                Enter(FindState(defaultState), 0f);
            }
        }

        void OnDisable()
        {
            m_current = null;
            m_stateTime = 0f;
            m_stateRequested = false;
        }

        void Update()
        {
            m_stateRequested = false;
            if (m_stopped)
            {
                return;
            }
            if (TakeTransition())
            {
                return;
            }
            AnimatorStateEntry state = m_current;
            if (state == null)
            {
                return;
            }
            float dt = updateMode == AnimatorUpdateMode.UnscaledTime ? Time.unscaledDeltaTime : Time.deltaTime;
            m_stateTime += dt * m_speed;
            if (state.loop || m_stateTime < state.length)
            {
                List<StateMachineBehaviour> list = BehavioursOf(state);
                for (int i = 0; i < list.Count && m_current == state; i++)
                {
                    // The layer index is always 0, as only one layer is run; Unity passes the
                    // index of the layer that holds the state.
                    list[i].OnStateUpdate(this, InfoOf(state), 0);
                }
                return;
            }
            // The state has run its length.
            m_current = null;
            Exit(state);
            if (m_current == null && !string.IsNullOrEmpty(state.next) && isActiveAndEnabled)
            {
                Enter(FindState(state.next), 0f);
            }
        }

        bool TakeTransition()
        {
            for (int i = 0; transitions != null && i < transitions.Count; i++)
            {
                AnimatorTransitionEntry t = transitions[i];
                if (t == null || string.IsNullOrEmpty(t.to))
                {
                    continue;
                }
                string currentName = m_current != null ? m_current.name : "";
                if (!string.IsNullOrEmpty(t.from) && t.from != currentName)
                {
                    continue;
                }
                if (string.IsNullOrEmpty(t.from) && t.to == currentName)
                {
                    continue;
                }
                if (GetBool(t.parameter) != t.value)
                {
                    continue;
                }
                // The switch is instant, with OnStateExit and OnStateEnter in the same frame,
                // where a Unity transition with a duration blends both states and calls
                // OnStateExit only when it ends.
                AnimatorStateEntry left = m_current;
                m_current = null;
                if (left != null)
                {
                    Exit(left);
                }
                if (m_current == null && isActiveAndEnabled)
                {
                    Enter(FindState(t.to), 0f);
                }
                return true;
            }
            return false;
        }

        void Enter(AnimatorStateEntry state, float startTime)
        {
            m_current = state;
            m_stateTime = startTime;
            List<StateMachineBehaviour> list = BehavioursOf(state);
            for (int i = 0; i < list.Count && m_current == state; i++)
            {
                list[i].OnStateEnter(this, InfoOf(state), 0);
            }
        }

        void Exit(AnimatorStateEntry state)
        {
            AnimatorStateInfo info = new AnimatorStateInfo(state.name, state.length, state.length > 0f ? m_stateTime / state.length : 1f, state.loop);
            List<StateMachineBehaviour> list = BehavioursOf(state);
            for (int i = 0; i < list.Count; i++)
            {
                list[i].OnStateExit(this, info, 0);
            }
        }

        AnimatorStateInfo InfoOf(AnimatorStateEntry state)
        {
            float n = state.length > 0f ? m_stateTime / state.length : 1f;
            return new AnimatorStateInfo(state.name, state.length, n, state.loop);
        }

        // A state the view does not declare plays for the default length with no behaviours.
        AnimatorStateEntry FindState(string stateName)
        {
            // Unity's Play with a name it cannot find logs a warning and keeps the current state;
            // here the name becomes a state of its own.
            stateName = stateName ?? "";
            for (int i = 0; states != null && i < states.Count; i++)
            {
                AnimatorStateEntry s = states[i];
                if (s != null && (s.name == stateName || stateName.EndsWith("." + s.name, StringComparison.Ordinal)))
                {
                    return s;
                }
            }
            AnimatorStateEntry made;
            if (!m_undeclared.TryGetValue(stateName, out made))
            {
                made = new AnimatorStateEntry();
                made.name = stateName;
                m_undeclared[stateName] = made;
            }
            return made;
        }

        List<StateMachineBehaviour> BehavioursOf(AnimatorStateEntry state)
        {
            List<StateMachineBehaviour> list;
            if (m_behaviours.TryGetValue(state.name, out list))
            {
                return list;
            }
            list = new List<StateMachineBehaviour>();
            if (state.behaviours != null)
            {
                for (int i = 0; i < state.behaviours.Count; i++)
                {
                    Type type = FindBehaviourType(state.behaviours[i]);
                    if (type == null)
                    {
                        Debug.LogError("Animator on " + name + ": no StateMachineBehaviour type " + state.behaviours[i]);
                        continue;
                    }
                    list.Add((StateMachineBehaviour)Activator.CreateInstance(type, true));
                }
            }
            m_behaviours[state.name] = list;
            return list;
        }

        static Type FindBehaviourType(string typeName)
        {
            Type found;
            if (s_behaviourTypes.TryGetValue(typeName, out found))
            {
                return found;
            }
            Assembly[] assemblies = AppDomain.CurrentDomain.GetAssemblies();
            for (int i = 0; i < assemblies.Length && found == null; i++)
            {
                Type t = assemblies[i].GetType(typeName, false);
                if (t != null && typeof(StateMachineBehaviour).IsAssignableFrom(t))
                {
                    found = t;
                }
            }
            for (int i = 0; i < assemblies.Length && found == null; i++)
            {
                Type[] types;
                try
                {
                    types = assemblies[i].GetTypes();
                }
                catch (ReflectionTypeLoadException e)
                {
                    types = e.Types;
                }
                for (int j = 0; j < types.Length; j++)
                {
                    Type t = types[j];
                    if (t != null && t.Name == typeName && typeof(StateMachineBehaviour).IsAssignableFrom(t))
                    {
                        found = t;
                        break;
                    }
                }
            }
            if (found != null)
            {
                s_behaviourTypes[typeName] = found;
            }
            return found;
        }
    }
}
