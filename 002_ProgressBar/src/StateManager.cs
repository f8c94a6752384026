/*
 * Keeps the current ControlState in one lazily created shared instance, which the tip managers
 * read whenever they pick which hint to show.
 */
using UnityEngine;

public class StateManager{

    // 唯一实例
    private static StateManager _instance = null;

    public ControlState _currentControlState;

    public static StateManager GetInstance()
    {
        if (_instance == null)
        {
            _instance = new StateManager();
        }
        return _instance;
    }

    public void SetCurrentControlState(ControlState state)
    {
        _currentControlState = state;
    }

    public ControlState GetCurrentControlState()
    {
        return _currentControlState;
    }

}
