using System;

/// <summary>
/// Holds the callback type that GUIFader runs when a fade ends.
/// </summary>
public class CompilerGenerated
{
    /// <summary>
    /// A callback taking and returning nothing.
    /// </summary>
    public delegate void h();
}
