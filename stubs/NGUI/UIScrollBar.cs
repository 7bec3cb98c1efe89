// Replaces NGUI's UIScrollBar (NGUI is not here): a slider that scrolls a view.
public class UIScrollBar : UISlider
{
}
