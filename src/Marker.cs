/// <summary>
/// An empty internal class that has only a parameterless constructor.
/// </summary>
internal class Marker
{
	public Marker ()
	{
	}
}
