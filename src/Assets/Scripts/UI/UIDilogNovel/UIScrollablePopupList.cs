// NGUI's UIPopupList, whose list scrolls when it is long
public class UIScrollablePopupList : UIPopupList
{
}
