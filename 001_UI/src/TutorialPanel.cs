/*
 * Decides at scene start which tutorial lesson, if any, to show after a battle, and keeps the ids
 * of shown lessons in PlayerPrefs across sessions. Start first hides every child lesson and the
 * content panel. It then reveals the lesson whose id is tied to the stored battle count, unless
 * that lesson was already learned. ButtonClose_Click hides them all again.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using StaticData;

public class TutorialLesson : MonoBehaviour
{

	public int id;
	
}

public class TutorialPanel : MonoBehaviour {

	public Transform content;

	List<TutorialLesson> m_lessons = new List<TutorialLesson>();

	List<string> m_learnedLessons = new List<string>();

	// Use this for initialization
	void Start () {



		if (PlayerPrefs.HasKey("LearnedTutorials"))
		{
			// Ids are stored joined by ':', so "3:7" yields "3" and "7"; an empty stored string
			// yields one empty entry.
			string[] learned = PlayerPrefs.GetString("LearnedTutorials").Split(':');
			foreach (string lesson in learned.ToList())
			{
				m_learnedLessons.Add(lesson);
			}
		}

		m_lessons = GetComponentsInChildren<TutorialLesson>().ToList<TutorialLesson>();
		foreach (TutorialLesson gO in m_lessons)
		{
			gO.gameObject.SetActive(false);
		}
		content.gameObject.SetActive(false);



		if (!PlayerPrefs.HasKey("BattleEnded"))
		{
			return;
		}
		int battleEndedCount = PlayerPrefs.GetInt("BattleEnded");
		// Stays -1 when no tutorial entry matches the count, and is then shown only if some
		// lesson's id is -1.
		int prefabId = -1;
		foreach (var entries in StaticDb.Instance.tutorials)
		{
			if (entries.Value.affterbattle.Value == battleEndedCount)
			{
				prefabId = entries.Value.prefabid.Value;
				break;
			}
		}




		if (!m_learnedLessons.Contains(prefabId.ToString()))
		{
			foreach (TutorialLesson prefab in m_lessons)
			{
				if (prefab.id == prefabId)
				{
					prefab.gameObject.SetActive(true);
					content.gameObject.SetActive(true);
					m_learnedLessons.Add(prefabId.ToString());

					// The whole list is rewritten each time, so this lesson is skipped in later
					// sessions.
					PlayerPrefs.SetString("LearnedTutorials", string.Join(":", m_learnedLessons.ToArray()));
				}
			}
		}
    }

	public void ButtonClose_Click()
	{
		foreach (TutorialLesson gO in m_lessons)
		{
			gO.gameObject.SetActive(false);
		}
		content.gameObject.SetActive(false);
	}
}
