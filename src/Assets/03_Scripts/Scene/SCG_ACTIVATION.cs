/// <summary>
/// Declares no named values; ActorManager stores one for each actor place.
/// </summary>
public enum SCG_ACTIVATION
{
}
