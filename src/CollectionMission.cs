/*
 * Counts progress toward collecting one target. Stars arrive through the StarCollected event and
 * every other target through ItemCollected, filtered by the item type mapped from the target, with
 * coins adding their value instead of one.
 */
using UnityEngine;

public class CollectionMission : Mission {
  private CollectionTarget _target;
  public void Construct(CollectionTarget target, int total, int count, MissionLevel level) {
    _target = target;
    if (target == CollectionTarget.Star) {
      _isTargetStar = true;
      _itemType = ItemType.None;
    } else {
      _isTargetStar = false;
      _itemType = target.ToItemType();
    }
    // Runs last because the base Construct calls AddEventListener when the mission is unfinished,
    // and that method reads _isTargetStar to choose the event.
    Construct(total, count, level);
  }

  public override MissionAction Action {
    get { return MissionAction.Collect; }
  }

  public override int TargetId {
    get { return (int)_target; }
  }

  protected override void AddEventListener() {
    if (_isTargetStar) {
      Messenger.AddListener<GameObject>(EventID.StarCollected, OnStarCollected);
    } else {
      Messenger.AddListener<ItemObject>(EventID.ItemCollected, OnItemCollected);
    }
  }

  /// <summary>
  /// Must pick the same event that AddEventListener picked, so _isTargetStar has to stay unchanged
  /// between the two calls.
  /// </summary>
  protected override void RemoveEventListener() {
    if (_isTargetStar) {
      Messenger.RemoveListener<GameObject>(EventID.StarCollected, OnStarCollected);
    } else {
      Messenger.RemoveListener<ItemObject>(EventID.ItemCollected, OnItemCollected);
    }
  }

  public override string GetDescription() {
    return string.Format("Collect {0} {1}", _total, _target.GetName(_total));
  }

  private void OnStarCollected(GameObject star) {
    Count++;
  }

  private void OnItemCollected(ItemObject item) {
    if (item.ItemType == _itemType) {
      if (_itemType == ItemType.Coin) {
        // Coins count by value, so a coin worth 5 at Count 10 of 100 moves it to 15.
        Count += item.Value;
      } else {
        Count++;
      }
    }
  }

  private bool _isTargetStar;
  private ItemType _itemType;
}
