/*
 * A state machine keyed by T whose states are components added to a GameObject. ChangeState exits
 * the current state and enters the next, passing up to three parameters. Unknown ids are ignored.
 * RemoveAllState exits the current state, destroys every state component and resets the id to
 * default(T).
 */
using System.Collections.Generic;
using UnityEngine;

public class FSMSystem<T>
{
	private Dictionary<T, FSMState<T>> _states = new Dictionary<T, FSMState<T>>();
	private FSMState<T> _currentState;
	private T _currentStateID;

	// true: a change to the current state is ignored
	public bool EqualsExit = true;

	public void AddState<S>(GameObject go, T id) where S : FSMState<T>
	{
		S state = go.AddComponent<S>();
		state.Fsm = this;
		// Re-adding an id replaces the mapping but leaves the earlier component on the object.
		_states[id] = state;
	}

	public void RemoveAllState()
	{
		if (_currentState != null)
			_currentState.Exit();
		foreach (FSMState<T> state in _states.Values)
			Object.Destroy(state);
		_states.Clear();
		_currentState = null;
		_currentStateID = default(T);
	}

	public int GetCountState()
	{
		return _states.Count;
	}

	public FSMState<T> GetCurrentState()
	{
		return _currentState;
	}

	public T GetCurrentStateID()
	{
		return _currentStateID;
	}

	public void ChangeState(T id, object param1 = null, object param2 = null, object param3 = null)
	{
		FSMState<T> next;
		if (!_states.TryGetValue(id, out next))
			return;
		// With EqualsExit true, asking for the current id does nothing; set it false to exit and
		// re-enter.
		if (EqualsExit && _currentState != null && EqualityComparer<T>.Default.Equals(_currentStateID, id))
			return;
		if (_currentState != null)
			_currentState.Exit();
		// The current state is switched before Enter, so code called from Enter sees the new state
		// as current.
		_currentState = next;
		_currentStateID = id;
		next.Enter(param1, param2, param3);
	}
}
