/// <summary>
/// Values are explicit, so casts to and from int keep each member's number even if members are
/// reordered.
/// </summary>
public enum Multi_Attack_Type
{
	MULTIPLE = 0,
	PIERCING = 1,
	EXPLOSION = 2,
}
