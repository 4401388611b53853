/*
 * Reveals up to two hidden objects in the "1st_letter" and "2nd_letter" scenes, using saved
 * PlayerPrefs keys. Keys already present show objects at Start, and otherwise Update shows them
 * once the timer runs out. In "1st_letter", hiddenGameObject also needs Letter2.
 */
using System;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityEngine.SceneManagement;

[Serializable]
public class AppearAfter : MonoBehaviour
{
	public GameObject hiddenGameObject;
	public GameObject hiddenGameObject2;
	public float timer;
	public string activeScene;
	
	public void Start()
	{
		activeScene = SceneManager.GetActiveScene().name;
		
		if (activeScene == "1st_letter")
		{
			if (PlayerPrefs.HasKey("Letter1"))
			{
				if (PlayerPrefs.HasKey("Letter2"))
				{
					hiddenGameObject.SetActive(true);
				}
				hiddenGameObject2.SetActive(true);
			}
			else
			{
				hiddenGameObject.SetActive(false);
				hiddenGameObject2.SetActive(false);
			}
		}
		else if (activeScene == "2nd_letter")
		{
			if (PlayerPrefs.HasKey("Letter2"))
			{
				hiddenGameObject.SetActive(true);
			}
			else
			{
				hiddenGameObject.SetActive(false);
			}
		}
	}
	
	public void Update()
	{
		if (activeScene == "1st_letter")
		{
			// Letter1 is not checked here, so objects hidden at Start still appear once the timer
			// expires. After that they are re-activated every frame.
			if (timer <= 0)
			{
				if (PlayerPrefs.HasKey("Letter2"))
				{
					hiddenGameObject.SetActive(true);
				}
				hiddenGameObject2.SetActive(true);
			}
			else
			{
				// For example, a timer of 3 runs out after about 3 seconds of frames.
				timer -= Time.deltaTime;
			}
		}
		else if (activeScene == "2nd_letter")
		{
			if (timer <= 0)
			{
				hiddenGameObject.SetActive(true);
			}
			else
			{
				timer -= Time.deltaTime;
			}
		}
	}
}
