/*
 * Counts down from m_seconds to 0 inclusive and writes the formatted time to the Text once a
 * second.
 */
using System.Collections;
using Core;
using DG.Tweening;
using UnityEngine.UI;
using UnityEngine;

public class BattleTimer : MonoBehaviour
{
    public bool m_interpolateColors = false;
    public Color m_startColor;
    public Color m_endColor;
    public int m_seconds = 300;

    private Text m_text;

    // Use this for initialization
    void Start ()
	{
	    m_text = GetComponent<Text>();
	    StartCoroutine( UpdateTimer());
	}
 
    IEnumerator UpdateTimer()
    {
	    int time = m_seconds;
	  
	    while(time >= 0)
	    {
		    m_text.text = Utils.TimeUtils.Time2Str(time);
			
		    if(m_interpolateColors)
		    {
			    // The fraction grows as time drops: with 300 seconds, 300 gives the start colour,
			    // 150 the midpoint and 0 the end colour.
			    m_text.color = Color.Lerp(m_startColor, m_endColor, (1 - (float) time/(float)m_seconds));
		    }

		    time--;
		    yield return new WaitForSeconds(1);
	    }
    }

}
