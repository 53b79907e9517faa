public enum EntryKind
{
}
