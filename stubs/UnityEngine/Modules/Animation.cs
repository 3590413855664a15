// Plain stand-in for the Unity engine written for this project: animators hold their parameters; no clip is played.
using System.Collections.Generic;

namespace UnityEngine
{
    public struct AnimatorStateInfo
    {
        internal int m_nameHash;

        public bool IsName(string name)
        {
            return Animator.StringToHash(name) == m_nameHash;
        }
    }

    public sealed class Animator : Behaviour
    {
        readonly Dictionary<string, int> m_ints = new Dictionary<string, int>();
        readonly Dictionary<string, float> m_floats = new Dictionary<string, float>();
        readonly Dictionary<string, bool> m_bools = new Dictionary<string, bool>();
        // No clip plays, so every transition ends at once in the controller's resting state,
        // "Idle", unless a state was played by name.
        string m_state = "Idle";

        public float speed { get; set; } = 1.0f;

        public static int StringToHash(string name)
        {
            return name == null ? 0 : name.GetHashCode();
        }

        public void SetTrigger(string name)
        {
            m_bools[name] = true;
        }

        public void ResetTrigger(string name)
        {
            m_bools[name] = false;
        }

        public void SetInteger(string name, int value)
        {
            m_ints[name] = value;
        }

        public int GetInteger(string name)
        {
            int v;
            return m_ints.TryGetValue(name, out v) ? v : 0;
        }

        public void SetFloat(string name, float value)
        {
            m_floats[name] = value;
        }

        public float GetFloat(string name)
        {
            float v;
            return m_floats.TryGetValue(name, out v) ? v : 0.0f;
        }

        public void Play(string stateName)
        {
            m_state = stateName;
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            return new AnimatorStateInfo { m_nameHash = StringToHash(m_state) };
        }
    }
}
