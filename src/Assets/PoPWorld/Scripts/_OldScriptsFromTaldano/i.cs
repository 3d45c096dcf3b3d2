/// <summary>
/// An internal class with no members, so it holds no state and has no behavior.
/// </summary>
internal class i
{
}
