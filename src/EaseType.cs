/// <summary>
/// Easing kinds: Linear plus In, Out and InOut for seven curve families; Easer maps a float to a
/// float.
/// </summary>
public enum EaseType
{
    Linear,

    QuadIn,
    QuadOut,
    QuadInOut,

    CubeIn,
    CubeOut,
    CubeInOut,

    BackIn,
    BackOut,
    BackInOut,

    ExpoIn,
    ExpoOut,
    ExpoInOut,

    SineIn,
    SineOut,
    SineInOut,

    ElasticIn,
    ElasticOut,
    ElasticInOut,

    BounceIn,
    BounceOut,
    BounceInOut
}

public delegate float Easer(float t);
