using UnityEngine;

// the progress shown while the battle resources load
public class Panel_ProgressLoading : MonoBehaviour
{
    [SerializeField] private UIProgressBar _progress;
    [SerializeField] private UILabel _lblPercent;

    public void SetProgressValue(float value)
    {
        _progress.value = value;
        _lblPercent.text = Mathf.RoundToInt(value * 100f) + "%";
    }
}
