/*
 * A singleton sprite asset that maps a mission's action and target id to an icon, and its level to
 * a frame, in both a full and a mini size. Each action has its own array indexed by target id, and
 * frames are indexed by level. An action other than the five handled ones yields null.
 */
using UnityEngine;

public class MissionSpriteFactory : SingletonScriptableObject<MissionSpriteFactory>
{
    [Header("Full")]
    [SerializeField]
    private Sprite[] _defeatIcons = new Sprite[Mission.DefeatCount];
    [SerializeField]
    private Sprite[] _collectionIcons = new Sprite[Mission.CollectionCount];
    [SerializeField]
    private Sprite[] _skillIcons = new Sprite[Mission.SkillCount];
    [SerializeField]
    private Sprite[] _discoveryIcons = new Sprite[Mission.DiscoveryCount];
    [SerializeField]
    private Sprite[] _miscIcons = new Sprite[Mission.MiscCount];
    [SerializeField]
    private Sprite[] _frames = new Sprite[Mission.LevelCount];

    [Header("Mini")]
    [SerializeField]
    private Sprite[] _miniDefeatIcons = new Sprite[Mission.DefeatCount];
    [SerializeField]
    private Sprite[] _miniCollectionIcons = new Sprite[Mission.CollectionCount];
    [SerializeField]
    private Sprite[] _miniSkillIcons = new Sprite[Mission.SkillCount];
    [SerializeField]
    private Sprite[] _miniDiscoveryIcons = new Sprite[Mission.DiscoveryCount];
    [SerializeField]
    private Sprite[] _miniMiscIcons = new Sprite[Mission.MiscCount];
    [SerializeField]
    private Sprite[] _miniFrames = new Sprite[Mission.LevelCount];

    /// <summary>
    /// Picks the array by action, then reads slot targetId through the Get extension. For example,
    /// a Defeat mission with target 2 reads _defeatIcons at 2.
    /// </summary>
    public Sprite GetIcon(MissionAction action, int targetId)
    {
        if (action == MissionAction.Defeat)
        {
            return _defeatIcons.Get(targetId);
        }
        else if (action == MissionAction.Collect)
        {
            return _collectionIcons.Get(targetId);
        }
        else if (action == MissionAction.Skill)
        {
            return _skillIcons.Get(targetId);
        }
        else if (action == MissionAction.Discover)
        {
            return _discoveryIcons.Get(targetId);
        }
        else if (action == MissionAction.Misc)
        {
            return _miscIcons.Get(targetId);
        }
        return null;
    }

    public Sprite GetFrame(MissionLevel level)
    {
        // The frame slot is the enum's integer value, so the level order must match the array
        // order.
        return _frames.Get((int)level);
    }

    /// <summary>
    /// Same lookup as GetIcon but over the mini arrays. The two methods must be kept in step when
    /// actions are added.
    /// </summary>
    public Sprite GetMiniIcon(MissionAction action, int targetId)
    {
        if (action == MissionAction.Defeat)
        {
            return _miniDefeatIcons.Get(targetId);
        }
        else if (action == MissionAction.Collect)
        {
            return _miniCollectionIcons.Get(targetId);
        }
        else if (action == MissionAction.Skill)
        {
            return _miniSkillIcons.Get(targetId);
        }
        else if (action == MissionAction.Discover)
        {
            return _miniDiscoveryIcons.Get(targetId);
        }
        else if (action == MissionAction.Misc)
        {
            return _miniMiscIcons.Get(targetId);
        }
        return null;
    }

    public Sprite GetMiniFrame(MissionLevel level)
    {
        return _miniFrames.Get((int)level);
    }
}
