/*
 * Applies sprite sets to the player's body parts and gun renderers. Hat and shirt skins both read
 * entries of the PlayerConfig skin config's SkinDatas by index. Each caches the last applied
 * index, so repeating the same index does nothing. The gun skin copies sprites from a GunData on
 * every call.
 */
using UnityEngine;

public class PlayerSkinComponent : MonoBehaviour
{
    #region Costume Skin
    [Header("Costume Skin")]
    [SerializeField]
    GameObject _hair = null;
    [SerializeField]
    SpriteRenderer _hat = null;

    [SerializeField]
    SpriteRenderer _eye1 = null;
    [SerializeField]
    SpriteRenderer _eye2 = null;
    [SerializeField]
    SpriteRenderer _eye3 = null;
    [SerializeField]
    SpriteRenderer _eye4 = null;

    [SerializeField]
    SpriteRenderer _face = null;
    [SerializeField]
    SpriteRenderer _mouth1 = null;
    [SerializeField]
    SpriteRenderer _mouth2 = null;
    [SerializeField]
    SpriteRenderer _mouth3 = null;
    [SerializeField]
    SpriteRenderer _mouth4 = null;

    [SerializeField]
    SpriteRenderer _shoulderL = null;
    [SerializeField]
    SpriteRenderer _shoulderR = null;
    [SerializeField]
    SpriteRenderer _armL = null;
    [SerializeField]
    SpriteRenderer _armR = null;
    [SerializeField]
    SpriteRenderer _handL = null;
    [SerializeField]
    SpriteRenderer _handR = null;

    [SerializeField]
    SpriteRenderer _body1 = null;
    [SerializeField]
    SpriteRenderer _body2 = null;
    [SerializeField]
    SpriteRenderer _body3 = null;
    [SerializeField]
    SpriteRenderer _body4 = null;
    [SerializeField]
    SpriteRenderer _body5 = null;
    [SerializeField]
    SpriteRenderer _body6 = null;
    [SerializeField]
    SpriteRenderer _body7 = null;

    [SerializeField]
    SpriteRenderer _thighL = null;
    [SerializeField]
    SpriteRenderer _thighR = null;
    [SerializeField]
    SpriteRenderer _legL = null;
    [SerializeField]
    SpriteRenderer _legR = null;
    #endregion Costume Skin

    #region Gun Skin
    [Header("Gun Skin")]
    [SerializeField]
    SpriteRenderer[] _gunSkinRefs = new SpriteRenderer[Configs.NumGunSkinSprite];
    #endregion

    /// <summary>
    /// Both start at -1 so the first call with any valid index applies the skin.
    /// </summary>
    int _hatIndex = -1;
    int _shirtIndex = -1;

    #region Public methods
    public void ApplyHatSkin(int hatIndex)
    {
        if (hatIndex == _hatIndex)
            return;
        _hatIndex = hatIndex;

        var config = SingletonScriptableObject<PlayerConfig>.Instance.SkinConfig;
        var data = config.SkinDatas[hatIndex];

        _hat.sprite = data.Hat;
        // A skin without a hat sprite hides the hat renderer and shows the hair instead; with a
        // hat, the hair is hidden.
        _hat.gameObject.SetActive(data.Hat != null);

        _hair.SetActive(data.Hat == null);
    }

    public void ApplyShirtSkin(int shirtIndex)
    {
        if (shirtIndex == _shirtIndex)
            return;
        _shirtIndex = shirtIndex;

        var config = SingletonScriptableObject<PlayerConfig>.Instance.SkinConfig;
        // Uses the same SkinDatas list as hats, but a different index may be passed, so face and
        // body can come from a different entry than the hat.
        var data = config.SkinDatas[shirtIndex];

        _eye1.sprite = data.Eye1;
        _eye2.sprite = data.Eye2;
        _eye3.sprite = data.Eye3;
        _eye4.sprite = data.Eye4;

        _mouth1.sprite = data.Mouth1;
        _mouth2.sprite = data.Mouth2;
        _mouth3.sprite = data.Mouth3;
        _mouth4.sprite = data.Mouth4;

        _face.sprite = data.Face;

        _shoulderL.sprite = data.ShoulderL;
        _shoulderR.sprite = data.ShoulderR;
        _armL.sprite = data.ArmL;
        _armR.sprite = data.ArmR;
        _handL.sprite = data.HandL;
        _handR.sprite = data.HandR;

        _body1.sprite = data.Body1;
        _body2.sprite = data.Body2;
        _body3.sprite = data.Body3;
        _body4.sprite = data.Body4;
        _body5.sprite = data.Body5;
        _body6.sprite = data.Body6;
        _body7.sprite = data.Body7;

        _thighL.sprite = data.ThighL;
        _thighR.sprite = data.ThighR;
        _legL.sprite = data.LegL;
        _legR.sprite = data.LegR;
    }

    public void ApplyGunSkin(GunData config)
    {
        // The GunData's SkinSprites must hold at least as many sprites as there are renderers
        // here, one per position.
        for (var i = 0; i < _gunSkinRefs.Length; i++)
        {
            _gunSkinRefs[i].sprite = config.SkinSprites[i];
        }
    }
    #endregion
}
