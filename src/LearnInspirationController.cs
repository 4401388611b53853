/*
 * A learning button on the arcanum screen. The four statistic types raise that statistic through
 * ArcanumController, and every other type passes this button's school to its OnClick.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System;

[System.Serializable]
public class LearnInspirationController : MonoBehaviour {
	public ArcanumController arcanumCtrl;
	public School school;
	public string type;

    public virtual void Awake () {
    	arcanumCtrl = GameObject.FindGameObjectWithTag("ArcanumController").GetComponent<ArcanumController>();
    }
    
	public virtual void Start() {
	}

	public virtual void OnClick() {
		if (type == "health" || type == "willpower" || type == "amplification" || type == "authority") {
			arcanumCtrl.IncreaseStatistic(type);
		}
		else {
			arcanumCtrl.OnClick(school);
		}
	}
}
