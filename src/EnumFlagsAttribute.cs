using System;

/// <summary>
/// Editor display of an enum field as a set of flags.
/// </summary>
[AttributeUsage(AttributeTargets.Field)]
public class EnumFlagsAttribute : Attribute
{
}
