/*
 * Serializable costume data kept inside the player config: an array of SkinData, each a full set
 * of body-part sprites. Every sprite sits in a private serialized field, so Unity's inspector and
 * asset loading fill it, and a read-only property beside it exposes the value. The class holds no
 * logic; which entry to show, and how its sprites reach renderers, is decided by its users.
 */
using System;
using UnityEngine;

/// <summary>
/// The hero's costumes, part of PlayerConfig; hats and shirts both index SkinDatas (a hat uses only
/// Hat, a null Hat shows the hair).
/// </summary>
[Serializable]
public class PlayerSkinConfig
{
    /// <summary>
    /// The sprites of one costume, one per body part renderer of PlayerSkinComponent.
    /// </summary>
    [Serializable]
    public class SkinData
    {
        /// <summary>
        /// Each line pairs a private serialized field with its getter, 27 parts in all. Renaming a
        /// field loses data already saved under the old name unless Unity is told of the rename.
        /// </summary>
        [SerializeField] private Sprite _hat; public Sprite Hat { get { return _hat; } }
        /// <summary>
        /// Nothing in this class relates the numbered eye, mouth and body variants to one another;
        /// each is read on its own.
        /// </summary>
        [SerializeField] private Sprite _eye1; public Sprite Eye1 { get { return _eye1; } }
        [SerializeField] private Sprite _eye2; public Sprite Eye2 { get { return _eye2; } }
        [SerializeField] private Sprite _eye3; public Sprite Eye3 { get { return _eye3; } }
        [SerializeField] private Sprite _eye4; public Sprite Eye4 { get { return _eye4; } }
        [SerializeField] private Sprite _mouth1; public Sprite Mouth1 { get { return _mouth1; } }
        [SerializeField] private Sprite _mouth2; public Sprite Mouth2 { get { return _mouth2; } }
        [SerializeField] private Sprite _mouth3; public Sprite Mouth3 { get { return _mouth3; } }
        [SerializeField] private Sprite _mouth4; public Sprite Mouth4 { get { return _mouth4; } }
        [SerializeField] private Sprite _face; public Sprite Face { get { return _face; } }
        [SerializeField] private Sprite _shoulderL; public Sprite ShoulderL { get { return _shoulderL; } }
        [SerializeField] private Sprite _shoulderR; public Sprite ShoulderR { get { return _shoulderR; } }
        [SerializeField] private Sprite _armL; public Sprite ArmL { get { return _armL; } }
        [SerializeField] private Sprite _armR; public Sprite ArmR { get { return _armR; } }
        [SerializeField] private Sprite _handL; public Sprite HandL { get { return _handL; } }
        [SerializeField] private Sprite _handR; public Sprite HandR { get { return _handR; } }
        [SerializeField] private Sprite _body1; public Sprite Body1 { get { return _body1; } }
        [SerializeField] private Sprite _body2; public Sprite Body2 { get { return _body2; } }
        [SerializeField] private Sprite _body3; public Sprite Body3 { get { return _body3; } }
        [SerializeField] private Sprite _body4; public Sprite Body4 { get { return _body4; } }
        [SerializeField] private Sprite _body5; public Sprite Body5 { get { return _body5; } }
        [SerializeField] private Sprite _body6; public Sprite Body6 { get { return _body6; } }
        [SerializeField] private Sprite _body7; public Sprite Body7 { get { return _body7; } }
        [SerializeField] private Sprite _thighL; public Sprite ThighL { get { return _thighL; } }
        [SerializeField] private Sprite _thighR; public Sprite ThighR { get { return _thighR; } }
        [SerializeField] private Sprite _legL; public Sprite LegL { get { return _legL; } }
        [SerializeField] private Sprite _legR; public Sprite LegR { get { return _legR; } }
    }

    /// <summary>
    /// The getter hands back this array itself, so writing into it changes the shared config data
    /// for every reader.
    /// </summary>
    [SerializeField] private SkinData[] _skinDatas;

    public SkinData[] SkinDatas { get { return _skinDatas; } }
}
