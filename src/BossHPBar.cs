using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The boss's HP bar on the HUD. The bar drops at once on a hit; the virtual bar behind it follows
/// after a delay, so the lost part shows for a moment. It grows in on Show and shrinks away on Hide
/// (unscaled, as pausing hides it) and once the boss's HP is gone.
/// </summary>
public class BossHPBar : MonoBehaviour
{
    [SerializeField]
    private Image _bar;
    [SerializeField]
    private Image _virtualBar;
    [SerializeField]
    private Image _icon;

    private Entity _boss;
    private int _hp;
    private Tween _virtualTween;
    private Tween _showTween;

    public void InitBar(Entity boss, Sprite icon)
    {
        _boss = boss;
        if (icon != null)
        {
            _icon.sprite = icon;
        }

        _hp = boss.Hp;
        _bar.fillAmount = _virtualBar.fillAmount = GetFill(_hp);

        Show();
    }

    public void Show()
    {
        gameObject.SetActive(true);
        _showTween.SafeKill();
        transform.localScale = Vector3.zero;
        _showTween = transform.DOScale(1f, Configs.BossHPBarAppearDuration).SetEase(Ease.OutBack).SetUpdate(true);
    }

    public void Hide()
    {
        _showTween.SafeKill();
        _showTween = transform.DOScale(0f, Configs.BossHPBarAppearDuration).SetEase(Ease.InBack).SetUpdate(true)
            .OnComplete(() => gameObject.SetActive(false));
    }

    private void Update()
    {
        if (_boss == null || _boss.Hp == _hp)
            return;

        _hp = _boss.Hp;
        float fill = GetFill(_hp);
        _bar.fillAmount = fill;

        _virtualTween.SafeKill();
        _virtualTween = DOTween.To(f => _virtualBar.fillAmount = f, _virtualBar.fillAmount, fill, Configs.BossVirtualBarFollowDuration)
            .SetDelay(Configs.BossVirtualBarDelay);
        if (_hp <= 0)
        {
            _virtualTween.OnComplete(Hide);
        }
    }

    private void OnDestroy()
    {
        _virtualTween.SafeKill();
        _showTween.SafeKill();
    }

    private float GetFill(int hp)
    {
        return Mathf.Clamp01((float)hp / _boss.TotalHp);
    }
}
