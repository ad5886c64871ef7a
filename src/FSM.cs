/*
 * Generic state machines over an owner of type T: FSMState subclasses receive Enter, Execute and
 * Exit calls with the owner, FSM keeps one current state plus the previous one, and StackedFSM
 * keeps a stack whose top is the running state. Configure must run first so the owner is set
 * before the first Enter; Update then calls Execute on the current or top state.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
public abstract class FSMState<T>
{
    public abstract void Enter(T entity);
    public abstract void Execute(T entity);
    public abstract void Exit(T entity);
    public abstract string Name();
}
public class FSM<T>
{
    private T owner;
    private FSMState<T> current;
    private FSMState<T> previous;
    public void Configure(T _owner, FSMState<T> s0)
    {
        owner = _owner;
        ChangeState(s0);
    }
    public void Update()
    {
        if (current != null)
        {
            current.Execute(owner);
        }
       
    }
    /// <summary>
    /// Order matters: previous is recorded, the old state exits, then the new one enters. Passing
    /// null exits the current state and leaves none.
    /// </summary>
    public void ChangeState(FSMState<T> newstate)
    {
        previous = current;
        if (current != null)
        {
            current.Exit(owner);
        }
        current = newstate;
        if (current != null)
        {
            current.Enter(owner);
        }
    }
    /// <summary>
    /// ChangeState records the current state as previous, so repeated calls swap back and forth:
    /// after A then B, revert gives A with previous B, and revert again gives B.
    /// </summary>
    public void RevertToPrevious()
    {
        if (previous != null)
        {
            ChangeState(previous);
        }
    }
    public FSMState<T> GetPrevious()
    {
        return previous;
    }
    public FSMState<T> GetCurrent()
    {
        return current;
    }
}
public class StackedFSM<T>
{
    private T owner;
    private Stack<FSMState<T>> statestack = new Stack<FSMState<T>>();
    public virtual void OnDestroy()
    {
        statestack.Clear();
    }
    public int GetStateCount()
    {
        return statestack.Count;
    }
    public void Configure(T _owner, FSMState<T> s0)
    {
        owner = _owner;
        PushState(s0);
    }
    public void ChangeState(FSMState<T> newstate)
    {
        // Exit current state
        FSMState<T> tempState = null;
        if (statestack.Count > 0)
        {
            tempState = statestack.Pop();
        }
        if (tempState != null)
        {
            tempState.Exit(owner);
        }
        // Assign new current state
        tempState = newstate;
        if (tempState != null)
        {
            statestack.Push(tempState);
            tempState.Enter(owner);
        }
    }
    /// <summary>
    /// Enters the new state without calling Exit on the one beneath; PopState later exits the top
    /// but does not call Enter again on the state it uncovers.
    /// </summary>
    public void PushState(FSMState<T> newstate)
    {
        // Assign new current state
        FSMState<T> tempState = newstate;
        if (tempState != null)
        {
            statestack.Push(tempState);
            tempState.Enter(owner);
        }
    }
    public void PopState()
    {
        FSMState<T> tempState = null;
        if (statestack.Count > 0)
        {
            tempState = statestack.Pop();
        }
        if (tempState != null)
        {
            tempState.Exit(owner);
        }
        if (statestack.Count > 0)
        {
            tempState = statestack.Peek();
        }
    }
    /// <summary>
    /// Stack.Peek throws on an empty stack, so call this only while a state is pushed.
    /// </summary>
    public FSMState<T> GetCurrent()
    {
        return statestack.Peek();
    }
    public void Update()
    {
        if (statestack.Count > 0)
        {
            FSMState<T> tempState = statestack.Peek();
            if (tempState != null)
            {
                tempState.Execute(owner);
            }
        }
    }
}
