// Stand-in for the Common.FSM state machine library: named states with actions (OnEnter, OnUpdate,
// OnExit) and transitions by event; an event with no transition from the current state is ignored.
using System.Collections.Generic;

namespace Common.FSM
{
    public class FSM
    {
        readonly Dictionary<string, FSMState> states = new Dictionary<string, FSMState>();

        public string Name { get; }
        public FSMState CurrentState { get; private set; }

        public FSM(string name) { Name = name; }

        public FSMState AddState(string name) => states[name] = new FSMState(name, this);

        public void Start(string stateName) => Enter(states[stateName]);

        public void Update()
        {
            if (CurrentState == null) return;
            foreach (FSMAction action in CurrentState.actions.ToArray())
            {
                action.OnUpdate();
                if (action.GetOwner() != CurrentState) break;
            }
        }

        public void SendEvent(string eventId)
        {
            if (CurrentState == null || !CurrentState.transitions.TryGetValue(eventId, out FSMState next)) return;
            foreach (FSMAction action in CurrentState.actions) action.OnExit();
            Enter(next);
        }

        void Enter(FSMState state)
        {
            CurrentState = state;
            foreach (FSMAction action in state.actions) action.OnEnter();
        }
    }

    public class FSMState
    {
        internal readonly List<FSMAction> actions = new List<FSMAction>();
        internal readonly Dictionary<string, FSMState> transitions = new Dictionary<string, FSMState>();
        readonly FSM machine;

        public string Name { get; }

        internal FSMState(string name, FSM machine)
        {
            Name = name;
            this.machine = machine;
        }

        public void AddAction(FSMAction action) => actions.Add(action);
        public void AddTransition(string eventId, FSMState state) => transitions[eventId] = state;
        public void SendEvent(string eventId) => machine.SendEvent(eventId);
    }

    public class FSMAction
    {
        readonly FSMState owner;

        public FSMAction(FSMState owner) { this.owner = owner; }

        public FSMState GetOwner() => owner;
        public virtual void OnEnter() { }
        public virtual void OnUpdate() { }
        public virtual void OnExit() { }
    }
}
