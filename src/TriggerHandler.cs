using System;
using UnityEngine;

/// <summary>
/// Added at run time to an object whose trigger contacts another object wants to hear of.
/// </summary>
public class TriggerHandler : MonoBehaviour
{
    public Action<Collider2D> OnEnter { get; set; }

    private void OnTriggerEnter2D(Collider2D col)
    {
        OnEnter(col);
    }
}
