/*
 * Holds an icon object and a title string set in the inspector, exposed read-only.
 */
using System;
using UnityEngine;

[Serializable]
public class ShopInspectorStatsData
{
    [SerializeField]
    private GameObject _icon;

    [SerializeField]
    private string _title;

    public GameObject Icon { get { return _icon; } }
    public string Title { get { return _title; } }
}
