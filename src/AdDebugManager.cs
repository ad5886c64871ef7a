using UnityEngine;

/// <summary>
/// debug
/// </summary>
public class AdDebugManager : PgSingleton<AdDebugManager>
{
    /// <summary>
    /// When true, AdLoader_PZN shows its diagnostic text. AdLoader_PZN.Start always resets it to
    /// false.
    /// </summary>
    public bool Debug;
}
