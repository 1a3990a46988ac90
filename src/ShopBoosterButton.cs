/*
 * Declares a MonoBehaviour that has no members, so it adds no behaviour of its own.
 */
using UnityEngine;
using Random = UnityEngine.Random;
using DG.Tweening;

public class ShopBoosterButton : MonoBehaviour {

}
