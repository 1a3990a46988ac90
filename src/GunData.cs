using System;
using UnityEngine;

/// <summary>
/// One shooting level's gun: ammo, fire rate, the bullets it fires and the gun sprites of the hero.
/// </summary>
[Serializable]
public class GunData
{
    /// <summary>
    /// One kind of bullet of the gun.
    /// </summary>
    [Serializable]
    public class Bullet
    {
        [SerializeField] private int _damage;
        [SerializeField] private bool _passThrough;
        [SerializeField] private SoundID _shootSound;
        [SerializeField] private GameObject _bulletPrefab;
        [SerializeField] private GameObject _bulletPreview;
        [SerializeField] private GameObject _hitEffect;

        public int Damage { get { return _damage; } }
        public bool PassThrough { get { return _passThrough; } }
        public SoundID ShootSound { get { return _shootSound; } }
        public GameObject BulletPrefab { get { return _bulletPrefab; } }
        /// <summary>
        /// The look-alike the shop preview fires.
        /// </summary>
        public GameObject BulletPreview { get { return _bulletPreview; } }
        public GameObject HitEffect { get { return _hitEffect; } }
    }

    [SerializeField] private int _ammo;
    [SerializeField] private bool _automatic;
    /// <summary>
    /// Seconds from one shot to the next.
    /// </summary>
    [SerializeField] private float _shootTime;
    [SerializeField] private int _numBulletPerShot = 1;
    [SerializeField] private Sprite[] _skinSprites = new Sprite[Configs.NumGunSkinSprite];
    [SerializeField] private Bullet _normalBullet = new Bullet();
    [SerializeField] private Bullet _specialBullet = new Bullet();

    public int Ammo { get { return _ammo; } }
    public bool Automatic { get { return _automatic; } }
    public float ShootTime { get { return _shootTime; } }
    public int NumBulletPerShot { get { return _numBulletPerShot; } }
    public Sprite[] SkinSprites { get { return _skinSprites; } }
    public Bullet NormalBullet { get { return _normalBullet; } }
    public Bullet SpecialBullet { get { return _specialBullet; } }
}
