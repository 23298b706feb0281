using UnityEngine;
using UnityEngine.UI;

namespace Rennotra.UI
{
    /// <summary>
    /// A progress bar: its fill image shows a value from 0 to 1.
    /// </summary>
    public class FillBar : MonoBehaviour
    {
        public Image fill;

        public void SetValue(float value)
        {
            fill.fillAmount = Mathf.Clamp01(value);
        }
    }
}
