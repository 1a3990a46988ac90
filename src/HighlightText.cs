/// <summary>
/// Int-backed highlight texts, from Fight at zero to FinalWave at three.
/// </summary>
public enum HighlightText : int
{
    Fight,
    SecretArea,
    StageClear,
    FinalWave
}
