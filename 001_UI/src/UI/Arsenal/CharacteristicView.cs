/*
 * Shows one vehicle stat as a name-and-value label, a level number and a fill bar whose length is
 * the upgrade manager's percentage for that stat. The three-argument UpdateView draws the plain
 * stat and hides the preview parts. The four-argument UpdateView turns on a second bar and a "+N"
 * label to preview a gain, and animates that second bar instead of the first. Bars grow from empty
 * through the FillAnimation coroutine, while Select and HideAdditiveInfo only change the current
 * bar's tint.
 */
using UnityEngine;
using System.Collections;
using MMO.Client.Unity.Allevik;
using MMO.Common.Operations;
using UnityEngine.UI;

namespace UI.Arsenal
{
    public class CharacteristicView : MonoBehaviour
    {
        public Image m_currentValueImage = null;
        public Text m_levelText = null;
        public Text m_nameValueText = null;
        public Text m_updageValueText = null;
        public Image m_upgradeValueImage = null;

        public Color m_normalCurrentValueColor;
        public Color m_selectedCurrentValueColor;
        public Color m_fullCurrentValueColor;

        /// <summary>
        /// Duration in seconds of every fill animation, shared by all instances.
        /// </summary>
        private static readonly float s_fillTime = 0.33f;
        
		/// <summary>
		/// Starts with the preview bar and its label hidden and both bars empty. The UpdateView
		/// methods use these references without null checks, so they must be assigned before those
		/// calls.
		/// </summary>
		void Awake ()
	    {
		    if( m_upgradeValueImage != null)
            {
                m_upgradeValueImage.gameObject.SetActive(false);
                m_upgradeValueImage.fillAmount = 0.0f;
		    }

            if (m_updageValueText != null)
            {
                m_updageValueText.gameObject.SetActive(false);
            }

            if (m_currentValueImage != null)
            {
                m_currentValueImage.fillAmount = 0.0f; 
            }
        }
        
        public void UpdateView(int level, EUpgradeType upgradeType, int currentValue)
        {
            // Clears any preview left by an earlier four-argument call and puts the tint back to
            // normal.
            HideAdditiveInfo();
	        
	        // Negative levels are remapped by CheckLevelInProgress before display.
	        level = CheckLevelInProgress(level);
	       
	        m_levelText.text = level.ToString();

	        float percentage = CalcUpgradeFill(upgradeType, currentValue);
            StartCoroutine(FillAnimation(m_currentValueImage, percentage));

            m_nameValueText.text = GetText(upgradeType, currentValue);

        }

        /// <summary>
        /// Preview variant: the current bar keeps whatever fill it already had and only its tint is
        /// reset, while the preview bar animates to the stat's percentage plus 0.05.
        /// </summary>
        public void UpdateView(int level, EUpgradeType upgradeType, int currentValue, int additiveValue)
        {
	        m_upgradeValueImage.gameObject.SetActive(true);
	        m_updageValueText.gameObject.SetActive(true);
	        m_currentValueImage.color = m_normalCurrentValueColor;
	        
	        level = CheckLevelInProgress(level);
	       
	        m_levelText.text = level.ToString();
	        
	        m_updageValueText.text = "+" + additiveValue;

            // The extra 0.05 makes the preview bar show a little beyond the percentage of
            // currentValue, and Clamp01 caps it: 0.97 + 0.05 = 1.02 becomes 1.0.
            float percentage = Mathf.Clamp01(CalcUpgradeFill(upgradeType, currentValue) + 0.05f);
            StartCoroutine(FillAnimation(m_upgradeValueImage, percentage));

            m_nameValueText.text = GetText(upgradeType, currentValue);
        }

        public void HideAdditiveInfo()
        {
            if ( m_upgradeValueImage != null)
            {
                m_upgradeValueImage.gameObject.SetActive(false);
            }

            if (m_updageValueText != null)
            {
                m_updageValueText.gameObject.SetActive(false);
            }
	        m_currentValueImage.color = m_normalCurrentValueColor;
        }

        public void Select(bool isMax)
        {
            // A maxed stat gets the full color, any other selected stat the selected color.
            m_currentValueImage.color = isMax ? m_fullCurrentValueColor : m_selectedCurrentValueColor;
        }

        private float CalcUpgradeFill(EUpgradeType upgradeType, int currentValue)
        {
            return Rc.Instance.UpgradeManager.CalcPercentageOfCharacteristic(upgradeType, currentValue);
        }

        /// <summary>
        /// Eases from zero to finalValue over s_fillTime. Starting another fill on the same image
        /// while one is running makes two coroutines write to it.
        /// </summary>
        private IEnumerator FillAnimation(Image progressImage, float finalValue)
        {
            progressImage.fillAmount = 0.0f;

            float time = 0.0f;

            // Stops once time reaches s_fillTime without a last step at t = 1, so the bar can end
            // a little below finalValue.
            while (time < s_fillTime)
            {
                progressImage.fillAmount = Mathf.SmoothStep(0, finalValue, (time / s_fillTime));
                time += Time.smoothDeltaTime;
                yield return null;
            }
        }

        private string GetText(EUpgradeType upgradeType, int currentValue)
        {
            return UpgradesController.GetUpgradeName(upgradeType) + " " + currentValue;
        }

        /// <summary>
        /// A negative level becomes its magnitude minus one, so -3 shows as 2 and -1 as 0. Zero and
        /// positive levels pass through unchanged.
        /// </summary>
        private int CheckLevelInProgress(int level)
        {
            if (level < 0)
            {
                level = Mathf.Abs(level) - 1;
            }
            return level;
        }
    }
}
