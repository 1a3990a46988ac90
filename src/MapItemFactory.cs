/*
 * Singleton asset holding four Inspector-set sprite arrays. Their serialized order, and so their
 * Inspector order, is groups 1, 4, 2, 3.
 */
using UnityEngine;

public class MapItemFactory : SingletonScriptableObject<MapItemFactory>
{
    [SerializeField]
    private Sprite[] _group1;
    [SerializeField]
    private Sprite[] _group4;
    [SerializeField]
    private Sprite[] _group2;
    [SerializeField]
    private Sprite[] _group3;
}
