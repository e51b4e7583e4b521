/// <summary>
/// The kinds of furniture piece. Models match when their types are equal.
/// </summary>
public enum type
{
    c2,
    c22,
    c47,
    c68,
    c8
}
