namespace EvteNex.ClientInterface.Data.Diff;

using EvteNex.ClientInterface.Data.Diff.Scripts;

/// <summary>
/// Provides methods which generically and efficiently, where possible, create edit scripts from parameters.
/// </summary>
internal static class EditScript
{
    /// <summary>
    /// Creates an edit script which applies an edit script and applies offsets to any insertions or
    /// deletions.
    /// </summary>
    /// <param name="leftOffset">The offset to apply to deletions in the edit script, after applying
    /// the script.</param>
    /// <param name="rightOffset">The offset to apply to insertions in the edit script after applying
    /// the script.</param>
    /// <param name="delegateScript">The edit script to apply before the offsets.</param>
    /// <returns>An edit script which applies the edit script and then the offsets.</returns>
    public static CoalescingScript CreateCoalescing(
        int leftOffset,
        int rightOffset,
        IEditScript delegateScript)
    {
        // Construction is deferred entirely to CoalescingScript, including any argument checks; a
        // fresh wrapper is made on every call, even for zero offsets.
        return new CoalescingScript(leftOffset, rightOffset, delegateScript);
    }
}
