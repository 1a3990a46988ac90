/// <summary>
/// One persisted field: a local value, its copy in the cloud under the same key, and its text
/// form "key:value" inside the saved GameData string.
/// </summary>
public abstract class PropertyController
{
    protected string _key;

    /// <summary>
    /// Set by any change of any field, and cleared by GameDataManager once the data is written.
    /// </summary>
    public static bool Dirty { get; set; }

    /// <summary>
    /// A local-only field is left out of every cloud read, write and merge.
    /// </summary>
    public bool LocalOnly { get; set; }

    protected PropertyController()
    {
    }

    protected PropertyController(string key)
    {
        _key = key;
    }

    public abstract void SetDefault();

    /// <summary>
    /// Copies the cloud value over the local one.
    /// </summary>
    public abstract void ReadCloud();

    /// <summary>
    /// Copies the local value to the cloud.
    /// </summary>
    public abstract void WriteCloud();

    /// <summary>
    /// Writes the local value to the cloud only when they differ, and returns true when it wrote.
    /// </summary>
    public abstract bool WriteCloudIfChanged();

    /// <summary>
    /// Merges local and cloud values by the field's rule, stores the result on both sides, and
    /// returns true when the local value changed.
    /// </summary>
    public abstract bool SyncCloud();

    public abstract string Serialize();

    public abstract void Deserialize(KeyValueList keyValues);
}
