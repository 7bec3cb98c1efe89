/// <summary>
/// Exposes the inherited restriction method publicly, passing the target widget through unchanged.
/// </summary>
public class UIReuseScrollView : UIScrollView
{
	public void Restriction(UIWidget target)
	{
		restriction(target);
	}
}
