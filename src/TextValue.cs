/// <summary>
/// Immutable wrapper holding a single string, set once through the constructor.
/// </summary>
public sealed class TextValue
{
    public readonly string Text;

    public TextValue(string text) => Text = text;
}
