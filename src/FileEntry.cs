/// <summary>
/// Immutable record of a file's name, size, path, owner and comment, fixed at construction.
/// </summary>
public sealed class FileEntry
{
    public readonly string Name;
    public readonly int Size;
    public readonly string Path;
    public readonly string Owner;
    public readonly string Comment;
    /// <summary>
    /// Values, including a negative size or null strings, are stored unchecked.
    /// </summary>
    public FileEntry(string name, int size, string path, string owner, string comment)
    {
        Name = name;
        Size = size;
        Path = path;
        Owner = owner;
        Comment = comment;
    }
}
