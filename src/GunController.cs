using System;
using UnityEngine;

/// <summary>
/// The gun the hero carries: its ammo (MaxAmmo from PCInfo) and the wait between shots. A shot
/// uses one ammo and fires NumBulletPerShot normal bullets BulletInterval apart; the shot that
/// empties the gun also fires the special bullet, if the gun has one.
/// </summary>
public class GunController
{
    private static readonly float BulletInterval = 0.1f;

    private GunData _gunData;
    private Player _player;
    private int _maxAmmo;
    private int _remainAmmo;
    private float _cooldown;
    /// <summary>
    /// Normal bullets of the current shot still to fire, and the time to the next one.
    /// </summary>
    private int _bulletCount;
    private float _bulletTime;

    public Action AmmoChangeCallback;

    /// <summary>
    /// A new gun is empty until ammo is picked up or loaded.
    /// </summary>
    public GunController(GunData gunData, Player player)
    {
        _gunData = gunData;
        _player = player;
        _maxAmmo = gunData.Ammo;
    }

    public GunData GunData { get { return _gunData; } }

    public bool Automatic { get { return _gunData.Automatic; } }

    public int MaxAmmo
    {
        get { return _maxAmmo; }
        set
        {
            _maxAmmo = value;
            AmmoChangeCallback.SafeInvoke();
        }
    }

    public int RemainAmmo { get { return _remainAmmo; } }

    public bool OutOfAmmo { get { return _remainAmmo <= 0; } }

    public float RemainingAmmoPercentage { get { return _maxAmmo <= 0 ? 0 : _remainAmmo * 100.0f / _maxAmmo; } }

    public bool ReadyToShoot { get { return _cooldown <= 0 && _bulletCount == 0; } }

    public bool IsFull()
    {
        return _remainAmmo >= _maxAmmo;
    }

    /// <summary>
    /// Sets the ammo; -1 fills the gun.
    /// </summary>
    public void Reload(int ammo)
    {
        _remainAmmo = ammo < 0 ? _maxAmmo : Mathf.Clamp(ammo, 0, _maxAmmo);
        AmmoChangeCallback.SafeInvoke();
    }

    public void Shoot()
    {
        _remainAmmo--;
        _cooldown = _gunData.ShootTime;
        _bulletCount = _gunData.NumBulletPerShot;
        _bulletTime = 0;

        GunData.Bullet special = _gunData.SpecialBullet;
        if (OutOfAmmo && special.BulletPrefab != null)
        {
            Fire(special, _player.SpecialGunDamage);
        }
        FireDueBullets();

        AmmoChangeCallback.SafeInvoke();
    }

    public void Update()
    {
        float deltaTime = Time.deltaTime;
        _cooldown -= deltaTime;
        if (_bulletCount > 0)
        {
            _bulletTime -= deltaTime;
            FireDueBullets();
        }
    }

    /// <summary>
    /// Stops the bullets still to fire and lets go of the hero.
    /// </summary>
    public void DestroyGun()
    {
        _bulletCount = 0;
        AmmoChangeCallback = null;
    }

    private void FireDueBullets()
    {
        while (_bulletCount > 0 && _bulletTime <= 0)
        {
            Fire(_gunData.NormalBullet, _player.NormalGunDamage);
            _bulletCount--;
            _bulletTime += BulletInterval;
        }
    }

    /// <summary>
    /// The bullet starts at the hero, at its prefab's offset mirrored to his facing.
    /// </summary>
    private void Fire(GunData.Bullet bullet, int damage)
    {
        GameObject obj = _player.PlaySiblingEffect(bullet.BulletPrefab);
        obj.GetComponent<LinearGunBullet>().Construct(_player.Direction, damage, bullet.PassThrough, bullet.HitEffect);
        SoundManager.PlaySound(bullet.ShootSound);
    }
}
