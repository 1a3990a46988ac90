/*
 * Enter and exit callbacks for four sides, each receiving the Collider2D involved in the contact.
 */
using UnityEngine;

public interface ICollisionListener
{
    void OnEnterTop(Collider2D col);
    void OnEnterBottom(Collider2D col);
    void OnEnterRight(Collider2D col);
    void OnEnterLeft(Collider2D col);
    void OnExitBottom(Collider2D col);
    void OnExitTop(Collider2D col);
    void OnExitRight(Collider2D col);
    void OnExitLeft(Collider2D col);
}
