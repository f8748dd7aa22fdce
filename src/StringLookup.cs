/// <summary>
/// 隐藏字符串表的查找。The product hides some of its strings; this lookup stands for that table
/// and returns only an opaque key made from the id (shaped as a GUID), never the hidden text.
/// </summary>
internal static class StringLookup
{
    /// <summary>
    /// Returns the opaque key of string <paramref name="id"/>: the id in eight digits followed by
    /// a zero GUID tail, e.g. 566 gives "00000566-0000-0000-0000-000000000000".
    /// </summary>
    public static string GetString(int id)
    {
        return id.ToString("D8") + "-0000-0000-0000-000000000000";
    }
}
