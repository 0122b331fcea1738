// Replacement of NGUI: a slider (a progress bar the user drags).
public class UISlider : UIProgressBar
{
}
