/*
 * Factory overloads that build a generic LerpAction from a start value, an end value, a duration
 * and a callback that receives T, letting T be inferred from the arguments. Omitted options are
 * filled in the same way in every overload: isRelative is false, the easer is null and the
 * direction is LerpDirection.Forward.
 */
using UnityEngine;

public static class LerpAction
{
    public static LerpAction<T> Create<T>(T start, T end, float duration, System.Action<T> callback)
    {
        return new LerpAction<T>(start, end, false, duration, null, LerpDirection.Forward, callback);
    }

    
    public static LerpAction<T> Create<T>(T start, T end, float duration, Easer easer, System.Action<T> callback)
    {
        return new LerpAction<T>(start, end, false, duration, easer, LerpDirection.Forward, callback);
    }

    
    public static LerpAction<T> Create<T>(T start, T end, float duration, LerpDirection direction, System.Action<T> callback)
    {
        return new LerpAction<T>(start, end, false, duration, null, direction, callback);
    }
    

    
    public static LerpAction<T> Create<T>(T start, T end, float duration, Easer easer, LerpDirection direction, System.Action<T> callback)
    {
        return new LerpAction<T>(start, end, false, duration, easer, direction, callback);
    }
    

    
    /// <summary>
    /// The overloads that take isRelative pass it through unchanged, while the others fix it at
    /// false.
    /// </summary>
    public static LerpAction<T> Create<T>(T start, T end, bool isRelative, float duration, System.Action<T> callback)
    {
        return new LerpAction<T>(start, end, isRelative, duration, null, LerpDirection.Forward, callback);
    }


    
    public static LerpAction<T> Create<T>(T start, T end, bool isRelative, float duration, Easer easer, System.Action<T> callback)
    {
        return new LerpAction<T>(start, end, isRelative, duration, easer, LerpDirection.Forward, callback);
    }

    
    public static LerpAction<T> Create<T>(T start, T end, bool isRelative, float duration, LerpDirection direction, System.Action<T> callback)
    {
        return new LerpAction<T>(start, end, isRelative, duration, null, direction, callback);
    }


    
    /// <summary>
    /// This is the fullest overload; every other one calls the same constructor and supplies its
    /// defaults.
    /// </summary>
    public static LerpAction<T> Create<T>(T start, T end, bool isRelative, float duration, Easer easer, LerpDirection direction, System.Action<T> callback)
    {
        return new LerpAction<T>(start, end, isRelative, duration, easer, direction, callback);
    }
}
