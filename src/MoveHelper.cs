using System;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// Wraps one mover at a time; each kind is created lazily and reused on later calls.
/// </summary>
public class MoveHelper
{
    // ReSharper disable InconsistentNaming
    private HByMover _hBy;
    private HToMover _hTo;
    private LinearMover _linear;
    private Linear2AccMover _linear2Acc;
    private ParabolaMover _parabola;

    private Transform _owner;
    private BaseMover _mover;
    // ReSharper restore InconsistentNaming

    public MoveHelper()
    {
        // Starts on BaseMover.Null, so properties and Update can be used before any motion is
        // chosen.
        _mover = BaseMover.Null;
    }

    public Transform Owner
    {
        set { _owner = value; }
    }

    private void InitHBy()
    {
        if (_hBy == null)
        {
            _hBy = new HByMover();
        }
    }

    private void InitHTo()
    {
        if (_hTo == null)
        {
            _hTo = new HToMover();
            // The owner is copied only when this mover is created, so set Owner before the first
            // HMoveTo.
            _hTo.Owner = _owner;
        }
    }

    private void InitLinear()
    {
        if (_linear == null)
        {
            _linear = new LinearMover();
        }
    }

    private void InitLinear2Acc()
    {
        if (_linear2Acc == null)
        {
            _linear2Acc = new Linear2AccMover();
        }
    }

    private void InitParabola()
    {
        if (_parabola == null)
        {
            _parabola = new ParabolaMover();
        }
    }

    #region 运动属性
    public HDirection HDirection
    {
        get { return _mover.HDirection; }
        set { _mover.HDirection = value; }
    }

    public VDirection VDirection
    {
        get { return _mover.VDirection; }
        set { _mover.VDirection = value; }
    }

    /// <summary>
    /// 横向移动速度
    /// </summary>
    public float DeltaX
    {
        get { return _mover.DeltaX; }
        set { _mover.DeltaX = value; }
    }

    /// <summary>
    /// 纵向移动速度
    /// </summary>
    public float DeltaY
    {
        get { return _mover.DeltaY; }
        set { _mover.DeltaY = value; }
    }

    /// <summary>
    /// 跳跃最大高度
    /// </summary>
    public float JumpHeight
    {
        // Only valid once a parabola mover exists, that is after any JumpUp or JumpDown.
        set { _parabola.Height = value; }
    }

    /// <summary>
    /// 跳跃纵向速度
    /// </summary>
    public float JumpSpeed
    {
        set { _parabola.SpeedY = value; }
    }
    #endregion

    #region 运动控制
    /// <summary>
    /// 直线运动
    /// <paramref name="x"/> 横向速度
    /// <paramref name="y"/> 纵向速度
    /// </summary>
    public void Move(float x, float y)
    {
        InitLinear();
        // The sign of x picks the direction; x of exactly 0 counts as Left.
        _linear.Move(Math.Abs(x), y);
        _linear.HDirection = x > 0f ? HDirection.Right : HDirection.Left;
        _mover = _linear;
    }

    /// <summary>
    /// 横向直线运动
    /// <paramref name="speed"/> 横向速度
    /// <paramref name="direction"/> 横向方向
    /// </summary>
    public void HMove(float speed, HDirection direction)
    {
        InitLinear();
        _linear.Move(speed, 0f);
        _linear.HDirection = direction;
        _mover = _linear;
    }

    /// <summary>
    /// 横向(指定方向)直线运动(指向距离)
    /// <paramref name="delta"/> 指向距离
    /// <paramref name="speed"/> 横向速度
    /// <paramref name="callback"/> 运动结束回调
    /// <paramref name="direction"/> 横向方向
    /// </summary>
    public void HMoveBy(float delta, float speed, HDirection direction, Action callback)
    {
        InitHBy();
        _hBy.MoveBy(delta, speed, callback);
        _hBy.HDirection = direction;
        _mover = _hBy;
    }

    /// <summary>
    /// 横向(指定方向)直线运动(指向位置)
    /// <paramref name="end"/> 指向位置
    /// <paramref name="speed"/> 横向速度
    /// <paramref name="callback"/> 运动结束回调
    /// <paramref name="direction"/> 横向方向
    /// </summary>
    public void HMoveTo(float end, float speed, HDirection direction, Action callback)
    {
        InitHTo();
        _hTo.MoveTo(end, speed, callback);
        _hTo.HDirection = direction;
        _mover = _hTo;
    }

    /// <summary>
    /// 指定角度, 往下加速运动
    /// <paramref name="angle"/> 角度(90-180]
    /// <paramref name="speed"/> 初始速度
    /// <paramref name="acc"/> 加速度
    /// <paramref name="direction"/> 横向方向
    /// </summary>
    public void DMoveDown(float angle, float speed, float acc, HDirection direction)
    {
        InitLinear2Acc();
        // As in DMoveUp, 0 is straight up: an angle of 90 to 180 gives 0 down to -90 degrees, which
        // points downward with a horizontal part.
        _linear2Acc.Move(90f - angle, speed, acc);
        _linear2Acc.HDirection = direction;
        _mover = _linear2Acc;
    }

    /// <summary>
    /// 指定角度, 往上减速运动
    /// <paramref name="angle"/> 角度[0-90)
    /// <paramref name="speed"/> 初始速度
    /// <paramref name="acc"/> 加速度(为正)
    /// <paramref name="direction"/> 横向方向
    /// </summary>
    public void DMoveUp(float angle, float speed, float acc, HDirection direction)
    {
        InitLinear2Acc();
        // An angle of 0 to 90 gives 90 down to 0 degrees, where 0 is straight up; acc should be
        // negative to slow down.
        _linear2Acc.Move(90f - angle, speed, acc);
        _linear2Acc.HDirection = direction;
        _mover = _linear2Acc;
    }

    /// <summary>
    /// 抛物线向上
    /// <paramref name="height"/> 最大高度
    /// <paramref name="speedX"/> 横向速度
    /// <paramref name="speedY"/> 纵向速度
    /// <paramref name="direction"/> 横向方向
    /// </summary>
    public void JumpUp(float height, float speedX, float speedY, HDirection direction)
    {
        InitParabola();
        _parabola.JumpUp(height, speedX, speedY);
        _parabola.HDirection = direction;
        _mover = _parabola;
    }

    public void JumpUp(Parabola parabola, HDirection direction)
    {
        InitParabola();
        _parabola.JumpUp(parabola.Height, parabola.SpeedX, parabola.SpeedY);
        _parabola.HDirection = direction;
        _mover = _parabola;
    }

    /// <summary>
    /// 抛物线向上指定高度
    /// <paramref name="height"/> 最大高度
    /// <paramref name="speedX"/> 横向速度
    /// <paramref name="speedY"/> 纵向速度
    /// <paramref name="y"/> 指定高度
    /// <paramref name="direction"/> 横向方向
    /// </summary>
    public void JumpUp(float height, float speedX, float speedY, float y, HDirection direction)
    {
        InitParabola();
        _parabola.JumpUp(height, speedX, speedY, y);
        _parabola.HDirection = direction;
        _mover = _parabola;
    }

    /// <summary>
    /// 抛物线向下
    /// <paramref name="height"/> 指定top高度
    /// <paramref name="speedX"/> 横向速度
    /// <paramref name="speedY"/> 纵向速度
    /// <paramref name="direction"/> 横向方向
    /// </summary>
    public void JumpDown(float height, float speedX, float speedY, HDirection direction)
    {
        InitParabola();
        _parabola.JumpDown(height, speedX, speedY);
        _parabola.HDirection = direction;
        _mover = _parabola;
    }

    public void JumpUp(Parabola2 parabola, HDirection direction)
    {
        InitParabola();
        _parabola.JumpUp(parabola);
        _parabola.HDirection = direction;
        _mover = _parabola;
    }

    public void JumpUp(Parabola2 parabola, float top, HDirection direction)
    {
        InitParabola();
        _parabola.JumpUp(parabola, top);
        _parabola.HDirection = direction;
        _mover = _parabola;
    }

    public void JumpDown(Parabola2 parabola, HDirection direction)
    {
        InitParabola();
        _parabola.JumpDown(parabola);
        _parabola.HDirection = direction;
        _mover = _parabola;
    }
    #endregion

    #region 运动状态
    public void StopX()
    {
        _mover.StopX();
    }

    public void Stop()
    {
        _mover.Stop();
    }

    public bool Finished
    {
        get { return _mover.Finished; }
        set { _mover.Finished = value; }
    }

    public bool Update(float deltaTime)
    {
        return _mover.Update(deltaTime);
    }
    #endregion
}
