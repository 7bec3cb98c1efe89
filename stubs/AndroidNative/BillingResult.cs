// Stand-in for Android Native's BillingResult: the outcome of a billing call.
public class BillingResult
{
    public bool IsSuccess { get; set; }
}
