using System;

/// <summary>
/// Marks a class that InformationCutinControl creates once (public parameterless constructor) and
/// whose public methods it calls by name.
/// </summary>
[AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
public class InformationCutinCallbackAttribute : Attribute
{
}
