/*
 * Chains states: ending one begins the linked next state, if any.
 */
using UnityEngine;

public class GameState : MonoBehaviour
{
    public GameState nextState;

    public virtual void Begin()
    {

    }

    public virtual void End()
    {
        if (nextState)
            nextState.Begin();
    }
}
