// Part of the engine stand-in: Animator, StateMachineBehaviour and AnimatorStateInfo. No animation
// clips: the Animator keeps its parameters, and runs the states the scene gives it (AddState), each
// active while a bool parameter is true, calling its StateMachineBehaviour as the engine does.
using System.Collections.Generic;

namespace UnityEngine
{
    public struct AnimatorStateInfo
    {
        public float normalizedTime; // time in state / length; 1.5 = halfway through the second loop
        public float length;
    }

    public class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
    }

    public class Animator : Behaviour
    {
        class State
        {
            public StateMachineBehaviour behaviour;
            public string parameter;
            public float length, time;
            public bool active;
            public AnimatorStateInfo Info => new AnimatorStateInfo { normalizedTime = length > 0 ? time / length : 0, length = length };
        }

        public float speed = 1;
        Dictionary<string, float> floats = new Dictionary<string, float>();
        Dictionary<string, bool> bools = new Dictionary<string, bool>();
        Dictionary<string, int> ints = new Dictionary<string, int>();
        HashSet<string> triggers = new HashSet<string>();
        List<State> states = new List<State>();

        public void SetFloat(string name, float value) { floats[name] = value; }
        public float GetFloat(string name) => floats.TryGetValue(name, out float v) ? v : 0;
        public void SetBool(string name, bool value) { bools[name] = value; }
        public bool GetBool(string name) => bools.TryGetValue(name, out bool v) && v;
        public void SetInteger(string name, int value) { ints[name] = value; }
        public int GetInteger(string name) => ints.TryGetValue(name, out int v) ? v : 0;
        // No transitions consume a trigger here: it stays set until ResetTrigger.
        public void SetTrigger(string name) { triggers.Add(name); }
        public void ResetTrigger(string name) { triggers.Remove(name); }
        public bool GetTrigger(string name) => triggers.Contains(name);

        // Host: a state entered while the bool parameter is true, lasting length seconds a loop.
        public void AddState(StateMachineBehaviour smb, string boolParameter, float length)
        {
            if (smb == null) return;
            states.Add(new State { behaviour = smb, parameter = boolParameter, length = length });
        }

        protected internal override void EngineUpdate()
        {
            foreach (State s in states.ToArray())
            {
                if (GetBool(s.parameter))
                {
                    if (!s.active) { s.active = true; s.time = 0; s.behaviour.OnStateEnter(this, s.Info, 0); }
                    else { s.time += Time.deltaTime * speed; s.behaviour.OnStateUpdate(this, s.Info, 0); }
                }
                else if (s.active)
                {
                    s.active = false;
                    s.behaviour.OnStateExit(this, s.Info, 0);
                    s.time = 0;
                }
            }
        }

        // A copy made by Instantiate gets its own parameters, and states (not yet entered) with their own behaviours.
        protected internal override void OnCloned()
        {
            floats = new Dictionary<string, float>(floats);
            bools = new Dictionary<string, bool>(bools);
            ints = new Dictionary<string, int>(ints);
            triggers = new HashSet<string>(triggers);
            var copies = new List<State>();
            foreach (State s in states)
                copies.Add(new State { behaviour = (StateMachineBehaviour)s.behaviour.Copy(), parameter = s.parameter, length = s.length });
            states = copies;
        }
    }
}
