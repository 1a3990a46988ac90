/*
 * Finds and holds an enemy for the player to grab, as a small state machine in which Update runs
 * whichever handler _updateCallback points at: nothing, search, prepare, grab or release.
 * Construct must run first to cache the owner, its config and collider. OnEnter either re-grabs
 * the last enemy when the player has not turned or moved, or starts searching a rectangle in front
 * of the player at grab height. A found enemy is grabbed at once if stunned, otherwise after
 * GrabTime while it stays in range. Grabbing calls the owner's Grab, and OnRelease keeps the enemy
 * remembered for GrabRepeatTime.
 */
using UnityEngine;
using DG.Tweening;

public class PlayerGrabber
{
    #region Private fields
    Player _owner;    
    PlayerConfig _config;

    Collider2D _collider;
    Enemy _enemy;
    float _time;
    bool _isLeft;
    Vector2 _pointA;
    Vector2 _pointB;
    float _offset;
    float _distance;
    HDirection _grabDirection;
    float _grabPosX;
    System.Action _updateCallback;
    #endregion

    #region Properties
    public Enemy Enemy { get { return _enemy; } }    
    #endregion

    #region Public methods    
    public void Construct(Player owner)
    {
        _owner = owner;
        _config = owner.Config;
        _collider = owner.Collider;
        _updateCallback = UpdateNothing;
    }

    public void OnEnter()
    {
        _isLeft = _owner.Direction.IsLeft();

        // The vertical band of the search area is fixed here, from GrabY above the collider bottom
        // up GrabHeight more, and is not refreshed while searching.
        _pointA.y = _collider.Bottom() + _config.GrabY;
        _pointB.y = _pointA.y + _config.GrabHeight;

        _offset = _config.GrabOffset;
        _distance = _config.GrabDistance;

        var ok = false;
        if (_grabDirection == _owner.Direction)
        {            
            // Re-grab needs the same facing as the last grab, a position within 0.01 units of
            // where it happened, and an enemy still remembered, which UpdateRelease clears once
            // GrabRepeatTime runs out.
            if (Mathf.Abs(_grabPosX - _owner.transform.position.x) < 0.01f && _enemy != null && _enemy.CanBeGrabbed)
            {
                var col = _enemy.Collider;
                float minPosX, maxPosX;
                if (_isLeft)
                {
                    maxPosX = _collider.Left() - _offset;
                    minPosX = maxPosX - _distance;
                }
                else
                {
                    minPosX = _collider.Right() + _offset;
                    maxPosX = minPosX + _distance;
                }

                // Interval test on X only: the enemy counts as in range unless it lies wholly
                // before minPosX or wholly past maxPosX.
                if (!(col.Right() < minPosX || col.Left() > maxPosX))
                {
                    ok = true;
                }
            }
        }

        if (ok)
        {
            OnGrab();
        }
        else
        {
            OnSearch();
        }              
    }

    public void Stop()
    {
        _enemy = null;
        _updateCallback = UpdateNothing;
    }

    public void OnPlayerDirectionChanged()
    {
        _isLeft = _owner.Direction.IsLeft();
        OnSearch();
    }

    public void Update()
    {
        _updateCallback();
    }
    #endregion

    #region Handle update
    private void OnSearch()
    {
        _enemy = null;        
        _updateCallback = UpdateSearch;
    }

    private void OnPrepareGrab()
    {
        _time = _config.GrabTime;
        _updateCallback = UpdatePrepareGrab;
    }

    private void OnGrab()
    {
        _grabDirection = _owner.Direction;
        _grabPosX = _owner.transform.position.x;
        _updateCallback = UpdateGrab;
        _owner.Grab(_enemy);
    }

    public void OnRelease()
    {
        if (_enemy == null)
            return;

        _time = _config.GrabRepeatTime;
        _updateCallback = UpdateRelease;
    }

    private void UpdateSearch()
    {
        //Pivot điểm A, offset quanh mép collider của nhân vật
        if (_isLeft)
        {
            _pointA.x = _collider.Left() - _offset;

            //Điểm B cách điểm A khoảng distance
            _pointB.x = _pointA.x - _distance;
        }
        else
        {
            _pointA.x = _collider.Right() + _offset;

            _pointB.x = _pointA.x + _distance;
        }

        var results = Cache.Colliders;
        // Results go into the shared Cache.Colliders buffer, so colliders beyond its length are
        // dropped and the contents are only valid until the buffer is next used.
        var count = Physics2D.OverlapAreaNonAlloc(_pointA, _pointB, results);
        for (var i = 0; i < count; i++)
        {
            var col = results[i];
            if (col.IsEnemy())
            {
                var enemy = col.GetComponent<Enemy>();                                
                if (enemy.CanBeGrabbed)
                {
                    // An enemy already overlapping the player's collider is skipped and the scan
                    // moves to the next hit.
                    if (enemy.IsOverlap(_collider))
                        continue;

                    _enemy = enemy;
                    if (_enemy.Stunning)
                    {
                        OnGrab();
                    }
                    else
                    {
                        OnPrepareGrab();
                    }
                    return;
                }                
            }
        }
    }

    private void UpdatePrepareGrab()
    {
        //Kiểm tra xem nếu enemy thoát khỏi vùng thì tìm kiếm lại        
        float near = _isLeft ? _collider.Left() - _offset : _collider.Right() + _offset;
        float far = _isLeft ? near - _distance : near + _distance;
        // The X range is rebuilt each frame because the player's collider moves; losing
        // grabbability or leaving the range restarts the search.
        if (!_enemy.CanBeGrabbed || !_enemy.IsOverlap(Mathf.Min(near, far), _pointA.y, Mathf.Max(near, far), _pointB.y))
        {
            OnSearch();
            return;
        }

        //Cập nhật thời gian xem đủ để grab chưa
        _time -= Time.deltaTime;
        if (_time <= 0)
        {
            OnGrab();
        }        
    }

    private void UpdateGrab()
    {        
    }

    private void UpdateRelease()
    {
        //Player ném enemy        
        if(_time > 0)
        {            
            _time -= Time.deltaTime;

            // Until this point OnEnter can still re-grab the released enemy.
            if (_time <= 0f)
            {                
                _enemy = null;                
            }
        }
    }

    private void UpdateNothing() { }
    #endregion Handle update

    #region Unity methods
    public void OnDrawGizmos()
    {
        GizmosHelper.FillRect(_pointA.x,_pointA.y , _pointB.x,_pointB.y, MyColor.Blue.Semitransparent());
    }
    #endregion
}
