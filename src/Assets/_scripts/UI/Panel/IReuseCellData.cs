/// <summary>
/// Data behind a UIReuseGrid cell; the grid keeps Index equal to the item's position in its list.
/// </summary>
public interface IReuseCellData
{
	int Index { get; set; }
	int GetGrade();
	int GetLevel();
	int GetUse();
	int GetTargetType();
	uint GetFavor();
	int GetHp();
	float GetAtt();
	float GetDef();
	float GetApply();
	float GetEvade();
	float GetCri();
	float GetActivePoint();
	ulong GetGetTime();
}
