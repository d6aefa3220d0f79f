/// <summary>
/// Mouse button numbers as input.get_click takes them.
/// </summary>
public static class MouseButton
{
	public const int Left = 0;
}
