// Stands in for NGUI: UISlider, a progress bar that the user can drag; its value and onChange are the bar's.
public class UISlider : UIProgressBar
{
}
