/*
 * Maps each state to optional enter, exit and update callbacks. ChangeState runs the old state's
 * exit and then the new state's enter, and Update ticks only the current state's update.
 */
using System;
using System.Collections.Generic;

// 简单状态机：每个状态可挂进入、退出、更新三个回调（都可为空）
public class SimpleStateMachine<T>
{
    readonly Dictionary<T, (Action enter, Action exit, Action update)> states = new Dictionary<T, (Action, Action, Action)>();

    /// <summary>
    /// Starts at default(T) without any enter call.
    /// </summary>
    public T curState { get; private set; }

    // 重复注册同一状态时覆盖旧的
    public void Register(T state, Action onEnter, Action onExit, Action onUpdate)
    {
        states[state] = (onEnter, onExit, onUpdate);
    }

    // 切到同一状态也会重新进入；没注册的状态只记录
    public void ChangeState(T state)
    {
        if (states.TryGetValue(curState, out var old)) old.exit?.Invoke();
        curState = state;
        if (states.TryGetValue(state, out var now)) now.enter?.Invoke();
    }

    public void Update()
    {
        if (states.TryGetValue(curState, out var s)) s.update?.Invoke();
    }
}
