/// <summary>
/// Immutable record of one entry's key, title, description, kind, source, enabled flag and tag,
/// each set once by the constructor.
/// </summary>
public sealed class EntryDescriptor
{
    public readonly string Key;
    public readonly string Title;
    public readonly string Description;
    public readonly EntryKind Kind;
    public readonly string Source;
    public readonly bool IsEnabled;
    public readonly string Tag;
    /// <summary>
    /// Arguments are stored as given, with no null or range checks.
    /// </summary>
    public EntryDescriptor(string key, string title, string description, EntryKind kind, string source, bool isEnabled, string tag)
    {
        Key = key;
        Title = title;
        Description = description;
        Kind = kind;
        Source = source;
        IsEnabled = isEnabled;
        Tag = tag;
    }
}
