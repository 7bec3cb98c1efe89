/*
 * The member holds the int value of the C2W member of the same name.
 */
namespace LO_ClientNetwork
{
    public enum WebEventKeys
    {
        C2W_REMOVE_CONSUMABLE_ITEM = (int)C2W.C2W_REMOVE_CONSUMABLE_ITEM,
    }
}
