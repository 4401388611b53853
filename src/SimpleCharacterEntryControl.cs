/*
 * Gives this object's Image the popping UI sprite once at Start, using the Database reached
 * through the tagged CharacterTabController.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class SimpleCharacterEntryControl : MonoBehaviour
{
    public CharacterTabController cTabCtrl;

    public void Start()
    {
        cTabCtrl = GameObject.FindGameObjectWithTag("CharacterTabController").GetComponent<CharacterTabController>();
        GetComponent<Image>().sprite = cTabCtrl.database.UISprite_popping;
    }
}
