using UnityEngine;
using UnityEngine.UI;

namespace UI
{
	/// <summary>
	/// Holds the name and points fields for a top-10 list; the two arrays are matched by index.
	/// </summary>
	public class Top10 : MonoBehaviour
	{
	    public Text[] m_names;
	    public Text[] m_points;

	    // Use this for initialization
		void Start ()
		{
		
		}
	
		// Update is called once per frame
		void Update ()
		{
		
		}
	}
}
