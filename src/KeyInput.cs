/*
 * Turns keyboard input into ControlButtonPressed and ControlButtonReleased broadcasts carrying a
 * ControlButtonType. A or the left arrow maps to Left, D or the right arrow to Right, J to Attack,
 * Space to Jump and Return to Skill.
 */
using UnityEngine;

public class KeyInput : MonoBehaviour
{

    void OnButtonPressed(ControlButtonType type)
    {
        Messenger.Broadcast(EventID.ControlButtonPressed, type);
    }

    void OnButtonReleased(ControlButtonType type)
    {
        Messenger.Broadcast(EventID.ControlButtonReleased, type);
    }

    void Update()
    {
        // Each key is checked separately. Holding A and LeftArrow together broadcasts two Left
        // presses, and releasing either one broadcasts a Left release while the other is still
        // held.
        if (Input.GetKeyDown(KeyCode.A) || Input.GetKeyDown(KeyCode.LeftArrow))
        {
            OnButtonPressed(ControlButtonType.Left);
        }
        if (Input.GetKeyUp(KeyCode.A) || Input.GetKeyUp(KeyCode.LeftArrow))
        {
            OnButtonReleased(ControlButtonType.Left);
        }

        if (Input.GetKeyDown(KeyCode.D) || Input.GetKeyDown(KeyCode.RightArrow))
        {
            OnButtonPressed(ControlButtonType.Right);
        }
        if (Input.GetKeyUp(KeyCode.D) || Input.GetKeyUp(KeyCode.RightArrow))
        {
            OnButtonReleased(ControlButtonType.Right);
        }

        if (Input.GetKeyDown(KeyCode.J))
        {
            OnButtonPressed(ControlButtonType.Attack);
        }
        if (Input.GetKeyUp(KeyCode.J))
        {
            OnButtonReleased(ControlButtonType.Attack);
        }

        if (Input.GetKeyDown(KeyCode.Space))
        {
            OnButtonPressed(ControlButtonType.Jump);
        }
        if (Input.GetKeyUp(KeyCode.Space))
        {
            OnButtonReleased(ControlButtonType.Jump);
        }

        if (Input.GetKeyDown(KeyCode.Return))
        {
            OnButtonPressed(ControlButtonType.Skill);
        }
        if (Input.GetKeyUp(KeyCode.Return))
        {
            OnButtonReleased(ControlButtonType.Skill);
        }

    }

}
