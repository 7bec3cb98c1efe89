// Stand-in for Android Native's GoogleProductTemplate: one store product.
public class GoogleProductTemplate
{
    public string SKU;
}
